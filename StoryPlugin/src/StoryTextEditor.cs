/*
 * Keeps one tab per goal opened for editing. Opening builds a StoryPanel from the goal's three
 * section texts, wires the goal's edit listeners to it, and stores the page and panel on the goal.
 * Later calls and CloseTab use those stored references to find the open tab again.
 */
using System.Windows.Forms;
using ScintillaNET;

namespace StoryPlugin
{
    /// <summary>
    /// The goals opened for editing, one tab with a StoryPanel each.
    /// </summary>
    public class StoryTextEditor : AlnoTix.DockContent
    {
        private readonly TabControl m_Tabs = new TabControl();

        public StoryTextEditor()
        {
            Name = "StoryTextEditor";
            Text = "Story editor";
            m_Tabs.Dock = DockStyle.Fill;
            Controls.Add(m_Tabs);
        }

        public TabControl Tabs => m_Tabs;

        /// <summary>
        /// Shows the goal's tab, opening one with the goal's texts when it has none.
        /// </summary>
        public StoryPanel CreateOrFocusTabFromScriptItem(StoryEditorScriptItem item)
        {
            // A null ResidentTabPage means the goal has no open tab. Otherwise the existing panel
            // is reused as is, with no reload of its texts.
            if (item.ResidentTabPage == null)
            {
                StoryPanel panel = new StoryPanel();
                panel.Dock = DockStyle.Fill;
                panel.SetTextInit(item.GetInit());
                panel.SetTextKB(item.GetKB());
                panel.SetTextExit(item.GetExit());
                panel.SetWriteable(item.IsWriteable());
                panel.AddCheckOutListener(item.OnCheckOut);
                panel.AddCheckInListener((sender, args) => item.OnCheckIn());
                panel.AddTextChangedHandler(item.OnTextChanged);
                panel.AddPreKeyDownListener(item.OnPreKeyDown);

                // An asterisk marks a goal with unsaved changes.
                TabPage page = new TabPage(item.Name + (item.Changed ? "*" : ""));
                page.Controls.Add(panel);
                m_Tabs.TabPages.Add(page);
                // CloseTab and later calls rely on these two references being set together.
                item.ResidentTabPage = page;
                item.ResidentStoryPanel = panel;
            }
            m_Tabs.SelectedTab = item.ResidentTabPage;
            return item.ResidentStoryPanel;
        }

        /// <summary>
        /// Shows the goal's tab and highlights the line of the error in its section.
        /// </summary>
        public void CreateOrFocusTabFromScriptItem(StoryEditorScriptItem item, StoryError error)
        {
            StoryPanel panel = CreateOrFocusTabFromScriptItem(item);
            // The first set flag wins, checked as Init, then KB. An error with neither flag lands
            // in Exit, so InKB plus InExit goes to KB.
            ESection section = error.InInit ? ESection.eSection_Init : error.InKB ? ESection.eSection_KB : ESection.eSection_Exit;
            Scintilla scintilla = section == ESection.eSection_Init ? panel.GetInit() : section == ESection.eSection_KB ? panel.GetKB() : panel.GetExit();
            int lineNumber = error.LineNumberInScriptSection;
            // The line number is a zero-based index into the section's lines. With 10 lines, 10 is
            // rejected and the tab stays focused without a highlight.
            if (lineNumber < 0 || lineNumber >= scintilla.Lines.Count)
                return;
            Line line = scintilla.Lines[lineNumber];
            panel.SetFocusToScintilla(section);
            item.Highlight(section, new Range(line.StartPosition, line.EndPosition, scintilla));
        }

        /// <summary>
        /// Closes the goal's tab, keeping its texts in the goal.
        /// </summary>
        public void CloseTab(StoryEditorScriptItem item)
        {
            if (item.ResidentTabPage == null)
                return;
            item.GetInit();
            m_Tabs.TabPages.Remove(item.ResidentTabPage);
            // Disposing the page also disposes the panel inside it. Clearing both references makes
            // the next open build a fresh panel.
            item.ResidentTabPage.Dispose();
            item.ResidentTabPage = null;
            item.ResidentStoryPanel = null;
        }
    }
}
