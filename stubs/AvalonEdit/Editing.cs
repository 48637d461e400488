// Stand-in for the AvalonEdit editor control (ICSharpCode.AvalonEdit), because AvalonEdit is not
// served here. The editing part: the text area is WPF's TextBox with its document and the events
// around typed text. Only the members the program (003) calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : TextBox
    {
        public TextArea()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            BorderThickness = new Thickness(0);
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Document = new TextDocument(this);
        }

        public TextDocument Document { get; }

        /// <summary>
        /// Raised before typed text is inserted; a handler that sets Handled keeps it out.
        /// </summary>
        public event TextCompositionEventHandler TextEntering;

        /// <summary>
        /// Raised after typed text is inserted.
        /// </summary>
        public event TextCompositionEventHandler TextEntered;

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            TextEntering?.Invoke(this, e);
            if (e.Handled)
                return;
            base.OnTextInput(e);
            TextEntered?.Invoke(this, e);
        }
    }
}
