using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public partial class TranslatedStringKeyPanel
    {
        /// <summary>
        /// A panel for one key file of the editor; LoadFile fills it.
        /// </summary>
        public TranslatedStringKeyPanel(TranslatedStringKeyEditorForm main)
        {
            InitializeComponent();
            m_Main = main;
            m_Table = NewTable();
            m_Binding = new BindingSource();
            // The grid is bound once the file's rows are in (OnVisit).
            m_Binding.DataSource = m_Table;
            VisibleChanged += onVisibleChanged;
            Closing += OnClosing;
            m_Table.RowChanged += OnTableChanged;
            m_Table.RowDeleted += OnTableChanged;
        }

        /// <summary>
        /// An edit of the rows (not their loading, nor the commit of the edits) makes the panel
        /// dirty, so it is saved.
        /// </summary>
        private void OnTableChanged(object sender, DataRowChangeEventArgs e)
        {
            if (!m_Loading && e.Action != DataRowAction.Commit && e.Action != DataRowAction.Nothing)
                Dirty = true;
        }

        private static DataTable NewTable()
        {
            DataTable table = new DataTable("TranslatedStringKeys");
            // The grid's handlers read the text in column 2, the speakers in 3 and the stub flag in 5.
            DataColumn key = table.Columns.Add("Key", typeof(string));
            table.Columns.Add("Handle", typeof(string));
            table.Columns.Add("Content", typeof(string));
            table.Columns.Add("Speaker", typeof(string));
            table.Columns.Add("ExtraData", typeof(string));
            table.Columns.Add("Stub", typeof(bool)).DefaultValue = false;
            table.PrimaryKey = new[] { key };
            return table;
        }

        /// <summary>
        /// Reading fills the grid with the file's rows (key, handle, text, speakers, extra data,
        /// stub flag); writing puts the grid's rows into the visitor.
        /// </summary>
        private void OnVisit(MObjectVisitor file)
        {
            if (file.IsReading())
            {
                m_Table.Rows.Clear();
                foreach (string[] values in file.Rows)
                {
                    if (values.Length == 0 || string.IsNullOrEmpty(values[0]) || m_Table.Rows.Find(values[0]) != null)
                        continue;
                    DataRow row = m_Table.NewRow();
                    for (int i = 0; i < values.Length && i < m_Table.Columns.Count; ++i)
                    {
                        if (m_Table.Columns[i].DataType == typeof(bool))
                            row[i] = values[i] == bool.TrueString;
                        else
                            row[i] = values[i];
                    }
                    m_Table.Rows.Add(row);
                }
                if (dataGridView1.DataSource == null)
                    dataGridView1.DataSource = m_Binding;
                m_OriginalTable = m_Table.Copy();
            }
            else
            {
                file.Rows.Clear();
                foreach (DataRow row in m_Table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                        continue;
                    string[] values = new string[m_Table.Columns.Count];
                    for (int i = 0; i < values.Length; ++i)
                        values[i] = Convert.ToString(row[i]);
                    file.Rows.Add(values);
                }
            }
        }

        /// <summary>
        /// Keeps the edited rows as the ones the file is saved from.
        /// </summary>
        private void SetEditedDataToManager()
        {
            m_Table.AcceptChanges();
        }

        /// <summary>
        /// Drops the edits: the rows go back to what the file held.
        /// </summary>
        private void SetOriginalDataToManager()
        {
            if (m_OriginalTable != null)
            {
                m_Loading = true;
                m_Table.Clear();
                m_Table.Merge(m_OriginalTable);
                m_Loading = false;
            }
        }

        private void ReleaseResources()
        {
            RemoveSaveTask();
            if (components != null)
                components.Dispose();
        }
    }

    /// <summary>
    /// Reads a comma-separated file: fields may be quoted with ", a quote inside doubled.
    /// </summary>
    public static class MTools
    {
        public static List<List<string>> ParseCSV(string path)
        {
            List<List<string>> rows = new List<List<string>>();
            foreach (string line in File.ReadAllLines(path))
            {
                List<string> fields = new List<string>();
                System.Text.StringBuilder field = new System.Text.StringBuilder();
                bool quoted = false;
                for (int i = 0; i < line.Length; ++i)
                {
                    char c = line[i];
                    if (quoted)
                    {
                        if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                        {
                            field.Append('"');
                            ++i;
                        }
                        else if (c == '"')
                            quoted = false;
                        else
                            field.Append(c);
                    }
                    else if (c == '"')
                        quoted = true;
                    else if (c == ',')
                    {
                        fields.Add(field.ToString());
                        field.Clear();
                    }
                    else
                        field.Append(c);
                }
                fields.Add(field.ToString());
                rows.Add(fields);
            }
            return rows;
        }
    }
}
