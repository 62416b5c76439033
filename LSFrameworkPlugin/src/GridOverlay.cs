/*
 * Draws a grid of gray lines over a render form using a separate borderless window whose magenta
 * background is made transparent, so only the lines show. OnNeedRedraw moves and sizes the overlay
 * to the render form's client area and repaints it. It runs once at construction and then on owner
 * move, owner client resize and render form resize, until closing removes those handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
	internal partial class GridOverlay : Form
	{
		#region Members
		private System.Windows.Forms.Form m_Form;
		private unsafe ls.GameRenderView* m_GameRenderView;

		private int m_Height = 0;

		private unsafe Vector4i* m_CashedSize = null;
		#endregion

		#region Methods

		/// <summary>
		/// Distance in pixels between two grid lines.
		/// </summary>
		private const int GridSpacing = 32;

		/// <summary>
		/// A borderless, see-through window that follows the render form and draws a grid over it.
		/// </summary>
		public unsafe GridOverlay(Form owner, Form renderForm, ls.GameRenderView* gameRenderView)
		{
			m_Form = renderForm;
			m_GameRenderView = gameRenderView;

			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			// A manual start position lets the Location set in OnNeedRedraw take effect.
			StartPosition = FormStartPosition.Manual;
			BackColor = Color.Magenta;
			// Matching TransparencyKey to BackColor makes every unpainted pixel see-through.
			TransparencyKey = Color.Magenta;
			Owner = owner;

			Owner.LocationChanged += new EventHandler(OnNeedRedraw);
			Owner.ClientSizeChanged += new EventHandler(OnNeedRedraw);
			m_Form.Resize += new EventHandler(OnNeedRedraw);
			OnNeedRedraw(this, EventArgs.Empty);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Pen pen = new Pen(Color.Gray))
			{
				// Lines start one spacing in and stop short of the edge, so a width of 100 gives
				// vertical lines at 32, 64 and 96.
				for (int x = GridSpacing; x < ClientSize.Width; x += GridSpacing)
					e.Graphics.DrawLine(pen, x, 0, x, ClientSize.Height);
				for (int y = GridSpacing; y < ClientSize.Height; y += GridSpacing)
					e.Graphics.DrawLine(pen, 0, y, ClientSize.Width, y);
			}
		}

		private unsafe void OnFinalize()
		{
			m_GameRenderView = null;
		}

		#region Overrides

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// A new EventHandler for the same target and method compares equal to the one added,
			// so these lines remove the constructor's subscriptions.
			Owner.LocationChanged -= new EventHandler(OnNeedRedraw);
			Owner.ClientSizeChanged -= new EventHandler(OnNeedRedraw);
			m_Form.Resize -= new EventHandler(OnNeedRedraw);

			this.Hide();

			base.OnFormClosing(e);
		}
		#endregion


		private void OnNeedRedraw(Object sender, EventArgs e)
		{
			// This is the screen position of the render form's client origin, so the overlay sits
			// on the client area rather than on the form's border.
			Point offsetLocation = m_Form.PointToScreen(Point.Empty);

			this.Location = offsetLocation;

			Point wholeLocation = Location;

			Point nLocation = Location;
			nLocation.Y = wholeLocation.Y - m_Height;

			Size gridOverlaySize = m_Form.ClientSize;

			// The overlay's client area is matched to the render form's, and Invalidate then
			// repaints the grid at the new size.
			this.ClientSize = gridOverlaySize;

			Size wholeGridOverlaySize = this.Size;

			Size holeGridOverlaySize = this.ClientSize;
			holeGridOverlaySize.Height = wholeGridOverlaySize.Height - m_Height;
			Invalidate();
		}
		#endregion

		#region Dispose

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					OnDispose();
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
					OnFinalize();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		private void OnDispose()
		{
			OnFinalize();
		}
		#endregion
	}
}
