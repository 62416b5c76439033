using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// A list to pick a stats object from, with a filter box above it. Double-click or Enter
    /// picks the highlighted entry (SelectionCompleted), Esc gives up (SelectionCanceled). The
    /// stats editor hosts it in its drop-downs.
    /// </summary>
    public class StatsSelector : UserControl
    {
        private readonly TextBox m_Filter;
        private readonly ListBox m_List;
        private readonly List<MStatsObject> m_Items = new List<MStatsObject>();

        public StatsSelector()
        {
            MinimumSize = new Size(260, 300);
            Size = MinimumSize;

            m_Filter = new TextBox { Dock = DockStyle.Top };
            m_Filter.TextChanged += (s, e) => ApplyFilter();
            m_Filter.KeyDown += OnKeyDown;

            m_List = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Name" };
            m_List.DoubleClick += (s, e) => Complete();
            m_List.KeyDown += OnKeyDown;

            Controls.Add(m_List);
            Controls.Add(m_Filter);
        }

        /// <summary>
        /// Raised when the user picks the highlighted entry (double-click or Enter).
        /// </summary>
        public event EventHandler SelectionCompleted;

        /// <summary>
        /// Raised when the user gives up (Esc).
        /// </summary>
        public event EventHandler SelectionCanceled;

        /// <summary>
        /// The highlighted stats object (null for none). Setting an object that is not listed
        /// clears the highlight.
        /// </summary>
        public MStatsObject CurrentStatsObject
        {
            get { return m_List.SelectedItem as MStatsObject; }
            set
            {
                m_List.SelectedIndex = -1;
                if (value == null)
                    return;
                for (int i = 0; i < m_List.Items.Count; i++)
                {
                    MStatsObject item = (MStatsObject)m_List.Items[i];
                    if (string.Equals(item.Name, value.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        m_List.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The stats objects to choose from (the filter is cleared).
        /// </summary>
        public void PopulateItems(IEnumerable<MStatsObject> statObjects)
        {
            m_Items.Clear();
            if (statObjects != null)
                m_Items.AddRange(statObjects);
            m_Filter.Text = string.Empty;
            ApplyFilter();
        }

        /// <summary>
        /// The objects shown now (after the filter).
        /// </summary>
        public int VisibleCount
        {
            get { return m_List.Items.Count; }
        }

        /// <summary>
        /// Shows the objects whose name contains the filter text.
        /// </summary>
        public string Filter
        {
            get { return m_Filter.Text; }
            set { m_Filter.Text = value ?? string.Empty; }
        }

        private void ApplyFilter()
        {
            MStatsObject current = CurrentStatsObject;
            string filter = m_Filter.Text;
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (MStatsObject item in m_Items)
            {
                if (string.IsNullOrEmpty(filter) || item.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                    m_List.Items.Add(item);
            }
            m_List.EndUpdate();
            CurrentStatsObject = current;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                Complete();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                EventHandler handler = SelectionCanceled;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            else if (sender == m_Filter && (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) && m_List.Items.Count > 0)
            {
                e.Handled = true;
                int index = m_List.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                m_List.SelectedIndex = Math.Max(0, Math.Min(m_List.Items.Count - 1, index));
            }
        }

        private void Complete()
        {
            if (m_List.SelectedIndex < 0 && m_List.Items.Count == 1)
                m_List.SelectedIndex = 0;
            EventHandler handler = SelectionCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
