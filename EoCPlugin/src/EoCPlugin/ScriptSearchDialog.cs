/*
 * Steps through text matches for a Find dialog, one hit per click, across every file in the
 * scripts folder, every open script panel, or only the current panel. Each Find Next click reruns
 * the full search with ScintillaNET's FindAll and counts every hit. It shows only the first hit
 * whose running number is past m_CurrentSearchIndex, so that stored index is the only position
 * kept between clicks. Highlight and ResetHighlight share m_LastRange and m_LastScintilla, so only
 * one hit is marked at a time and each newly shown hit clears the previous one. Changing the scope
 * or an option, or closing the dialog, calls ResetResults, so the next click starts again from the
 * first hit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ScintillaNET;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    public class ScriptSearchDialog : Form
    {
		/// <summary>
		/// Supplies the script panels searched in the open and current scopes, and opens a panel
		/// when a hit is found in a file on disk.
		/// </summary>
		private ScriptEditorPanel m_Editor;
        /// <summary>
        /// Bit 1 is match case and bit 2 is whole word. Clearing uses &amp;= -2 and &amp;= -3,
        /// which keep every other bit.
        /// </summary>
        private int m_SearchOptions;
        /// <summary>
        /// Set only by the look-in handler, and it picks which branch of OnBtnFindClick runs.
        /// </summary>
        private ESearchType m_SearchType;
        /// <summary>
        /// The zero-based index of the last hit shown, counted across every searched script in
        /// order. -1 means no hit has been shown yet.
        /// </summary>
        private int m_CurrentSearchIndex;
        /// <summary>
        /// The range and editor of the hit now highlighted, set and cleared together, and both null
        /// when nothing is highlighted.
        /// </summary>
        private Range m_LastRange;
        private Scintilla m_LastScintilla;
        /// <summary>
        /// Holds each file's text in turn during an all-scripts search, and is used only for its
        /// Text and FindAll.
        /// </summary>
        private Scintilla m_TempSearcher;
        private System.Windows.Forms.Label lblFindWhat;
        private System.Windows.Forms.ComboBox cbFind;
        private System.Windows.Forms.Label lblLookIn;
        private System.Windows.Forms.ComboBox cbLookIn;
        private System.Windows.Forms.GroupBox gbFindOptions;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.CheckBox chkMatchWholeWord;
        private System.Windows.Forms.CheckBox chkMatchCase;
        private System.Windows.Forms.Label lblResults;
        private System.ComponentModel.Container components;

        /// <summary>
        /// The values follow the item order in cbLookIn, and OnCbLookInSelectedIndexChanged maps
        /// them by index.
        /// </summary>
        public enum ESearchType
        {
            CurrentScript = 2,
            OpenScripts = 1,
            AllScripts = 0
        }

        /// <summary>
        /// All state is set before InitializeComponent, because selecting index 0 afterwards runs
        /// the look-in handler, which calls ResetResults and reads m_LastRange.
        /// </summary>
        public ScriptSearchDialog(ScriptEditorPanel editor)
		{
            m_Editor = editor;
            m_SearchOptions = 0;
            m_SearchType = ESearchType.AllScripts;
            m_CurrentSearchIndex = -1;
            m_LastRange = null;
            m_LastScintilla = null;
            m_TempSearcher = new Scintilla();
            InitializeComponent();
            // This fires OnCbLookInSelectedIndexChanged, because the handler is attached in
            // InitializeComponent.
            cbLookIn.SelectedIndex = 0;
            lblResults.Text = "";
		}

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// For example, with history [b, a], searching a gives [a, b, a], and searching a again
        /// leaves it as it is.
        /// </summary>
        private void UpdateHistory(string text)
        {
            // A term is added only if it differs from the newest entry, so repeats further down
            // stay. The list is capped at 10 by dropping the oldest.
            if(cbFind.Items.Count == 0 || text != cbFind.Items[0].ToString())
                cbFind.Items.Insert(0, text);
            if(cbFind.Items.Count > 10)
                cbFind.Items.RemoveAt(10);
        }

        /// <summary>
        /// Forgets the step position and removes the current highlight.
        /// </summary>
        private void ResetResults()
        {
            m_CurrentSearchIndex = -1;
            ResetHighlight();
        }

        private void ResetHighlight()
        {
            if(m_LastRange != null)
            {
                var startLine = 1 - m_LastRange.StartingLine.Number;
                var maxLine = m_LastRange.EndingLine.Number + startLine;
                for(var i = 0; i < maxLine; ++i)
                    m_LastScintilla.Lines[m_LastRange.StartingLine.Number + i].DeleteMarker(0);
                m_LastRange.ClearIndicator(0);
                m_LastRange = null;
                m_LastScintilla = null;
            }
        }

        private void Highlight(Scintilla sc, Range range)
        {
            // Marker 0 paints a pale green background on each line of the hit, and indicator 0
            // draws a fuchsia box around the matched text itself.
            sc.Markers[0].Symbol = MarkerSymbol.Background;
            var backColor = Color.FromArgb(209, 246, 209);
            sc.Markers[0].BackColor = backColor;
            // Same line count as in ResetHighlight, which must clear the same marker and indicator
            // number 0 that is set here.
            var startLine = 1 - range.StartingLine.Number;
            var maxLine = range.EndingLine.Number + startLine;
            for(var i = 0; i < maxLine; ++i)
                sc.Lines[range.StartingLine.Number + i].AddMarker(0);
            sc.Indicators[0].Style = IndicatorStyle.Box;
            var color = Color.Fuchsia;
            sc.Indicators[0].Color = color;
            range.SetIndicator(0);
            // Moving the caret to the hit's first line and making it visible scrolls the editor to
            // the hit before it takes focus.
            sc.Caret.LineNumber = range.StartingLine.Number;
            sc.Caret.EnsureVisible();
            sc.Focus();
            // Kept so ResetHighlight can later clear this range in this editor.
            m_LastRange = range;
            m_LastScintilla = sc;
        }

        /// <summary>
        /// Builds and places the controls and wires every handler, and cbLookIn's items are added
        /// in enum value order 0 to 2.
        /// </summary>
        void InitializeComponent()
        {
			this.lblFindWhat = new System.Windows.Forms.Label();
			this.cbFind = new System.Windows.Forms.ComboBox();
			this.lblLookIn = new System.Windows.Forms.Label();
			this.cbLookIn = new System.Windows.Forms.ComboBox();
			this.gbFindOptions = new System.Windows.Forms.GroupBox();
			this.chkMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.chkMatchCase = new System.Windows.Forms.CheckBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.lblResults = new System.Windows.Forms.Label();
			this.gbFindOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblFindWhat
			// 
			this.lblFindWhat.AutoSize = true;
			this.lblFindWhat.Location = new System.Drawing.Point(12, 9);
			this.lblFindWhat.Name = "lblFindWhat";
			this.lblFindWhat.Size = new System.Drawing.Size(56, 13);
			this.lblFindWhat.TabIndex = 0;
			this.lblFindWhat.Text = "Find what:";
			// 
			// cbFind
			// 
			this.cbFind.FormattingEnabled = true;
			this.cbFind.Location = new System.Drawing.Point(13, 26);
			this.cbFind.Name = "cbFind";
			this.cbFind.Size = new System.Drawing.Size(409, 21);
			this.cbFind.TabIndex = 1;
			// 
			// lblLookIn
			// 
			this.lblLookIn.AutoSize = true;
			this.lblLookIn.Location = new System.Drawing.Point(12, 52);
			this.lblLookIn.Name = "lblLookIn";
			this.lblLookIn.Size = new System.Drawing.Size(45, 13);
			this.lblLookIn.TabIndex = 2;
			this.lblLookIn.Text = "Look in:";
			// 
			// cbLookIn
			// 
			this.cbLookIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLookIn.FormattingEnabled = true;
			this.cbLookIn.Items.AddRange(new object[] {
            "All Scripts",
            "Open Scripts",
            "Current Script"});
			this.cbLookIn.Location = new System.Drawing.Point(12, 68);
			this.cbLookIn.Name = "cbLookIn";
			this.cbLookIn.Size = new System.Drawing.Size(410, 21);
			this.cbLookIn.TabIndex = 3;
			this.cbLookIn.SelectedIndexChanged += new System.EventHandler(this.OnCbLookInSelectedIndexChanged);
			// 
			// gbFindOptions
			// 
			this.gbFindOptions.Controls.Add(this.chkMatchWholeWord);
			this.gbFindOptions.Controls.Add(this.chkMatchCase);
			this.gbFindOptions.Location = new System.Drawing.Point(12, 95);
			this.gbFindOptions.Name = "gbFindOptions";
			this.gbFindOptions.Size = new System.Drawing.Size(410, 55);
			this.gbFindOptions.TabIndex = 4;
			this.gbFindOptions.TabStop = false;
			this.gbFindOptions.Text = "Find options";
			// 
			// chkMatchWholeWord
			// 
			this.chkMatchWholeWord.AutoSize = true;
			this.chkMatchWholeWord.Location = new System.Drawing.Point(113, 23);
			this.chkMatchWholeWord.Name = "chkMatchWholeWord";
			this.chkMatchWholeWord.Size = new System.Drawing.Size(113, 17);
			this.chkMatchWholeWord.TabIndex = 1;
			this.chkMatchWholeWord.Text = "Match whole word";
			this.chkMatchWholeWord.UseVisualStyleBackColor = true;
			this.chkMatchWholeWord.CheckedChanged += new System.EventHandler(this.OnCbMatchWholeWordCheckedChanged);
			// 
			// chkMatchCase
			// 
			this.chkMatchCase.AutoSize = true;
			this.chkMatchCase.Location = new System.Drawing.Point(15, 23);
			this.chkMatchCase.Name = "chkMatchCase";
			this.chkMatchCase.Size = new System.Drawing.Size(82, 17);
			this.chkMatchCase.TabIndex = 0;
			this.chkMatchCase.Text = "Match case";
			this.chkMatchCase.UseVisualStyleBackColor = true;
			this.chkMatchCase.CheckedChanged += new System.EventHandler(this.OnCbMatchCaseCheckedChanged);
			// 
			// btnFind
			// 
			this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFind.Location = new System.Drawing.Point(307, 156);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(115, 26);
			this.btnFind.TabIndex = 5;
			this.btnFind.Text = "Find Next";
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += new System.EventHandler(this.OnBtnFindClick);
			// 
			// lblResults
			// 
			this.lblResults.AutoSize = true;
			this.lblResults.Location = new System.Drawing.Point(15, 168);
			this.lblResults.Name = "lblResults";
			this.lblResults.Size = new System.Drawing.Size(37, 13);
			this.lblResults.TabIndex = 6;
			this.lblResults.Text = "results";
			// 
			// ScriptSearchDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(434, 189);
			this.Controls.Add(this.lblResults);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.gbFindOptions);
			this.Controls.Add(this.cbLookIn);
			this.Controls.Add(this.lblLookIn);
			this.Controls.Add(this.cbFind);
			this.Controls.Add(this.lblFindWhat);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScriptSearchDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Find";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnScriptSearchDialogFormClosing);
			this.gbFindOptions.ResumeLayout(false);
			this.gbFindOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#region Event handlers
		/// <summary>
		/// Does nothing when the search box is empty.
		/// </summary>
		private void OnBtnFindClick(object sender, EventArgs e)
		{
            string text = cbFind.Text;
            if(!String.IsNullOrEmpty(text))
            {
                // This check runs before UpdateHistory, which would otherwise make the text equal
                // to the newest entry, so a new term restarts at the first hit.
                if(cbFind.Items.Count > 0 && text != cbFind.Items[0].ToString())
                    m_CurrentSearchIndex = -1;
                UpdateHistory(text);
                ResetHighlight();
                var skipNext = false;
                var resultIter = 0;
                // Match case sets the flags outright and whole word is ORed on, so both can
                // combine; with neither, Empty gives a case-insensitive search.
                var searchFlags = (int)SearchFlags.Empty;
                if((m_SearchOptions & 1) == 1)
                    searchFlags = (int)SearchFlags.MatchCase;
                if((m_SearchOptions & 2) == 2)
                    searchFlags |= (int)SearchFlags.WholeWord;
                StreamReader reader = null;
                switch(m_SearchType)
                {
                    case ESearchType.AllScripts:
                    {
                        // Hit numbering across clicks depends on the files and their order staying
                        // the same between clicks.
                        var files = Directory.GetFiles(ScriptFileHelper.ScriptsFolderPath);
                        for(var i = 0; i < files.Length; ++i)
                        {
                            var file = files[i];
                            try
                            {
                                reader = new StreamReader(file);
                            }
                            catch(IOException ex)
                            {
                                MessageBox.Show(ex.Message);
                                // A file that fails to open ends the whole search before the
                                // result label is updated.
                                return;
                            }
                            // The hidden m_TempSearcher runs FindAll on each file's text, so a
                            // script panel opens only for the hit being shown.
                            m_TempSearcher.Text = reader.ReadToEnd();
                            reader.Close();
                            foreach(var result in m_TempSearcher.FindReplace.FindAll(text, (SearchFlags)searchFlags))
                            {
                                if(result != null)
                                {
                                    // Each click reruns the whole search. The first hit past the
                                    // last one shown is opened, and skipNext stops any more from
                                    // opening. Counting still goes on so the label can show the
                                    // total.
                                    if(resultIter > m_CurrentSearchIndex && !skipNext)
                                    {
                                        ResetHighlight();
                                        skipNext = true;
                                        ++m_CurrentSearchIndex;
                                        // The hit's positions are carried over to a new Range on
                                        // the opened editor, because the result belongs to
                                        // m_TempSearcher.
                                        var sc = m_Editor.CreateScriptPanel(file.Replace('\\', '/')).Editor;
                                        var newRange = new Range(result.Start, result.End, sc);
                                        Highlight(sc, newRange);
                                    }
                                    ++resultIter;
                                }
                            }
                        }
                        break;
                    }
                    case ESearchType.OpenScripts:
                    {
                        // Hits are numbered in the order GetScriptPanels yields the panels, and
                        // the result's own Range is highlighted, since it already belongs to that
                        // panel's editor.
                        foreach(var pair in m_Editor.GetScriptPanels())
                        {
                            var sc = pair.Value.Editor;
                            foreach(var result in sc.FindReplace.FindAll(text, (SearchFlags)searchFlags))
                            {
                                if(result != null)
                                {
                                    if(resultIter > m_CurrentSearchIndex && !skipNext)
                                    {
                                        ResetHighlight();
                                        skipNext = true;
                                        ++m_CurrentSearchIndex;
                                        // Show is called on the panel holding the hit before the
                                        // hit is marked.
                                        pair.Value.Show();
                                        Highlight(sc, result);
                                    }
                                    ++resultIter;
                                }
                            }
                        }
                        break;
                    }
                    case ESearchType.CurrentScript:
                    {
                        var panel = m_Editor.GetCurrentScriptPanel();
                        // With no current panel nothing is counted, and the wrap check below sets
                        // the index back to -1.
                        if(panel != null)
                        {
                            var sc = panel.Editor;
                            foreach(var result in sc.FindReplace.FindAll(text, (SearchFlags)searchFlags))
                            {
                                if(result != null)
                                {
                                    if(resultIter > m_CurrentSearchIndex && !skipNext)
                                    {
                                        ResetHighlight();
                                        skipNext = true;
                                        ++m_CurrentSearchIndex;
                                        Highlight(sc, result);
                                    }
                                    ++resultIter;
                                }
                            }
                        }
                        break;
                    }
                }
                // With 3 hits, clicks show 1 of 3, 2 of 3 and 3 of 3; after the third, 2 + 1 >= 3
                // resets the index, so the fourth click shows 1 of 3 again.
                lblResults.Text = "Viewing: " + (m_CurrentSearchIndex + 1) + " of " + resultIter + " results";
                // After the last hit the index wraps to -1, so the next click starts again at the
                // first. With no hits the label reads "0 of 0".
                if((m_CurrentSearchIndex + 1) >= resultIter)
                    m_CurrentSearchIndex = -1;
            }
		}

		private void OnCbMatchCaseCheckedChanged(object sender, EventArgs e)
		{
            if(chkMatchCase.Checked)
                m_SearchOptions |= 1;
            else
                m_SearchOptions &= -2;
            // A change of options restarts stepping from the first hit.
            ResetResults();
		}

		/// <summary>
		/// Same pattern as the match-case handler, using bit 2.
		/// </summary>
		private void OnCbMatchWholeWordCheckedChanged(object sender, EventArgs e)
		{
            if(chkMatchWholeWord.Checked)
                m_SearchOptions |= 2;
            else
                m_SearchOptions &= -3;
            ResetResults();
		}

		private void OnCbLookInSelectedIndexChanged(object sender, EventArgs e)
		{
            // An index outside 0 to 2, such as -1 when nothing is selected, leaves m_SearchType
            // unchanged but still resets results.
            switch(cbLookIn.SelectedIndex)
            {
                case 0:
                    m_SearchType = ESearchType.AllScripts;
                    break;
                case 1:
                    m_SearchType = ESearchType.OpenScripts;
                    break;
                case 2:
                    m_SearchType = ESearchType.CurrentScript;
                    break;
            }
            ResetResults();
		}

		private void OnScriptSearchDialogFormClosing(object sender, FormClosingEventArgs e)
		{
            // Other close reasons, such as the application exiting, let the form close for real.
            if(e.CloseReason == CloseReason.UserClosing)
            {
                // A user close only hides the dialog, so it and its history are kept for reuse.
                // Results are reset on every close.
                e.Cancel = true;
                Hide();
            }
            ResetResults();
		}
		#endregion
	}
}
