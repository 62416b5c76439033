/*
 * Owner-drawn list box shown as SmartPropertyGrid drop-down content, listing a flag category's
 * standard parameter values from its type converter. InitializeContent must run before use: it
 * fills the items, sizes the box to its content and selects the current value. Typing can move the
 * selection by incremental search, and GetValue hands the selected string back. DEBUG is defined
 * here so the Debug.Assert in this file stays compiled in every build.
 */
#define DEBUG

using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
	/// <summary>
	/// Drop-down list of the standard parameter values of a flag.
	/// </summary>
	public class MFlagDropDownContentListBox : ListBox, IDropDownContent
	{
		#region Fields
		//Window that gained or lost the focus
		Control _wmFocusMissingArg = null;
		/// <summary>
		/// Set by InitializeContent; OnKeyPress dereferences it, so keys pressed before
		/// initialization would throw.
		/// </summary>
		private PropertyEnumerator m_ParentOwnerPropertyEnumerator = null;
		/// <summary>
		/// The value being edited; a non-null ImageList widens the box by an icon column.
		/// </summary>
		private PropertyValue _propValue;
		/// <summary>
		/// Category info whose TypeConverter supplies the list items.
		/// </summary>
		private IFlagInfo m_Info;

		private const int DT_RIGHT = 0x00000002;
		private const int DT_VCENTER = 0x00000004;
		private const int DT_SINGLELINE = 0x00000020;
		private const int DT_NOPREFIX = 0x00000800;
		private const int DT_RTLREADING = 0x00020000;

		#endregion

		#region Constructor
		/// <summary>
		/// If any setup step throws, ok stays false and the control is disposed before the
		/// exception propagates.
		/// </summary>
		public MFlagDropDownContentListBox(IFlagInfo info) 
		{
			this.m_Info = info;

			bool ok = false;
			try
			{
				this.IntegralHeight = false;
				this.DrawMode = DrawMode.OwnerDrawFixed;
				this.DrawItem += new DrawItemEventHandler(this.OnDrawItem);
				DisplayMember = "Name";
				ok= true;
			}
			finally
			{
				if (!ok) Dispose();
			}
		}

		#endregion

		#region Methods

		#region IDropDownContent Members

		public virtual int GetSelectedIndex()
		{
			return this.SelectedIndex;
		}

		//[04/16/03]
		public virtual void InitializeContent(PropertyEnumerator propEnum, string currentValue, object valueKey)
		{
			Dock = DockStyle.None;
			this.m_ParentOwnerPropertyEnumerator = propEnum;
			// A null key edits the property's main value; otherwise the value stored under that
			// key.
			this._propValue = (valueKey == null) ? propEnum.Property.Value : propEnum.Property.GetValue(valueKey);

			Graphics graphics = CreateGraphics();

			/////////////////////
			// Initialization  //
			/////////////////////

			int maxWidth = 0;
			Items.Clear();

			MDialogConversionContext context;
			context = new MDialogConversionContext((IDialog)propEnum.Property.Value.Grid.Tag);
			Debug.Assert(m_Info != null && m_Info.TypeConverter != null && m_Info.TypeConverter.GetStandardValuesSupported(context), "Invalid flag info for dropdown list!");
			foreach (object value in m_Info.TypeConverter.GetStandardValues(context))
			{
				// Standard values must be strings; any other type makes this cast throw.
				string s = (string)value;
				Items.Add(s);
				Size size = Win32Calls.GetTextExtent(graphics, s, Font);
				if (maxWidth < size.Width)
					maxWidth = size.Width;
			}

			// Give it a good height

            Win32Calls.TEXTMETRIC tm = new Win32Calls.TEXTMETRIC();
            Win32Calls.GetTextMetrics(graphics, Font, ref tm);
            graphics.Dispose();

            int lw = propEnum.Property.ParentGrid.PropertyVerticalMargin - 2;
            // Row height is the font's text height plus the grid's vertical margin minus 2.
            ItemHeight = tm.tmHeight + lw;

            // Height shows every item up to 200 pixels but at least one row. With ItemHeight 16, 5
            // items give 80, 20 items give 200, and no items give 16.
            int tabcount = System.Math.Max(ItemHeight, System.Math.Min(200, Items.Count * ItemHeight));

			// Add with borders
			int margin;
			margin = propEnum.Property.ParentGrid.GlobalTextMargin;
			// Width is the widest item plus a margin on each side.
			Width = margin * 2 + maxWidth;
			if (this._propValue.ImageList != null) {
				Width = Width + ItemHeight + margin;
			}
			Height = tabcount;

			//[20/07/05]
			DrawMode = DrawMode.OwnerDrawFixed;

			// A current value not among the items leaves nothing selected.
			if (Items.Contains(currentValue))
				SelectedItem = currentValue;
			else
				SelectedIndex = -1;

			Visible = true;
		}

		//[08/07/05]
		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
			}
		}

		//[16/08/03]
		[return: MarshalAs(UnmanagedType.U1)]public virtual bool HasToBeClosedOnClick()
		{
			return true;
		}

		//[04/16/03]
		protected override CreateParams CreateParams
		{
			[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams cp = base.CreateParams;
            
				// Get rid of WS_BORDER
				cp.Style &= ~(unchecked((int)0x00800000L)); 
            
				// Get rid of WS_EX_CLIENTEDGE
				cp.ExStyle &= ~512; 

				return cp;
			}
		}

		//[16/08/03]
		public virtual object GetValue()
		{
			return SelectedItem;
		}

		//[15/02/04]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Records the control for the handle in wParam: the one losing focus on WM_SETFOCUS,
			// and the one gaining it on WM_KILLFOCUS.
			switch(m.Msg)
			{
				case 0x0007:  //WM_SETFOCUS
					_wmFocusMissingArg = Control.FromHandle(m.WParam);
					break;
				case 0x0008:  //WM_KILLFOCUS
					_wmFocusMissingArg = Control.FromHandle(m.WParam);
					break;
			}

			base.WndProc (ref m);
		}
		#endregion
	

		#region overrides

		//[04/20/03]
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			PropertyValue pValue = m_ParentOwnerPropertyEnumerator.Property.Value;
			// The standard values are re-fetched in converter order and the found index is applied
			// to Items. This relies on the converter returning the same order that
			// InitializeContent used.
			if (pValue.UseAutoCompletion)
			{
				int selectedIndex = this.SelectedIndex;
				{
					int i;
					MDialogConversionContext context;
					ICollection coll;
					context = new MDialogConversionContext((IDialog)pValue.Grid.Tag);
					coll = m_Info.TypeConverter.GetStandardValues(context);
					string[] itemArray = new string[coll.Count];
					i = 0;
					foreach (object value in coll)
					{
						string item;
						item = (string)value;
						itemArray[i] = item;
						i++;
					}
					pValue.IncrementalFind(
						e.KeyChar, itemArray, ref selectedIndex);
				}
				if (selectedIndex != -1)
					this.SelectedIndex = selectedIndex;

				// Marking the key handled stops the list box's own first-letter search from
				// overriding the result.
				e.Handled = true;
			}

			base.OnKeyPress(e);
		}

		/// OnDrawItem
		private void OnDrawItem(object sender, DrawItemEventArgs e) 
		{
			e.DrawBackground();
        
			// Index -1 occurs for an empty list; only the background is drawn then.
			if (e.Index != -1 && e.Index < Items.Count) 
			{
				Color fore;
				// Set the correct fore color
				if ((e.State & DrawItemState.Selected) != 0)
					fore = SystemColors.HighlightText;
				else
					fore = ForeColor;
            
				// Draw the text
				Rectangle bounds = e.Bounds;
				int flags = DT_VCENTER | DT_SINGLELINE | DT_NOPREFIX |
					((RightToLeft == RightToLeft.Yes) ? (DT_RIGHT | DT_RTLREADING) : 0);
				Win32Calls.DrawText(e.Graphics, (string)Items[e.Index], 
				                           ref bounds, Font, fore, flags);
            
				// Draw focus
				if ((e.State & DrawItemState.Focus) != 0) 
				{
					e.DrawFocusRectangle();
				}
			}
		}
		#endregion

		#endregion
	}
}
