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
            m_Binding.DataSource = m_Table;
            dataGridView1.DataSource = m_Binding;
            VisibleChanged += onVisibleChanged;
            Closing += OnClosing;
        }

        private static DataTable NewTable()
        {
            DataTable table = new DataTable("TranslatedStringKeys");
            DataColumn key = table.Columns.Add("Key", typeof(string));
            table.Columns.Add("Content", typeof(string));
            table.Columns.Add("Speaker", typeof(string));
            table.Columns.Add("ExtraData", typeof(string));
            table.PrimaryKey = new[] { key };
            return table;
        }

        /// <summary>
        /// Reading fills the grid with the file's rows (key, text, speaker, extra data); writing
        /// puts the grid's rows into the visitor.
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
                        row[i] = values[i];
                    m_Table.Rows.Add(row);
                }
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
                        values[i] = row[i] as string ?? string.Empty;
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
                m_Table.Clear();
                m_Table.Merge(m_OriginalTable);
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
