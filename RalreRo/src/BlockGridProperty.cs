/*
 * A single editable cell value that tracks changes against a remembered old value. The Value
 * setter ignores writes to "File Name", and to "Layout" when moving to or from "Model". Otherwise
 * it stores the value, sets HasChange by comparing with the old value, raises Change_Event
 * carrying that flag, and raises PropertyChanged for binding. Reset_Old_is_New makes the current
 * value the baseline.
 */
using System;
using System.ComponentModel;
using System.Windows ;
using System.Windows.Controls ;

namespace Ralrero
{
    public class BlockGridProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event Block_Child_EventHandler Change_Event;
        private string _value;
        private string _status;
        private string _oldvalue;
        private bool _haschange;

        /// <summary>
        /// Does nothing when no row has subscribed.
        /// </summary>
        protected virtual void OnChange(Block_Child_EventArgs e)
        {
            if (Change_Event != null)
            {
                Change_Event(this, e);
            }
        }
        private string _cellstyle = "StyleDataGridCell";



        public BlockGridProperty(string name, string value, string status)
        {
            this.Name = name;
            this._value = value;
            this._oldvalue = value;
            this.Status = status;
            this._haschange = false;
        }

        public string Name { get; private set; }

        public string Status { get => _status; set => _status = value; }

        /// <summary>
        /// Assigning the equal value through Value runs the setter's no-change branch, so
        /// Change_Event(false) reaches the parent row. The final HasChange = false also covers
        /// names whose writes the setter ignores.
        /// </summary>
        public void Reset_Old_is_New()
        {
            _oldvalue = _value;
            Value = _oldvalue;
            HasChange = false;
        }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the flag keeps its value.
        /// </summary>
        public bool HasChange {
            get => _haschange;
            set
            {
                _haschange = value;
                OnPropertyChanged("HasChange");
            }
        }

        public string CellStyle { get => _cellstyle;  set => _cellstyle = value; }
        public string Oldvalue { get => _oldvalue; set => _oldvalue = value; }

        public string Value
        {
            get { return _value; }
            set
            {
                if (Name != "File Name")
                {
                    // Layout example: "Sheet1" to "Model" is ignored, "Model" to anything is
                    // ignored, and "Sheet1" to "Sheet2" is stored. Ignored writes raise no events.
                    // Paste in the grid goes through this setter, so pasted values obey the same
                    // rules.
                    if (Name != "Layout" || (Name == "Layout" && (!(_value == "Model")) && (!(value == "Model"))))
                    {
                            _value = value;
                            // Plain string equality with the baseline. Typing the old value back
                            // clears HasChange and sends Change_Event(false), so the row's count
                            // can drop back.
                            if (_value != _oldvalue)
                            {
                                HasChange = true;
                                Block_Child_EventArgs write = new Block_Child_EventArgs(true);
                                OnChange(write);

                            
                            }
                            else
                            {
                                HasChange = false;
                                Block_Child_EventArgs write = new Block_Child_EventArgs(false);
                                OnChange(write);

                            }

                            OnPropertyChanged("Value");
                    }
                }

            }
        }
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
    /// <summary>
    /// Carries the changed/unchanged flag. Change and AlarmText both return the same value.
    /// </summary>
    public class Block_Child_EventArgs : EventArgs
    {
        private readonly bool _change;
        public Block_Child_EventArgs(bool ch)
        {
            _change = ch;
        }

        public bool Change { get => _change; }
        public bool AlarmText { get => _change; }
    }
}
