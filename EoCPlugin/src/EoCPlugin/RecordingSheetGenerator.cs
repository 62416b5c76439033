/*
 * Collects spoken lines in memory through AddLine and, when Generate runs, writes them as an XML
 * spreadsheet workbook with a header row and one row per line, ending each row with a status cell.
 * Before writing, Generate loads any sheet already at the target path. For each new row, DiffRow
 * looks up the old row with the same dialog and audio ID through FindRowWithAudioID, and
 * AreRowsEqual then decides which status to write. The old sheet is read fully before the new one
 * overwrites the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace EoCPlugin
{
    /// <summary>
    /// Writes the voice recording sheet of the dialogs: an XML spreadsheet with one row per
    /// spoken line (dialog, node, audio ID, voice, speakers, text, notes, status). When the sheet
    /// already exists, each line's status tells what changed since that export: "New", "Text
    /// changed" or "Speakers changed".
    /// </summary>
    public class RecordingSheetGenerator : IDisposable
    {
        /// <summary>
        /// Header captions. The first seven follow the order of the values AddLine stores, and the
        /// eighth heads the status cell that Generate appends. DiffRow and AreRowsEqual read cells
        /// by these positions: 0 dialog, 2 audio ID, 4 speakers, 5 text, 7 status.
        /// </summary>
        private static readonly string[] s_Columns = { "Dialog", "Node", "Audio ID", "Voice", "Speakers", "Text", "Notes", "Status" };

        /// <summary>
        /// Holds one array of seven values per AddLine call, kept in call order, which is also the
        /// row order of the sheet.
        /// </summary>
        private readonly List<string[]> m_Lines = new List<string[]>();

        public RecordingSheetGenerator()
        {
        }

        /// <summary>
        /// Adds a spoken line. Lines whose audio ID is empty or starts with "*" are written but
        /// never flagged.
        /// </summary>
        public void AddLine(string dialog, string node, string audioId, string voice, string speakers, string text, string notes)
        {
            m_Lines.Add(new string[] { dialog, node, audioId, voice, speakers, text, notes });
        }

        /// <summary>
        /// Writes the sheet to path, comparing every line with the sheet already there.
        /// </summary>
        public void Generate(string path)
        {
            // The old sheet must be loaded here, before doc.Save at the end writes to the same
            // path. With no file present, every line with a real audio ID is marked New.
            XmlDocument existingDoc = null;
            if (File.Exists(path))
            {
                existingDoc = new XmlDocument();
                existingDoc.Load(path);
            }

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            doc.AppendChild(doc.CreateProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""));
            XmlNode workbook = doc.CreateNode(XmlNodeType.Element, "Workbook", "");
            // Declares the ss and x prefixes on the root, binding them to the spreadsheet and
            // excel namespaces in which the Type and Name attributes are created.
            AddAttribute(doc, workbook, "xmlns:ss", NameSpaceSS, "http://www.w3.org/2000/xmlns/");
            AddAttribute(doc, workbook, "xmlns:x", NameSpaceX, "http://www.w3.org/2000/xmlns/");
            doc.AppendChild(workbook);
            XmlNode worksheet = doc.CreateNode(XmlNodeType.Element, "Worksheet", "");
            AddAttribute(doc, worksheet, "Name", "Recording sheet");
            workbook.AppendChild(worksheet);
            XmlNode table = doc.CreateNode(XmlNodeType.Element, "Table", "");
            worksheet.AppendChild(table);

            XmlNode header = doc.CreateNode(XmlNodeType.Element, "Row", "");
            foreach (string column in s_Columns)
            {
                header.AppendChild(CreateCell(doc, column));
            }
            table.AppendChild(header);

            foreach (string[] line in m_Lines)
            {
                XmlNode row = doc.CreateNode(XmlNodeType.Element, "Row", "");
                foreach (string value in line)
                {
                    // Nulls become empty strings so every cell has a Data child with text, which
                    // the diff code reads through FirstChild.InnerText.
                    row.AppendChild(CreateCell(doc, value ?? ""));
                }
                // The row has seven cells at this point, since the status cell is appended on the
                // next line, so DiffRow's check for at least six cells passes.
                RowDiff diff = existingDoc != null ? DiffRow(row, existingDoc) : (string.IsNullOrEmpty(line[2]) || line[2].StartsWith("*") ? RowDiff.None : RowDiff.New);
                // RowDiff.None writes an empty status cell.
                row.AppendChild(CreateCell(doc, diff == RowDiff.New ? "New" : diff == RowDiff.TextChanged ? "Text changed" : diff == RowDiff.SpeakersChanged ? "Speakers changed" : ""));
                table.AppendChild(row);
            }

            doc.Save(path);
        }

        private void DisposeCore()
        {
        }

        /// <summary>
        /// Builds a standalone ss:Type attribute with the value "String", not attached to any node.
        /// </summary>
        private static XmlAttribute CreateStringTypeAttribute(XmlDocument doc)
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute("Type", NameSpaceSS);
            xmlAttribute.Value = "String";
            return xmlAttribute;
        }

        private static XmlAttribute CreateIntegerTypeAttribute(XmlDocument doc)
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute("Type", NameSpaceSS);
            xmlAttribute.Value = "Number";
            return xmlAttribute;
        }

        /// <summary>
        /// Number cell: sets ss:Type to "Number" and stores the value as text through
        /// Convert.ToString.
        /// </summary>
        private static XmlNode CreateCell(XmlDocument doc, int value)
        {
            XmlNode cell = doc.CreateNode(XmlNodeType.Element, "Cell", "");
            XmlNode data = doc.CreateNode(XmlNodeType.Element, "Data", "");
            XmlAttribute xmlAttribute = doc.CreateAttribute("Type", NameSpaceSS);
            xmlAttribute.Value = "Number";
            data.Attributes.Append(xmlAttribute);
            data.InnerText = Convert.ToString(value);
            cell.AppendChild(data);
            return cell;
        }

        /// <summary>
        /// String cell; Generate builds every cell of the sheet through this overload.
        /// </summary>
        private static XmlNode CreateCell(XmlDocument doc, string value)
        {
            XmlNode cell = doc.CreateNode(XmlNodeType.Element, "Cell", "");
            XmlNode data = doc.CreateNode(XmlNodeType.Element, "Data", "");
            XmlAttribute xmlAttribute = doc.CreateAttribute("Type", NameSpaceSS);
            xmlAttribute.Value = "String";
            data.Attributes.Append(xmlAttribute);
            data.InnerText = value;
            cell.AppendChild(data);
            return cell;
        }

        /// <summary>
        /// The ns parameter lets the caller pick the namespace; Generate passes the xmlns namespace
        /// URI here to declare prefixes.
        /// </summary>
        private static void AddAttribute(XmlDocument doc, XmlNode node, string attribName, string value, string ns)
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(attribName, ns);
            xmlAttribute.Value = value;
            node.Attributes.Append(xmlAttribute);
        }

        /// <summary>
        /// Takes an XmlElement, so a caller holding an XmlNode, such as the worksheet in Generate,
        /// binds to the XmlNode overload below instead.
        /// </summary>
        private static void AddAttribute(XmlDocument doc, XmlElement element, string attribName, string value)
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(attribName, NameSpaceSS);
            xmlAttribute.Value = value;
            element.Attributes.Append(xmlAttribute);
        }

        private static void AddAttribute(XmlDocument doc, XmlNode node, string attribName, string value)
        {
            XmlAttribute xmlAttribute = doc.CreateAttribute(attribName, NameSpaceSS);
            xmlAttribute.Value = value;
            node.Attributes.Append(xmlAttribute);
        }

        private static RowDiff DiffRow(XmlNode row, XmlDocument existingDoc)
        {
            if (row.ChildNodes.Count < 6)
            {
                return RowDiff.None;
            }
            // Cell 2 is the audio ID. As with AddLine's rule, an empty ID or one starting with "*"
            // gets no status.
            string text = row.ChildNodes[2].InnerText;
            if (!string.IsNullOrEmpty(text) && !text.StartsWith("*"))
            {
                // The old row is matched on both the dialog (cell 0) and the audio ID, so the same
                // ID in another dialog counts as a different line.
                XmlNode xmlNode = FindRowWithAudioID(existingDoc.ChildNodes, row.ChildNodes[0].FirstChild.InnerText, row.ChildNodes[2].FirstChild.InnerText);
                if (xmlNode == null)
                {
                    return RowDiff.New;
                }
                // Starting from New keeps SpeakersChanged out of the value passed in, as
                // AreRowsEqual requires.
                RowDiff result = RowDiff.New;
                if (AreRowsEqual(xmlNode, row, ref result))
                {
                    return RowDiff.None;
                }
                return result;
            }
            return RowDiff.None;
        }

        private static XmlNode FindRowWithAudioID(XmlNodeList nodeList, string context, string id)
        {
            // Depth-first search: Row elements with cells are tested, and every other node, from
            // the document root through Workbook, Worksheet and Table, is searched through its
            // children. The first match in document order wins, so when dialog and audio ID pairs
            // repeat, only the earlier row is compared.
            foreach (XmlNode xmlNode in nodeList)
            {
                if (xmlNode.Name == "Row" && xmlNode.ChildNodes.Count != 0)
                {
                    if (xmlNode.ChildNodes[0].FirstChild.InnerText == context && xmlNode.ChildNodes[2].FirstChild.InnerText == id)
                    {
                        return xmlNode;
                    }
                }
                else
                {
                    XmlNode row = FindRowWithAudioID(xmlNode.ChildNodes, context, id);
                    if (row != null)
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares an existing exported row (exportedRow) with a freshly built row (newRow) and writes
        /// the kind of change to diff. The caller must not pass SpeakersChanged in, or the check
        /// before the speakers comparison reports a change that was never found.
        /// </summary>
        private static bool AreRowsEqual(XmlNode exportedRow, XmlNode newRow, ref RowDiff diff)
        {
            if (exportedRow.ChildNodes.Count < 6 || newRow.ChildNodes.Count < 6)
            {
                diff = RowDiff.New;
                return false;
            }
            // Cells 0 to 3 (dialog, node, audio ID, voice) must match. A different voice or node
            // therefore marks the line New rather than changed.
            for (int i = 0; i < 4; i++)
            {
                if (exportedRow.ChildNodes[i].FirstChild.InnerText != newRow.ChildNodes[i].FirstChild.InnerText)
                {
                    diff = RowDiff.New;
                    return false;
                }
            }
            // A status left in the old sheet carries into the new one, so a flag stays until that
            // old status cell is cleared. For example, an old row marked "Text changed" is
            // reported again even if its text now matches.
            if (exportedRow.ChildNodes.Count >= 8)
            {
                string innerText = exportedRow.ChildNodes[7].FirstChild.InnerText;
                if (!string.IsNullOrEmpty(innerText))
                {
                    if (innerText == "New")
                    {
                        diff = RowDiff.New;
                        return false;
                    }
                    if (innerText == "Text changed")
                    {
                        diff = RowDiff.TextChanged;
                        return false;
                    }
                    if (innerText == "Speakers changed")
                    {
                        // No early return here: a text difference below can still turn this into
                        // TextChanged.
                        diff = RowDiff.SpeakersChanged;
                    }
                }
            }
            // Cell 5 is the text. The notes in cell 6 are never compared, so editing only the
            // notes leaves the status empty.
            if (exportedRow.ChildNodes[5].FirstChild.InnerText != newRow.ChildNodes[5].FirstChild.InnerText)
            {
                diff = RowDiff.TextChanged;
                return false;
            }
            // Reached with SpeakersChanged only when the old status said so and the text still
            // matches, so the old flag is kept.
            if (diff == RowDiff.SpeakersChanged)
            {
                return false;
            }
            if (exportedRow.ChildNodes[4].FirstChild.InnerText != newRow.ChildNodes[4].FirstChild.InnerText)
            {
                diff = RowDiff.SpeakersChanged;
                return false;
            }
            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs the virtual Dispose with true and tells the garbage collector not to run a
        /// finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private static readonly string NameSpaceSS = "urn:schemas-microsoft-com:office:spreadsheet";

        private static readonly string NameSpaceX = "urn:schemas-microsoft-com:office:excel";

        /// <summary>
        /// Status kinds. None becomes an empty status cell, and the others map to the captions
        /// written in Generate and read back in AreRowsEqual.
        /// </summary>
        private enum RowDiff
        {
            None,
            New,
            SpeakersChanged,
            TextChanged
        }
    }
}
