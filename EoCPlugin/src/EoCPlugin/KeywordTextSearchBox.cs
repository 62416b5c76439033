/*
 * Runs a find dialog over the first-column cells of grids grouped per node, showing one hit at a
 * time and counting all of them. Each Find next click rescans every grid in order and picks the
 * hit just after m_CurrentSearchIndex, so that index is the only memory of progress between
 * clicks. Before a new hit is marked, ResetHighlight restores the previous cell style and clears
 * any Scintilla marker and indicator, so at most one highlight stays on screen. Any change to the
 * search text or to an option checkbox resets the index to -1, so the next click starts again from
 * the first hit. A close by the user only hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using EoCPlugin;
using ScintillaNET;

namespace EoCPlugin
{
    public partial class KeywordTextSearchBox : Form
    {
        /// <summary>
        /// Releases the designer container if one was set; with no container there is nothing to
        /// free.
        /// </summary>
        private void DisposeComponents()
        {
            IContainer container = components;
            if (container != null)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Options start with no flags, and the search type starts at 7, where bits 1, 2 and 4
        /// match the three Look in boxes that start checked. The hidden Scintilla in m_TempSearcher
        /// is made here so FindInGlobal can search plain strings.
        /// </summary>
        public KeywordTextSearchBox(KeywordPlugin.KeywordMainForm mainForm)
        {
            m_SearchOptions = 0;
            m_SearchType = 7;
            m_CurrentSearchIndex = -1;
            m_TextForms = null;
            m_MainForm = mainForm;
            m_LastRange = null;
            m_LastScintilla = null;
            m_LastCell = null;
            m_LastCellStyle = null;
            m_TempSearcher = new Scintilla();
            // If InitializeComponent throws, constructed stays false, and the finally block
            // disposes the half-built form before the exception leaves the constructor.
            bool constructed = false;
            try
            {
                InitializeComponent();
                // Clears the designer placeholder text so the label stays blank until the first
                // search.
                lblResults.Text = "";
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The title shows only the file part of the path. The hit index and highlight are reset so
        /// the next search starts from the first hit.
        /// </summary>
        public void SetFileName(string filename)
        {
            Text = Path.GetFileName(filename);
            ResetFindResults();
        }

        /// <summary>
        /// The outer index is the node number and the inner index is the form number that
        /// OnBtnFindNextClick passes to DisplayTextNode. The list is kept by reference.
        /// </summary>
        public void SetTextForms(List<List<KeywordPlugin.KeywordTextForm>> textForms)
        {
            m_TextForms = textForms;
        }

        private void ResetFindResults()
        {
            // -1 means no hit is shown yet, so the next scan selects the first match.
            m_CurrentSearchIndex = -1;
            ResetHighlight();
        }

        /// <summary>
        /// Tests the formatted text of cell 0 in every row, counting each matching row once even if
        /// its text holds the search text several times. The pointer arguments are shared by all
        /// calls in one scan: totalResults is the running hit count, and found stops a second hit
        /// from being chosen.
        /// </summary>
        private unsafe void FindInForm(KeywordPlugin.KeywordTextForm form, string textToFind, bool* found, int* totalResults, int currentNode, int currentForm)
        {
            foreach (DataGridViewRow dataGridViewRow in form.GetTextGrid().Rows)
            {
                string cellText = dataGridViewRow.Cells[0].FormattedValue.ToString();
                // Escape makes the search text literal, so a dot or bracket in it is matched as
                // itself.
                string pattern = Regex.Escape(textToFind);

                // Bit 2 (Match whole word) wraps the pattern in word boundaries; with it, cat no
                // longer matches concatenate.
                if ((m_SearchOptions & 2) == 2)
                {
                    pattern = string.Concat(new string[]
                    {
                        "\\b",
                        pattern,
                        "\\b"
                    });
                }
                bool matched;

                if ((m_SearchOptions & 1) == 1)
                {
                    matched = Regex.IsMatch(cellText, pattern);
                }
                else
                {
                    matched = Regex.IsMatch(cellText, pattern, RegexOptions.IgnoreCase);
                }

                if (matched)
                {
                    // Picks the first hit whose position equals the current index plus one. With
                    // the index at 0, the first hit fails 0 < 0 and bumps the count to 1; the
                    // second passes 0 < 1 and becomes the shown hit, with the index moved to 1.
                    if (m_CurrentSearchIndex < *totalResults && !*found)
                    {
                        ResetHighlight();

                        *found = true;
                        m_CurrentSearchIndex++;
                        m_MainForm.DisplayTextNode((uint)currentNode, (uint)currentForm);
                        m_LastCell = dataGridViewRow.Cells[0];
                        // Keeps a copy of the old style before recolouring, so ResetHighlight can
                        // put it back.
                        m_LastCellStyle = new DataGridViewCellStyle(dataGridViewRow.Cells[0].Style);
                        dataGridViewRow.Cells[0].Style.BackColor = Color.FromArgb(209, 246, 209);
                        dataGridViewRow.Cells[0].Style.SelectionBackColor = Color.FromArgb(209, 246, 209);
                        dataGridViewRow.Cells[0].Style.ForeColor = Color.FromArgb(60, 60, 60);
                        dataGridViewRow.Cells[0].Style.SelectionForeColor = Color.FromArgb(60, 60, 60);
                    }
                    (*totalResults)++;
                }
            }
        }

        /// <summary>
        /// Uses the same selection rule as FindInForm, but over a Scintilla editor's own text,
        /// counting each match rather than each row. The chosen range gets a background marker on
        /// each of its lines plus a box indicator, and it is stored for ResetHighlight.
        /// </summary>
        private unsafe void FindInScintilla(Scintilla sc, string textToFind, bool* found, int* totalResults, int currentNode, int currentForm)
        {
            // Bit 1 sets MatchCase, and bit 2 is then OR-ed in, so both flags can be set together.
            SearchFlags flags = SearchFlags.Empty;
            int searchOptions = m_SearchOptions;
            if ((searchOptions & 1) == 1)
            {
                flags = SearchFlags.MatchCase;
            }
            if ((searchOptions & 2) == 2)
            {
                flags |= SearchFlags.WholeWord;
            }
            List<Range> list = sc.FindReplace.FindAll(textToFind, flags);
            using (List<Range>.Enumerator enumerator = list.GetEnumerator())
            {

                if (enumerator.MoveNext())
                {
                    do
                    {
                        Range range = enumerator.Current;

                        if (range != null)
                        {
                            if (m_CurrentSearchIndex < *totalResults && !*found)
                            {
                                ResetHighlight();

                                *found = true;
                                m_CurrentSearchIndex++;
                                m_MainForm.DisplayTextNode((uint)currentNode, (uint)currentForm);

                                sc.Markers[0].Symbol = MarkerSymbol.Background;
                                sc.Markers[0].BackColor = Color.FromArgb(209, 246, 209);

                                // lineCount is the number of lines the range covers. A hit on lines 5
                                // through 7 gives 1 - 5 = -4, then 7 + (-4) = 3, so markers go on
                                // lines 5, 6 and 7.
                                int lineOffset = 1 - range.StartingLine.Number;
                                int lineCount = range.EndingLine.Number + lineOffset;
                                int line = 0;
                                if (line < lineCount)
                                {
                                    do
                                    {
                                        sc.Lines[range.StartingLine.Number + line].AddMarker(0);
                                        line++;
                                    }
                                    while (line < lineCount);
                                }

                                sc.Indicators[0].Style = IndicatorStyle.Box;
                                sc.Indicators[0].Color = Color.Fuchsia;
                                range.SetIndicator(0);
                                sc.Caret.LineNumber = range.StartingLine.Number;
                                sc.Caret.EnsureVisible();
                                sc.Focus();
                                m_LastRange = range;
                                m_LastScintilla = sc;
                            }
                            (*totalResults)++;
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }

        /// <summary>
        /// Searches a plain string in the hidden m_TempSearcher, then draws the chosen hit on box.
        /// It always asks the main form for form 0 of the node.
        /// </summary>
        private unsafe void FindInGlobal(string text, Scintilla box, string textToFind, bool* found, int* totalResults, int currentNode)
        {
            m_TempSearcher.Text = text;
            SearchFlags flags = SearchFlags.Empty;
            int searchOptions = m_SearchOptions;
            if ((searchOptions & 1) == 1)
            {
                flags = SearchFlags.MatchCase;
            }
            if ((searchOptions & 2) == 2)
            {
                flags |= SearchFlags.WholeWord;
            }
            List<Range> list = m_TempSearcher.FindReplace.FindAll(textToFind, flags);
            using (List<Range>.Enumerator enumerator = list.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    do
                    {
                        Range range = enumerator.Current;
                        if (range != null)
                        {
                            if (m_CurrentSearchIndex < *totalResults && !*found)
                            {
                                ResetHighlight();

                                *found = true;
                                m_CurrentSearchIndex++;
                                m_MainForm.DisplayTextNode((uint)currentNode, 0u);
                                box.Markers[0].Symbol = MarkerSymbol.Background;
                                box.Markers[0].BackColor = Color.FromArgb(209, 246, 209);

                                int lineOffset = 1 - range.StartingLine.Number;
                                int lineCount = range.EndingLine.Number + lineOffset;
                                int line = 0;
                                if (line < lineCount)
                                {
                                    do
                                    {
                                        box.Lines[range.StartingLine.Number + line].AddMarker(0);
                                        line++;
                                    }
                                    while (line < lineCount);
                                }

                                box.Indicators[0].Style = IndicatorStyle.Box;
                                box.Indicators[0].Color = Color.Fuchsia;

                                // The range is rebuilt on box with the same start and end offsets,
                                // and the line numbers also come from the hidden editor. So the
                                // marks land on the matched text only when box holds the same text
                                // that was searched.
                                Range boxRange = new Range(range.Start, range.End, box);
                                boxRange.SetIndicator(0);
                                box.Caret.LineNumber = range.StartingLine.Number;
                                box.Caret.EnsureVisible();
                                box.Focus();
                                m_LastRange = boxRange;
                                m_LastScintilla = box;
                            }
                            (*totalResults)++;
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }

        /// <summary>
        /// Undoes whatever the last hit marked: the markers on each line of the stored range, its
        /// indicator, and the recoloured grid cell. A part with nothing stored is skipped, so this
        /// can be called before every new highlight.
        /// </summary>
        private void ResetHighlight()
        {
            if (m_LastRange != null)
            {
                // Uses the same end-minus-start-plus-one line count that added the markers, so
                // every marker that was set is removed.
                int lineOffset = 1 - m_LastRange.StartingLine.Number;
                int lineCount = m_LastRange.EndingLine.Number + lineOffset;
                int line = 0;
                if (line < lineCount)
                {
                    do
                    {
                        m_LastScintilla.Lines[m_LastRange.StartingLine.Number + line].DeleteMarker(0);
                        line++;
                    }
                    while (line < lineCount);
                }
                m_LastRange.ClearIndicator(0);
                m_LastRange = null;
                m_LastScintilla = null;
            }
            DataGridViewCell lastCell = m_LastCell;
            if (lastCell != null)
            {
                // Assigns back the copy saved before recolouring, which undoes all four colour
                // changes at once.
                lastCell.Style = m_LastCellStyle;
                m_LastCell = null;
                m_LastCellStyle = null;
            }
        }

        /// <summary>
        /// Puts the text at the top of the history unless it is already the top item, then trims
        /// the list by dropping the item at index 10. Only one item is removed, which is enough
        /// because at most one is added per call.
        /// </summary>
        private void UpdateHistory(string text)
        {
            if (cbbSearchText.Items.Count == 0 || text != cbbSearchText.Items[0].ToString())
            {
                cbbSearchText.Items.Insert(0, text);
            }
            if (cbbSearchText.Items.Count > 10)
            {
                cbbSearchText.Items.RemoveAt(10);
            }
        }

        private void InitializeComponent()
        {
            cbbSearchText = new System.Windows.Forms.ComboBox();
            lblFindWhat = new System.Windows.Forms.Label();
            gbFindOptions = new System.Windows.Forms.GroupBox();
            cbMatchWholeWord = new System.Windows.Forms.CheckBox();
            cbMatchCase = new System.Windows.Forms.CheckBox();
            btnFindNext = new System.Windows.Forms.Button();
            lblResults = new System.Windows.Forms.Label();
            gbLookIn = new System.Windows.Forms.GroupBox();
            cbText = new System.Windows.Forms.CheckBox();
            cbConditions = new System.Windows.Forms.CheckBox();
            cbActions = new System.Windows.Forms.CheckBox();
            gbFindOptions.SuspendLayout();
            gbLookIn.SuspendLayout();
            SuspendLayout();
            cbbSearchText.FormattingEnabled = true;
            cbbSearchText.Location = new System.Drawing.Point(12, 25);
            cbbSearchText.Name = "cbbSearchText";
            cbbSearchText.Size = new System.Drawing.Size(333, 21);
            cbbSearchText.TabIndex = 0;
            cbbSearchText.TextUpdate += new System.EventHandler(OnCbbSearchTextTextUpdate);
            lblFindWhat.AutoSize = true;
            lblFindWhat.Location = new System.Drawing.Point(12, 9);
            lblFindWhat.Name = "lblFindWhat";
            lblFindWhat.Size = new System.Drawing.Size(56, 13);
            lblFindWhat.TabIndex = 1;
            lblFindWhat.Text = "Find what:";
            gbFindOptions.Controls.Add(cbMatchWholeWord);
            gbFindOptions.Controls.Add(cbMatchCase);
            gbFindOptions.Location = new System.Drawing.Point(183, 52);
            gbFindOptions.Name = "gbFindOptions";
            gbFindOptions.Size = new System.Drawing.Size(160, 94);
            gbFindOptions.TabIndex = 4;
            gbFindOptions.TabStop = false;
            gbFindOptions.Text = "Find options:";
            cbMatchWholeWord.AutoSize = true;
            cbMatchWholeWord.Location = new System.Drawing.Point(17, 47);
            cbMatchWholeWord.Name = "cbMatchWholeWord";
            cbMatchWholeWord.Size = new System.Drawing.Size(113, 17);
            cbMatchWholeWord.TabIndex = 1;
            cbMatchWholeWord.Text = "Match whole word";
            cbMatchWholeWord.UseVisualStyleBackColor = true;
            cbMatchWholeWord.CheckedChanged += new System.EventHandler(OnCbMatchWholeWord_CheckedChanged);
            cbMatchCase.AutoSize = true;
            cbMatchCase.Location = new System.Drawing.Point(17, 23);
            cbMatchCase.Name = "cbMatchCase";
            cbMatchCase.Size = new System.Drawing.Size(82, 17);
            cbMatchCase.TabIndex = 0;
            cbMatchCase.Text = "Match case";
            cbMatchCase.UseVisualStyleBackColor = true;
            cbMatchCase.CheckedChanged += new System.EventHandler(OnCbMatchCaseCheckedChanged);
            btnFindNext.Location = new System.Drawing.Point(245, 151);
            btnFindNext.Name = "btnFindNext";
            btnFindNext.Size = new System.Drawing.Size(100, 23);
            btnFindNext.TabIndex = 5;
            btnFindNext.Text = "Find next";
            btnFindNext.UseVisualStyleBackColor = true;
            btnFindNext.Click += new System.EventHandler(OnBtnFindNextClick);
            lblResults.AutoSize = true;
            lblResults.Location = new System.Drawing.Point(12, 156);
            lblResults.Name = "lblResults";
            lblResults.Size = new System.Drawing.Size(37, 13);
            lblResults.TabIndex = 6;
            lblResults.Text = "results";
            gbLookIn.Controls.Add(cbText);
            gbLookIn.Controls.Add(cbConditions);
            gbLookIn.Controls.Add(cbActions);
            gbLookIn.Location = new System.Drawing.Point(12, 52);
            gbLookIn.Name = "gbLookIn";
            gbLookIn.Size = new System.Drawing.Size(165, 94);
            gbLookIn.TabIndex = 7;
            gbLookIn.TabStop = false;
            gbLookIn.Text = "Look in:";
            cbText.AutoSize = true;
            cbText.Checked = true;
            cbText.CheckState = System.Windows.Forms.CheckState.Checked;
            cbText.Location = new System.Drawing.Point(17, 69);
            cbText.Name = "cbText";
            cbText.Size = new System.Drawing.Size(47, 17);
            cbText.TabIndex = 2;
            cbText.Text = "Text";
            cbText.UseVisualStyleBackColor = true;
            cbText.CheckedChanged += new System.EventHandler(OnCbTextCheckedChanged);
            cbConditions.AutoSize = true;
            cbConditions.Checked = true;
            cbConditions.CheckState = System.Windows.Forms.CheckState.Checked;
            cbConditions.Location = new System.Drawing.Point(17, 46);
            cbConditions.Name = "cbConditions";
            cbConditions.Size = new System.Drawing.Size(75, 17);
            cbConditions.TabIndex = 1;
            cbConditions.Text = "Conditions";
            cbConditions.UseVisualStyleBackColor = true;
            cbConditions.CheckedChanged += new System.EventHandler(OnCbConditionsCheckedChanged);
            cbActions.AutoSize = true;
            cbActions.Checked = true;
            cbActions.CheckState = System.Windows.Forms.CheckState.Checked;
            cbActions.Location = new System.Drawing.Point(17, 23);
            cbActions.Name = "cbActions";
            cbActions.Size = new System.Drawing.Size(61, 17);
            cbActions.TabIndex = 0;
            cbActions.Text = "Actions";
            cbActions.UseVisualStyleBackColor = true;
            cbActions.CheckedChanged += new System.EventHandler(OnCbActionsCheckedChanged);
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(355, 179);
            Controls.Add(gbLookIn);
            Controls.Add(lblResults);
            Controls.Add(btnFindNext);
            Controls.Add(gbFindOptions);
            Controls.Add(lblFindWhat);
            Controls.Add(cbbSearchText);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "KeywordTextSearchBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Find";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnKeywordTextSearchBoxFormClosing);
            gbFindOptions.ResumeLayout(false);
            gbFindOptions.PerformLayout();
            gbLookIn.ResumeLayout(false);
            gbLookIn.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shows the hit after the current one, counting hits over every node's text forms in
        /// order; past the last hit it starts again from the first.
        /// </summary>
        private unsafe void OnBtnFindNextClick(object sender, EventArgs e)
        {
            // With no forms loaded or an empty search box, nothing happens: the index and the
            // label stay unchanged.
            string textToFind = cbbSearchText.Text;
            if (m_TextForms == null || string.IsNullOrEmpty(textToFind))
            {
                return;
            }
            // New text goes first in the dropdown; text already present anywhere in the list is
            // not moved.
            if (!cbbSearchText.Items.Contains(textToFind))
            {
                cbbSearchText.Items.Insert(0, textToFind);
            }
            bool found = false;
            int totalResults = 0;
            // Pass 0 scans from the current index. If it finds no later hit but some hits exist,
            // the index has passed the last one, so pass 1 resets it to -1 and rescans to take the
            // first hit. With no hits at all, the loop breaks.
            for (int pass = 0; pass < 2 && !found; pass++)
            {
                if (pass == 1)
                {
                    if (totalResults == 0)
                    {
                        break;
                    }
                    m_CurrentSearchIndex = -1;
                    totalResults = 0;
                }
                // Each scan walks every node and form even after a hit is chosen, so totalResults
                // ends as the full count.
                for (int node = 0; node < m_TextForms.Count; node++)
                {
                    // Grids are searched only while the Text flag (bit 4) is set.
                    if ((m_SearchType & 4) == 4)
                    {
                        for (int form = 0; form < m_TextForms[node].Count; form++)
                        {
                            FindInForm(m_TextForms[node][form], textToFind, &found, &totalResults, node, form);
                        }
                    }
                }
            }
            // Example: showing the second of five hits leaves the index at 1, which is shown as 2
            // of 5.
            lblResults.Text = found ? string.Format("{0} of {1}", m_CurrentSearchIndex + 1, totalResults) : "No results";
        }

        /// <summary>
        /// A close by the user hides the form and cancels disposal, so it can be shown again; other
        /// close reasons go ahead. Highlights are cleared in both cases.
        /// </summary>
        private void OnKeywordTextSearchBoxFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Hide();
                e.Cancel = true;
            }
            ResetFindResults();
        }

        private void OnCbMatchCaseCheckedChanged(object sender, EventArgs e)
        {
            if (cbMatchCase.Checked)
            {
                m_SearchOptions |= 1;
            }
            else
            {
                // -2 has every bit set except bit 1, so the AND clears only the match-case flag.
                // The -3 and -5 below clear bits 2 and 4 the same way.
                m_SearchOptions &= -2;
            }
            ResetFindResults();
        }

        private void OnCbMatchWholeWord_CheckedChanged(object sender, EventArgs e)
        {
            if (cbMatchWholeWord.Checked)
            {
                m_SearchOptions |= 2;
            }
            else
            {
                m_SearchOptions &= -3;
            }
            ResetFindResults();
        }

        /// <summary>
        /// Any edit to the search text restarts the numbering from the first hit.
        /// </summary>
        private void OnCbbSearchTextTextUpdate(object sender, EventArgs e)
        {
            ResetFindResults();
        }

        private void OnCbActionsCheckedChanged(object sender, EventArgs e)
        {
            if (cbActions.Checked)
            {
                m_SearchType |= 1;
            }
            else
            {
                m_SearchType &= -2;
            }
            ResetFindResults();
        }

        private void OnCbConditionsCheckedChanged(object sender, EventArgs e)
        {
            if (cbConditions.Checked)
            {
                m_SearchType |= 2;
            }
            else
            {
                m_SearchType &= -3;
            }
            ResetFindResults();
        }

        private void OnCbTextCheckedChanged(object sender, EventArgs e)
        {
            if (cbText.Checked)
            {
                m_SearchType |= 4;
            }
            else
            {
                m_SearchType &= -5;
            }
            ResetFindResults();
        }

        /// <summary>
        /// With disposing true, the components are freed, and the base is disposed even if that
        /// throws. With false, only the base is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }

        /// <summary>
        /// Bit 1 is Match case and bit 2 is Match whole word.
        /// </summary>
        private int m_SearchOptions;

        /// <summary>
        /// Bit 1 is Actions, bit 2 is Conditions and bit 4 is Text, following the Look in
        /// checkboxes.
        /// </summary>
        private int m_SearchType;

        /// <summary>
        /// Zero-based position of the shown hit among all hits in scan order, or -1 before the
        /// first hit.
        /// </summary>
        private int m_CurrentSearchIndex;

        private List<List<KeywordPlugin.KeywordTextForm>> m_TextForms;

        private KeywordPlugin.KeywordMainForm m_MainForm;

        /// <summary>
        /// The marked Scintilla hit and the editor that holds it. These two are set and cleared
        /// together.
        /// </summary>
        private Range m_LastRange;

        private Scintilla m_LastScintilla;

        /// <summary>
        /// The cell that is now recoloured, and a copy of its style from before.
        /// </summary>
        private DataGridViewCell m_LastCell;

        private DataGridViewCellStyle m_LastCellStyle;

        /// <summary>
        /// Hidden editor used to run Scintilla's search over strings that are not shown.
        /// </summary>
        private Scintilla m_TempSearcher;

        private ComboBox cbbSearchText;

        private Label lblFindWhat;

        private GroupBox gbFindOptions;

        private Button btnFindNext;

        private CheckBox cbMatchWholeWord;

        private CheckBox cbMatchCase;

        private GroupBox gbLookIn;

        private CheckBox cbActions;

        private CheckBox cbText;

        private CheckBox cbConditions;

        private Label lblResults;

        private IContainer components;
    }
}
