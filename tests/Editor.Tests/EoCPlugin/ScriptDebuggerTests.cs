/*
 * Tests the script debugger through the script editor panel. It covers breakpoints toggled on
 * lines, their menu and condition form, and their keying by object handle, file and line. It also
 * covers the game's break and message callbacks as shown in the watch and output panels. The
 * constructor installs a service manager with only a toolbar service, writes a small character
 * script with forward-slash paths, makes the editor the script manager's editor and shows it in a
 * dialog. Game breaks are simulated by calling OnScriptBreak with native parameter blocks, while a
 * timer ticking inside the break's wait inspects the panels and continues. Dispose clears the
 * static debugger's in-game and debugging flags, because those flags outlive a single test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The script debugger: breakpoints on the lines of a debugged object's script, set through the
    /// margin, their menu and condition form; and the game's stops and messages shown in the
    /// object, watch and output panels of the script editor.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ScriptDebuggerTests : IDisposable
    {
        private readonly string m_File;
        private readonly ScriptDialog m_Dialog = new ScriptDialog();
        private readonly ScriptEditorPanel m_Editor = new ScriptEditorPanel();

        public ScriptDebuggerTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(new ToolBarService());

            m_File = Path.Combine(Path.GetTempPath(), "eoc-debug-" + Guid.NewGuid().ToString("N") + ".charScript").Replace("\\", "/");
            File.WriteAllText(m_File, "INIT\n\tINT:%Gold = 0\nEVENTS\nEVENT Greet\nON\n\tOnInit()\nACTIONS\n\tDisplayText(__Me, \"Halt\", 2)\n");
            MScriptManager.ScriptEditor = m_Editor;
            m_Dialog.Show();
            m_Dialog.SetPanel(m_Editor);
        }

        public void Dispose()
        {
            MScriptManager.ScriptDebugger.IsInGame = false;
            MScriptManager.ScriptDebugger.DebuggingEnabled = false;
            m_Dialog.Close();
            File.Delete(m_File);
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Clicks every item on the editor's strip whose text matches, and does nothing when none
        /// matches.
        /// </summary>
        private void Click(string button)
        {
            foreach (ToolStripItem item in Field<ToolStrip>(m_Editor, "m_ToolStrip").Items)
            {
                if (item.Text == button)
                {
                    item.PerformClick();
                }
            }
        }

        /// <summary>
        /// Item 1 of the breakpoint menu opens the condition form, and the first open condition
        /// form is returned, or null if there is none. On a line without a breakpoint the menu is
        /// null and this throws.
        /// </summary>
        private static ScriptBreakpointConditionForm OpenConditions(ScriptPanel panel, int line)
        {
            panel.ShowBreakpointContextMenu(line, Point.Empty).Items[1].PerformClick();
            foreach (Form form in Application.OpenForms)
            {
                if (form is ScriptBreakpointConditionForm)
                {
                    return (ScriptBreakpointConditionForm)form;
                }
            }
            return null;
        }

        /// <summary>
        /// Each row of the condition form is a direct child at index row, and its fields are found
        /// by control name; a missing name gives null.
        /// </summary>
        private static Control Row(Form form, int row, string field)
        {
            return form.Controls[row].Controls[field];
        }

        [Fact]
        public unsafe void BreakpointSetThroughItsMenuAndConditionFormIsHeldByTheDebugger()
        {
            // The object "Guard" is opened with handle 7; that handle, the file and the line form
            // the breakpoint's key below.
            ScriptPanel panel = m_Editor.CreateScriptObjectPanel("Guard", 7).CreateScriptPanel(m_File, false);
            panel.ToggleBreakpoint(4);

            ScriptBreakpointConditionForm form = OpenConditions(panel, 4);
            Assert.Equal("Breakpoint conditions (" + Path.GetFileName(m_File) + ", 4)", form.Text);
            ((ComboBox)Row(form, 0, "ConditionTypeComboBox")).SelectedIndex = 0;
            ((ComboBox)Row(form, 0, "HitCountTypeComboBox")).SelectedIndex = 4;
            Row(form, 0, "HitCountTextBox").Text = "3";
            // Closing the form is what writes its rows into the debugger's breakpoint.
            form.Close();

            // A pointer into the debugger's own breakpoint, so later changes such as disabling are
            // seen through it without looking the breakpoint up again.
            ls.ScriptBreakpoint* breakpoint = MScriptManager.ScriptDebugger.GetBreakpoint(7, m_File, 4);
            Assert.Equal(1, breakpoint->IsEnabled);
            Assert.Equal(1, breakpoint->ConditionCount);
            Assert.Equal(ls.EScriptBreakpointConditionType.HitCount, breakpoint->Conditions[0].Type);
            Assert.Equal(4, breakpoint->Conditions[0].CompareType);
            Assert.Equal(3, breakpoint->Conditions[0].HitCount);

            // Opened again, the form shows the condition and an empty row after it.
            form = OpenConditions(panel, 4);
            // Two rows: the saved condition, plus an empty row for a new one.
            Assert.Equal(2, form.Controls.Count);
            Assert.Equal("3", Row(form, 0, "HitCountTextBox").Text);
            Assert.Equal(-1, ((ComboBox)Row(form, 1, "ConditionTypeComboBox")).SelectedIndex);
            form.Close();

            // Disabled through the menu, the breakpoint stays and its marker turns grey.
            panel.ShowBreakpointContextMenu(4, Point.Empty).Items[0].PerformClick();
            Assert.Equal(0, breakpoint->IsEnabled);
            // A disabled breakpoint uses marker 2 (mask 1 << 2), while an enabled one uses marker
            // 1 and the current stop line uses marker 3.
            Assert.Equal(1 << 2, panel.Editor.Lines[3].GetMarkerMask());
        }

        [Fact]
        public unsafe void BreakpointMenuFormAndObjectRules()
        {
            ScriptObjectPanel objectPanel = m_Editor.CreateScriptObjectPanel("Guard", 7);
            ScriptPanel panel = objectPanel.CreateScriptPanel(m_File, false);

            // No menu on a line without a breakpoint, and one menu at a time.
            Assert.Null(panel.ShowBreakpointContextMenu(2, Point.Empty));
            panel.ToggleBreakpoint(2);
            panel.ToggleBreakpoint(6);
            Assert.Equal(1 << 1, panel.Editor.Lines[1].GetMarkerMask());
            ContextMenuStrip menu = panel.ShowBreakpointContextMenu(2, Point.Empty);
            Assert.NotNull(menu);
            // While one breakpoint menu is open, asking for another returns null.
            Assert.Null(panel.ShowBreakpointContextMenu(6, Point.Empty));
            menu.Close();

            // A hit count that is not a number keeps the form open and saves nothing.
            ScriptBreakpointConditionForm form = OpenConditions(panel, 2);
            ((ComboBox)Row(form, 0, "ConditionTypeComboBox")).SelectedIndex = 0;
            Row(form, 0, "HitCountTextBox").Text = "three";
            // The form refuses to close with a hit count that is not a number, so it is not
            // disposed.
            form.Close();
            Assert.False(form.IsDisposed);
            Assert.Equal(0, MScriptManager.ScriptDebugger.GetBreakpoint(7, m_File, 2)->ConditionCount);
            ((ComboBox)Row(form, 0, "ConditionTypeComboBox")).SelectedIndex = 1;
            Row(form, 0, "ScriptParameterNameTextBox").Text = "%Gold";
            form.Close();
            // The parameter name is stored in a native character buffer, read here through mData.
            Assert.Equal("%Gold", new string(MScriptManager.ScriptDebugger.GetBreakpoint(7, m_File, 2)->Conditions[0].ParameterName.mData));

            // Toggling again removes the breakpoint.
            panel.ToggleBreakpoint(6);
            Assert.True(MScriptManager.ScriptDebugger.GetBreakpoint(7, m_File, 6) == null);

            // The game recreated the object under its name: the breakpoints follow the new handle.
            Assert.Same(objectPanel, m_Editor.CreateScriptObjectPanel("Guard", 8));
            Assert.True(MScriptManager.ScriptDebugger.GetBreakpoint(7, m_File, 2) == null);
            Assert.True(MScriptManager.ScriptDebugger.GetBreakpoint(8, m_File, 2) != null);

            // Closing the script drops its breakpoints.
            panel.Dispose();
            Assert.True(MScriptManager.ScriptDebugger.GetBreakpoint(8, m_File, 2) == null);
            Assert.Null(objectPanel.GetScriptPanel(m_File));
        }

        [Fact]
        public unsafe void GameStopShowsTheLineAndValuesUntilContinuedAndMessagesReachTheOutput()
        {
            // Three watched values: two in INIT and one in EVENT Greet. The filter "gold  TARGET"
            // shows %Gold and _Target but not %HP, so the empty word between the two spaces
            // matches nothing.
            string[][] values = { new[] { "guard.charScript", "INIT", "%Gold", "12", "INT" }, new[] { "guard.charScript", "INIT", "%HP", "40", "INT" }, new[] { "guard.charScript", "EVENT Greet", "_Target", "Bob", "CHARACTER" } };
            ls.ScriptDebugParam* param = (ls.ScriptDebugParam*)Marshal.AllocHGlobal(sizeof(ls.ScriptDebugParam) * values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                param[i].File.Set(values[i][0]);
                param[i].Scope.Set(values[i][1]);
                param[i].Name.Set(values[i][2]);
                param[i].Value.Set(values[i][3]);
                param[i].Type.Set(values[i][4]);
            }
            // Handle 9 is the object the break reports; it becomes the current debug object.
            ls.ScriptDebugData data = new ls.ScriptDebugData { ObjectHandle = 9, ParamCount = values.Length, Params = param };

            // Debugging is switched on with the in-game flag set; the next line checks that the
            // button click turned debugging on.
            MScriptManager.ScriptDebugger.IsInGame = true;
            Click("Debugging");
            Assert.True(MScriptManager.ScriptDebugger.IsDebugging);
            ScriptPanel panel = null;
            string[] namesShown = null;
            bool continued = false;
            // OnScriptBreak below only returns once the debugger is continued, so this timer's
            // tick runs inside that wait and is stopped on its first tick.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                try
                {
                    panel = m_Editor.GetCurrentScriptObjectPanel().GetScriptPanel(m_File);
                    ScriptDebugPanel debugPanel = Field<ScriptDebugPanel>(m_Editor, "m_DebugPanel");
                    DataGridView grid = Field<DataGridView>(Field<ScriptWatchPanel>(debugPanel, "m_WatchPanel"), "m_GridWatch");
                    // Words of a filter match case-insensitively, any one of them.
                    Field<TextBox>(Field<ScriptWatchPanel>(debugPanel, "m_WatchPanel"), "m_NameFiltersTextBox").Text = "gold  TARGET";
                    // Count - 1 leaves out the grid's new-row placeholder; column 2 holds the
                    // parameter name.
                    namesShown = new string[grid.Rows.Count - 1];
                    for (int i = 0; i < namesShown.Length; ++i)
                    {
                        namesShown[i] = (string)grid.Rows[i].Cells[2].Value;
                    }
                    Click("Continue");
                    // Continue from the toolbar must clear IsPaused; the result is checked only
                    // after OnScriptBreak returns.
                    continued = !MScriptManager.ScriptDebugger.IsPaused;
                }
                finally
                {
                    // A failure above must not leave the game waiting.
                    MScriptManager.ScriptDebugger.Continue();
                }
            };
            timer.Start();
            MScriptManager.ScriptDebugger.OnScriptBreak(9, "Guard", m_File, 8, &data);

            Assert.True(continued);
            // After continuing, the debugger still reports handle 9 as the current debug object.
            Assert.Equal(9ul, MScriptManager.ScriptDebugger.CurrentDebugObject.Handle);
            Assert.Equal(1 << 3, panel.Editor.Lines[7].GetMarkerMask());
            Assert.Equal(new[] { "%Gold", "_Target" }, namesShown);

            MScriptManager.ScriptDebugger.OnScriptDebugMessage("Guard.charScript", new ScriptDebugMessage(ls.EScriptDebugMessageType.Error, 3, "Unknown event", "Guard", ""));
            RichTextBox output = Field<RichTextBox>(Field<ScriptOutputPanel>(Field<ScriptDebugPanel>(m_Editor, "m_DebugPanel"), "m_OutputPanel"), "m_OutputRichTextBox");
            // RichTextBox line ends are normalized by removing "\r" before comparing.
            Assert.EndsWith(": Guard.charScript(3): Error: Unknown event\n", output.Text.Replace("\r", ""));
            // Clears the messages so a later test starts with an empty output.
            MScriptManager.ScriptDebugger.ClearDebugMessages();
            Marshal.FreeHGlobal((IntPtr)param);
        }

        [Fact]
        public unsafe void HoveringAParameterOfTheStoppedObjectShowsItsValueUntilItsTimeIsUp()
        {
            ls.ScriptDebugParam* param = (ls.ScriptDebugParam*)Marshal.AllocHGlobal(sizeof(ls.ScriptDebugParam));
            param->File.Set("guard.charScript");
            param->Scope.Set("INIT");
            param->Name.Set("%Gold");
            param->Value.Set("12");
            param->Type.Set("INT");
            ls.ScriptDebugData data = new ls.ScriptDebugData { ObjectHandle = 9, ParamCount = 1, Params = param };
            if (ToolFramework.Instance.Game == null)
            {
                new EoCPluginClass();
            }
            ScriptPlugin plugin = new ScriptPlugin();

            MScriptManager.ScriptDebugger.IsInGame = true;
            Click("Debugging");
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) => { timer.Stop(); MScriptManager.ScriptDebugger.Continue(); };
            timer.Start();
            MScriptManager.ScriptDebugger.OnScriptBreak(9, "Guard", m_File, 2, &data);

            // The pointer rests on "Gold" of "INT:%Gold" in the object's script.
            ScintillaNET.Scintilla editor = m_Editor.GetCurrentScriptObjectPanel().GetScriptPanel(m_File).Editor;
            // Raises the protected dwell handler by reflection. The script starts "INIT\n\tINT:%",
            // so "Gold" begins at index 11 and position 12 falls on its "o", inside the word.
            typeof(ScintillaNET.Scintilla).GetMethod("OnDwellStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new ScintillaNET.ScintillaMouseEventArgs(0, 0, editor.Text.IndexOf("Gold") + 1) });
            ScriptParameterHoverForm form = null;
            // Keeps the last open hover form, or null if none is open.
            foreach (Form open in Application.OpenForms)
            {
                form = open as ScriptParameterHoverForm ?? form;
            }

            // The hover still shows the value and scope after an Update with 0.5, and is disposed
            // after a further Update with 0.6.
            plugin.Update(0, 0.5f);
            Assert.Equal("12", Field<TextBox>(form, "m_ValueTextBox").Text);
            Assert.Equal("INIT", Field<TextBox>(form, "m_ScopeTextBox").Text);
            plugin.Update(0, 0.6f);
            Assert.True(form.IsDisposed);
            Marshal.FreeHGlobal((IntPtr)param);
        }
    }
}
