// Stand-in for the AvalonEdit editor control (ICSharpCode.AvalonEdit), because AvalonEdit is not
// served here. The document part: the text of a text area, read and changed by offset, and the
// word-border search. Only the members the program (003) calls.
using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A run of text given by its start offset and length.
    /// </summary>
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
    }

    /// <summary>
    /// Text that can be searched.
    /// </summary>
    public interface ITextSource
    {
        string Text { get; }
    }

    internal sealed class Segment : ISegment
    {
        public Segment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }
        public int Length { get; }
    }

    /// <summary>
    /// The text of a text area. Lines are ended by '\n'; lines and columns count from 1.
    /// </summary>
    public sealed class TextDocument : ITextSource
    {
        private readonly TextBox box;

        internal TextDocument(TextBox box)
        {
            this.box = box;
        }

        public string Text => box.Text;

        public int TextLength => box.Text.Length;

        public string GetText(int offset, int length)
        {
            return box.Text.Substring(offset, length);
        }

        public int GetOffset(int line, int column)
        {
            string text = box.Text;
            int offset = 0;
            for (int i = 1; i < line; i++)
            {
                offset = text.IndexOf('\n', offset) + 1;
                if (offset == 0)
                    throw new ArgumentOutOfRangeException(nameof(line), line, "The document has fewer lines.");
            }
            return offset + column - 1;
        }

        /// <summary>
        /// Replaces the segment's text and puts the caret after the new text.
        /// </summary>
        public void Replace(ISegment segment, string text)
        {
            box.Select(segment.Offset, segment.Length);
            box.SelectedText = text;
            box.CaretIndex = segment.Offset + text.Length;
        }
    }

    public enum CaretPositioningMode
    {
        /// <summary>
        /// Stop where a word starts or ends (a word is a run of letters and digits).
        /// </summary>
        WordBorder
    }

    public static class TextUtilities
    {
        /// <summary>
        /// The next caret stop after (Forward) or before (Backward) the offset, not the offset
        /// itself; -1 when there is none in that direction.
        /// </summary>
        public static int GetNextCaretPosition(ITextSource textSource, int offset, LogicalDirection direction, CaretPositioningMode mode)
        {
            string text = textSource.Text;
            int step = direction == LogicalDirection.Forward ? 1 : -1;
            for (int position = offset + step; position >= 0 && position <= text.Length; position += step)
            {
                if (IsWordPart(text, position - 1) != IsWordPart(text, position))
                    return position;
            }
            return -1;
        }

        private static bool IsWordPart(string text, int index)
        {
            return index >= 0 && index < text.Length && char.IsLetterOrDigit(text[index]);
        }
    }
}
