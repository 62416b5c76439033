/*
 * Holds one story script item's three text sections (init, KB, exit) and keeps them in step with
 * an optional resident StoryPanel and TabPage. Setters push text into the panel when one is
 * attached, while getters first pull the panel's current text back through UpdateTexts, which hops
 * onto the UI thread with BeginInvoke when needed. Edits set Changed, which adds or strips a "*"
 * on the tab title and tells StoryEditorBackend to schedule or refresh its save task. Writeability
 * of the backing "<name>.txt" file gates editing: key presses on a read-only item try OnCheckOut,
 * and OnCheckIn saves through the backend and then submits the file.
 */
namespace StoryPlugin
{
    using AlnoTix;
    using FileAccess = AlnoTix.FileAccess;
    using ScintillaNET;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class StoryEditorScriptItem : IComparable<StoryEditorScriptItem>, IDisposable
    {
        private StoryEditorScriptItem m_Parent;
        private bool m_IsFilter = false;
        private bool m_Changed = false;
        private string m_ItemName;
        /// <summary>
        /// Set to true by the constructor and changed only through the Owner property.
        /// </summary>
        private bool m_Owner;
        /// <summary>
        /// Both resident references stay null while the item is not shown, and every method that
        /// uses them checks for null first, except UpdateTexts, whose callers check.
        /// </summary>
        private TabPage m_ResidentTabPage = null;
        private StoryPanel m_ResidentStoryPanel = null;
        private string m_Init;
        private string m_KB;
        private string m_Exit;
        /// <summary>
        /// Empty until SetPath runs; while it is empty, Dispose closes nothing.
        /// </summary>
        private string m_File = "";
        private bool m_Writeable = true;

        /// <summary>
        /// A new item has empty sections and no file, and starts writeable and unchanged.
        /// </summary>
        public StoryEditorScriptItem(string itemName)
        {
            m_ItemName = itemName;
            m_Owner = true;

            m_Init = m_KB = m_Exit = m_File = "";
            m_Writeable = true;
            m_Changed = false;
        }

        private void assureFileClosed()
        {
            if (!string.IsNullOrEmpty(m_File))
            {
                FileAccess.Instance.CloseFile(m_File);
            }
        }

        private void assureFileClosedV()
        {
            if (!string.IsNullOrEmpty(m_File))
            {
                FileAccess.Instance.CloseFile(m_File);
            }
        }

        /// <summary>
        /// Does nothing when the item has no panel.
        /// </summary>
        public void Highlight(ESection scintillaIndex, Range range)
        {
            StoryPanel residentStoryPanel = m_ResidentStoryPanel;
            if (residentStoryPanel != null)
            {
                residentStoryPanel.Highlight(scintillaIndex, range);
            }
        }

        /// <summary>
        /// The text is stored even without a panel, so a later GetInit returns it; Changed is not
        /// touched here.
        /// </summary>
        public void SetInit(string init)
        {
            m_Init = init;
            StoryPanel residentStoryPanel = m_ResidentStoryPanel;
            if (residentStoryPanel != null)
            {
                residentStoryPanel.SetTextInit(init);
            }
        }

        /// <summary>
        /// Same pattern as SetInit, for the KB section.
        /// </summary>
        public void SetKB(string kb)
        {
            m_KB = kb;
            StoryPanel residentStoryPanel = m_ResidentStoryPanel;
            if (residentStoryPanel != null)
            {
                residentStoryPanel.SetTextKB(kb);
            }
        }

        /// <summary>
        /// Same pattern as SetInit, for the exit section.
        /// </summary>
        public void SetExit(string exit)
        {
            m_Exit = exit;
            StoryPanel residentStoryPanel = m_ResidentStoryPanel;
            if (residentStoryPanel != null)
            {
                residentStoryPanel.SetTextExit(exit);
            }
        }

        /// <summary>
        /// With path "goals" and name "Start", m_File becomes "goals\Start.txt" on Windows;
        /// writeability is then recomputed for the new file.
        /// </summary>
        public void SetPath(string path)
        {
            string itemName = m_ItemName;
            m_File = Path.Combine(path, itemName + ".txt");
            UpdateWriteable();
        }

        /// <summary>
        /// Unlike setting the Changed property alone, this also notifies the backend: true requests
        /// the save task and false asks it to update.
        /// </summary>
        public void SetChanged([MarshalAs(UnmanagedType.U1)] bool changed)
        {
            Changed = changed;
            if (changed)
            {
                StoryEditorBackend.Instance.SetSaveTask();
            }
            else
            {
                StoryEditorBackend.Instance.UpdateSaveTask();
            }
        }

        /// <summary>
        /// With a panel attached, UpdateTexts may mark the item Changed; off the UI thread it only
        /// queues the refresh, so the value returned is the text stored before that refresh runs.
        /// </summary>
        public string GetInit()
        {
            if (m_ResidentStoryPanel != null)
            {
                UpdateTexts();
            }
            return m_Init;
        }

        public string GetKB()
        {
            if (m_ResidentStoryPanel != null)
            {
                UpdateTexts();
            }
            return m_KB;
        }

        public string GetExit()
        {
            if (m_ResidentStoryPanel != null)
            {
                UpdateTexts();
            }
            return m_Exit;
        }

        public string GetFile()
        {
            return m_File;
        }

        /// <summary>
        /// The MarshalAs attributes make the bools one byte wide when marshalled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsWriteable()
        {
            return m_Writeable;
        }

        /// <summary>
        /// Acts only on a read-only item, and opens the file only when the backend reports that the
        /// path belongs to the current mod; the panel is told the resulting writeability either
        /// way.
        /// </summary>
        public void OnCheckOut(object sender, EventArgs e)
        {
            if (!m_Writeable)
            {
                if (StoryEditorBackend.Instance.IsPathPartOfCurrentMod(m_File))
                {
                    FileAccess.Instance.OpenFile(m_File);
                    UpdateWriteable();
                }
                StoryPanel residentStoryPanel = m_ResidentStoryPanel;
                if (residentStoryPanel != null)
                {
                    residentStoryPanel.SetWriteable(m_Writeable);
                }
            }
        }

        /// <summary>
        /// Keys pressed with Control are ignored, so shortcuts pass through.
        /// </summary>
        public void OnPreKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (!m_Writeable && !e.Control)
            {
                // Editing keys are letters A to Z, Space, digits 1 to 9, Backspace, Delete and
                // Return; any of them triggers a checkout attempt.
                if ((((e.KeyCode >= Keys.A) && (e.KeyCode <= Keys.Z)) || (((e.KeyCode == Keys.Space) || ((e.KeyCode >= Keys.D1) && (e.KeyCode <= Keys.D9))) || (e.KeyCode == Keys.Back))) || ((e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Return)))
                {
                    OnCheckOut(null, null);
                    // Reached when checkout did not make the file writeable, so the user is told
                    // the file is read-only.
                    if (!m_Writeable)
                    {
                        string itemName = m_ItemName;
                        MessageBox.Show("File '" + itemName + "' is readonly.");
                    }
                }
            }
        }

