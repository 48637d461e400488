/*
 * Hosts a script editor built on AvalonEdit. The constructor loads the one embedded ".xshd"
 * resource as a highlighting definition, and the Loaded handler applies it to the editor. Typing
 * "½" opens a completion list, and the next keystroke that is not a letter or digit inserts the
 * selected entry. Moving the mouse finds the word under the pointer and asks
 * ProgramManager.This.pt_Acad_Command for its help text, which is shown in one shared tooltip;
 * pressing F1 while that tooltip is open launches the word's URL. Toolbar, combobox and
 * text-change events are passed on as named commands through
 * ProgramManager.This.RaiseCommandEvent.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace Ralrero
{
    public partial class Panel_Main_BatchScript : UserControl
    {
        // Mit AvalonEdit.HighlightingManager
        public IHighlightingDefinition customHighlighting;
        // Rider für AutoCompletion
        CompletionWindow completionWindow;
        //ToolTip
        public ContextMenu cmTooltip_Command;
        /// <summary>
        /// One ToolTip instance attached to the editor; OnMouseMove opens and closes it, and
        /// Script_textbox_KeyDown reads IsOpen to decide whether F1 does anything.
        /// </summary>
        public ToolTip pt_toolTip;
        public Panel_Main_BatchScript pt_Panel_Main_BatchScript;
        public StackPanel toolTip_stackPanel;
        public Label toolTip_Label;
        public Label toolTip_help;
        public TextBlock toolTip_TextBlock;

        public Panel_Main_BatchScript()
        {
            // Mit AvalonEdit.HighlightingManager

            pt_Panel_Main_BatchScript = this;

            // Load our custom highlighting definition
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // Single throws unless exactly one manifest resource name ends in ".xshd", so the
            // assembly must embed one such file and no more.
            string resourceName = myAssembly.GetManifestResourceNames().Single(str => str.EndsWith(".xshd"));

            using (Stream s = myAssembly.GetManifestResourceStream(resourceName))
            {
                if (s == null)
                {
                    MessageBox.Show("Cant find CustomHighlighting.xshd");
                }
                using (XmlReader reader = new XmlTextReader(s))
                {
                    // The definition is loaded against HighlightingManager.Instance, which acts as
                    // the resolver for any references to other definitions inside the xshd.
                    customHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                }
            }
            // InitializeComponent creates Script_textbox, so the handlers below can only be
            // attached after it has run.
            InitializeComponent();
            this.Script_textbox.TextArea.TextEntering += textEditor_TextArea_TextEntering;
            this.Script_textbox.TextArea.TextEntered += textEditor_TextArea_TextEntered;
            this.Script_textbox.MouseMove += OnMouseMove;
            // Create_Toltip must run before the next lines, otherwise toolTip_stackPanel would
            // still be null when it is set as the tooltip's Content.
            Create_Toltip();
            pt_toolTip = new ToolTip();
            pt_toolTip.Content = toolTip_stackPanel;
            this.Script_textbox.ToolTip = pt_toolTip;

        }

        /// <summary>
        /// Builds the tooltip content. On top is a wrapping TextBlock, at most 400 wide, whose text
        /// OnMouseMove replaces with help text. Below it is a fixed italic label with the F1 hint.
        /// </summary>
        private void Create_Toltip()
        {
            toolTip_stackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical
            };
            toolTip_TextBlock = new TextBlock()
            {
                Text = "Help Text",
                FontSize = 12,
                FontWeight = FontWeights.Normal,
                MaxWidth = 400,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0),
                Padding = new Thickness(2, 2, 2, 0)
            };
            toolTip_help = new Label()
            {
                Content = "Place the cursor on the word and press F1 for help.",
                FontSize = 12,
                FontWeight = FontWeights.Normal,
                FontStyle = FontStyles.Italic,
                Padding = new Thickness(2, 0, 2, 2),
                Margin = new Thickness(0)
            };

            toolTip_stackPanel.Children.Add(toolTip_TextBlock);
            toolTip_stackPanel.Children.Add(toolTip_help);

        }
        // ** Function: textEditor_Loaded

        /// <summary>
        /// Is called once the texteditor has finished loading. Here we apply the syntax definition to the textbox
        /// </summary>
        private void textEditor_Loaded(object sender, RoutedEventArgs e)
        {
            this.Script_textbox.SyntaxHighlighting = customHighlighting;
        }


        // Rider für AutoCompletion


        // ** Function: textEditor_TextArea_TextEntered

        /// <summary>
        /// This event is used to check whether a new Completition Window should be openedf
        /// </summary>
        private void textEditor_TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            // Only the "½" character opens the window, and the list always holds the same two
            // fixed entries.
            if (e.Text == "½")
            {
                completionWindow = new CompletionWindow(this.Script_textbox.TextArea);

                IList<ICompletionData> data = completionWindow.CompletionList.CompletionData;
                data.Add(new MyCompletionData("LAYER"));
                data.Add(new MyCompletionData("XREF"));

                completionWindow.Show();
                // Setting the field back to null when the window closes is what TextEntering
                // relies on: null means no window is open, so typed keys pass through unchanged.
                completionWindow.Closed += delegate
                {
                    completionWindow = null;
                };
            }
        }


        // ** Function: textEditor_TextArea_TextEntering

        /// <summary>
        /// Executed when the user is typing into the window - In this instance it determines whether the CW should be closed
        /// </summary>
        private void textEditor_TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0 && completionWindow != null)
            {
                // For example, with the window open, letters and digits keep narrowing the list,
                // while typing a space or "." commits the highlighted entry.
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    // Whenever a non-letter is typed while the completion window is open, insert the currently selected element.
                    completionWindow.CompletionList.RequestInsertion(e);
                }
            }
        }


        // ** Class: MyCompletionData

        /// <summary>
        /// A simple implementation of a class to add data to the completion window
        /// </summary>
        public class MyCompletionData : ICompletionData
        {
            /// <summary>
            /// Completion entry whose shown content and inserted text are both Text; it has no
            /// image, a generated description and a constant priority of 0.
            /// </summary>
            public MyCompletionData(string text)
            {
                this.Text = text;
            }

            public System.Windows.Media.ImageSource Image
            {
                get { return null; }
            }

            public string Text { get; private set; }

            public object Content
            {
                get { return this.Text; }
            }

            public object Description
            {
                get { return "Description for " + this.Text; }
            }

            public double Priority
            {
                get { return 0; }
            }

            /// <summary>
            /// Replaces the segment the completion window tracked, meaning the text typed since it
            /// opened, with this entry's Text.
            /// </summary>
            public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
            {
                textArea.Document.Replace(completionSegment, this.Text);
            }
        }



        // -------------------------------------------------- ** Button *** --------------------------------
        private void Button_Click_Test(object sender, RoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Test");
        }

        private void Button_Click_Refresh(object sender, RoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Refresh");
        }

        // -------------------------------------------------- ** Combobox *** --------------------------------
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (File_Name != null)
            {
                // Index 4 is "Sheets whose name", the only choice that needs the extra
                // contains/does not contain options.
                if (Layout_Combobox.SelectedIndex == 4)
                {
                    StackPanel_ExOptions.Visibility = Visibility.Visible;
                }
                else
                {
                    StackPanel_ExOptions.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void ComboBox_SelectionChanged_Size(object sender, SelectionChangedEventArgs e)
        {

            if (File_Name != null)
            {
                // Matches the selected ListBoxItem's Content as text; for example, "14px" sets
                // FontSize to 14, and any string not listed leaves the size unchanged.
                switch ((string)((sender as ComboBox).SelectedItem as ListBoxItem).Content)
                {
                    case "8px":
                        Script_textbox.FontSize = 8;
                        break;
                    case "9px":
                        Script_textbox.FontSize = 9;
                        break;
                    case "10px":
                        Script_textbox.FontSize = 10;
                        break;
                    case "11px":
                        Script_textbox.FontSize = 11;
                        break;
                    case "12px":
                        Script_textbox.FontSize = 12;
                        break;

                    case "13px":
                        Script_textbox.FontSize = 13;
                        break;
                    case "14px":
                        Script_textbox.FontSize = 14;
                        break;
                    case "15px":
                        Script_textbox.FontSize = 15;
                        break;

                    case "16px":
                        Script_textbox.FontSize = 16;
                        break;


                    case "17px":
                        Script_textbox.FontSize = 17;
                        break;
                    case "18px":
                        Script_textbox.FontSize = 18;
                        break;
                    case "19px":
                        Script_textbox.FontSize = 19;
                        break;
                    case "20px":
                        Script_textbox.FontSize = 20;
                        break;
                    case "21px":
                        Script_textbox.FontSize = 21;
                        break;
                    case "22px":
                        Script_textbox.FontSize = 22;
                        break;
                    case "23px":
                        Script_textbox.FontSize = 23;
                        break;
                    case "24px":
                        Script_textbox.FontSize = 24;
                        break;
                }
            }
        }
        // Toolbar
        private void Button_Click_Toolbar(object sender, RoutedEventArgs e)
        {
            // Dispatches on the button's Name, and names not listed are ignored. Save and SaveAs
            // also pass File_Name.Content with the command.
            switch (((Button)sender).Name)
            {
                case "Work_Command_ScriptBatch_OpenFile":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_OpenFile");
                    break;
                case "Work_Command_ScriptBatch_Save":
                    // Hier speichern ohne Abfrage des Namens
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Save", this.File_Name.Content);
                    break;
                case "Work_Command_ScriptBatch_SaveAs":
                    // Hier Abfrage des Namens
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_SaveAs", this.File_Name.Content);
                    break;
                case "Work_Command_ScriptBatch_Tools_PointCoord":
                    // For the AutoCAD tools, the raised command name differs from the button name
                    // by an inserted "AutoCAD_".
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_PointCoord");
                    break;
                case "Work_Command_ScriptBatch_Tools_BoxCoord":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_BoxCoord");
                    break;
                case "Work_Command_ScriptBatch_Tools_URL":
                    // A Click that bubbles up from a CheckBox inside this button is ignored, so
                    // toggling the checkbox does not raise the URL command.
                    if (e.OriginalSource is CheckBox)
                        break;
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_URL");
                    break;
                case "Work_Command_ScriptBatch_Tools_BlockName":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_BlockName");
                    break;
            }
        }

        private void Script_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (File_Name != null)
            {
                // Every edit raises the change-count event once File_Name exists.
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount");
            }
        }

        /// <summary>
        /// The last word found under the mouse pointer, not under the text caret. OnMouseMove sets
        /// it and the F1 handler reads it; "" means no word.
        /// </summary>
        private string wordUnderCaret = "";
        /// <summary>
        /// Maps the mouse point to a document position, reports its line and column to the status
        /// bar, and then expands the offset to the word borders on each side. It returns "" when
        /// the pointer is off the text, no border is found, or it rests on whitespace.
        /// </summary>
        private string GetWordAtMousePosition(MouseEventArgs e)
        {
            TextViewPosition? position = this.Script_textbox.GetPositionFromPoint(e.GetPosition(this.Script_textbox));
            if (position == null)
                return string.Empty;
            int line = position.Value.Line;
            int column = position.Value.Column;
            int mouseOffset = this.Script_textbox.Document.GetOffset(line, column);

            ProgramManager.This.RaiseMessageEvent("Statusbar_UserInfo", "", "line:" + line + " column:" + column + "");

            // When the pointer is past the last character, the offset equals TextLength; stepping
            // back one keeps the one-character read below inside the document.
            if (mouseOffset >= this.Script_textbox.Document.TextLength)
                mouseOffset = mouseOffset - 1;

            // TextUtilities.GetNextCaretPosition  -> Offset 0 Beginn; Offset n Ende;
            int startOffset = TextUtilities.GetNextCaretPosition(this.Script_textbox.Document, mouseOffset, LogicalDirection.Backward, CaretPositioningMode.WordBorder);
            int endOffset = TextUtilities.GetNextCaretPosition(this.Script_textbox.Document, mouseOffset, LogicalDirection.Forward, CaretPositioningMode.WordBorder);

            if (endOffset == -1 || startOffset == -1)
                return string.Empty;

            // A gap between words still has borders on both sides, so the character under the
            // pointer is checked so that whitespace gives no word.
            if (string.IsNullOrWhiteSpace(this.Script_textbox.Document.GetText(mouseOffset, 1)))
                return string.Empty;

            return this.Script_textbox.Document.GetText(startOffset, endOffset - startOffset);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            wordUnderCaret = GetWordAtMousePosition(e);
            if (wordUnderCaret != "")
            {
                // An empty help string counts as "no help". Otherwise the text from Get_Type is
                // added after the help text, separated by a space.
                string tooltip = ProgramManager.This.pt_Acad_Command.Get_Toltip(wordUnderCaret);
                // The tooltip only opens for words that have help text. Hovering over an unknown
                // word closes it.
                if (tooltip != "")
                {
                    toolTip_TextBlock.Text = tooltip;
                    toolTip_TextBlock.Text = toolTip_TextBlock.Text + " " + ProgramManager.This.pt_Acad_Command.Get_Type(wordUnderCaret);
                    pt_toolTip.IsOpen = true;
                }
                else
                {
                    pt_toolTip.IsOpen = false;
                }
            }
            else
            {
                pt_toolTip.IsOpen = false;
                wordUnderCaret = "";
            }
        }

        private void Script_textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 acts only while the tooltip is open and a word is known, so it follows the URL of
            // the word whose help is showing; an empty URL does nothing.
            if (e.Key == Key.F1)
            {
                if (pt_toolTip.IsOpen == true)
                {
                    if (wordUnderCaret != "")
                    {
                        string url = ProgramManager.This.pt_Acad_Command.Get_Url(wordUnderCaret);
                        if (url != "")
                        {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same effect as the other TextChanged handler, for an event that passes plain EventArgs.
        /// </summary>
        private void Script_textbox_TextChanged(object sender, EventArgs e)
        {
            if (File_Name != null)
            {
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount");
            }
        }

        private void Script_textbox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Holding left Ctrl or left Shift while turning the wheel steps Compbox_Size by one
            // item: up increases the index (3 becomes 4), down decreases it but not below 0. The
            // event is not marked handled.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl)) || (Keyboard.IsKeyDown(Key.LeftShift)))
            {
                if (e.Delta > 0)
                {
                    if (Compbox_Size.Items.Count > Compbox_Size.SelectedIndex)
                        Compbox_Size.SelectedIndex = Compbox_Size.SelectedIndex + 1;
                }
                else
                {
                    if (Compbox_Size.SelectedIndex > 0)
                        Compbox_Size.SelectedIndex = Compbox_Size.SelectedIndex - 1;
                }
            }
        }

        private void Script_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            StackPanel_Tools.IsEnabled = true;
        }
        /// <summary>
        /// Losing focus also leaves StackPanel_Tools enabled, so its buttons stay usable after
        /// focus moves to them.
        /// </summary>
        private void Script_textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            StackPanel_Tools.IsEnabled = true;
        }
    }
}
