// Stand-in for AutoCAD's COM type library (Autodesk.AutoCAD.Interop and
// Autodesk.AutoCAD.Interop.Common), because AutoCAD can't be had here.
// Interfaces only, with the members the COM wrapper (002) calls. Nothing implements them here:
// there is no COM on this machine, so AutoCAD can't be started or found and 002 reports that.
namespace Autodesk.AutoCAD.Interop
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.AutoCAD.Interop.Common;

    public interface AcadApplication
    {
        string Version { get; }
        bool Visible { get; set; }
        AcadApplication Application { get; }
        AcadDocuments Documents { get; }
        AcadDocument ActiveDocument { get; }
        long HWND { get; }
        AcadState GetAcadState();
    }

    public interface AcadState
    {
        bool IsQuiescent { get; }
    }

    public interface AcadDocuments
    {
        int Count { get; }
        AcadDocument Item(object Index);
        AcadDocument Open(string Name, object ReadOnly, object Password);
    }

    public interface AcadDocument
    {
        IEnumerable<AcadLayout> Layouts { get; }
        AcadLayout ActiveLayout { set; }
        bool ReadOnly { get; }
        string FullName { get; }
        AcadUtility Utility { get; }
        // [Optional] on an object parameter lets Close(true) compile; C# then passes Type.Missing.
        void Close(object SaveChanges, [Optional] object FileName);
        void SendCommand(string Command);
        void Activate();
    }

    public interface AcadUtility
    {
        object GetPoint(object Point, object Prompt);
        void GetEntity(out object Object, out object PickedPoint, object Prompt);
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public interface AcadLayout
    {
        string Name { get; }
    }

    public interface AcadBlockReference
    {
        string Name { get; }
    }
}
