/*
 * Gives the script editor its own window: the form fills itself with one themed dock area and
 * shows the editor panel it is given there as a document tab.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
	/// <summary>
	/// The script editor window: a dock area (MainPanel) that shows the script editor panel.
	/// </summary>
	public class ScriptDialog : Form
	{
		private WeifenLuo.WinFormsUI.Docking.DockPanel m_MainPanel;

		public ScriptDialog()
		{
			Text = "Script Editor";
			Size = new System.Drawing.Size(1024, 768);
			m_MainPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			m_MainPanel.Theme = new VS2015LightTheme();
			m_MainPanel.Dock = DockStyle.Fill;
			m_MainPanel.DocumentStyle = DocumentStyle.DockingWindow;
			Controls.Add(m_MainPanel);
		}

		public WeifenLuo.WinFormsUI.Docking.DockPanel MainPanel
		{
			get { return m_MainPanel; }
		}

		public void SetPanel(ScriptEditorPanel panel)
		{
			// A null panel is ignored, which leaves the dock area empty.
			if (panel != null)
			{
				panel.Show(m_MainPanel, DockState.Document);
			}
		}
	}
}
