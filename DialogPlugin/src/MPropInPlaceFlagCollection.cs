using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace AlreRio
{
	/// <summary>
	/// this class is used for displaying a flag collection in the property window
	/// it is a simple control that displays the flags that are "on" in the given flag-set
	/// 
	/// for editing the flags (and getting a more explicitely description of each flag param) 
	/// there is a button named "Edit" that will open a flagseteditor that can be used for just this
	/// </summary>
	public partial class MPropInPlaceFlagCollection : Control, VisualHint.SmartPropertyGrid.IInPlaceControl
	{
		bool m_MouseOverEditButton = false;
		bool m_EditButtonPressed = false;
		bool m_RealTimeChange = true;
		bool m_CreatingControls = false;

		IFlagInfo m_SelectedFlagSet = null;
		string m_SelectedFlag = null;
		VisualHint.SmartPropertyGrid.PropertyEnumerator m_OwnerPropertyEnum = null;
		MFlagSet m_CurrentFlagSetValue = null;
		Dictionary<IFlagInfo, List<MFlagParamControl>> m_ParamControls = null;

		public MPropInPlaceFlagCollection()
		{
			bool success = false;
			try
			{
				SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
				Cursor = Cursors.Arrow;
				TabStop = false;
				success = true;
			}
			finally
			{
				if (!success)
					Dispose(true);
			}
		}

		#region IInPlaceControl Members

		public virtual bool RealtimeChange
		{
			get
			{
				return m_RealTimeChange;
			}

			set
			{
				m_RealTimeChange = value;
			}
		}

		/// <summary>
		/// The enumerator is cloned, because the grid may move the one it passes in. Cached state
		/// is rebuilt only outside a grid refresh. The selection is cleared only while the control
		/// is hidden, so a visible control keeps the flag the user clicked.
		/// </summary>
		public virtual VisualHint.SmartPropertyGrid.PropertyEnumerator OwnerPropertyEnumerator
		{
			set
			{
				VisualHint.SmartPropertyGrid.PropertyEnumerator prop = (VisualHint.SmartPropertyGrid.PropertyEnumerator)value.Clone();
				m_OwnerPropertyEnum = prop;
				if (!prop.Property.ParentGrid.IsInsideRefreshProperties)
				{
					if (!Visible)
					{
						m_SelectedFlagSet = null;
						m_SelectedFlag = null;
					}
					ResetCachedValue();					
					CreateParamControls();
				}
			}

			get
			{
				return m_OwnerPropertyEnum;
			}
		}

		public virtual TextBox TextBox
		{
			get
			{
				return null;
			}
		}

		public virtual void OnF4()
		{
			Focus();
		}

		public virtual bool OnParentKeyDown(KeyEventArgs e)
		{
			// The return value specifies whether the owner grid should process this key.
			return false;
		}

		public virtual void RepositionChildren()
		{
		}

		public virtual bool GoToNextPropertyOnTab([MarshalAs(UnmanagedType.U1)] bool forward)
		{
			// On pressing Tab key we move to a new property. 
			// The forward argument specifies the tab order. If true we move to "next" property else to "previous" one.

			return true;
		}

		public virtual bool ScrollValueOnDoubleClick([MarshalAs(UnmanagedType.U1)] bool forward, VisualHint.SmartPropertyGrid.ScrollValueOnDoubleClickSource source)
		{
			return false;
		}

		public virtual Control GetDropDownContainer()
		{
			return null;
		}
		#endregion

		#region override members

		protected override void OnPaint(PaintEventArgs e)
		{
			// Drawing style of IInPlace control should be similar to other standard IInPlace controls.
			// Note, that we must use functions of the PropertyLook and PropertyDrawManager classes to draw property based controls.
			// Property grid manages visualization of all property based controls. 
			// The property grid draws managed objects (PropertyEnumerator) but there are no methods to draw inplace controls. 
			// There are only methods for drawing property values. So we just use it.

			Rectangle rect = ClientRectangle;
			VisualHint.SmartPropertyGrid.PropertyGrid grid = m_OwnerPropertyEnum.Property.ParentGrid;
			int margin = m_OwnerPropertyEnum.Property.ParentGrid.GlobalTextMargin;
			
			// Draw background.
			grid.DrawManager.DrawPropertyValueBackground(e.Graphics, rect, m_OwnerPropertyEnum, VisualHint.SmartPropertyGrid.PropertyValue.DrawValueIn.InPlaceControl);

			// The flag area is the client height minus twice the margin and one button row. For
			// example, with a height of 60, a margin of 2 and a row of 18, the flag area is 38
			// high.
			int extraPixels = margin*2;
			rect.Height -= extraPixels;
			rect.Height -= m_OwnerPropertyEnum.Property.Value.Grid.BasicPropertyHeight;

			IFlagInfo set = m_SelectedFlagSet;
			string name;
			if (set != null)
				name = set.Name;
			else
				name = null;
			//draw the flags that are "on"
			Rectangle flagRect = ((MFlagCollectionLook)m_OwnerPropertyEnum.Property.Value.Look).DrawWithFocusElement(e.Graphics,
				rect, m_OwnerPropertyEnum.Property.Value.ForeColor, m_OwnerPropertyEnum, name, m_SelectedFlag);

			// The button is placed below the flag area, one margin down, and sized to the "Edit"
			// text plus two margins.
			flagRect.Offset(0, rect.Height + margin);
			flagRect.Height = m_OwnerPropertyEnum.Property.Value.Grid.BasicPropertyHeight;
			bool pressed = m_EditButtonPressed;
			bool over = m_MouseOverEditButton;

			Size textSize = VisualHint.SmartPropertyGrid.Win32Calls.GetTextExtent(e.Graphics, "Edit", m_OwnerPropertyEnum.Property.Value.Font);
			flagRect.Width = textSize.Width + extraPixels;
			grid.DrawManager.DrawButton(e.Graphics, this, flagRect, pressed, over, VisualHint.SmartPropertyGrid.PropertyValue.DrawValueIn.InPlaceControl);
			
			StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			Brush textBrush = new System.Drawing.SolidBrush(grid.DrawManager.GetButtonTextColor());
			RectangleF trect = flagRect;
			e.Graphics.DrawString("Edit",	m_OwnerPropertyEnum.Property.Value.Font, textBrush, trect, format);

			base.OnPaint(e);
		}

		/// <summary>
		/// Losing focus drops the selected flag and any half-finished button press.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			m_EditButtonPressed = false;
			m_SelectedFlagSet = null;
			m_SelectedFlag = null;
			base.OnLostFocus(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				VisualHint.SmartPropertyGrid.PropertyLook look = m_OwnerPropertyEnum.Property.Value.Look;
				m_SelectedFlagSet = null;
				m_SelectedFlag = null;

				Graphics g = CreateGraphics();
				Rectangle rect = ClientRectangle;
				int margin = m_OwnerPropertyEnum.Property.ParentGrid.GlobalTextMargin;
				int extraPixels = margin*2;
				rect.Height -= extraPixels;
				rect.Height -= m_OwnerPropertyEnum.Property.Value.Grid.BasicPropertyHeight;

				Point location = e.Location;
				// A click on a flag toggles it right away and releases capture. A click anywhere
				// else is tested against the Edit button, which takes mouse capture so the release
				// is seen even outside the control.
				if (((MFlagCollectionLook)look).GetFlagForPoint(m_OwnerPropertyEnum, rect, g, location, ref m_SelectedFlagSet, ref m_SelectedFlag))
				{
					m_EditButtonPressed = false;
					m_MouseOverEditButton = false;
					Capture = false;
					Focus();
					SwitchCheckbox(m_SelectedFlagSet, m_SelectedFlag);
					Invalidate();
				}
				else
				{
					Focus();
					Point mouseLocation = new Point(e.X, e.Y);
					Size size = ClientSize;
					Rectangle buttonBounds = GetEditButtonRect(g);
					// The button rectangle is mirrored for right-to-left grids before the hit
					// test, because it is computed in left-to-right terms.
					Rectangle transformedBounds = m_OwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(buttonBounds, size.Width);
					bool contains = transformedBounds.Contains(mouseLocation);
					m_EditButtonPressed = contains;
					if (contains)
					{
						Capture = true;
						Invalidate(false);
					}
					else
					{
						m_EditButtonPressed = false;
						m_MouseOverEditButton = false;
						Capture = false;
						Invalidate(false);
					}
				}
				if (g != null)
					g.Dispose();
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Invalidate drawing if mouse leaves the button.
			m_MouseOverEditButton = false;
			Invalidate(false);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool oldVal = m_MouseOverEditButton;
			Graphics g = CreateGraphics();
			Point point = new Point(e.X, e.Y);
			Size size = ClientSize;
			Rectangle buttonBounds = GetEditButtonRect(g);
			Rectangle transformedBounds = m_OwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(buttonBounds, size.Width);
			m_MouseOverEditButton = transformedBounds.Contains(point);
			if (g != null)
				g.Dispose();
			
			if (oldVal != m_MouseOverEditButton)
				Invalidate(false);

			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// The editor opens on release, not on press, and only when the press started on the
			// button.
			if (m_EditButtonPressed && e.Button == MouseButtons.Left)
			{
				Capture = false;
				m_EditButtonPressed = false;
				m_MouseOverEditButton = false;
				Invalidate(false);
				ShowFlagEditWindow();
			}
		}

		#endregion

		#region private members

		/// <summary>
		/// When several objects are selected and their values differ, the cache is an empty set, so
		/// toggling starts from no flags.
		/// </summary>
		private void ResetCachedValue()
		{
			if (!m_OwnerPropertyEnum.Property.Value.HasMultipleValues)
			{
				MFlagSet fl = (MFlagSet)m_OwnerPropertyEnum.Property.Value.GetValue();
				SetCurrentFlagSet(fl);
			}
			else
				m_CurrentFlagSetValue = new MFlagSet();
		}

		void SetCurrentFlagSet( MFlagSet collection )
		{
			m_CurrentFlagSetValue = Module1.CopyFlagSet(collection);
		}

		private Rectangle GetEditButtonRect(Graphics g)
		{			
			Rectangle clientRect = ClientRectangle;
			VisualHint.SmartPropertyGrid.PropertyGrid grid = m_OwnerPropertyEnum.Property.ParentGrid;
			int margin = grid.GlobalTextMargin;
			Rectangle bounds = clientRect;
			bounds.Height = m_OwnerPropertyEnum.Property.Value.Grid.BasicPropertyHeight;

			// Calc client rectangle the same way as in OnPaint function.
			int offset = clientRect.Height - margin;
			bounds.Offset(margin, offset - bounds.Height);

			// Calc button width.
			Size size = VisualHint.SmartPropertyGrid.Win32Calls.GetTextExtent(g, "Edit", m_OwnerPropertyEnum.Property.Value.Font);
			bounds.Width = size.Width + margin * 2;			
			return bounds;
		}

		void SwitchCheckbox( IFlagInfo flagSet, string flag )
		{
			if (flagSet != null)
			{
				// Only the first flag with a matching name is toggled. With real-time change on,
				// the change is committed at once.
				foreach (IFlag it in m_CurrentFlagSetValue[flagSet])
				{
					if (it.Name.Equals(flag))
					{
						if (it.CheckValue)
							it.CheckValue = false;
						else
							it.CheckValue = true;
						if ( m_RealTimeChange )
							CommitChanges(false);
						break;
					}
				}
			}
		}

		void ParamControlClicked( object sender, MouseEventArgs e )
		{
			m_SelectedFlagSet = ((MFlagParamControl)sender).FlagInfo;
			m_SelectedFlag = ((MFlagParamControl)sender).FlagName;
			Invalidate(false);
		}

		void OnGridPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
		{
			if (e.PropertyEnum == m_OwnerPropertyEnum)
				ResetCachedValue();		
		}

		void ShowFlagEditWindow()
		{
			IDialog dialog = (IDialog)((Control) OwnerPropertyEnumerator.Property.Value.Grid).Tag;
			if (dialog != null)
			{
				MFlagEditor flagEditor = new MFlagEditor();
				// The editor is given the value held by the grid, not the local cache. After OK,
				// the cache and the param controls are rebuilt from the grid. Focus goes back to
				// this property whatever the result.
				flagEditor.InitializeForSet(OwnerPropertyEnumerator.Property.Name, dialog, OwnerPropertyEnumerator.Property.ParentGrid.SelectedObject as INodeProperties, (MFlagSet)m_OwnerPropertyEnum.Property.Value.GetValue());
				if (flagEditor.ShowDialog() == DialogResult.OK)
				{
					ResetCachedValue();		
					CreateParamControls();
					Invalidate(true);
				}
				OwnerPropertyEnumerator.Property.ParentGrid.SelectAndFocusProperty(OwnerPropertyEnumerator, false);
				OwnerPropertyEnumerator.Property.ParentGrid.InternalGrid.Focus();
			}
		}
		#endregion
	}
}
