/*
 * Contract for a named work item that keeps a count of its changes.
 */
namespace Ralrero {
    public interface IWork {
        string Work_Name {
            get;
            set;
        }
        int Work_Change_Count {
            get;
            set;
        }
    }
}
