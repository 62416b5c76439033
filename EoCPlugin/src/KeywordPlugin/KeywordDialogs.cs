/*
 * Wraps native keyword nodes for display in lists and provides a speaker list text box plus three
 * Windows Forms dialogs: a form with four speaker list boxes, a checklist for picking node names,
 * and a settings form for paths and the default node collapse state. Each dialog is filled through
 * its constructor or setters, shown, and then read through getter methods after it closes. The
 * node chooser and the settings form keep a cancel flag that starts true and is cleared only by
 * their OK or Save handler, so callers read that flag rather than the ShowDialog result. Each
 * control and form constructor disposes the half-built object if setup throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace KeywordPlugin
{
    /// <summary>
    /// Lets a native keyword node sit in a list control: list boxes show ToString, which returns
    /// the cached name, while the raw pointer stays reachable for native calls.
    /// </summary>
    public class MKeywordNode
    {
        /// <summary>
        /// The node pointer is kept raw and is never freed here, so whoever owns the native node
        /// must keep it alive while this wrapper is in use.
        /// </summary>
        private unsafe eoc.KeywordNode* m_Node;
        private string m_Name;

        unsafe public MKeywordNode(eoc.KeywordNode* node)
        {
            // The pointer is stored even when null, so GetNativeNode can hand back null and
            // GetSource falls back to 0.
            m_Node = node;
            if(node == null)
            {
                m_Name = "";
            }
            else
            {
                // The name is read once from the FixedString at byte offset 0x50 of the native
                // node and cached. Later changes to the native name do not show in ToString. A
                // null node gives an empty name.
                m_Name = new string(((ls.FixedString*)((long)node + 0x50))->Data);
            }
        }

        public override string ToString()
        {
            return m_Name;
        }

        /// <summary>
        /// The value is read from native memory on every call, so unlike the name it reflects the
        /// node's current state.
        /// </summary>
        unsafe public eoc.KeywordNode.ENodeSource GetSource()
        {
            var node = m_Node;
            if(node != null)
            {
                // Reads the int at byte offset 0x68 as the source. A null node returns 0 cast to
                // the enum.
                return (eoc.KeywordNode.ENodeSource)(*(int*)((long)node + 0x68));
            }
            return 0;
        }

        /// <summary>
        /// Returns the same pointer passed to the constructor, which may be null.
        /// </summary>
        unsafe public eoc.KeywordNode* GetNativeNode()
        {
            return m_Node;
        }
    }

    /// <summary>
    /// Stands in for a speaker list in a form: the box shows the list's text, and clicking it opens
    /// the speaker list editor instead of taking typed input.
    /// </summary>
    public class EditSpeakerListTextBox : TextBox
    {
        /// <summary>
        /// Starts as a fresh empty list per box, so a box never returns null from Speakers until
        /// something assigns null.
        /// </summary>
        private DortaLor.MSpeakerList m_SpeakerList;

        public EditSpeakerListTextBox()
        {
            // If the constructor throws before the flag is set, the finally block disposes the
            // half-built control instead of leaking its handle.
            var constructed = false;
            try
            {
                m_SpeakerList = new DortaLor.MSpeakerList();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Dispose(true);
            }
        }

        public DortaLor.MSpeakerList Speakers
        {
            get {
                return m_SpeakerList;
            }
            set {
                m_SpeakerList = value;
                // Text always mirrors the list's ToString, so value must not be null.
                Text = value.ToString();
            }
        }

        /// <summary>
        /// A new editor is built on each click and seeded with the available speakers. It then
        /// edits the current list, and its result, cast with as, replaces Speakers, which also
        /// refreshes Text.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            var speakerListEditor = new EoCPlugin.SpeakerListEditor();
            speakerListEditor.FillListWithSpeakers();
            Speakers = speakerListEditor.EditValue(m_SpeakerList) as DortaLor.MSpeakerList;
            // The base call comes after the edit, so Click subscribers already see the updated
            // Speakers.
            base.OnClick(e);
        }
    }

    /// <summary>
    /// Edits four speaker lists, one per row, and hands them back by index after the dialog closes.
    /// </summary>
    public class KeywordCharacterDialog : Form
    {
        /// <summary>
        /// Index-aligned with m_TextBoxs: entry i holds the list shown in text box i, so both lists
        /// must always keep the same length.
        /// </summary>
        private List<DortaLor.MSpeakerList> m_Names;
        private List<EditSpeakerListTextBox> m_TextBoxs;
        private Button button1;
        private Button button2;
        private Container components;

        public KeywordCharacterDialog()
        {
            var constructed = false;
            try
            {
                InitializeComponent();
                // Capacity 4 matches the four rows the loop below creates.
                m_Names = new List<DortaLor.MSpeakerList>(4);
                m_TextBoxs = new List<EditSpeakerListTextBox>(4);

                uint row = 0;
                // The loop produces four rows, at y = 6, 32, 58 and 84. The next value, 110, fails
                // the test and is where the OK and Cancel buttons sit. The close handler assumes
                // exactly four rows, so change both together.
                for(int index = 6; index < 110; index += 26)
                {
                    var label = new Label();
                    label.AutoSize = true;
                    label.Location = new Point(12, index + 3);
                    label.Name = "label" + row;
                    label.Size = new Size(19, 13);
                    label.TabIndex = 6;
                    // The labels are 1-based while the row indices are 0-based, so row 0 shows "1:
                    // ".
                    label.Text = (row + 1) + ": ";
                    Controls.Add(label);

                    var box = new EditSpeakerListTextBox();
                    box.Location = new Point(37, index);
                    box.Name = "textBox" + row;
                    box.Size = new Size(235, 20);
                    // The text boxes take tab stops 0 to 3, and OK and Cancel take 4 and 5.
                    box.TabIndex = (int)row;
                    // Read-only means the only way to change a row is the click editor, so Text
                    // and Speakers cannot drift apart through typing.
                    box.ReadOnly = true;
                    Controls.Add(box);

                    m_TextBoxs.Add(box);
                    // Each row's stored list is a separate object from the one inside its text box
                    // until SetNames or the closing handler makes them the same.
                    m_Names.Add(new DortaLor.MSpeakerList());
                    ++row;
                }

                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The index must be 0 to 3, or the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public DortaLor.MSpeakerList GetNames(uint index)
        {
            // After the dialog has closed, this returns whatever the matching text box held at
            // close time, not necessarily what SetNames last stored.
            return m_Names[(int)index];
        }

        public void SetNames(uint index, DortaLor.MSpeakerList names)
        {
            // The stored list and its text box are kept in step. The names must not be null
            // because the text box calls ToString on them.
            m_Names[(int)index] = names;
            m_TextBoxs[(int)index].Speakers = names;
        }

        /// <summary>
        /// With disposing false only the base runs, because finalizer-time cleanup must not touch
        /// other managed objects such as components.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    // The base dispose sits in finally, so it runs even if disposing the
                    // components throws.
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values, so clicking either closes the modal dialog with
        /// that result without a click handler. FormClosing is wired here to copy the boxes back.
        /// </summary>
        private void InitializeComponent()
        {
            button1 = new Button();
            button2 = new Button();
            SuspendLayout();
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(116, 110);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 4;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new Point(197, 110);
            button2.Name = "button2";
            button2.Size = new Size(75, 23);
            button2.TabIndex = 5;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 143);
            Controls.Add(button2);
            Controls.Add(button1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "KeywordCharacterDialog";
            Text = "Character Names";
            FormClosing += KeywordCharacterDialog_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }

        private void KeywordCharacterDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs on every close, whether OK, Cancel or the window button. It overwrites
            // m_Names with whatever each text box currently holds.
            for(var index = 0; index < 4; ++index)
            {
                m_Names[index] = m_TextBoxs[index].Speakers;
            }
        }
    }

    /// <summary>
    /// Shows node names as a checklist with an All toggle and returns the checked names only when
    /// OK closed it.
    /// </summary>
    public class KeywordChooseNodeDialog : Form
    {
        /// <summary>
        /// True means no selection is reported. Close on a modal form makes ShowDialog return
        /// Cancel even after OK, so this flag is the only sign of which button was used.
        /// </summary>
        private bool m_Cancel;
        private Panel panel1;
        private Button cancelBut;
        private Button okBut;
        private CheckedListBox nodesBox;
        private CheckBox check_All;
        private Container components;

        /// <summary>
        /// The nodes list must not be null, since foreach would throw and the finally would dispose
        /// the form. Duplicate names become separate items.
        /// </summary>
        public KeywordChooseNodeDialog(List<string> nodes)
        {
            var constructed = false;
            try
            {
                InitializeComponent();
                // The dialog starts out cancelled. Only the OK button clears the flag, so closing
                // by any other means yields no selection.
                m_Cancel = true;
                foreach(var node in nodes)
                {
                    nodesBox.Items.Add(node);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Dispose(true);
            }
        }

        /// <summary>
        /// A new list is built on each call, so callers may change it freely. A cancelled dialog
        /// gives an empty list, never null.
        /// </summary>
        public List<string> GetSelectedNodes()
        {
            var nodeList = new List<string>();
            if(!m_Cancel)
            {
                // The checked items come back in list order. Duplicate node strings appear once
                // per checked entry.
                foreach(string checkedItem in nodesBox.CheckedItems)
                {
                    nodeList.Add(checkedItem);
                }
            }
            return nodeList;
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        /// <summary>
        /// nodesBox is added before panel1, so the panel docks to the bottom first and the
        /// fill-docked checklist takes only the space left above it.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            cancelBut = new Button();
            okBut = new Button();
            nodesBox = new CheckedListBox();
            check_All = new CheckBox();
            panel1.SuspendLayout();
            SuspendLayout();
            panel1.Controls.Add(check_All);
            panel1.Controls.Add(cancelBut);
            panel1.Controls.Add(okBut);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 260);
            panel1.Name = "panel1";
            panel1.Size = new Size(285, 29);
            panel1.TabIndex = 0;
            cancelBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelBut.Location = new Point(207, 3);
            cancelBut.Name = "cancelBut";
            cancelBut.Size = new Size(75, 23);
            cancelBut.TabIndex = 1;
            cancelBut.Text = "Cancel";
            cancelBut.UseVisualStyleBackColor = true;
            cancelBut.Click += cancelBut_Click;
            okBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okBut.Location = new Point(126, 3);
            okBut.Name = "okBut";
            okBut.Size = new Size(75, 23);
            okBut.TabIndex = 0;
            okBut.Text = "OK";
            okBut.UseVisualStyleBackColor = true;
            okBut.Click += okBut_Click;
            nodesBox.Dock = DockStyle.Fill;
            nodesBox.FormattingEnabled = true;
            nodesBox.Location = new Point(0, 0);
            nodesBox.Name = "nodesBox";
            nodesBox.Size = new Size(285, 259);
            nodesBox.TabIndex = 1;
            check_All.AutoSize = true;
            check_All.Location = new Point(4, 6);
            check_All.Name = "check_All";
            check_All.Size = new Size(37, 17);
            check_All.TabIndex = 2;
            check_All.Text = "All";
            check_All.UseVisualStyleBackColor = true;
            check_All.CheckedChanged += check_All_CheckedChanged;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(285, 289);
            Controls.Add(nodesBox);
            Controls.Add(panel1);
            Name = "KeywordChooseNodeDialog";
            Text = "KeywordChooseNodeDialog";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// The flag is cleared before Close so that GetSelectedNodes, called after ShowDialog
        /// returns, sees the checked items.
        /// </summary>
        private void okBut_Click(object sender, EventArgs e)
        {
            m_Cancel = false;
            Close();
        }

        private void cancelBut_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This also fires when All is changed from code, and with an empty list the loop does
        /// nothing.
        /// </summary>
        private void check_All_CheckedChanged(object sender, EventArgs e)
        {
            for(int index = 0; index < nodesBox.Items.Count; ++index)
            {
                // Every item follows the All box. Unticking it also clears items that were ticked
                // one by one.
                nodesBox.SetItemChecked(index, check_All.Checked);
            }
        }
    }

    public partial class KeywordSettingsDialog : Form
    {
        /// <summary>
        /// Receives the saved values only in saveBut_Click, and GetConfig returns it in either
        /// case.
        /// </summary>
        KeywordMainForm.Config m_Config;
        bool m_Cancel;
        private Label label1;
        private TextBox datapathBox;
        private Button datapathBut;
        private Label label2;
        private Button globalBut;
        private TextBox globalBox;
        private Label label3;
        private TextBox storyBox;
        private Button storyBut;
        private Label label4;
        private TextBox sourceBox;
        private Button sourceBut;
        private Button saveBut;
        private Button cancelBut;
        private Label label6;
        private RadioButton radio_Collapse;
        private RadioButton radio_Expand;
        private Container components;


        /// <summary>
        /// The text boxes and radio buttons are loaded from config, so reopening the dialog shows
        /// the last saved values.
        /// </summary>
        public KeywordSettingsDialog(KeywordMainForm.Config config)
        {
            m_Config = config;
            // Canceled stays true unless Save is pressed.
            m_Cancel = true;
            var constructed = false;
            try
            {
                InitializeComponent();
                datapathBox.Text = config.m_Datapath;
                storyBox.Text = config.m_StoryDialog;
                globalBox.Text = config.m_GlobalDialog;
                sourceBox.Text = config.m_SourcePath;
                radio_Collapse.Checked = config.m_DefaultCollapsedNodes;
                // Setting Checked to false on one radio button does not check the other one. The
                // expand button has to be set explicitly.
                radio_Expand.Checked = !radio_Collapse.Checked;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Dispose(true);
            }
        }

        /// <summary>
        /// After Cancel this returns the config with its original values, so check Canceled first
        /// to know whether anything changed.
        /// </summary>
        public KeywordMainForm.Config GetConfig()
        {
            return m_Config;
        }

        public bool Canceled()
        {
            return m_Cancel;
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        /// <summary>
        /// Both radio buttons sit directly on the form, so Windows Forms treats them as one
        /// exclusive group. The Checked value set here is overridden by the constructor from
        /// config.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            datapathBox = new TextBox();
            datapathBut = new Button();
            label2 = new Label();
            globalBut = new Button();
            globalBox = new TextBox();
            label3 = new Label();
            storyBox = new TextBox();
            storyBut = new Button();
            label4 = new Label();
            sourceBox = new TextBox();
            sourceBut = new Button();
            saveBut = new Button();
            cancelBut = new Button();
            label6 = new Label();
            radio_Collapse = new RadioButton();
            radio_Expand = new RadioButton();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(54, 13);
            label1.TabIndex = 0;
            label1.Text = "Datapath:";
            datapathBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            datapathBox.Location = new Point(15, 25);
            datapathBox.Name = "datapathBox";
            datapathBox.Size = new Size(335, 20);
            datapathBox.TabIndex = 1;
            datapathBut.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            datapathBut.Location = new Point(356, 23);
            datapathBut.Name = "datapathBut";
            datapathBut.Size = new Size(25, 23);
            datapathBut.TabIndex = 2;
            datapathBut.Text = "...";
            datapathBut.UseVisualStyleBackColor = true;
            datapathBut.Click += datapathBut_Click;
            label2.AutoSize = true;
            label2.Location = new Point(12, 52);
            label2.Name = "label2";
            label2.Size = new Size(74, 13);
            label2.TabIndex = 3;
            label2.Text = "Global Nodes:";
            globalBut.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            globalBut.Location = new Point(356, 66);
            globalBut.Name = "globalBut";
            globalBut.Size = new Size(25, 23);
            globalBut.TabIndex = 4;
            globalBut.Text = "...";
            globalBut.UseVisualStyleBackColor = true;
            globalBut.Click += globalBut_Click;
            globalBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            globalBox.Location = new Point(15, 68);
            globalBox.Name = "globalBox";
            globalBox.Size = new Size(335, 20);
            globalBox.TabIndex = 5;
            label3.AutoSize = true;
            label3.Location = new Point(12, 91);
            label3.Name = "label3";
            label3.Size = new Size(68, 13);
            label3.TabIndex = 6;
            label3.Text = "Story Nodes:";
            storyBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            storyBox.Location = new Point(15, 107);
            storyBox.Name = "storyBox";
            storyBox.Size = new Size(335, 20);
            storyBox.TabIndex = 7;
            storyBut.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            storyBut.Location = new Point(356, 105);
            storyBut.Name = "storyBut";
            storyBut.Size = new Size(25, 23);
            storyBut.TabIndex = 8;
            storyBut.Text = "...";
            storyBut.UseVisualStyleBackColor = true;
            storyBut.Click += storyBut_Click;
            label4.AutoSize = true;
            label4.Location = new Point(12, 132);
            label4.Name = "label4";
            label4.Size = new Size(65, 13);
            label4.TabIndex = 9;
            label4.Text = "Sourcepath:";
            sourceBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sourceBox.Location = new Point(15, 148);
            sourceBox.Name = "sourceBox";
            sourceBox.Size = new Size(335, 20);
            sourceBox.TabIndex = 10;
            sourceBut.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            sourceBut.Location = new Point(356, 146);
            sourceBut.Name = "sourceBut";
            sourceBut.Size = new Size(25, 23);
            sourceBut.TabIndex = 11;
            sourceBut.Text = "...";
            sourceBut.UseVisualStyleBackColor = true;
            sourceBut.Click += sourceBut_Click;
            saveBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            saveBut.Location = new Point(225, 223);
            saveBut.Name = "saveBut";
            saveBut.Size = new Size(75, 23);
            saveBut.TabIndex = 12;
            saveBut.Text = "Save";
            saveBut.UseVisualStyleBackColor = true;
            saveBut.Click += saveBut_Click;
            cancelBut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelBut.Location = new Point(306, 223);
            cancelBut.Name = "cancelBut";
            cancelBut.Size = new Size(75, 23);
            cancelBut.TabIndex = 13;
            cancelBut.Text = "Cancel";
            cancelBut.UseVisualStyleBackColor = true;
            cancelBut.Click += cancelBut_Click;
            label6.AutoSize = true;
            label6.Location = new Point(12, 180);
            label6.Name = "label6";
            label6.Size = new Size(57, 13);
            label6.TabIndex = 17;
            label6.Text = "By default:";
            radio_Collapse.AutoSize = true;
            radio_Collapse.Checked = true;
            radio_Collapse.Location = new Point(75, 178);
            radio_Collapse.Name = "radio_Collapse";
            radio_Collapse.Size = new Size(157, 17);
            radio_Collapse.TabIndex = 18;
            radio_Collapse.TabStop = true;
            radio_Collapse.Text = "collapse the keyword nodes";
            radio_Collapse.UseVisualStyleBackColor = true;
            radio_Expand.AutoSize = true;
            radio_Expand.Location = new Point(75, 201);
            radio_Expand.Name = "radio_Expand";
            radio_Expand.Size = new Size(153, 17);
            radio_Expand.TabIndex = 18;
            radio_Expand.Text = "expand the keyword nodes";
            radio_Expand.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(393, 258);
            Controls.Add(radio_Expand);
            Controls.Add(radio_Collapse);
            Controls.Add(label6);
            Controls.Add(cancelBut);
            Controls.Add(saveBut);
            Controls.Add(sourceBut);
            Controls.Add(sourceBox);
            Controls.Add(label4);
            Controls.Add(storyBut);
            Controls.Add(storyBox);
            Controls.Add(label3);
            Controls.Add(globalBox);
            Controls.Add(globalBut);
            Controls.Add(label2);
            Controls.Add(datapathBut);
            Controls.Add(datapathBox);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "KeywordSettingsDialog";
            Text = "KeywordSettingsDialog";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>A path from the config (relative to the program folder) as a full path.</summary>
        public static string GetManagedPath(string path)
        {
            // Path.Combine returns path unchanged when it is rooted, so absolute config entries
            // pass through. With a startup folder of C:\Tool, "data/" becomes C:\Tool\data\ and
            // null or "" gives C:\Tool.
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.StartupPath, path ?? ""));
        }

        /// <summary>
        /// A picked path as the config keeps it: relative to the program folder where it lies
        /// below it, with '/' separators and, for folders, a trailing '/'.
        /// </summary>
        public static string EnsurePath(string path, bool isDirectory)
        {
            // Trimming then adding one separator gives the same root whether or not the startup
            // path ended in a separator. It also stops C:\ToolX from matching the prefix C:\Tool.
            string root = System.IO.Path.GetFullPath(Application.StartupPath).TrimEnd('/', '\\') + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            // The case-insensitive test still makes a path relative when it differs from the
            // program folder only in letter case.
            if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                // With root C:\Tool\, the file C:\Tool\data\global.lsx becomes data\global.lsx.
                // The folder C:\Tool itself lacks the trailing separator, fails the test and stays
                // absolute.
                full = full.Substring(root.Length);
            }
            // Separators are normalised after trimming, so D:\x\y outside the program folder is
            // stored as D:/x/y.
            full = full.Replace('\\', '/');
            // Only folders get the trailing '/'. data/global.lsx stays as it is, while a folder
            // data becomes data/.
            if (isDirectory && !full.EndsWith("/"))
            {
                full += "/";
            }
            return full;
        }

        /// <summary>
        /// The picker opens at the data path box's current value resolved to a full path, and the
        /// result is written back in config form.
        /// </summary>
        private void datapathBut_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            dialog.SelectedPath = GetManagedPath(datapathBox.Text);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                datapathBox.Text = EnsurePath(dialog.SelectedPath, true);
            }
        }

        private void globalBut_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Choose Global Nodes";
            // The file pickers start in the folder from the data path box, not in their own box.
            dialog.InitialDirectory = GetManagedPath(datapathBox.Text);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                globalBox.Text = EnsurePath(dialog.FileName, false);
            }
        }

        private void storyBut_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Choose Story Nodes";
            dialog.InitialDirectory = GetManagedPath(datapathBox.Text);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                storyBox.Text = EnsurePath(dialog.FileName, false);
            }
        }

        /// <summary>
        /// Unlike the file pickers, this folder picker starts from its own box's value.
        /// </summary>
        private void sourceBut_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            dialog.SelectedPath = GetManagedPath(sourceBox.Text);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                sourceBox.Text = EnsurePath(dialog.SelectedPath, true);
            }
        }

        private void saveBut_Click(object sender, EventArgs e)
        {
            // All five settings are written to m_Config only here. Cancel or closing the window
            // leaves them untouched.
            m_Config.m_Datapath = datapathBox.Text;
            m_Config.m_GlobalDialog = globalBox.Text;
            m_Config.m_StoryDialog = storyBox.Text;
            m_Config.m_SourcePath = sourceBox.Text;
            m_Config.m_DefaultCollapsedNodes = radio_Collapse.Checked;
            // Cleared after the five fields are written, so Canceled returns false only once the
            // config holds the new values.
            m_Cancel = false;
            Close();
        }

        /// <summary>
        /// Closes without touching m_Config or the flag, so Canceled stays true.
        /// </summary>
        private void cancelBut_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
