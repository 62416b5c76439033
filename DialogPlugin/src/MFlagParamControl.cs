/*
 * Shows one parameter of a flag in a property grid row. When editable, the constructor picks an
 * inner editor and docks it over this control: a list when the info's type converter offers
 * standard values and values are restricted to them, otherwise a text box. The inner editor's
 * mouse-down and key-down are routed back into this control's own handlers. When not editable, the
 * display string is kept in this control's own Text, and ParamValString reads the value from
 * whichever of the two holds it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlreRio
{
	/// <summary>
	/// Custom control created for each param of a flag set
	/// If editable, it will be placed on a property control just like default controls
	/// </summary>
	public class MFlagParamControl : System.Windows.Forms.Control
	{
		private IFlagInfo m_Info = null;
		private string m_FlagName = null;
		/// <summary>
		/// Stays null when the control is not editable; ParamValString relies on that to fall back
		/// to this control's own Text.
		/// </summary>
		private Control m_Control = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="info">description of this param</param>
		/// <param name="editable">specify if we want this control to be editable</param>
		/// <param name="val">the param value</param>
		/// <param name="propEnum">property enumerator, that links back to the controls property</param>
		public MFlagParamControl( IFlagInfo info, bool editable, IFlag val, VisualHint.SmartPropertyGrid.PropertyEnumerator propEnum )
		{
			m_Info = info;
			// If any step throws, the finally block disposes this half-built control, and the
			// exception still propagates.
			bool success = false;
			try
			{
				SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
				Cursor = Cursors.Arrow;
				m_Control = null;

				// This mode is set on the whole parent grid, so it affects every property in it,
				// not just this row.
				propEnum.Property.ParentGrid.ValueNotValidBehaviorMode = VisualHint.SmartPropertyGrid.PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore;

				// The grid's Tag is cast to IDialog to build the conversion context used for
				// display strings and standard values; a Tag of another type throws here and takes
				// the disposal path.
				MDialogConversionContext convCtxt = new MDialogConversionContext((IDialog)((Control)propEnum.Property.Value.Grid).Tag);

				if ( editable )
				{
					// Example: a converter with standard values but RestrictValuesToDefault false
					// still gets a text box, so free text stays possible.
					if (info.TypeConverter != null && info.TypeConverter.GetStandardValuesSupported(convCtxt) && info.RestrictValuesToDefault)
					{
						MFlagParamList control = new MFlagParamList(info, editable, val);
						control.OwnerPropertyEnumerator = propEnum;

						control.Text = val.GetParamDisplayString(convCtxt);
						control.Font	= propEnum.Property.Value.Font;
						m_Control = control;
					}
					else
					{
						MFlagParamTextBox textBox = new MFlagParamTextBox(info, val);
						textBox.OwnerPropertyEnumerator = propEnum;

						((TextBox)textBox).Text	= val.GetParamDisplayString(convCtxt);
						textBox.Font		= propEnum.Property.Value.Font;
						//MUST be false or when reentering, the changes made are lost
						textBox.ReadOnly	= false;
						m_Control			= textBox;
					}
					m_Control.Parent	= this;
					Point p				= new Point(0,0);
					Rectangle rect		= m_Control.Bounds;
					rect.Location		= p;
					// Fill docking makes the inner editor cover the whole client area.
					m_Control.Dock		= DockStyle.Fill;
					m_Control.Visible	= true;
					// These handlers make clicks and keys on the child raise this control's own
					// MouseDown and KeyDown events.
					m_Control.MouseDown += new MouseEventHandler(ControlClicked);
					m_Control.KeyDown	+= new KeyEventHandler(ControlKeyDown);
				}
				else
				{
					Text = val.GetParamDisplayString(convCtxt);
					Font = propEnum.Property.Value.Font;
				}
				m_FlagName	= val.Name;
				success		= true;
			}
			finally
			{
				if (!success)
					Dispose( true );
			}
		}
		
		#region override members

		/// <summary>
		/// Fills the client area red before base painting; in editable mode the docked child covers
		/// it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
			System.Drawing.Color c = System.Drawing.Color.Red;
			e.Graphics.FillRectangle(new System.Drawing.SolidBrush( c ), rect);

			base.OnPaint(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		/// <summary>
		/// A click inside the child's bounds, taken in this control's coordinates, moves focus to
		/// the child.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (m_Control != null)
			{
				Point location = e.Location;
				Rectangle rect = m_Control.Bounds;
				if (rect.Contains(location))
					m_Control.Focus();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
		}

		#endregion

		#region properties

		public IFlagInfo FlagInfo
		{
			get { return m_Info; }
		}

		public string FlagName
		{
			get { return m_FlagName; }
		}

		public string ParamValString
		{
			get
			{
				Control c = m_Control;
				if (c != null)
					return c.Text;
				return Text;
			}
		}

		void ControlClicked( object sender, MouseEventArgs e )
		{
			OnMouseDown(e);
		}

		void ControlKeyDown( object sender, KeyEventArgs e )
		{
			// Repaints after each key forwarded from the child.
			OnKeyDown(e);
			Invalidate();
		}

		#endregion

	}
}
