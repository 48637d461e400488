using System;
using System.Collections.Generic;
using System.Windows;

namespace Ralrero
{
    public static class ClipboardHelper
    {
        /// <summary>
        /// Splits the clipboard text into rows of cells (cells split on tab). Copied cells end
        /// with a line break, so a last empty line is not a row.
        /// </summary>
        public static List<string[]> ParseClipboardData()
        {
            List<string[]> rows = new List<string[]>();
            string[] lines = Clipboard.GetText().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            int count = lines.Length;
            if (count > 1 && lines[count - 1] == "")
                count--;
            for (int i = 0; i < count; i++)
            {
                rows.Add(lines[i].Split('\t'));
            }
            return rows;
        }
    }
}
