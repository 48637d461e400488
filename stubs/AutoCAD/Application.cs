// Stand-in for the AutoCAD .NET API (the host's runtime, application and editor parts), because
// AutoCAD itself can't be had here. Only the members the plug-in (001) and the example host call.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// Marks a public method as a command; the host runs it when the command's name is entered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; }
    }

    /// <summary>
    /// The error the drawing database throws; the message names the failure.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    using Autodesk.AutoCAD.ApplicationServices;

    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    using Autodesk.AutoCAD.EditorInput;

    public sealed class DocumentCollection
    {
        public Document MdiActiveDocument { get; } = new Document();
    }

    public sealed class Document
    {
        public Editor Editor { get; } = new Editor();
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// The command line; messages go to standard output.
    /// </summary>
    public sealed class Editor
    {
        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
        }
    }
}

namespace Autodesk.AutoCAD.LayerManager
{
    // The plug-in imports this namespace but uses none of its types; this keeps the namespace.
    internal static class NamespaceHolder
    {
    }
}
