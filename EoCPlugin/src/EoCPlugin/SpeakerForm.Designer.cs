using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public partial class SpeakerForm : Form
    {
        private bool m_Resizing = false;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.SplitContainer scMain;
        private System.Windows.Forms.ListView lvSpeakers;
        private System.Windows.Forms.ColumnHeader chSpeakers;
        private System.Windows.Forms.ListView lvSpeakerGroups;
        private System.Windows.Forms.ColumnHeader chSpeakerGroups;
        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem reloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkDialogSpeakersToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsbCheckout;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.ToolStripButton tsbReload;
        private System.Windows.Forms.ToolStripButton tsbSave;
        private System.Windows.Forms.ColumnHeader chVoices;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpSpeakers;
        private System.Windows.Forms.TabPage tpVoices;
        private System.Windows.Forms.Label lblFilter;
        private System.Windows.Forms.ListView lvVoices;
        private System.Windows.Forms.ColumnHeader chVoiceNames;
        private System.Windows.Forms.ListView lvVoiceSpeakers;
        private System.Windows.Forms.ColumnHeader chVoiceSpeakers;
        private System.Windows.Forms.SplitContainer scVoices;
        private System.Windows.Forms.ToolStrip tsSpeakers;
        private System.Windows.Forms.ToolStripButton tsbAddSpeaker;
        private System.Windows.Forms.ToolStrip tsVoices;
        private System.Windows.Forms.ToolStripButton tsbAddVoice;
        private System.Windows.Forms.ToolStripButton tsbRemoveVoice;
        private System.Windows.Forms.ToolStripMenuItem fixDialogCaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoCopySpeakersFromDialogToTemplate;
        private System.Windows.Forms.ToolStripButton tsbEditGroup;
        private System.Windows.Forms.ToolStripButton tsbEditVoice;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exportWwiseProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportRecordingSheetToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsGroupSpeakers;
        private System.Windows.Forms.ContextMenuStrip cmsVoiceSpeakers;
        private System.Windows.Forms.ToolStripMenuItem removeSelectedSpeakersFromGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeSelectedSpeakersFromVoiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedSpeakersToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedSpeakersToolStripMenuItem;
        private System.Windows.Forms.StatusStrip ssInfo;
        private System.Windows.Forms.ToolStripStatusLabel tssInfo;
        private System.Windows.Forms.ContextMenuStrip cmsSpeakerGroups;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedSpeakerGroupToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsVoices;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedVoicesToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;

        public SpeakerForm()
        {
            InitializeComponent();

            RefreshSpeakers();
            RefreshVoices();
        }

        public void RefreshSpeakers()
        {
            lvSpeakerGroups.SuspendLayout();

            lvSpeakerGroups.Items.Clear();
            foreach (SpeakerGroup group in MSpeakerManager.Instance.SpeakerGroups)
            {
                if (!group.Name.Equals(MSpeakerManager.GroupAll))
                    lvSpeakerGroups.Items.Add(group.Name);
            }
            Sort(lvSpeakerGroups);

            lvSpeakerGroups.Items.Insert(0, "<ALL>");
            lvSpeakerGroups.Items.Insert(1, "<NO GROUP>");
            lvSpeakerGroups.SelectedIndices.Add(0);
            lvSpeakerGroups.ResumeLayout(true);

            RefreshGroupSpeakers();

            SideBarService svc = (SideBarService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
            if (svc != null)
                svc.RefreshSelection();
        }

        public void RefreshGroupSpeakers()
        {
            lvSpeakers.SuspendLayout();

            lvSpeakers.Items.Clear();
            foreach (ListViewItem item in lvSpeakerGroups.SelectedItems)
            {
                string name = item.Text;

                if (name == "<ALL>" || name == "<NO GROUP>")
                {
                    bool all = name == "<ALL>";
                    foreach (string speaker in MSpeakerManager.Instance.Speakers)
                    {
                        if (!all && MSpeakerManager.Instance.HasSpeakerGroup(speaker))
                            continue;

                        if (!FilterCheck(speaker))
                            continue;

                        Voice voice = MSpeakerManager.Instance.GetVoiceForSpeaker(speaker);
                        if (voice != null)
                        {
                            string[] strings = { speaker, voice.Name };
                            ListViewItem row = new ListViewItem(strings);
                            if (!lvSpeakers.Items.Contains(row))
                                lvSpeakers.Items.Add(row);
                        }
                        else
                        {
                            string[] strings = { speaker, "" };
                            ListViewItem row = new ListViewItem(strings);
                            row.BackColor = Color.Tomato;
                            if (!lvSpeakers.Items.Contains(row))
                                lvSpeakers.Items.Add(row);
                        }
                    }
                    continue;
                }

                SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(name);
                if (group == null)
                    continue;

                foreach (string speaker in group.Speakers)
                {
                    if (!FilterCheck(speaker))
                        continue;

                    Voice voice = MSpeakerManager.Instance.GetVoiceForSpeaker(speaker);
                    if (voice != null)
                    {
                        string[] strings = { speaker, voice.Name };
                        ListViewItem row = new ListViewItem(strings);
                        if (!lvSpeakers.Items.Contains(row))
                            lvSpeakers.Items.Add(row);
                    }
                    else
                    {
                        string[] strings = { speaker, "" };
                        ListViewItem row = new ListViewItem(strings);
                        row.BackColor = Color.Tomato;
                        if (!lvSpeakers.Items.Contains(row))
                            lvSpeakers.Items.Add(row);
                    }
                }
            }
            Sort(lvSpeakers);

            lvSpeakers.ResumeLayout(true);
            UpdateStatusBar();
        }

        public void RefreshVoices()
        {
            lvVoices.SuspendLayout();

            lvVoices.Items.Clear();
            foreach (Voice voice in MSpeakerManager.Instance.Voices)
            {
                lvVoices.Items.Add(voice.Name);
            }
            Sort(lvVoices);

            if (lvVoices.Items.Count > 0)
                lvVoices.SelectedIndices.Add(0);

            lvVoices.ResumeLayout(true);

            RefreshVoiceSpeakers();
        }

        public void RefreshVoiceSpeakers()
        {
            lvVoiceSpeakers.SuspendLayout();

            lvVoiceSpeakers.Items.Clear();
            foreach (ListViewItem item in lvVoices.SelectedItems)
            {
                Voice voice = MSpeakerManager.Instance.GetVoice(item.Text);
                if (voice != null)
                {
                    foreach (string speaker in voice.Speakers)
                    {
                        if (!FilterCheck(speaker))
                            continue;

                        ListViewItem row = new ListViewItem(speaker);
                        if (!MSpeakerManager.Instance.IsValidSpeaker(speaker))
                            row.BackColor = Color.Tomato;
                        lvVoiceSpeakers.Items.Add(row);
                    }
                }
            }
            Sort(lvVoiceSpeakers);

            lvVoiceSpeakers.ResumeLayout(true);
            UpdateStatusBar();
        }

        public void Display()
        {
            if (!Visible)
            {
                MSpeakerManager.Instance.Load();
                RefreshSpeakers();
                RefreshVoices();
                SetReadOnly(!CanEdit());
                Show(ToolFramework.Instance.MainForm);
            }
        }

        public void SetReadOnly(bool readOnly)
        {
            tsbAddSpeaker.Enabled = !readOnly;
            tsbAddVoice.Enabled = !readOnly;
            tsbRemoveVoice.Enabled = !readOnly;
            tsbEditGroup.Enabled = !readOnly;
            tsbEditVoice.Enabled = !readOnly;
            saveToolStripMenuItem.Enabled = !readOnly;
            importToolStripMenuItem.Enabled = !readOnly;
            tsbSave.Enabled = !readOnly;
            cmsGroupSpeakers.Enabled = !readOnly;
            cmsVoiceSpeakers.Enabled = !readOnly;
            cmsSpeakerGroups.Enabled = !readOnly;
            cmsVoices.Enabled = !readOnly;
        }

        private void AddNewSpeaker()
        {
            NewSpeakerForm dlg = new NewSpeakerForm();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (dlg.SpeakerType == "Speaker")
                {
                    if (dlg.SpeakerName.StartsWith("GROUP_"))
                    {
                        MessageBox.Show("Speakername can't start with 'GROUP_'!");
                        return;
                    }

                    MSpeakerManager.Instance.AddSpeaker(dlg.SpeakerName);
                }
                else if (dlg.SpeakerType == "Group")
                {
                    if (String.IsNullOrEmpty(dlg.SpeakerName))
                    {
                        MessageBox.Show("Can't add speaker group with empty name!");
                        return;
                    }

                    SpeakerListEditorDialog editDlg = new SpeakerListEditorDialog();
                    editDlg.SetData("Speakers '" + dlg.SpeakerName + "'", new MSpeakerList(MSpeakerManager.Instance.Speakers), new MSpeakerList());
                    editDlg.StartPosition = FormStartPosition.CenterParent;
                    if (editDlg.ShowDialog(this) != DialogResult.OK)
                        return;

                    List<string> data = editDlg.GetData();
                    if (data.Count == 0)
                    {
                        MessageBox.Show("Can't add empty speaker group!");
                        return;
                    }

                    SpeakerGroup group = new SpeakerGroup();
                    group.Name = "GROUP_" + dlg.SpeakerName;

                    foreach (string item in data)
                        group.Speakers.Add(item);

                    MSpeakerManager.Instance.AddSpeakerGroup(group);
                }

                RefreshSpeakers();
            }
        }

        private void RemoveSelectedSpeakers()
        {
            if (lvSpeakers.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("This will delete all of the selected speakers and will remove them from all groups and voices. Are you sure", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lvSpeakers.SelectedItems)
                    {
                        string text = item.Text;
                        if (text.StartsWith("GROUP_"))
                            MSpeakerManager.Instance.RemoveSpeakerGroup(text);
                        else
                            MSpeakerManager.Instance.RemoveSpeaker(text);
                    }

                    MSpeakerManager.Instance.ValidateGroups();
                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshSpeakers();
                    RefreshVoices();
                }
            }
        }

        private void AddNewVoice()
        {
            NewVoiceForm dlg = new NewVoiceForm();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (String.IsNullOrEmpty(dlg.VoiceName))
                {
                    MessageBox.Show("Can't add voice with empty name!");
                    return;
                }

                SpeakerListEditorDialog editDlg = new SpeakerListEditorDialog();
                editDlg.StartPosition = FormStartPosition.CenterParent;

                List<string> speakers = new List<string>();
                foreach (string speaker in MSpeakerManager.Instance.Speakers)
                {
                    if (MSpeakerManager.Instance.GetVoiceForSpeaker(speaker) == null)
                        speakers.Add(speaker);
                }

                editDlg.SetData("Speakers '" + dlg.VoiceName + "'", new MSpeakerList(speakers), new MSpeakerList());
                if (editDlg.ShowDialog(this) != DialogResult.OK)
                    return;

                List<string> data = editDlg.GetData();
                if (data.Count == 0)
                {
                    MessageBox.Show("Can't add empty voice!");
                    return;
                }

                Voice voice = new Voice();
                voice.Name = dlg.VoiceName;

                foreach (string item in data)
                    voice.Speakers.Add(item);

                MSpeakerManager.Instance.AddVoice(voice);

                RefreshVoices();
                RefreshSpeakers();
            }
        }

        private void RemoveSelectedVoices()
        {
            if (lvVoices.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("Are you sure you want to delete all of the selected voices?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lvVoices.SelectedItems)
                    {
                        MSpeakerManager.Instance.RemoveVoice(item.Text);
                    }

                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshVoices();
                    RefreshSpeakers();
                }
            }
        }

        private bool SaveCheck()
        {
            if (!MSpeakerManager.Instance.Dirty)
                return true;

            DialogResult result = MessageBox.Show("There are some unsaved changes, would you like to save these before exiting?", "Confirm", MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                if (MSpeakerManager.Instance.Save())
                    return true;
            }
            else if (result == DialogResult.No)
            {
                MSpeakerManager.Instance.Load();
                return true;
            }

            return false;
        }

        private bool CanEdit()
        {
            return AlnoTix.FileAccess.Instance.CanSave(MSpeakerManager.Instance.FilePath);
        }

        private void Reload()
        {
            if (SaveCheck())
            {
                MSpeakerManager.Instance.Load();
                RefreshSpeakers();
                RefreshVoices();
            }
        }

        private void Save()
        {
            MSpeakerManager.Instance.Save();

            RefreshVoices();
            RefreshSpeakers();
        }

        private bool FilterCheck(string text)
        {
            if (String.IsNullOrEmpty(txtFilter.Text))
                return true;

            string regex = txtFilter.Text.Replace(" ", ")(?=.*");
            Regex filterRegex;
            try
            {
                filterRegex = new Regex("^(?=.*" + regex + ").*$", RegexOptions.IgnoreCase);
            }
            catch (ArgumentException)
            {
                return true;
            }
            return filterRegex.IsMatch(text);
        }

        private void EditGroup(SpeakerGroup group)
        {
            if (CanEdit())
            {
                SpeakerListEditorDialog editDlg = new SpeakerListEditorDialog();
                MSpeakerList checkedSpeakers = new MSpeakerList(group.Speakers);
                editDlg.SetData("Speakers '" + group.Name + "'", new MSpeakerList(MSpeakerManager.Instance.Speakers), checkedSpeakers);
                editDlg.StartPosition = FormStartPosition.CenterParent;
                if (editDlg.ShowDialog(this) != DialogResult.OK)
                    return;

                group.Speakers = editDlg.GetData();
                MSpeakerManager.Instance.UpdateSpeakerGroup(group);

                RefreshSpeakers();
            }
        }

        private void EditVoice(Voice voice)
        {
            if (CanEdit())
            {
                SpeakerListEditorDialog editDlg = new SpeakerListEditorDialog();
                MSpeakerList checkedSpeakers = new MSpeakerList(voice.Speakers);
                editDlg.SetData("Speakers '" + voice.Name + "'", new MSpeakerList(MSpeakerManager.Instance.GetSpeakersWithoutVoice()), checkedSpeakers);
                editDlg.StartPosition = FormStartPosition.CenterParent;
                if (editDlg.ShowDialog(this) != DialogResult.OK)
                    return;

                voice.Speakers = editDlg.GetData();
                MSpeakerManager.Instance.UpdateVoice(voice);

                RefreshVoices();
            }
        }
        
        private void Sort(ListView lv)
        {
            lv.ListViewItemSorter = new ListViewItemCompare();
            lv.Sort();
            lv.ListViewItemSorter = null;
        }

        private void UpdateStatusBar()
        {
            string info = "";
            if (tcMain.SelectedIndex == 0)
            {
                info += "Speaker groups (";
                info += (lvSpeakerGroups.Items.Count - 2);
                info += ") - Speakers (";
                info += lvSpeakers.Items.Count;
                info += ")";
            }
            else if (tcMain.SelectedIndex == 1)
            {
                info += "Voices (";
                info += lvVoices.Items.Count;
                info += ") - Speakers (";
                info += lvVoiceSpeakers.Items.Count;
                info += ")";
            }
            tssInfo.Text = info;
            ssInfo.Refresh(); // Force update

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeakerForm));
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbReload = new System.Windows.Forms.ToolStripButton();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this.tsbCheckout = new System.Windows.Forms.ToolStripButton();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.lvSpeakerGroups = new System.Windows.Forms.ListView();
            this.chSpeakerGroups = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.cmsSpeakerGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteSelectedSpeakerGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lvSpeakers = new System.Windows.Forms.ListView();
            this.chSpeakers = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chVoices = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.cmsGroupSpeakers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeSelectedSpeakersFromGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSelectedSpeakersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.reloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportRecordingSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportWwiseProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkDialogSpeakersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fixDialogCaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoCopySpeakersFromDialogToTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpSpeakers = new System.Windows.Forms.TabPage();
            this.tsSpeakers = new System.Windows.Forms.ToolStrip();
            this.tsbAddSpeaker = new System.Windows.Forms.ToolStripButton();
            this.tsbEditGroup = new System.Windows.Forms.ToolStripButton();
            this.tpVoices = new System.Windows.Forms.TabPage();
            this.tsVoices = new System.Windows.Forms.ToolStrip();
            this.tsbAddVoice = new System.Windows.Forms.ToolStripButton();
            this.tsbRemoveVoice = new System.Windows.Forms.ToolStripButton();
            this.tsbEditVoice = new System.Windows.Forms.ToolStripButton();
            this.scVoices = new System.Windows.Forms.SplitContainer();
            this.lvVoices = new System.Windows.Forms.ListView();
            this.chVoiceNames = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.lvVoiceSpeakers = new System.Windows.Forms.ListView();
            this.chVoiceSpeakers = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.cmsVoiceSpeakers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSelectedSpeakersToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lblFilter = new System.Windows.Forms.Label();
            this.ssInfo = new System.Windows.Forms.StatusStrip();
            this.tssInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.cmsVoices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteSelectedVoicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMain.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.cmsSpeakerGroups.SuspendLayout();
            this.cmsGroupSpeakers.SuspendLayout();
            this.msMain.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.tpSpeakers.SuspendLayout();
            this.tsSpeakers.SuspendLayout();
            this.tpVoices.SuspendLayout();
            this.tsVoices.SuspendLayout();
            this.scVoices.Panel1.SuspendLayout();
            this.scVoices.Panel2.SuspendLayout();
            this.scVoices.SuspendLayout();
            this.cmsVoiceSpeakers.SuspendLayout();
            this.ssInfo.SuspendLayout();
            this.cmsVoices.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMain
            // 
            this.tsMain.Dock = System.Windows.Forms.DockStyle.None;
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new ToolStripItem[] {
            this.tsbReload,
            this.tsbSave,
            this.tsbCheckout});
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(72, 25);
            this.tsMain.TabIndex = 1;
            this.tsMain.Text = "toolStrip1";
            // 
            // tsbReload
            // 
            this.tsbReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbReload.Image = ((System.Drawing.Image)(resources.GetObject("tsbReload.Image")));
            this.tsbReload.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbReload.Name = "tsbReload";
            this.tsbReload.Size = new System.Drawing.Size(23, 22);
            this.tsbReload.Text = "Reload";
            this.tsbReload.Click += new System.EventHandler(this.OnTsbReloadClick);
            // 
            // tsbSave
            // 
            this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbSave.Image")));
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new System.Drawing.Size(23, 22);
            this.tsbSave.Text = "Save";
            this.tsbSave.Click += new System.EventHandler(this.OnTsbSaveClick);
            // 
            // tsbCheckout
            // 
            this.tsbCheckout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCheckout.Image = ((System.Drawing.Image)(resources.GetObject("tsbCheckout.Image")));
            this.tsbCheckout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCheckout.Name = "tsbCheckout";
            this.tsbCheckout.Size = new System.Drawing.Size(23, 22);
            this.tsbCheckout.Text = "Checkout";
            this.tsbCheckout.Click += new System.EventHandler(this.OnTsbCheckoutClick);
            // 
            // scMain
            // 
            this.scMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scMain.Location = new System.Drawing.Point(3, 31);
            this.scMain.Name = "scMain";
            // 
            // scMain.Panel1
            // 
            this.scMain.Panel1.Controls.Add(this.lvSpeakerGroups);
            // 
            // scMain.Panel2
            // 
            this.scMain.Panel2.Controls.Add(this.lvSpeakers);
            this.scMain.Size = new System.Drawing.Size(610, 305);
            this.scMain.SplitterDistance = 195;
            this.scMain.SplitterWidth = 10;
            this.scMain.TabIndex = 2;
            // 
            // lvSpeakerGroups
            // 
            this.lvSpeakerGroups.Columns.AddRange(new ColumnHeader[] {
            this.chSpeakerGroups});
            this.lvSpeakerGroups.ContextMenuStrip = this.cmsSpeakerGroups;
            this.lvSpeakerGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSpeakerGroups.FullRowSelect = true;
            this.lvSpeakerGroups.GridLines = true;
            this.lvSpeakerGroups.Location = new System.Drawing.Point(0, 0);
            this.lvSpeakerGroups.Name = "lvSpeakerGroups";
            this.lvSpeakerGroups.Size = new System.Drawing.Size(195, 305);
            this.lvSpeakerGroups.TabIndex = 0;
            this.lvSpeakerGroups.UseCompatibleStateImageBehavior = false;
            this.lvSpeakerGroups.View = System.Windows.Forms.View.Details;
            this.lvSpeakerGroups.Resize += new System.EventHandler(this.OnLvGroupSpeakersResize);
            this.lvSpeakerGroups.SelectedIndexChanged += new System.EventHandler(this.OnLvSpeakerGroupsSelectedIndexChanged);
            this.lvSpeakerGroups.DoubleClick += new System.EventHandler(this.OnLvSpeakerGroupsDoubleClick);
            // 
            // chSpeakerGroups
            // 
            this.chSpeakerGroups.Text = "Speaker Groups";
            this.chSpeakerGroups.Width = 191;
            // 
            // cmsSpeakerGroups
            // 
            this.cmsSpeakerGroups.Items.AddRange(new ToolStripItem[] {
            this.deleteSelectedSpeakerGroupToolStripMenuItem});
            this.cmsSpeakerGroups.Name = "cmsSpeakerGroups";
            this.cmsSpeakerGroups.Size = new System.Drawing.Size(245, 26);
            // 
            // deleteSelectedSpeakerGroupToolStripMenuItem
            // 
            this.deleteSelectedSpeakerGroupToolStripMenuItem.Name = "deleteSelectedSpeakerGroupToolStripMenuItem";
            this.deleteSelectedSpeakerGroupToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.deleteSelectedSpeakerGroupToolStripMenuItem.Text = "Delete selected speaker group(s)";
            this.deleteSelectedSpeakerGroupToolStripMenuItem.Click += new System.EventHandler(this.OnDeleteSelectedSpeakerGroupToolStripMenuItemClick);
            // 
            // lvSpeakers
            // 
            this.lvSpeakers.Columns.AddRange(new ColumnHeader[] {
            this.chSpeakers,
            this.chVoices});
            this.lvSpeakers.ContextMenuStrip = this.cmsGroupSpeakers;
            this.lvSpeakers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSpeakers.FullRowSelect = true;
            this.lvSpeakers.GridLines = true;
            this.lvSpeakers.HideSelection = false;
            this.lvSpeakers.Location = new System.Drawing.Point(0, 0);
            this.lvSpeakers.Name = "lvSpeakers";
            this.lvSpeakers.Size = new System.Drawing.Size(405, 305);
            this.lvSpeakers.TabIndex = 0;
            this.lvSpeakers.UseCompatibleStateImageBehavior = false;
            this.lvSpeakers.View = System.Windows.Forms.View.Details;
            this.lvSpeakers.Resize += new System.EventHandler(this.OnLvSpeakersResize);
            // 
            // chSpeakers
            // 
            this.chSpeakers.Text = "Speaker";
            this.chSpeakers.Width = 202;
            // 
            // chVoices
            // 
            this.chVoices.Text = "Voice";
            this.chVoices.Width = 199;
            // 
            // cmsGroupSpeakers
            // 
            this.cmsGroupSpeakers.Items.AddRange(new ToolStripItem[] {
            this.removeSelectedSpeakersFromGroupToolStripMenuItem,
            this.deleteSelectedSpeakersToolStripMenuItem});
            this.cmsGroupSpeakers.Name = "cmdSpeakers";
            this.cmsGroupSpeakers.Size = new System.Drawing.Size(284, 48);
            // 
            // removeSelectedSpeakersFromGroupToolStripMenuItem
            // 
            this.removeSelectedSpeakersFromGroupToolStripMenuItem.Name = "removeSelectedSpeakersFromGroupToolStripMenuItem";
            this.removeSelectedSpeakersFromGroupToolStripMenuItem.Size = new System.Drawing.Size(283, 22);
            this.removeSelectedSpeakersFromGroupToolStripMenuItem.Text = "Remove selected speaker(s) from group";
            this.removeSelectedSpeakersFromGroupToolStripMenuItem.Click += new System.EventHandler(this.OnRemoveSelectedSpeakersFromGroupToolStripMenuItemClick);
            // 
            // deleteSelectedSpeakersToolStripMenuItem
            // 
            this.deleteSelectedSpeakersToolStripMenuItem.Name = "deleteSelectedSpeakersToolStripMenuItem";
            this.deleteSelectedSpeakersToolStripMenuItem.Size = new System.Drawing.Size(283, 22);
            this.deleteSelectedSpeakersToolStripMenuItem.Text = "Delete selected speaker(s)";
            this.deleteSelectedSpeakersToolStripMenuItem.Click += new System.EventHandler(this.OnDeleteSelectedSpeakersToolStripMenuItemClick);
            // 
            // txtFilter
            // 
            this.txtFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter.Location = new System.Drawing.Point(416, 29);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(201, 20);
            this.txtFilter.TabIndex = 6;
            this.txtFilter.TextChanged += new System.EventHandler(this.OnTxtFilterTextChanged);
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(624, 24);
            this.msMain.TabIndex = 3;
            this.msMain.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.toolStripSeparator1,
            this.reloadToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.OnSaveToolStripMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(107, 6);
            // 
            // reloadToolStripMenuItem
            // 
            this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
            this.reloadToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.reloadToolStripMenuItem.Text = "Reload";
            this.reloadToolStripMenuItem.Click += new System.EventHandler(this.OnReloadToolStripMenuItemClick);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.exportRecordingSheetToolStripMenuItem,
            this.exportWwiseProjectToolStripMenuItem,
            this.toolStripSeparator2,
            this.importToolStripMenuItem,
            this.checkDialogSpeakersToolStripMenuItem,
            this.fixDialogCaseToolStripMenuItem,
            this.autoCopySpeakersFromDialogToTemplate});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // exportRecordingSheetToolStripMenuItem
            // 
            this.exportRecordingSheetToolStripMenuItem.Name = "exportRecordingSheetToolStripMenuItem";
            this.exportRecordingSheetToolStripMenuItem.Size = new System.Drawing.Size(294, 22);
            this.exportRecordingSheetToolStripMenuItem.Text = "Export recording sheet";
            this.exportRecordingSheetToolStripMenuItem.Click += new System.EventHandler(this.ExportRecordingSheetToolStripMenuItemClick);
            // 
            // exportWwiseProjectToolStripMenuItem
            // 
            this.exportWwiseProjectToolStripMenuItem.Name = "exportWwiseProjectToolStripMenuItem";
            this.exportWwiseProjectToolStripMenuItem.Size = new System.Drawing.Size(294, 22);
            this.exportWwiseProjectToolStripMenuItem.Text = "Export wwise project";
            this.exportWwiseProjectToolStripMenuItem.Click += new System.EventHandler(this.OnExportWwiseProjectToolStripMenuItemClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(291, 6);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(294, 22);
            this.importToolStripMenuItem.Text = "Import speakers";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.OnImportToolStripMenuItemClick);
            // 
            // checkDialogSpeakersToolStripMenuItem
            // 
            this.checkDialogSpeakersToolStripMenuItem.Name = "checkDialogSpeakersToolStripMenuItem";
            this.checkDialogSpeakersToolStripMenuItem.Size = new System.Drawing.Size(294, 22);
            this.checkDialogSpeakersToolStripMenuItem.Text = "Validate speakers";
            this.checkDialogSpeakersToolStripMenuItem.Click += new System.EventHandler(this.OnCheckDialogSpeakersToolStripMenuItemClick);
            // 
            // fixDialogCaseToolStripMenuItem
            // 
            this.fixDialogCaseToolStripMenuItem.Name = "fixDialogCaseToolStripMenuItem";
            this.fixDialogCaseToolStripMenuItem.Size = new System.Drawing.Size(294, 22);
            this.fixDialogCaseToolStripMenuItem.Text = "Fix dialog case";
            this.fixDialogCaseToolStripMenuItem.Click += new System.EventHandler(this.OnFixDialogCaseToolStripMenuItemClick);
            // 
            // autoCopySpeakersFromDialogToTemplate
            // 
            this.autoCopySpeakersFromDialogToTemplate.Name = "autoCopySpeakersFromDialogToTemplate";
            this.autoCopySpeakersFromDialogToTemplate.Size = new System.Drawing.Size(294, 22);
            this.autoCopySpeakersFromDialogToTemplate.Text = "Copy Speakers From Dialog To Templates";
            this.autoCopySpeakersFromDialogToTemplate.Click += new System.EventHandler(this.OnCopySpeakersFromDialogToTemplateClick);
            // 
            // tcMain
            // 
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tpSpeakers);
            this.tcMain.Controls.Add(this.tpVoices);
            this.tcMain.Location = new System.Drawing.Point(0, 52);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(624, 365);
            this.tcMain.TabIndex = 7;
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.OnTcMainSelectedIndexChanged);
            // 
            // tpSpeakers
            // 
            this.tpSpeakers.Controls.Add(this.tsSpeakers);
            this.tpSpeakers.Controls.Add(this.scMain);
            this.tpSpeakers.Location = new System.Drawing.Point(4, 22);
            this.tpSpeakers.Name = "tpSpeakers";
            this.tpSpeakers.Padding = new System.Windows.Forms.Padding(3);
            this.tpSpeakers.Size = new System.Drawing.Size(616, 339);
            this.tpSpeakers.TabIndex = 0;
            this.tpSpeakers.Text = "Speakers";
            this.tpSpeakers.UseVisualStyleBackColor = true;
            // 
            // tsSpeakers
            // 
            this.tsSpeakers.AllowMerge = false;
            this.tsSpeakers.CanOverflow = false;
            this.tsSpeakers.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsSpeakers.Items.AddRange(new ToolStripItem[] {
            this.tsbAddSpeaker,
            this.tsbEditGroup});
            this.tsSpeakers.Location = new System.Drawing.Point(3, 3);
            this.tsSpeakers.Name = "tsSpeakers";
            this.tsSpeakers.Size = new System.Drawing.Size(610, 25);
            this.tsSpeakers.TabIndex = 3;
            this.tsSpeakers.Text = "toolStrip1";
            // 
            // tsbAddSpeaker
            // 
            this.tsbAddSpeaker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddSpeaker.Image = ((System.Drawing.Image)(resources.GetObject("tsbAddSpeaker.Image")));
            this.tsbAddSpeaker.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddSpeaker.Name = "tsbAddSpeaker";
            this.tsbAddSpeaker.Size = new System.Drawing.Size(23, 22);
            this.tsbAddSpeaker.Text = "Add speaker";
            this.tsbAddSpeaker.Click += new System.EventHandler(this.OnTsbAddSpeakerClick);
            // 
            // tsbEditGroup
            // 
            this.tsbEditGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEditGroup.Image = ((System.Drawing.Image)(resources.GetObject("tsbEditGroup.Image")));
            this.tsbEditGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEditGroup.Name = "tsbEditGroup";
            this.tsbEditGroup.Size = new System.Drawing.Size(23, 22);
            this.tsbEditGroup.Text = "Edit group";
            this.tsbEditGroup.Click += new System.EventHandler(this.OnTsbEditGroupClick);
            // 
            // tpVoices
            // 
            this.tpVoices.Controls.Add(this.tsVoices);
            this.tpVoices.Controls.Add(this.scVoices);
            this.tpVoices.Location = new System.Drawing.Point(4, 22);
            this.tpVoices.Name = "tpVoices";
            this.tpVoices.Padding = new System.Windows.Forms.Padding(3);
            this.tpVoices.Size = new System.Drawing.Size(616, 339);
            this.tpVoices.TabIndex = 1;
            this.tpVoices.Text = "Voices";
            this.tpVoices.UseVisualStyleBackColor = true;
            // 
            // tsVoices
            // 
            this.tsVoices.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsVoices.Items.AddRange(new ToolStripItem[] {
            this.tsbAddVoice,
            this.tsbRemoveVoice,
            this.tsbEditVoice});
            this.tsVoices.Location = new System.Drawing.Point(3, 3);
            this.tsVoices.Name = "tsVoices";
            this.tsVoices.Size = new System.Drawing.Size(610, 25);
            this.tsVoices.TabIndex = 1;
            this.tsVoices.Text = "toolStrip1";
            // 
            // tsbAddVoice
            // 
            this.tsbAddVoice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddVoice.Image = ((System.Drawing.Image)(resources.GetObject("tsbAddVoice.Image")));
            this.tsbAddVoice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddVoice.Name = "tsbAddVoice";
            this.tsbAddVoice.Size = new System.Drawing.Size(23, 22);
            this.tsbAddVoice.Text = "Add voice";
            this.tsbAddVoice.Click += new System.EventHandler(this.OnTsbAddVoiceClick);
            // 
            // tsbRemoveVoice
            // 
            this.tsbRemoveVoice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRemoveVoice.Image = ((System.Drawing.Image)(resources.GetObject("tsbRemoveVoice.Image")));
            this.tsbRemoveVoice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRemoveVoice.Name = "tsbRemoveVoice";
            this.tsbRemoveVoice.Size = new System.Drawing.Size(23, 22);
            this.tsbRemoveVoice.Text = "Remove voice";
            this.tsbRemoveVoice.Click += new System.EventHandler(this.OnTsbRemoveVoiceClick);
            // 
            // tsbEditVoice
            // 
            this.tsbEditVoice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEditVoice.Image = ((System.Drawing.Image)(resources.GetObject("tsbEditVoice.Image")));
            this.tsbEditVoice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEditVoice.Name = "tsbEditVoice";
            this.tsbEditVoice.Size = new System.Drawing.Size(23, 22);
            this.tsbEditVoice.Text = "Edit voice";
            this.tsbEditVoice.Click += new System.EventHandler(this.OnTsbEditVoiceClick);
            // 
            // scVoices
            // 
            this.scVoices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scVoices.Location = new System.Drawing.Point(3, 31);
            this.scVoices.Name = "scVoices";
            // 
            // scVoices.Panel1
            // 
            this.scVoices.Panel1.Controls.Add(this.lvVoices);
            // 
            // scVoices.Panel2
            // 
            this.scVoices.Panel2.Controls.Add(this.lvVoiceSpeakers);
            this.scVoices.Size = new System.Drawing.Size(610, 331);
            this.scVoices.SplitterDistance = 305;
            this.scVoices.TabIndex = 0;
            // 
            // lvVoices
            // 
            this.lvVoices.Columns.AddRange(new ColumnHeader[] {
            this.chVoiceNames});
            this.lvVoices.ContextMenuStrip = this.cmsVoices;
            this.lvVoices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvVoices.FullRowSelect = true;
            this.lvVoices.GridLines = true;
            this.lvVoices.Location = new System.Drawing.Point(0, 0);
            this.lvVoices.Name = "lvVoices";
            this.lvVoices.Size = new System.Drawing.Size(305, 331);
            this.lvVoices.TabIndex = 1;
            this.lvVoices.UseCompatibleStateImageBehavior = false;
            this.lvVoices.View = System.Windows.Forms.View.Details;
            this.lvVoices.Resize += new System.EventHandler(this.OnLvVoicesResize);
            this.lvVoices.SelectedIndexChanged += new System.EventHandler(this.OnLvVoicesSelectedIndexChanged);
            this.lvVoices.DoubleClick += new System.EventHandler(this.OnLvVoicesDoubleClick);
            // 
            // chVoiceNames
            // 
            this.chVoiceNames.Text = "Voices";
            this.chVoiceNames.Width = 301;
            // 
            // lvVoiceSpeakers
            // 
            this.lvVoiceSpeakers.Columns.AddRange(new ColumnHeader[] {
            this.chVoiceSpeakers});
            this.lvVoiceSpeakers.ContextMenuStrip = this.cmsVoiceSpeakers;
            this.lvVoiceSpeakers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvVoiceSpeakers.FullRowSelect = true;
            this.lvVoiceSpeakers.GridLines = true;
            this.lvVoiceSpeakers.Location = new System.Drawing.Point(0, 0);
            this.lvVoiceSpeakers.Name = "lvVoiceSpeakers";
            this.lvVoiceSpeakers.Size = new System.Drawing.Size(301, 331);
            this.lvVoiceSpeakers.TabIndex = 1;
            this.lvVoiceSpeakers.UseCompatibleStateImageBehavior = false;
            this.lvVoiceSpeakers.View = System.Windows.Forms.View.Details;
            this.lvVoiceSpeakers.Resize += new System.EventHandler(this.OnLvVoiceSpeakersResize);
            // 
            // chVoiceSpeakers
            // 
            this.chVoiceSpeakers.Text = "Speakers";
            this.chVoiceSpeakers.Width = 297;
            // 
            // cmsVoiceSpeakers
            // 
            this.cmsVoiceSpeakers.Items.AddRange(new ToolStripItem[] {
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem,
            this.deleteSelectedSpeakersToolStripMenuItem1});
            this.cmsVoiceSpeakers.Name = "cmdVoiceSpeakers";
            this.cmsVoiceSpeakers.Size = new System.Drawing.Size(280, 48);
            // 
            // removeSelectedSpeakersFromVoiceToolStripMenuItem
            // 
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem.Name = "removeSelectedSpeakersFromVoiceToolStripMenuItem";
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem.Size = new System.Drawing.Size(279, 22);
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem.Text = "Remove selected speaker(s) from voice";
            this.removeSelectedSpeakersFromVoiceToolStripMenuItem.Click += new System.EventHandler(this.OnRemoveSelectedSpeakersFromVoiceToolStripMenuItemClick);
            // 
            // deleteSelectedSpeakersToolStripMenuItem1
            // 
            this.deleteSelectedSpeakersToolStripMenuItem1.Name = "deleteSelectedSpeakersToolStripMenuItem1";
            this.deleteSelectedSpeakersToolStripMenuItem1.Size = new System.Drawing.Size(279, 22);
            this.deleteSelectedSpeakersToolStripMenuItem1.Text = "Delete selected speaker(s)";
            this.deleteSelectedSpeakersToolStripMenuItem1.Click += new System.EventHandler(this.OnDeleteSelectedSpeakersToolStripMenuItem1Click);
            // 
            // lblFilter
            // 
            this.lblFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilter.AutoSize = true;
            this.lblFilter.Location = new System.Drawing.Point(338, 32);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(75, 13);
            this.lblFilter.TabIndex = 8;
            this.lblFilter.Text = "Speaker Filter:";
            // 
            // ssInfo
            // 
            this.ssInfo.Items.AddRange(new ToolStripItem[] {
            this.tssInfo});
            this.ssInfo.Location = new System.Drawing.Point(0, 420);
            this.ssInfo.Name = "ssInfo";
            this.ssInfo.Size = new System.Drawing.Size(624, 22);
            this.ssInfo.SizingGrip = false;
            this.ssInfo.TabIndex = 9;
            // 
            // tssInfo
            // 
            this.tssInfo.Name = "tssInfo";
            this.tssInfo.Size = new System.Drawing.Size(0, 17);
            // 
            // cmsVoices
            // 
            this.cmsVoices.Items.AddRange(new ToolStripItem[] {
            this.deleteSelectedVoicesToolStripMenuItem});
            this.cmsVoices.Name = "cmsVoices";
            this.cmsVoices.Size = new System.Drawing.Size(198, 48);
            // 
            // deleteSelectedVoicesToolStripMenuItem
            // 
            this.deleteSelectedVoicesToolStripMenuItem.Name = "deleteSelectedVoicesToolStripMenuItem";
            this.deleteSelectedVoicesToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.deleteSelectedVoicesToolStripMenuItem.Text = "Delete selected voice(s)";
            this.deleteSelectedVoicesToolStripMenuItem.Click += new System.EventHandler(this.OnDeleteSelectedVoicesToolStripMenuItemClick);
            // 
            // SpeakerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 442);
            this.Controls.Add(this.ssInfo);
            this.Controls.Add(this.lblFilter);
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.msMain);
            this.MainMenuStrip = this.msMain;
            this.Name = "SpeakerForm";
            this.ShowIcon = false;
            this.Text = "Speaker Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SpeakerFormFormClosing);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.cmsSpeakerGroups.ResumeLayout(false);
            this.cmsGroupSpeakers.ResumeLayout(false);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.tcMain.ResumeLayout(false);
            this.tpSpeakers.ResumeLayout(false);
            this.tpSpeakers.PerformLayout();
            this.tsSpeakers.ResumeLayout(false);
            this.tsSpeakers.PerformLayout();
            this.tpVoices.ResumeLayout(false);
            this.tpVoices.PerformLayout();
            this.tsVoices.ResumeLayout(false);
            this.tsVoices.PerformLayout();
            this.scVoices.Panel1.ResumeLayout(false);
            this.scVoices.Panel2.ResumeLayout(false);
            this.scVoices.ResumeLayout(false);
            this.cmsVoiceSpeakers.ResumeLayout(false);
            this.ssInfo.ResumeLayout(false);
            this.ssInfo.PerformLayout();
            this.cmsVoices.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SpeakerFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!SaveCheck())
            {
                e.Cancel = true;
            }
            else if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void OnSaveToolStripMenuItemClick(object sender, EventArgs e)
        {
            Save();
        }

        private void OnReloadToolStripMenuItemClick(object sender, EventArgs e)
        {
            Reload();
        }

        private void OnImportToolStripMenuItemClick(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = ToolFramework.Instance.TextureAtlasIconPath.Replace("/", "\\");
            dlg.Filter = "Text files (*.txt)|*.txt";
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                using (StreamReader reader = new StreamReader(dlg.FileName))
                {
                    string text = reader.ReadLine();
                    if (text != null)
                    {
                        do
                        {
                            text = text.Trim();
                            MSpeakerManager.Instance.AddSpeaker(text);
                            text = reader.ReadLine();
                        }
                        while (text != null);
                    }
                }

                RefreshSpeakers();
            }
        }

        private void OnTsbCheckoutClick(object sender, EventArgs e)
        {
            AlnoTix.FileAccess.Instance.OpenFile(MSpeakerManager.Instance.FilePath, true);
            SetReadOnly(!CanEdit());
        }

        private void OnLvSpeakersResize(object sender, EventArgs e)
        {
            if (!m_Resizing)
            {
                m_Resizing = true;
                lvSpeakers.Columns[1].Width = -2;
                m_Resizing = false;
            }
        }

        private void OnLvGroupSpeakersResize(object sender, EventArgs e)
        {
            if (!m_Resizing)
            {
                m_Resizing = true;
                lvSpeakerGroups.Columns[0].Width = -2;
                m_Resizing = false;
            }
        }

        private void OnTsbReloadClick(object sender, EventArgs e)
        {
            Reload();
        }

        private void OnTsbSaveClick(object sender, EventArgs e)
        {
            Save();
        }

        private void OnTsbAddVoiceClick(object sender, EventArgs e)
        {
            AddNewVoice();
        }

        private void OnTsbRemoveVoiceClick(object sender, EventArgs e)
        {
            RemoveSelectedVoices();
        }

        private void OnLvVoicesSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshVoiceSpeakers();
        }

        private void OnLvSpeakerGroupsSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGroupSpeakers();
        }

        private void OnLvVoicesResize(object sender, EventArgs e)
        {
            if (!m_Resizing)
            {
                m_Resizing = true;
                lvVoices.Columns[0].Width = -2;
                m_Resizing = false;
            }
        }

        private void OnLvVoiceSpeakersResize(object sender, EventArgs e)
        {
            if (!m_Resizing)
            {
                m_Resizing = true;
                lvVoiceSpeakers.Columns[0].Width = -2;
                m_Resizing = false;
            }
        }

        private void OnTxtFilterTextChanged(object sender, EventArgs e)
        {
            RefreshGroupSpeakers();
            RefreshVoiceSpeakers();
        }

        private void OnTsbAddSpeakerClick(object sender, EventArgs e)
        {
            AddNewSpeaker();
        }

        private void OnTsbRemoveSpeakerClick(object sender, EventArgs e)
        {
            RemoveSelectedSpeakers();
        }

        private void OnLvSpeakerGroupsDoubleClick(object sender, EventArgs e)
        {
            if (CanEdit())
            {
                Point mousePos = Control.MousePosition;
                Point listPos = lvSpeakerGroups.PointToClient(mousePos);
                ListViewHitTestInfo info = lvSpeakerGroups.HitTest(listPos.X, listPos.Y);
                if (info != null && info.Item != null)
                {
                    SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(info.Item.Text);
                    if (group != null)
                        EditGroup(group);
                }
            }
        }

        private void OnLvVoicesDoubleClick(object sender, EventArgs e)
        {
            if (CanEdit())
            {
                Point mousePos = Control.MousePosition;
                Point listPos = lvVoices.PointToClient(mousePos);
                ListViewHitTestInfo info = lvVoices.HitTest(listPos.X, listPos.Y);
                if (info != null && info.Item != null)
                {
                    Voice voice = MSpeakerManager.Instance.GetVoice(info.Item.Text);
                    if (voice != null)
                        EditVoice(voice);
                }
            }
        }

        private void OnTsbEditGroupClick(object sender, EventArgs e)
        {
            if (lvSpeakerGroups.SelectedItems.Count == 1)
            {
                SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(lvSpeakerGroups.SelectedItems[0].Text);
                if (group != null)
                {
                    EditGroup(group);
                }
            }
        }

        private void OnTsbEditVoiceClick(object sender, EventArgs e)
        {
            if (lvVoices.SelectedItems.Count == 1)
            {
                Voice voice = MSpeakerManager.Instance.GetVoice(lvVoices.SelectedItems[0].Text);
                if (voice != null)
                {
                    EditVoice(voice);
                }
            }
        }

        private void OnRemoveSelectedSpeakersFromGroupToolStripMenuItemClick(object sender, EventArgs e)
        {
            bool hasGroupSelected = false;
            foreach (ListViewItem item in lvSpeakerGroups.SelectedItems)
            {
                if (item.Text.StartsWith("GROUP_"))
                {
                    hasGroupSelected = true;
                    break;
                }
            }

            if (hasGroupSelected && lvSpeakers.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("This will remove the selected speaker(s) from the selected group(s), are you sure?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem groupItem in lvSpeakerGroups.SelectedItems)
                    {
                        string groupName = groupItem.Text;
                        SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(groupName);
                        if (group != null)
                        {
                            foreach (ListViewItem speakerItem in lvSpeakers.SelectedItems)
                            {
                                string speakerText = speakerItem.Text;
                                if (group.Speakers.Contains(speakerText))
                                    group.Speakers.Remove(speakerText);
                            }
                            MSpeakerManager.Instance.UpdateSpeakerGroup(group);
                        }
                    }

                    MSpeakerManager.Instance.ValidateGroups();
                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshSpeakers();
                    RefreshVoices();
                }
            }
        }

        private void OnRemoveSelectedSpeakersFromVoiceToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (lvVoices.SelectedItems.Count > 0 && lvVoiceSpeakers.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("This will remove the selected speaker(s) from the selected voice, are you sure?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem voiceItem in lvVoices.SelectedItems)
                    {
                        string voiceText = voiceItem.Text;
                        Voice voice = MSpeakerManager.Instance.GetVoice(voiceText);
                        if (voice != null)
                        {
                            foreach (ListViewItem speakerItem in lvVoiceSpeakers.SelectedItems)
                            {
                                string speakerText = speakerItem.Text;
                                if (voice.Speakers.Contains(speakerText))
                                    voice.Speakers.Remove(speakerText);
                            }
                            MSpeakerManager.Instance.UpdateVoice(voice);
                        }
                    }

                    MSpeakerManager.Instance.ValidateGroups();
                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshSpeakers();
                    RefreshVoices();
                }
            }
        }

        private void OnDeleteSelectedSpeakersToolStripMenuItemClick(object sender, EventArgs e)
        {
            RemoveSelectedSpeakers();
        }

        private void OnDeleteSelectedSpeakersToolStripMenuItem1Click(object sender, EventArgs e)
        {
            if (lvVoiceSpeakers.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("This will delete all of the selected speakers and will remove them from all groups and voices. Are you sure", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lvVoiceSpeakers.SelectedItems)
                    {
                        string text = item.Text;
                        if (text.StartsWith("GROUP_"))
                            MSpeakerManager.Instance.RemoveSpeakerGroup(text);
                        else
                            MSpeakerManager.Instance.RemoveSpeaker(text);
                    }

                    MSpeakerManager.Instance.ValidateGroups();
                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshSpeakers();
                    RefreshVoices();
                }
            }
        }

        private void OnTcMainSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        private void OnDeleteSelectedSpeakerGroupToolStripMenuItemClick(object sender, EventArgs e)
        {
            bool hasGroupSelected = false;
            foreach (ListViewItem item in lvSpeakerGroups.SelectedItems)
            {
                if (item.Text.StartsWith("GROUP_"))
                {
                    hasGroupSelected = true;
                    break;
                }
            }

            if (hasGroupSelected)
            {
                if (MessageBox.Show("This will delete the selected speaker group(s), are you sure?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lvSpeakerGroups.SelectedItems)
                    {
                        string text = item.Text;
                        if (MSpeakerManager.Instance.GetSpeakerGroup(text) != null)
                            MSpeakerManager.Instance.RemoveSpeakerGroup(text);
                    }

                    MSpeakerManager.Instance.ValidateGroups();
                    MSpeakerManager.Instance.ValidateVoices();

                    RefreshSpeakers();
                    RefreshVoices();
                }
            }
        }

        private void OnDeleteSelectedVoicesToolStripMenuItemClick(object sender, EventArgs e)
        {
            RemoveSelectedVoices();
        }
    }
}
