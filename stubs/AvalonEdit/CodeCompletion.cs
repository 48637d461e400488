// Stand-in for the AvalonEdit editor control (ICSharpCode.AvalonEdit), because AvalonEdit is not
// served here. The code-completion part: a small window under the caret that lists entries, picks
// the one matching what is typed, and inserts it on request. Only the members the program (003)
// calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// One entry of the list: Content is shown, Text is matched against what is typed, and
    /// Complete puts the entry into the text.
    /// </summary>
    public interface ICompletionData
    {
        string Text { get; }
        object Content { get; }
        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    public class CompletionList : ListBox
    {
        private readonly CompletionWindow window;

        internal CompletionList(CompletionWindow window)
        {
            this.window = window;
            ItemsSource = CompletionData;
            DisplayMemberPath = "Content";
            MouseDoubleClick += (sender, e) => RequestInsertion(e);
        }

        public IList<ICompletionData> CompletionData { get; } = new ObservableCollection<ICompletionData>();

        /// <summary>
        /// Inserts the selected entry (the first one when none is selected) and closes the window.
        /// </summary>
        public void RequestInsertion(EventArgs e)
        {
            window.Insert((SelectedItem as ICompletionData) ?? CompletionData.FirstOrDefault(), e);
        }
    }

    /// <summary>
    /// Opens at the caret of the text area; the text typed from there on is what an entry
    /// replaces. Escape closes it, Enter and Tab insert, and moving before the start closes it.
    /// </summary>
    public class CompletionWindow : Window
    {
        private readonly TextArea textArea;
        private readonly int startOffset;

        public CompletionWindow(TextArea textArea)
        {
            this.textArea = textArea;
            startOffset = textArea.CaretIndex;
            CompletionList = new CompletionList(this);
            Content = CompletionList;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            MaxHeight = 200;
            ShowActivated = false;
            ShowInTaskbar = false;
            Owner = Window.GetWindow(textArea);

            Rect caret = textArea.GetRectFromCharacterIndex(startOffset);
            Point screen = textArea.PointToScreen(caret.BottomLeft);
            PresentationSource source = PresentationSource.FromVisual(textArea);
            if (source != null)
                screen = source.CompositionTarget.TransformFromDevice.Transform(screen);
            Left = screen.X;
            Top = screen.Y;

            textArea.PreviewKeyDown += TextArea_PreviewKeyDown;
            textArea.TextChanged += TextArea_TextChanged;
            Closed += (sender, e) =>
            {
                textArea.PreviewKeyDown -= TextArea_PreviewKeyDown;
                textArea.TextChanged -= TextArea_TextChanged;
            };
        }

        public CompletionList CompletionList { get; }

        internal void Insert(ICompletionData item, EventArgs e)
        {
            if (item != null)
            {
                int length = Math.Max(textArea.CaretIndex - startOffset, 0);
                item.Complete(textArea, new Segment(startOffset, length), e);
            }
            Close();
        }

        private void TextArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
            else if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                CompletionList.RequestInsertion(e);
                e.Handled = true;
            }
        }

        private void TextArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textArea.CaretIndex < startOffset)
            {
                Close();
                return;
            }
            string typed = textArea.Text.Substring(startOffset, textArea.CaretIndex - startOffset);
            CompletionList.SelectedItem = CompletionList.CompletionData.FirstOrDefault(d => d.Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase));
        }
    }
}
