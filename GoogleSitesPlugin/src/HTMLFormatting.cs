/*
 * Renders an HtmlAgilityPack node tree as indented markup text for reading, with four spaces per
 * depth level and each node on its own line. GetNeatRawHTML recurses through the children and uses
 * GetNodeRawHTML for the opening tags.
 */
using HtmlAgilityPack;
using System;

namespace GoogleSitesPlugin.GSites
{
    internal class HTMLFormatting
    {
        public static string GetNodeRawHTML(HtmlNode rootNode)
        {
            string result = $@"<{rootNode.Name}";
            foreach (HtmlAttribute attr in rootNode.Attributes)
            {
                // Attribute values are written as stored, with no escaping, so an a node with href
                // x becomes <a href="x">.
                result += $@" {attr.Name}=""{attr.Value}""";
            }
            return result + ">";
        }
        public static string GetNeatRawHTML(HtmlNode rootNode, int indent = 0)
        {
            string result = string.Empty;
            string tabs = string.Empty;
            for (int i = 0; i < indent * 4; i++)
            {
                tabs += " ";
            }
            switch (rootNode.NodeType)
            {
                case HtmlNodeType.Document:
                case HtmlNodeType.Element:
                    result += $"{tabs}{GetNodeRawHTML(rootNode)}{Environment.NewLine}";
                    foreach (HtmlNode node in rootNode.ChildNodes)
                    {
                        result += GetNeatRawHTML(node, indent + 1);
                    }
                    result += $"{tabs}</{rootNode.Name}>{Environment.NewLine}";
                    break;
                case HtmlNodeType.Text:
                    result += $"{tabs}{rootNode.InnerHtml}{Environment.NewLine}";
                    break;
                // Other node types, such as comments, print nothing of their own; only their
                // children are rendered, one level deeper.
                default:
                    foreach (HtmlNode node in rootNode.ChildNodes)
                    {
                        result += GetNeatRawHTML(node, indent + 1);
                    }
                    break;
            }
            return result;
        }
    }
}