        /// <summary>
        /// Compares each panel section with the stored text and, for each mismatch, marks the item
        /// Changed and requests a save, so one event can call SetSaveTask up to three times; the
        /// stored fields are left for UpdateTexts to refresh.
        /// </summary>
        public void OnTextChanged(object sender, EventArgs e)
        {
            StoryPanel residentStoryPanel = m_ResidentStoryPanel;
            if (residentStoryPanel != null)
            {
                StoryPanel panel2 = residentStoryPanel;
                if (m_Init != panel2.GetInit().Text)
                {
                    Changed = true;
                    StoryEditorBackend.Instance.SetSaveTask();
                }
            }
            StoryPanel panel3 = m_ResidentStoryPanel;
            if (panel3 != null)
            {
                StoryPanel panel4 = panel3;
                if (m_KB != panel4.GetKB().Text)
                {
                    Changed = true;
                    StoryEditorBackend.Instance.SetSaveTask();
                }
            }
            StoryPanel panel5 = m_ResidentStoryPanel;
            if (panel5 != null)
            {
                StoryPanel panel6 = panel5;
                if (m_Exit != panel6.GetExit().Text)
                {
                    Changed = true;
                    StoryEditorBackend.Instance.SetSaveTask();
                }
            }
        }

        /// <summary>
        /// Does nothing on a read-only item.
        /// </summary>
        public void OnCheckIn()
        {
            if (m_Writeable)
            {
                string directoryName = Path.GetDirectoryName(m_File);
                // Because of the short-circuit, Submit runs only when SaveGoal returns true, and
                // the message appears only when Submit then fails.
                if (StoryEditorBackend.Instance.SaveGoal(directoryName, this) && !P4Gateway.Instance.Submit(m_File))
                {
                    MessageBox.Show("Can't check in:\n" + m_File);
                }
                // Writeability is recomputed whatever the save and submit outcome was.
                UpdateWriteable();
            }
        }

        /// <summary>
        /// Orders items by name with string.CompareTo; other must not be null, since its name field
        /// is read directly.
        /// </summary>
        public virtual int CompareTo(StoryEditorScriptItem other)
        {
            string itemName = other.m_ItemName;
            return m_ItemName.CompareTo(itemName);
        }

