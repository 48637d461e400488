/*
 * Holds drawing data in memory as a three-level tree: a collection of files, each file an
 * observable list of blocks, and each block an observable list of attributes. Change tracking is
 * pulled rather than pushed. Callers set an attribute's Has_Change flag, a block compares its
 * layout with a remembered old layout and scans its attributes, and a file counts its changed
 * blocks whenever Has_Changes is read. AcadFile.Has_Changes must be read first to refresh each
 * file's ChangeCount before GetChangeCount sums them. Reset_Old_New turns the current values into
 * the new baseline.
 */
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;

namespace Ralrero
{
    class AcadBlockDataCollection : Collection<AcadFile>
    {
        public int _changecount = 0;
        /// <summary>
        /// Sums each file's ChangeCount, which is only as current as the last read of that file's
        /// Has_Changes. For example, files holding counts 2 and 3 give 5, and an empty collection
        /// gives 0. The getter overwrites _changecount, so a value stored through the setter is
        /// lost on the next read.
        /// </summary>
        public int GetChangeCount
        {
            get
            {
                _changecount = 0;
                foreach (AcadFile af in this)
                {
                    _changecount += af.ChangeCount;
                }


                return _changecount;
            }
            set
            {
                _changecount = value;
            }
        }

        public AcadBlockDataCollection() : base ()
        {
            

        }






    }



    class AcadFile : ObservableCollection<AcadBlock>
    {
        private string file_name;
        private string file_path;
        private bool has_changes;

        /// <summary>
        /// Number of changed blocks in this file. The Has_Changes getter recomputes it, and
        /// ChangeCount can also overwrite it directly.
        /// </summary>
        public int _changecount = 0;


        public AcadFile(string newfile_name, string newfile_path) :base ()
        {
            file_name = newfile_name;  
            file_path = newfile_path;
        }

        /// <summary>
        /// Copies each block's current layout into Old_Layout_Name and each attribute's value into
        /// Old_Value, and clears the attribute flags. Afterwards Has_Layout_Changes and
        /// Has_Attribute_Changes read false until something is edited again.
        /// </summary>
        public void Reset_Old_New()
        {
            foreach(AcadBlock a_block in this)
            {
                a_block.Old_Layout_Name = a_block.Layout_Name;
                foreach(AcadAttribute att in a_block)
                {
                    att.Old_Value = att.Att_Value;
                    att.Has_Change = false; 
                }


            }


          

        }

        public string File_Name { get => file_name; set => file_name = value; }
        public string File_Path { get => file_path; set => file_path = value; }
        public int ChangeCount
        {
            get => _changecount;
            set
            {
                _changecount = value;
            }

        }
        /// <summary>
        /// Recounts changed blocks on every read and stores the count in _changecount as a side
        /// effect. A block with both layout and attribute changes counts once. For example, one
        /// block changed only in layout plus one changed in both gives true with a count of 2. The
        /// setter only stores has_changes, which the getter never reads.
        /// </summary>
        public bool Has_Changes
        {
            get
            {
                _changecount = 0;
                bool haschanges = false;
                foreach (AcadBlock ab in this)
                {
                    if(ab.Has_Attribute_Changes    ||     ab.Has_Layout_Changes)
                    {
                        haschanges = true;
                        _changecount++;
                    }

                }

                has_changes=haschanges;
                return haschanges;
            }
            set
            {
                has_changes=value;  
            }
        }
    }
    /// <summary>
    /// A block with its attributes. The constructor sets both layout fields to the same name, so a
    /// new block starts with no layout change.
    /// </summary>
    class AcadBlock : ObservableCollection<AcadAttribute>
    {
        private string block_id;
        private string block_name;
        private string layout_name;
        private string old_layout_name;
        private bool has_attribute_changes;
        private bool has_layout_changes ;
        string point_x;
        string point_y;
        string point_z;
        string ins_point_s;
        /// <summary>
        /// Starts at the origin. The string point fields below are separate values, and nothing
        /// here keeps them in step with this Point3D.
        /// </summary>
        private Point3D ins_point_d = new Point3D(0 ,0 ,0);




        public AcadBlock(string newblock_id, string newblock_name, string newlayout_name) : base()
        {
            block_id = newblock_id;
            block_name = newblock_name;
            layout_name = newlayout_name;
            old_layout_name = newlayout_name;


        }

        public string Block_Name
        {
            get => block_name;
            set => block_name = value;
        }

        public string Block_Id { get => block_id; set => block_id = value; }
        /// <summary>
        /// The flag is measured against the remembered old layout, so setting the original name
        /// back clears it.
        /// </summary>
        public string Layout_Name
        {
            get => layout_name;
            set
            {
                if(value == old_layout_name)
                {
                    has_layout_changes = false;

                }
                else
                {
                    has_layout_changes = true;
                }
                layout_name = value;
            }
        }
        public Point3D Ins_Point_D { get => ins_point_d; set => ins_point_d = value; }
        public string Ins_Point_S { get => ins_point_s; set => ins_point_s = value; }
        public string Point_X { get => point_x; set => point_x = value; }
        public string Point_Y { get => point_y; set => point_y = value; }
        public string Point_Z { get => point_z; set => point_z = value; }
        /// <summary>
        /// The getter recomputes the flag from the two layout fields, so a value written through
        /// the setter is replaced on the next read.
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
            set=> has_layout_changes = value;
               

        }

        public string Old_Layout_Name { get => old_layout_name; set => old_layout_name = value; }
        /// <summary>
        /// True if any attribute has its Has_Change flag set; a block with no attributes gives
        /// false. The getter does not compare Att_Value with Old_Value, so it depends on whoever
        /// edits a value also setting the flag.
        /// </summary>
        public bool Has_Attribute_Changes
        {
            get
            {
                bool hasatt = false;
                foreach (AcadAttribute attribute in this)
                {
                    if (attribute.Has_Change)
                    {
                        hasatt = true;
                    }


                }

                has_attribute_changes = hasatt;

                return hasatt;
            }
            set => has_attribute_changes = value;


        }
    }

    /// <summary>
    /// Plain data holder. Att_Value and Value share one backing field, and setting either one
    /// leaves Has_Change untouched.
    /// </summary>
    class AcadAttribute
    {
        string _tag;
        string _prompt;
        string _att_value;
        string _old_value;
        bool _has_change;


        string _text_style;
        string _text_justifcation;
        string _text_height;
        string _text_rotation;
        string _text_layer;
        string _text_color;

        public string Tag { get => _tag; set => _tag = value; }
        public string Prompt { get => _prompt; set => _prompt = value; }
        public string Att_Value { get => _att_value; set => _att_value = value; }
        public string Value { get => _att_value; set => _att_value = value; }
        public string Old_Value { get => _old_value; set => _old_value = value; }
        public bool Has_Change { get => _has_change; set => _has_change = value; }
        public string Text_Style { get => _text_style; set => _text_style = value; }
        public string Text_Justifcation { get => _text_justifcation; set => _text_justifcation = value; }
        public string Text_Height { get => _text_height; set => _text_height = value; }
        public string Text_Rotation { get => _text_rotation; set => _text_rotation = value; }
        public string Text_Layer { get => _text_layer; set => _text_layer = value; }
        public string Text_Color { get => _text_color; set => _text_color = value; }
    }

}
