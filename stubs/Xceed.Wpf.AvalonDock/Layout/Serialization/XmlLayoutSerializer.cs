// Stand-in for the AvalonDock XML layout serializer: saves and restores a docking manager's layout tree as XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class LayoutSerializationCallbackEventArgs : EventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model, object previousContent)
        {
            Model = model;
            Content = previousContent;
        }

        public LayoutContent Model { get; private set; }

        /// <summary>The content to show for Model; it starts as the content saved under the same ContentId.</summary>
        public object Content { get; set; }

        /// <summary>Set to drop Model from the restored layout.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Writes the panels, panes and contents (ContentId, Title, selection, sizes), the hidden
    /// panels and the floating contents. Reading builds a new layout: each content gets the
    /// content that the current layout holds under its ContentId, which LayoutSerializationCallback
    /// may replace or cancel; a content left without any is dropped.
    /// </summary>
    public class XmlLayoutSerializer
    {
        private readonly DockingManager m_Manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            m_Manager = manager;
        }

        public DockingManager Manager
        {
            get { return m_Manager; }
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public void Serialize(Stream stream)
        {
            var root = m_Manager.Layout;
            var floating = m_Manager.FloatingWindows.Select(w => w.Model).ToList();
            var xml = new XElement("LayoutRoot",
                new XElement("RootPanel", WritePanelAttributes(root.RootPanel), root.RootPanel.Children.Select(c => WriteElement((LayoutElement)c))),
                new XElement("Hidden", root.Hidden.Select(WriteContent)),
                new XElement("Floating", floating.Select(WriteContent)));
            new XDocument(xml).Save(stream);
        }

        public void Deserialize(Stream stream)
        {
            var xml = XDocument.Load(stream).Root;
            var previous = m_Manager.Layout.Descendents().OfType<LayoutContent>()
                .Where(c => !string.IsNullOrEmpty(c.ContentId))
                .GroupBy(c => c.ContentId).ToDictionary(g => g.Key, g => g.First().Content);

            var root = new LayoutRoot();
            var panelXml = xml.Element("RootPanel");
            var panel = new LayoutPanel();
            ReadPanelAttributes(panel, panelXml);
            foreach (var child in panelXml?.Elements() ?? Enumerable.Empty<XElement>())
                AddRead(panel, child, previous);
            root.RootPanel = panel;

            foreach (var hidden in xml.Element("Hidden")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var anchorable = ReadContent(hidden, previous) as LayoutAnchorable;
                if (anchorable != null)
                    root.Hidden.Add(anchorable);
            }

            m_Manager.Layout = root;

            foreach (var floating in xml.Element("Floating")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var content = ReadContent(floating, previous);
                if (content == null)
                    continue;
                var pane = content is LayoutAnchorable ? (LayoutElement)new LayoutAnchorablePane((LayoutAnchorable)content) : new LayoutDocumentPane(content);
                root.RootPanel.Children.Add((ILayoutPanelElement)pane);
                content.Float();
                root.RootPanel.Children.Remove((ILayoutPanelElement)pane);
            }
        }

        private static IEnumerable<XAttribute> WritePanelAttributes(LayoutPanel panel)
        {
            yield return new XAttribute("Orientation", panel.Orientation);
        }

        private static void ReadPanelAttributes(LayoutPanel panel, XElement xml)
        {
            Orientation orientation;
            if (Enum.TryParse((string)xml?.Attribute("Orientation"), out orientation))
                panel.Orientation = orientation;
        }

        private static XElement WriteElement(LayoutElement element)
        {
            var converter = new GridLengthConverter();
            var group = (ILayoutPositionableElement)element;
            var xml = new XElement(element.GetType().Name,
                new XAttribute("DockWidth", converter.ConvertToInvariantString(group.DockWidth)),
                new XAttribute("DockHeight", converter.ConvertToInvariantString(group.DockHeight)));

            var panel = element as LayoutPanel;
            if (panel != null)
            {
                xml.Add(WritePanelAttributes(panel), panel.Children.Select(c => WriteElement((LayoutElement)c)));
                return xml;
            }
            xml.Add(element.Descendents().OfType<LayoutContent>().Select(WriteContent));
            return xml;
        }

        /// <summary>
        /// Only these four values are written for each content; AvalonDock's serializer also stores
        /// a floating content's position and size, so a content restored from Floating here reopens
        /// without them.
        /// </summary>
        private static XElement WriteContent(LayoutContent content)
        {
            return new XElement(content.GetType().Name,
                new XAttribute("ContentId", content.ContentId ?? string.Empty),
                new XAttribute("Title", content.Title ?? string.Empty),
                new XAttribute("IsSelected", content.IsSelected),
                new XAttribute("CanClose", content.CanClose));
        }

        private void AddRead(LayoutPanel parent, XElement xml, Dictionary<string, object> previous)
        {
            LayoutElement element;
            switch (xml.Name.LocalName)
            {
                case "LayoutPanel":
                    var panel = new LayoutPanel();
                    ReadPanelAttributes(panel, xml);
                    foreach (var child in xml.Elements())
                        AddRead(panel, child, previous);
                    element = panel;
                    break;
                case "LayoutAnchorablePane":
                    var anchorablePane = new LayoutAnchorablePane();
                    foreach (var anchorable in xml.Elements().Select(c => ReadContent(c, previous)).OfType<LayoutAnchorable>())
                        anchorablePane.Children.Add(anchorable);
                    element = anchorablePane;
                    break;
                case "LayoutDocumentPane":
                    var documentPane = new LayoutDocumentPane();
                    foreach (var content in xml.Elements().Select(c => ReadContent(c, previous)).Where(c => c != null))
                        documentPane.Children.Add(content);
                    element = documentPane;
                    break;
                default:
                    return;
            }

            var converter = new GridLengthConverter();
            var group = (ILayoutPositionableElement)element;
            group.DockWidth = ReadSize(xml.Attribute("DockWidth"), converter);
            group.DockHeight = ReadSize(xml.Attribute("DockHeight"), converter);
            parent.Children.Add((ILayoutPanelElement)element);
        }

        private static GridLength ReadSize(XAttribute attribute, GridLengthConverter converter)
        {
            return attribute != null ? (GridLength)converter.ConvertFromInvariantString(attribute.Value) : new GridLength(1, GridUnitType.Star);
        }

        private LayoutContent ReadContent(XElement xml, Dictionary<string, object> previous)
        {
            LayoutContent model;
            switch (xml.Name.LocalName)
            {
                case "LayoutAnchorable": model = new LayoutAnchorable(); break;
                case "LayoutDocument": model = new LayoutDocument(); break;
                default: return null;
            }
            model.ContentId = (string)xml.Attribute("ContentId");
            model.Title = (string)xml.Attribute("Title");
            model.CanClose = (bool?)xml.Attribute("CanClose") ?? true;
            model.IsSelected = (bool?)xml.Attribute("IsSelected") ?? false;

            object content;
            previous.TryGetValue(model.ContentId ?? string.Empty, out content);
            var args = new LayoutSerializationCallbackEventArgs(model, content);
            LayoutSerializationCallback?.Invoke(this, args);
            if (args.Cancel || args.Content == null)
                return null;
            model.Content = args.Content;
            return model;
        }
    }
}
