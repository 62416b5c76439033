using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    public partial class MMainDialogForm
    {
        /// <summary>
        /// Builds the editor window: its controls, the node graph with its panels and the search
        /// window. Only the first window of a session offers to recover autosaved dialogs.
        /// </summary>
        public MMainDialogForm(bool firstInstance)
        {
            m_FirstInstance = firstInstance;
            m_CommandQueue = new MCommandQueue();
            m_LocationsBeforeDragging = new Dictionary<string, PointF>();
            m_AutoSaveTimer = new System.Timers.Timer();
            m_DiffColor = Color.Orange;
            m_ReadOnlyWindow = false;

            m_OpenFileDialog = new BelraLor.IO.OpenFileDialog();
            m_SaveFileDialog = new BelraLor.IO.SaveFileDialog();

            InitializeComponent();
            SetupDialogNodeGraph();
            SetupSearchWindow();
        }

        /// <summary>After a drag, the moved nodes' old positions become one undo step.</summary>
        private void OnDragCompleted(object sender, EventArgs e)
        {
            if (ActiveDialog != null && m_LocationsBeforeDragging.Count > 0)
            {
                Dictionary<string, PointF> moved = new Dictionary<string, PointF>();
                foreach (KeyValuePair<string, PointF> entry in m_LocationsBeforeDragging)
                {
                    MDialogNode node = ActiveDialog.GetNodeByUUID(entry.Key);
                    if (node != null && !node.Location.Equals(entry.Value))
                        moved.Add(entry.Key, entry.Value);
                }
                if (moved.Count > 0)
                    m_CommandQueue.AddToQueue(new MNodePositionCommand(m_DialogNodeGraph, moved, ActiveDialog));
            }
            m_LocationsBeforeDragging.Clear();
        }

        /// <summary>Where the dialog is saved: its file, or one the user picks (null: cancelled).</summary>
        private string GetDialogSavePath(IDialog dialog)
        {
            if (dialog == null)
                return null;
            if (!string.IsNullOrEmpty(dialog.FilePath))
                return dialog.FilePath;
            m_SaveFileDialog.FileName = "";
            if (m_SaveFileDialog.ShowDialog() == DialogResult.OK)
                return m_SaveFileDialog.FileName.Replace('/', '\\');
            return null;
        }
    }
}
