/*
 * Extends the basic preview panel with a toolbar toggle that shows or hides an AI bounds shape
 * held as a native pointer. InitializePanel builds the button from the embedded icon set.
 * UpdateToolbar shows the button only while the preview type is the AI bound one. A selection
 * change re-runs the toggle handler. Resource teardown and disposal go through
 * DestroyAIBoundVisual, which frees the shape through the shape manager and clears the pointer, so
 * later calls find null and skip the free.
 */
using EditorFramework.MVVM.ViewModels;
using DortaLor;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace EoCPlugin
{
	public partial class EoCPreviewPanel : PreviewPanelBasic
	{
		private ToolStripButton m_AIBoundToggleButton;
		/// <summary>
		/// Native shape owned by this panel; null means no bounds visual exists.
		/// </summary>
		private unsafe ls.Shape* m_AIBoundsShape;

		public unsafe EoCPreviewPanel()
		{
			m_AIBoundToggleButton = null;
			m_AIBoundsShape = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DestroyAIBoundsDisplay();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					DestroyAIBoundsDisplay();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		private void DestroyAIBoundsDisplay()
		{
			DestroyAIBoundVisual();
		}

		public override void ChangeSelection(SelectionSet set)
		{
			base.ChangeSelection(set);
			// Re-applies the toggle's current state to the new selection: checked generates the
			// visual, unchecked frees it.
			SwitchToAIBound(null, null);
		}

		public override void DestroyResources()
		{
			DestroyAIBoundVisual();
			base.DestroyResources();
		}

		protected override void InitializePanel()
		{
			base.InitializePanel();

			Assembly thisAssem = Assembly.GetExecutingAssembly();
			System.Resources.ResourceManager thisRsrcMn = new System.Resources.ResourceManager("EoCPlugin.Icons", thisAssem);

			m_AIBoundToggleButton = new ToolStripButton();
			m_AIBoundToggleButton.Image = (Image)thisRsrcMn.GetObject("bounding-box");
			m_AIBoundToggleButton.CheckedChanged += new EventHandler(SwitchToAIBound);
			m_AIBoundToggleButton.ToolTipText = "Enable AI Bounds visual.";
			m_AIBoundToggleButton.CheckOnClick = true;
		}

		protected override void UpdateToolbar()
		{
			// Removing before the base rebuild keeps the button from being listed twice when the
			// toolbar updates again.
			m_ToolStrip.Items.Remove(m_AIBoundToggleButton);
			base.UpdateToolbar();

			if(m_PreviewType == EPreviewType.AIBOUND)
			{
				m_ToolStrip.Items.Add(m_AIBoundToggleButton);
			}
		}

		private void SwitchToAIBound(object sender, EventArgs e)
		{
			if (m_AIBoundToggleButton.Checked)
				GenerateAIBoundVisual();
			else
				DestroyAIBoundVisual();
		}

		private unsafe void DestroyAIBoundVisual()
		{
			ls.Shape* box = m_AIBoundsShape;
			ls.ShapeManager* thatMgr = Module1.GetShapeManager();

			if (box != null)
			{
				Module1.DestroyShape(thatMgr, box);
				m_AIBoundsShape = null;
			}
		}
	}
}
