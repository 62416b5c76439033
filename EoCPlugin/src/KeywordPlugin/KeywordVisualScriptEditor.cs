/*
 * Opens a dialog that shows a condition or action script as one row per line. Rows can be added
 * and removed, and OK joins them back into ScriptText. Each row gets an Id from a counter so that
 * it can ask the editor to remove it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Edits a condition or action script one line per row (KeywordVisualScriptItem); ScriptText
    /// holds the rows written back as lines once the dialog closes.
    /// </summary>
    public class KeywordVisualScriptEditor : Form
    {
        private readonly KeywordVisualScriptItem.ScriptType m_Type;
        private readonly List<KeywordVisualScriptItem> m_Items = new List<KeywordVisualScriptItem>();
        private readonly FlowLayoutPanel pnlItems;
        /// <summary>
        /// The Id counter only increases, so Ids stay unique even after rows are removed.
        /// </summary>
        private int m_NextId;

        public string ScriptText { get; private set; }

        public KeywordVisualScriptEditor(KeywordVisualScriptItem.ScriptType type, string text)
        {
            m_Type = type;
            // ScriptText starts as the opened text, so after Cancel the caller reads back what it
            // passed in.
            ScriptText = text;
            Text = type == KeywordVisualScriptItem.ScriptType.Condition ? "Conditions" : "Actions";
            Width = 700;
            Height = 400;
            pnlItems = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            var pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btnAdd = new Button { Text = "Add" };
            btnAdd.Click += (s, e) => AddItem(null);
            // With right-to-left flow, Cancel is rightmost, then OK, then Add.
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOk, btnAdd });
            Controls.Add(pnlItems);
            Controls.Add(pnlButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Lines split on CRLF or LF, and empty lines are dropped. For example, "a\r\n\r\nb"
            // gives two rows, and null text gives none.
            foreach (string line in (text ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                AddItem(line);
            }
        }

        private void AddItem(string line)
        {
            var item = new KeywordVisualScriptItem(m_Type, this);
            item.Id = m_NextId++;
            if (line != null)
            {
                // A null line, as from the Add button, leaves the new row blank.
                item.Parse(line);
            }
            m_Items.Add(item);
            pnlItems.Controls.Add(item);
        }

        public void RemoveItem(int id)
        {
            KeywordVisualScriptItem item = m_Items.Find(i => i.Id == id);
            if (item != null)
            {
                m_Items.Remove(item);
                pnlItems.Controls.Remove(item);
                // A removed row is also disposed, since it is no longer part of any control tree.
                item.Dispose();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Only OK writes the rows back; Cancel keeps the text the editor was opened with.
            if (DialogResult == DialogResult.OK)
            {
                var lines = new List<string>();
                foreach (KeywordVisualScriptItem item in m_Items)
                {
                    lines.Add(item.ToString());
                }
                // Rows are joined with CRLF, so blank lines dropped on opening do not come back.
                // With no rows, ScriptText becomes an empty string.
                ScriptText = string.Join("\r\n", lines);
            }
        }
    }
}
