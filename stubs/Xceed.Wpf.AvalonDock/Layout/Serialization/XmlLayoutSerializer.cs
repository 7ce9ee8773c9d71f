// Stand-in for Xceed.Wpf.AvalonDock: saves a docking manager's layout as XML and loads it back, handing each saved
// document or tool the content that the current layout holds under the same ContentId.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    /// <summary>
    /// Unlike AvalonDock's serializer, this one has no LayoutSerializationCallback event, so an
    /// application cannot supply or cancel content per ContentId. Content comes only from items of
    /// the current layout that have the same ContentId.
    /// </summary>
    public class XmlLayoutSerializer
    {
        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        /// <summary>
        /// Only RootPanel is written, with just Orientation, pane names, ContentId and Title.
        /// AvalonDock also saves floating windows, the side anchor areas, sizes and selection
        /// state.
        /// </summary>
        public void Serialize(string filepath)
        {
            var root = _manager.Layout;
            var document = new XDocument(new XElement(nameof(LayoutRoot), root.RootPanel == null ? null : Write(root.RootPanel)));
            document.Save(filepath);
        }

        public void Deserialize(string filepath)
        {
            using (var stream = File.OpenRead(filepath))
            {
                Deserialize(stream);
            }
        }

        public void Deserialize(Stream stream)
        {
            var document = XDocument.Load(stream);
            if (document.Root?.Name.LocalName != nameof(LayoutRoot))
            {
                throw new InvalidDataException("The layout file has no LayoutRoot element.");
            }

            var contents = _manager.Layout?.Descendents().OfType<LayoutContent>()
                .Where(c => !string.IsNullOrEmpty(c.ContentId))
                .GroupBy(c => c.ContentId)
                .ToDictionary(g => g.Key, g => g.First().Content) ?? new Dictionary<string, object>();

            var layout = new LayoutRoot();
            var panel = document.Root.Elements().Select(e => Read(e, contents)).OfType<LayoutPanel>().FirstOrDefault();
            layout.RootPanel = panel ?? new LayoutPanel(new LayoutDocumentPane());
            _manager.Layout = layout;
        }

        private static XElement Write(ILayoutElement element)
        {
            var xml = new XElement(element.GetType().Name);
            switch (element)
            {
                case LayoutPanel panel:
                    xml.SetAttributeValue(nameof(LayoutPanel.Orientation), panel.Orientation);
                    break;
                case LayoutAnchorablePane anchorablePane:
                    xml.SetAttributeValue(nameof(LayoutAnchorablePane.Name), anchorablePane.Name);
                    break;
                case LayoutDocumentPane documentPane:
                    xml.SetAttributeValue(nameof(LayoutDocumentPane.Name), documentPane.Name);
                    break;
                case LayoutContent content:
                    xml.SetAttributeValue(nameof(LayoutContent.ContentId), content.ContentId);
                    xml.SetAttributeValue(nameof(LayoutContent.Title), content.Title);
                    break;
            }

            if (element is ILayoutContainer container)
            {
                xml.Add(container.Children.Select(Write));
            }

            return xml;
        }

        private static ILayoutElement Read(XElement xml, IDictionary<string, object> contents)
        {
            var children = xml.Elements().Select(e => Read(e, contents)).Where(e => e != null).ToList();
            switch (xml.Name.LocalName)
            {
                case nameof(LayoutPanel):
                    var panel = new LayoutPanel();
                    if (Enum.TryParse((string)xml.Attribute(nameof(LayoutPanel.Orientation)), out Orientation orientation))
                    {
                        panel.Orientation = orientation;
                    }

                    children.OfType<LayoutElement>().ToList().ForEach(panel.Children.Add);
                    return panel;
                case nameof(LayoutAnchorablePane):
                    var anchorablePane = new LayoutAnchorablePane { Name = (string)xml.Attribute(nameof(LayoutAnchorablePane.Name)) };
                    children.OfType<LayoutAnchorable>().ToList().ForEach(anchorablePane.Children.Add);
                    return anchorablePane;
                case nameof(LayoutDocumentPane):
                    var documentPane = new LayoutDocumentPane { Name = (string)xml.Attribute(nameof(LayoutDocumentPane.Name)) };
                    children.OfType<LayoutContent>().ToList().ForEach(documentPane.Children.Add);
                    return documentPane;
                case nameof(LayoutAnchorGroup):
                    var anchorGroup = new LayoutAnchorGroup();
                    children.OfType<LayoutAnchorable>().ToList().ForEach(anchorGroup.Children.Add);
                    return anchorGroup;
                case nameof(LayoutAnchorable):
                    return Fill(new LayoutAnchorable(), xml, contents);
                case nameof(LayoutDocument):
                    return Fill(new LayoutDocument(), xml, contents);
                // Any other element, such as LayoutDocumentPaneGroup or LayoutAnchorablePaneGroup,
                // gives null, so its whole subtree is dropped. AvalonDock reads these groups back.
                default:
                    return null;
            }
        }

        private static LayoutContent Fill(LayoutContent content, XElement xml, IDictionary<string, object> contents)
        {
            content.ContentId = (string)xml.Attribute(nameof(LayoutContent.ContentId));
            content.Title = (string)xml.Attribute(nameof(LayoutContent.Title));
            if (content.ContentId != null && contents.TryGetValue(content.ContentId, out var value))
            {
                content.Content = value;
            }

            return content;
        }
    }
}
