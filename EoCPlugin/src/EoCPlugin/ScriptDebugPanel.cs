using System.Windows.Forms;
using ls;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    public enum EDebugPanelType
    {
        DEBUG_PANEL_OUTPUT,
        DEBUG_PANEL_WATCH,
    }

    /// <summary>
    /// The script editor's debug area: a dock area holding the output and watch panels as tabs.
    /// A closed panel is created again the next time the area is shown.
    /// </summary>
    public class ScriptDebugPanel : AlnoTix.DockContent
    {
        private WeifenLuo.WinFormsUI.Docking.DockPanel m_DockPanel;
        private ScriptOutputPanel m_OutputPanel;
        private ScriptWatchPanel m_WatchPanel;

        /// <summary>The tab last shown; it is brought to the front when the area is shown again.</summary>
        public AlnoTix.DockContent CurrentPanel { get; set; }

        public ScriptDebugPanel()
        {
            Name = "ScriptDebugPanel";
            Text = "Debug";
            m_DockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            m_DockPanel.Theme = new VS2015LightTheme();
            m_DockPanel.Dock = DockStyle.Fill;
            m_DockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            Controls.Add(m_DockPanel);
            ShowPanels();
        }

        public void ShowPanels()
        {
            AlnoTix.DockContent current = CurrentPanel;
            if (m_OutputPanel == null)
            {
                m_OutputPanel = new ScriptOutputPanel(this);
            }
            if (m_WatchPanel == null)
            {
                m_WatchPanel = new ScriptWatchPanel(this);
            }
            m_OutputPanel.Show(m_DockPanel, DockState.Document);
            m_WatchPanel.Show(m_DockPanel, DockState.Document);
            if (current != null && !current.IsDisposed)
            {
                current.Activate();
            }
        }

        public void RemovePanel(EDebugPanelType type)
        {
            if (type == EDebugPanelType.DEBUG_PANEL_OUTPUT)
            {
                m_OutputPanel = null;
            }
            else
            {
                m_WatchPanel = null;
            }
        }

        public void AddMessage(string message)
        {
            if (m_OutputPanel != null)
            {
                m_OutputPanel.AddMessage(message);
            }
        }

        public unsafe void OnScriptBreak(ScriptDebugData* debugData)
        {
            if (m_WatchPanel != null)
            {
                m_WatchPanel.OnScriptBreak(debugData);
            }
        }
    }
}
