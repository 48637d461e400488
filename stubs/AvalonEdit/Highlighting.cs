// Stand-in for the AvalonEdit editor control (ICSharpCode.AvalonEdit), because AvalonEdit is not
// served here. The highlighting part: an .xshd definition is read for its name; the plain text
// area of this stand-in draws no colours. Only the members the program (003) calls.
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>
    /// The shared place that loaders may ask for other definitions.
    /// </summary>
    public sealed class HighlightingManager
    {
        private HighlightingManager()
        {
        }

        public static HighlightingManager Instance { get; } = new HighlightingManager();
    }

    internal sealed class XshdDefinition : IHighlightingDefinition
    {
        public XshdDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads a whole .xshd document (its root element must be SyntaxDefinition) and returns
        /// the definition named by the root's name attribute. Throws XmlException otherwise.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            reader.MoveToContent();
            if (reader.LocalName != "SyntaxDefinition")
                throw new XmlException("Not a highlighting definition: the root element is " + reader.LocalName + ".");
            string name = reader.GetAttribute("name");
            while (reader.Read())
            {
            }
            return new XshdDefinition(name);
        }
    }
}
