/*
 * One grid row: a set of BlockGridProperty cells plus the identifying data of a block. The row
 * subscribes to the Change_Event of each property passed to the constructor and recounts its
 * changed properties on every event. It raises "Work_Event_WorkChangeCount" through ProgramManager
 * only when the row moves between having no changes and having some.
 */
using System.Collections.ObjectModel;

namespace Ralrero
{
    internal class BlockGridCollection
    {
        private bool _haschanges=false;
        private string _file_name;
        private string _file_path;
        private string _block_name;
        private ObservableCollection<BlockGridProperty> properties = new ObservableCollection<BlockGridProperty>();
        private string _layout_name;
        private string _block_id;
        private int _row_color = 0;
        private int _changes_count;

        /// <summary>
        /// Only the properties passed here are subscribed. Properties added to the collection later
        /// do not notify the row. The null check covers an explicit null array argument.
        /// </summary>
        public BlockGridCollection(params BlockGridProperty[] new_properties)
        {
            if (new_properties != null)
            {
                foreach (BlockGridProperty bgp in new_properties)
                {
                    Properties.Add(bgp);
                    bgp.Change_Event += Child_Property_ChangeEvent;
                }
            }
        }

        public ObservableCollection<BlockGridProperty> Properties
        {
            get => properties;
        }

        public string Block_ID { get => _block_id; set => _block_id = value; }
        public string FileName { get => _file_name; set => _file_name = value; }
        public string File_Path { get => _file_path; set => _file_path = value; }
        public string BlockName { get => _block_name; set => _block_name = value; }
        public string Layout_Name { get => _layout_name; set => _layout_name = value; }
        public int Row_Color { get => _row_color; set => _row_color = value; }
        public int Changes_Count { get => _changes_count; set => _changes_count = value; }

        /// <summary>
        /// Reports only transitions. For example, a count going from 0 to 1 raises the command, 1
        /// to 2 raises nothing, and 2 to 0 raises it again.
        /// </summary>
        public void Child_Property_ChangeEvent(object sender, Block_Child_EventArgs e)
        {
            int old_count = _changes_count;
            HasChanges();
            if (old_count == 0 && _changes_count >0)
            {
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount");
            }

            if (old_count > 0 && _changes_count ==0)
            {
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount");
            }

        }

        /// <summary>
        /// Resets the count and recounts it from each property's HasChange, so the result never
        /// depends on earlier events.
        /// </summary>
        public bool HasChanges()
        {
            _changes_count= 0;
            bool haschanges = false ;
            foreach(BlockGridProperty bgp in properties)
            {
                if (bgp.HasChange)
                {
                    _changes_count++;
                    haschanges= true;
                }


            }
            _haschanges=haschanges ;
            return haschanges;
        }

        /// <summary>
        /// Each property reset raises Change_Event(false) through its Value setter, so the handler
        /// above recounts after each one. The notice fires once, when the last changed property is
        /// cleared.
        /// </summary>
        public void Reset_Old_is_New()
        {
            foreach (BlockGridProperty bgp in properties)
            {
                bgp.Reset_Old_is_New();
            }

        }




    }
}
