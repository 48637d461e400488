/*
 * Holds an in-memory model of block edits per drawing: a collection of files, each file an
 * observable list of blocks, each block an observable list of attributes. Change state is worked
 * out when it is read. An attribute's Has_Change is a plain stored flag. A block ORs its
 * attributes' flags, and compares its current layout name with its old one. A file counts its
 * changed blocks into ChangeCount, and the collection sums those counts. The file-level counts are
 * only current after Has_Changes has been read on each file. Ralrero_WB fills this model from the
 * block changes file.
 */
using System;
using System.Collections.ObjectModel;

namespace RalreRo_IO_2122
{

    /// <summary>
    /// Holds one AcadFile per drawing, plus the session id the data was loaded for; Ralrero_WB
    /// rebuilds it when that id no longer matches the registry.
    /// </summary>
    class AcadBlockDataCollection : Collection<AcadFile>
    {
        public int _changecount = 0;
        /// <summary>
        /// The getter overwrites _changecount with the sum of each file's ChangeCount, so file
        /// counts 2 and 0 give 2. It does not recount the files itself, and any value stored by the
        /// setter is replaced at the next read.
        /// </summary>
        public int GetChangeCount
        {
            get
            {
                _changecount = 0;
                foreach (AcadFile file in this)
                {
                    _changecount += file.ChangeCount;
                }
                return _changecount;
            }
            set { _changecount = value; }
        }
        /// <summary>
        /// Compared with the work session id to decide whether the cached block data still applies;
        /// it is empty until Ralrero_WB fills it.
        /// </summary>
        public string session = "";
    }

    /// <summary>
    /// One drawing: its file name, its full path and the blocks recorded for it.
    /// </summary>
    class AcadFile : ObservableCollection<AcadBlock>
    {
        private string file_name, file_path;
        private bool has_changes;
        /// <summary>
        /// Only the Has_Changes getter writes this; ChangeCount just returns it.
        /// </summary>
        public int _changecount = 0;

        public AcadFile(string newfile_name, string newfile_path)
        {
            file_name = newfile_name;
            file_path = newfile_path;
        }

        public string File_Name
        {
            set
            {
                file_name = value;
            }
            get
            {
                return file_name;
            }
        }

        public string File_Path
        {
            set
            {
                file_path = value;
            }
            get
            {
                return file_path;
            }
        }
        public int ChangeCount
        {
            get
            {
                return _changecount;
            }
            set { _changecount = value; }
        }
        /// <summary>
        /// The getter recounts from scratch. It zeroes _changecount, then adds one for each block
        /// with attribute or layout changes, so a block with both counts once. Three blocks with
        /// one of them changed give true and a count of 1. The setter's value is replaced at the
        /// next read.
        /// </summary>
        public bool Has_Changes
        {
            get
            {
                _changecount = 0;
                Boolean ret = false;

                foreach (AcadBlock ab in this)
                {
                    if (ab.Has_Attribute_Changes || ab.Has_Layout_Changes)
                    {
                        ret = true;
                        _changecount++;
                    }
                }
                has_changes = ret;
                return ret;
            }
            set
            {
                has_changes = value;
            }
        }
    }

    /// <summary>
    /// One block reference, keyed by its handle text in Block_Id, with its current layout name, its
    /// original layout name and its attributes.
    /// </summary>
    class AcadBlock : ObservableCollection<AcadAttribute>
    {
        private string block_id, block_name, layout_name, old_layout_name;
        private bool has_attribute_changes, has_layout_changes;
        /// <summary>
        /// The old and new layout names start equal, so a new block shows no layout change until
        /// Layout_Name or Old_Layout_Name differs.
        /// </summary>
        public AcadBlock(string newblock_id, string newblock_name, string newlayout_name)
        {
            block_id = newblock_id;
            block_name = newblock_name;
            layout_name = newlayout_name;
            old_layout_name = newlayout_name;
        }

        public string Block_Name
        {
            set
            {
                block_name = value;
            }
            get
            {
                return block_name;
            }
        }

        public string Block_Id
        {
            set
            {
                block_id = value;
            }
            get
            {
                return block_id;
            }
        }

        /// <summary>
        /// Compares the new name with old_layout_name at once, so setting the name back to the
        /// original clears the change.
        /// </summary>
        public string Layout_Name
        {
            set
            {
                if (value == old_layout_name)
                {
                    has_layout_changes = false;
                }
                else
                {
                    has_layout_changes = true;
                }
                layout_name = value;
            }
            get
            {
                return layout_name;
            }
        }
        /// <summary>
        /// The getter always derives the result by comparing the two names, so a value stored by
        /// the setter lasts only until the next read.
        /// </summary>
        public bool Has_Layout_Changes
        {
            get
            {
                if (layout_name == old_layout_name)
                {
                    has_layout_changes = false;
                }
                else
                {
                    has_layout_changes = true;
                }
                return has_layout_changes;
            }
            set
            {
                has_layout_changes = value;
            }
        }
        public string Old_Layout_Name
        {
            set
            {
                old_layout_name = value;
            }
            get
            {
                return old_layout_name;
            }
        }
        /// <summary>
        /// True when any attribute's Has_Change is set; an empty block gives false. The stored flag
        /// is replaced on every read.
        /// </summary>
        public bool Has_Attribute_Changes
        {
            set
            {
                has_attribute_changes = value;
            }
            get
            {
                Boolean ret = false;
                foreach (AcadAttribute aa in this)
                {
                    if (aa.Has_Change)
                    {
                        ret = true;
                    }
                }
                has_attribute_changes = ret;
                return ret;
            }
        }
    }

    /// <summary>
    /// Plain value holder. Nothing here derives Has_Change from Old_Value; whoever fills the object
    /// sets it.
    /// </summary>
    class AcadAttribute
    {
        private string _tag, _prompt, _att_value, _old_value, _text_style, _text_justifcation, _text_height, _text_rotation, _text_layer, _text_color;
        private Boolean _has_change;
        public string Tag
        {
            set
            {
                _tag = value;
            }
            get
            {
                return _tag;
            }
        }
        public string Prompt
        {
            set
            {
                _prompt = value;
            }
            get
            {
                return _prompt;
            }
        }
        public string Att_Value
        {
            set
            {
                _att_value = value;
            }
            get
            {
                return _att_value;
            }
        }
        /// <summary>
        /// Same field as Att_Value under a second name; writing either changes both.
        /// </summary>
        public string Value
        {
            set
            {
                _att_value = value;
            }
            get
            {
                return _att_value;
            }
        }
        public string Old_Value
        {
            set
            {
                _old_value = value;
            }
            get
            {
                return _old_value;
            }
        }
        public bool Has_Change
        {
            set
            {
                _has_change = value;
            }
            get
            {
                return _has_change;
            }
        }
        public string Text_Style
        {
            set
            {
                _text_style = value;
            }
            get
            {
                return _text_style;
            }
        }
        public string Text_Justifcation
        {
            set
            {
                _text_justifcation = value;
            }
            get
            {
                return _text_justifcation;
            }
        }
        public string Text_Height
        {
            set
            {
                _text_height = value;
            }
            get
            {
                return _text_height;
            }
        }
        public string Text_Rotation
        {
            set
            {
                _text_rotation = value;
            }
            get
            {
                return _text_rotation;
            }
        }
        public string Text_Layer
        {
            set
            {
                _text_layer = value;
            }
            get
            {
                return _text_layer;
            }
        }
        public string Text_Color
        {
            set
            {
                _text_color = value;
            }
            get
            {
                return _text_color;
            }
        }
    }
}