        /// <summary>
        /// Runs inline only when none of the three editor controls needs an invoke; otherwise it
        /// reposts itself to the UI thread and returns at once. It requires a non-null resident
        /// panel, because the controls are reached before any null check.
        /// </summary>
        private void UpdateTexts()
        {
            if ((!m_ResidentStoryPanel.GetInit().InvokeRequired && !m_ResidentStoryPanel.GetKB().InvokeRequired) && !m_ResidentStoryPanel.GetExit().InvokeRequired)
            {
                StoryPanel residentStoryPanel = m_ResidentStoryPanel;
                if (residentStoryPanel != null)
                {
                    StoryPanel panel2 = residentStoryPanel;
                    // Each section that differs from the panel is copied in, marks the item
                    // Changed and requests a save.
                    if (m_Init != panel2.GetInit().Text)
                    {
                        StoryPanel panel3 = m_ResidentStoryPanel;
                        m_Init = panel3.GetInit().Text;
                        Changed = true;
                        StoryEditorBackend.Instance.SetSaveTask();
                    }
                }
                StoryPanel panel4 = m_ResidentStoryPanel;
                if (panel4 != null)
                {
                    StoryPanel panel5 = panel4;
                    if (m_KB != panel5.GetKB().Text)
                    {
                        StoryPanel panel6 = m_ResidentStoryPanel;
                        m_KB = panel6.GetKB().Text;
                        Changed = true;
                        StoryEditorBackend.Instance.SetSaveTask();
                    }
                }
                StoryPanel panel7 = m_ResidentStoryPanel;
                if (panel7 != null)
                {
                    StoryPanel panel8 = panel7;
                    if (m_Exit != panel8.GetExit().Text)
                    {
                        StoryPanel panel9 = m_ResidentStoryPanel;
                        m_Exit = panel9.GetExit().Text;
                        Changed = true;
                        StoryEditorBackend.Instance.SetSaveTask();
                    }
                }
            }
            else
            {
                // The callback takes no parameters, so an empty argument array is passed; the init
                // control's thread is used for all three controls.
                VoidCallback method = new VoidCallback(UpdateTexts);
                object[] args = new object[0];
                m_ResidentStoryPanel.GetInit().BeginInvoke(method, args);
            }
        }

        public StoryEditorScriptItem Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        [DefaultValue(false)]
        public bool IsFilter
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_IsFilter;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_IsFilter = value;
            }
        }

        /// <summary>
        /// Setting the property only updates the flag and the tab title; SetChanged also notifies
        /// the backend.
        /// </summary>
        [DefaultValue(false)]
        public bool Changed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Changed;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Changed = value;
                TabPage residentTabPage;
                if (value)
                {
                    residentTabPage = m_ResidentTabPage;
                    // The Contains check keeps the marker single, so "Start" becomes "Start*" and
                    // stays so on repeated sets.
                    if (residentTabPage != null && !residentTabPage.Text.Contains("*"))
                    {
                        residentTabPage.Text = residentTabPage.Text + "*";
                    }
                }
                else
                {
                    residentTabPage = m_ResidentTabPage;
                    if (residentTabPage != null && residentTabPage.Text.Contains("*"))
                    {
                        // Replace removes every "*" in the title, not only the trailing one.
                        residentTabPage.Text = residentTabPage.Text.Replace("*", "");
                    }
                }
            }
        }

        /// <summary>
        /// Set only in the constructor; it is used for sorting and to build the file name.
        /// </summary>
        public string Name
        {
            get
            {
                return m_ItemName;
            }
        }

        public bool Owner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Owner;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Owner = value;
            }
        }

        public TabPage ResidentTabPage
        {
            get
            {
                return m_ResidentTabPage;
            }
            set
            {
                m_ResidentTabPage = value;
            }
        }

        public StoryPanel ResidentStoryPanel
        {
            get
            {
                return m_ResidentStoryPanel;
            }
            set
            {
                m_ResidentStoryPanel = value;
            }
        }

        /// <summary>
        /// Both branches close m_File through FileAccess when it is set; the non-disposing branch
        /// does so through assureFileClosedV, which makes the same check.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                if (!string.IsNullOrEmpty(m_File))
                {
                    FileAccess.Instance.CloseFile(m_File);
                }
            }
            else
            {
                assureFileClosedV();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The file is already closed, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Parameterless delegate used to marshal UpdateTexts onto the UI thread.
        /// </summary>
        public delegate void VoidCallback();
    }
}
