// Stand-in for Mvp.Xml's XIncludingReader: an XmlReader that hands on the document read by the reader it
// wraps, with every XInclude directive (xi:include, namespace http://www.w3.org/2001/XInclude) replaced by
// what it points at. href is resolved against the including document's base URI; parse="xml" (the default)
// includes that document (itself expanded, or the nodes an xpointer(XPath) expression selects in it),
// parse="text" includes its text; an include that cannot be read uses its xi:fallback, else it fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Mvp.Xml.XInclude
{
    public class XIncludingReader : XmlReader
    {
        public static readonly XNamespace XIncludeNamespace = "http://www.w3.org/2001/XInclude";

        private readonly XmlReader reader;

        public XIncludingReader(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            // This stub loads and expands the whole document and every include here in the
            // constructor, so include errors surface on construction. The library's reader expands
            // includes as it reads.
            var document = XDocument.Load(reader, LoadOptions.SetBaseUri | LoadOptions.PreserveWhitespace);
            var baseUri = string.IsNullOrEmpty(reader.BaseURI) ? document.BaseUri : reader.BaseURI;
            Expand(document.Root, baseUri, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            this.reader = document.CreateReader();
        }

        private static void Expand(XElement element, string baseUri, HashSet<string> including)
        {
            if (element == null) return;
            foreach (var include in element.DescendantsAndSelf(XIncludeNamespace + "include").ToList())
            {
                if (include.Parent == null && include != element) continue;
                var replacement = Resolve(include, baseUri, including);
                if (include == element)
                {
                    throw new XmlException("The document element cannot be an xi:include.");
                }
                include.ReplaceWith(replacement);
            }
        }

        private static IEnumerable<XNode> Resolve(XElement include, string baseUri, HashSet<string> including)
        {
            var href = (string)include.Attribute("href") ?? string.Empty;
            // Any parse value other than "text" is taken as xml here, while the library rejects
            // unknown parse values as the XInclude rules require.
            var parse = (string)include.Attribute("parse") ?? "xml";
            var xpointer = (string)include.Attribute("xpointer");
            try
            {
                if (href.Length == 0)
                {
                    if (xpointer == null) throw new XmlException("xi:include needs href or xpointer.");
                    return Select(include.Document, xpointer).ToList();
                }
                var uri = string.IsNullOrEmpty(baseUri) ? new Uri(Path.GetFullPath(href)) : new Uri(new Uri(baseUri), href);
                if (parse == "text")
                {
                    var encodingName = (string)include.Attribute("encoding");
                    var encoding = encodingName == null ? Encoding.UTF8 : Encoding.GetEncoding(encodingName);
                    // This stub reads text only from a file at the URI's local path, while the
                    // library fetches text includes by URI, HTTP included.
                    return new XNode[] { new XText(File.ReadAllText(uri.LocalPath, encoding)) };
                }
                if (!including.Add(uri.AbsoluteUri))
                {
                    throw new XmlException("Inclusion loop at " + uri);
                }
                try
                {
                    var included = XDocument.Load(uri.AbsoluteUri, LoadOptions.SetBaseUri | LoadOptions.PreserveWhitespace);
                    Expand(included.Root, uri.AbsoluteUri, including);
                    // This stub gives included top-level elements no xml:base attribute, unlike
                    // the library, which by default fixes up the base URI of included content.
                    return (xpointer == null ? new XNode[] { included.Root } : Select(included, xpointer))
                        .Select(Copy).ToList();
                }
                finally
                {
                    including.Remove(uri.AbsoluteUri);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is XmlException)
            {
                var fallback = include.Element(XIncludeNamespace + "fallback");
                if (fallback == null) throw;
                return fallback.Nodes().Select(Copy).ToList();
            }
        }

        private static IEnumerable<XNode> Select(XDocument document, string xpointer)
        {
            // This stub understands only the xpointer() scheme and bare names; other schemes such
            // as element() or xmlns(), which the library's XPointer support handles, fall into the
            // bare-name case here.
            var expression = xpointer.StartsWith("xpointer(", StringComparison.Ordinal) && xpointer.EndsWith(")", StringComparison.Ordinal)
                ? xpointer.Substring(9, xpointer.Length - 10)
                : "id('" + xpointer + "')|//*[@id='" + xpointer + "']";
            return ((IEnumerable<object>)document.XPathEvaluate(expression)).OfType<XNode>();
        }

        private static XNode Copy(XNode node)
        {
            var element = node as XElement;
            if (element != null) return new XElement(element);
            var text = node as XText;
            if (text != null) return new XText(text.Value);
            return node;
        }

        public override int AttributeCount => reader.AttributeCount;
        public override string BaseURI => reader.BaseURI;
        public override int Depth => reader.Depth;
        public override bool EOF => reader.EOF;
        public override bool IsEmptyElement => reader.IsEmptyElement;
        public override string LocalName => reader.LocalName;
        public override string NamespaceURI => reader.NamespaceURI;
        public override XmlNameTable NameTable => reader.NameTable;
        public override XmlNodeType NodeType => reader.NodeType;
        public override string Prefix => reader.Prefix;
        public override ReadState ReadState => reader.ReadState;
        public override string Value => reader.Value;
        public override void Close() => reader.Close();
        public override string GetAttribute(int i) => reader.GetAttribute(i);
        public override string GetAttribute(string name) => reader.GetAttribute(name);
        public override string GetAttribute(string name, string namespaceURI) => reader.GetAttribute(name, namespaceURI);
        public override string LookupNamespace(string prefix) => reader.LookupNamespace(prefix);
        public override bool MoveToAttribute(string name) => reader.MoveToAttribute(name);
        public override bool MoveToAttribute(string name, string ns) => reader.MoveToAttribute(name, ns);
        public override bool MoveToElement() => reader.MoveToElement();
        public override bool MoveToFirstAttribute() => reader.MoveToFirstAttribute();
        public override bool MoveToNextAttribute() => reader.MoveToNextAttribute();
        public override bool Read() => reader.Read();
        public override bool ReadAttributeValue() => reader.ReadAttributeValue();
        public override void ResolveEntity() => reader.ResolveEntity();
    }
}
