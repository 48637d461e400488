// Stand-in for the AvalonEdit editor control (ICSharpCode.AvalonEdit), because AvalonEdit is not
// served here. Only the members the program (003) calls: the editor builds on WPF's TextBox, shows
// line numbers, and keeps the highlighting definition without drawing colours.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// A place in the text: 1-based line, and 1-based column of the caret position in that line.
    /// </summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }
        public int Column { get; }
    }

    /// <summary>
    /// The editor: a text area with a line-number column beside it.
    /// </summary>
    public class TextEditor : ContentControl
    {
        private readonly TextBlock lineNumbers;
        private readonly Border lineNumbersColumn;
        private readonly TranslateTransform lineNumbersOffset = new TranslateTransform();

        public TextEditor()
        {
            TextArea = new TextArea();
            lineNumbers = new TextBlock
            {
                Foreground = Brushes.Gray,
                TextAlignment = TextAlignment.Right,
                Padding = new Thickness(2, 0, 4, 0),
                RenderTransform = lineNumbersOffset
            };
            lineNumbersColumn = new Border { ClipToBounds = true, Child = lineNumbers, Visibility = Visibility.Collapsed };
            DockPanel.SetDock(lineNumbersColumn, Dock.Left);
            DockPanel panel = new DockPanel();
            panel.Children.Add(lineNumbersColumn);
            panel.Children.Add(TextArea);
            Content = panel;

            TextArea.TextChanged += (sender, e) =>
            {
                Update_LineNumbers();
                TextChanged?.Invoke(this, EventArgs.Empty);
            };
            // The numbers follow the text area's own vertical scrolling.
            TextArea.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((sender, e) => lineNumbersOffset.Y = -e.VerticalOffset));
            Update_LineNumbers();
        }

        public TextArea TextArea { get; }

        public TextDocument Document => TextArea.Document;

        public string Text
        {
            get { return TextArea.Text; }
            set { TextArea.Text = value; }
        }

        public int SelectionStart => TextArea.SelectionStart;

        /// <summary>
        /// Kept for the caller; the plain text area draws no colours.
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public bool ShowLineNumbers
        {
            get { return lineNumbersColumn.Visibility == Visibility.Visible; }
            set { lineNumbersColumn.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public event EventHandler TextChanged;

        /// <summary>
        /// The caret position nearest to a point given relative to the editor, or null when the
        /// point is not over text.
        /// </summary>
        public TextViewPosition? GetPositionFromPoint(Point point)
        {
            Point inArea = TranslatePoint(point, TextArea);
            int index = TextArea.GetCharacterIndexFromPoint(inArea, false);
            if (index < 0)
                return null;
            // Past the middle of the character the nearer caret position is the one after it.
            Rect leading = TextArea.GetRectFromCharacterIndex(index);
            Rect trailing = TextArea.GetRectFromCharacterIndex(index, true);
            if (inArea.X > (leading.Left + trailing.Left) / 2)
                index++;
            int line = TextArea.GetLineIndexFromCharacterIndex(Math.Min(index, Math.Max(TextArea.Text.Length - 1, 0)));
            return new TextViewPosition(line + 1, index - TextArea.GetCharacterIndexFromLineIndex(line) + 1);
        }

        private void Update_LineNumbers()
        {
            int count = TextArea.Text.Split('\n').Length;
            lineNumbers.Text = string.Join("\n", System.Linq.Enumerable.Range(1, count));
        }
    }
}
