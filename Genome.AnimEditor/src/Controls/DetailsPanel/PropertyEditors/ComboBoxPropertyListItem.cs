/*
 * Provides the drop-down editing shared by enumeration property rows. A click builds a fresh combo
 * box over the row, fills it from the property's items, hands it to the parent list control and
 * opens it. Closing the list commits the selected item's Value through the abstract
 * OnValueCommited, which subclasses turn into document commands. Losing focus discards the box
 * without committing. DeleteComboBox is the teardown path shared by both events and Dispose; it
 * unhooks the handlers before removing the control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel;
using Genome.DataModel.Property;
using UiLibrary;
using UiLibrary.Properties;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
	internal abstract class ComboBoxPropertyListItem : PropertyListItem
	{
		private System.Windows.Forms.ComboBox comboBox;
		/// <summary>
		/// Fixed at construction; when true the box is owner-drawn and each item is painted by
		/// OnComboBoxDrawItem.
		/// </summary>
		private readonly bool customDraw;

		protected abstract void OnValueCommited(object value);

		private EnumerationProperty enumerationProperty
		{
			get
			{
				return (EnumerationProperty) this.property;
			}
		}

		/// <summary>
		/// Uses the styled UiLibrary combo box rather than owner drawing.
		/// </summary>
		protected ComboBoxPropertyListItem(
		  PropertyValuesListControl parent,
		  EnumerationProperty property)
		  : this(parent, property, false)
		{ }

		protected ComboBoxPropertyListItem(
			PropertyValuesListControl parent, EnumerationProperty property, bool customDraw)
		  : base(parent, property)
		{
			this.customDraw = customDraw;
		}

		/// <summary>
		/// LostFocus is hooked after ShowControl, and DroppedDown is set last, so the list opens
		/// over the already placed control.
		/// </summary>
		public override void OnClick(Point location)
		{
			this.CreateControl();
			this.parent.ShowControl(this.comboBox);
			this.comboBox.LostFocus += new EventHandler(this.LostFocus);
			this.comboBox.DroppedDown = true;
		}

		private void CreateControl()
		{
			if (!this.customDraw)
			{
				this.comboBox = new UiLibrary.Controls.ComboBox()
				{
					HighlightBackColor = UiLibrary.Styles.StyleManager.CurrentStyle.CheckBoxSelectedBackColor,
					HighlightForeColor = UiLibrary.Styles.StyleManager.CurrentStyle.SelectedTextForeColor
				};
			}
			else
			{
				this.comboBox = new System.Windows.Forms.ComboBox()
				{
					DrawMode = DrawMode.OwnerDrawFixed
				};
				this.comboBox.DrawItem += new DrawItemEventHandler(this.ComboBoxOnDrawItem);
			}
			this.comboBox.BackColor = UiLibrary.Styles.StyleManager.CurrentStyle.AttributeBackColor;
			this.comboBox.ForeColor = UiLibrary.Styles.StyleManager.CurrentStyle.SelectedTextForeColor;
			this.comboBox.Font = new Font("Segoe UI", 8f);
			// DropDownList forbids free text, so SelectedItem is either one of the property's
			// items or null.
			this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox.Sorted = false;
			this.comboBox.FlatStyle = FlatStyle.Flat;
			// The box covers exactly the row's rectangle and appears in place of the drawn value.
			this.comboBox.Bounds = this.Bounds;
			this.comboBox.AutoSize = false;
			// The commit path ignores SelectedValue and casts SelectedItem to
			// EnumerationProperty.Item to read Value directly.
			this.comboBox.DisplayMember = "Name";
			this.comboBox.ValueMember = "Value";
			// SelectedIndex mirrors the property's current choice; with an index of -1 nothing
			// starts selected.
			this.comboBox.Items.AddRange(Enumerable.ToArray<object>(Enumerable.Cast<object>(this.enumerationProperty.Items)));
			this.comboBox.SelectedIndex = this.enumerationProperty.SelectedIndex;
			this.comboBox.Focus();
			this.comboBox.DropDownClosed += new EventHandler(this.ComboBoxOnDropDownClosed);
		}

		private void ComboBoxOnDrawItem(object sender, DrawItemEventArgs drawItemEventArgs)
		{
			this.OnComboBoxDrawItem(this.comboBox, drawItemEventArgs);
		}

		protected virtual void OnComboBoxDrawItem(System.Windows.Forms.ComboBox comboBox, DrawItemEventArgs drawItemEventArgs)
		{
		}

		private void ComboBoxOnDropDownClosed(object sender, EventArgs eventArgs)
		{
			// LostFocus is unhooked before committing, so this handler alone decides when the box
			// is torn down.
			this.comboBox.LostFocus -= new EventHandler(this.LostFocus);
			// Closing with nothing selected commits nothing, but the box is still removed.
			if (this.comboBox.SelectedItem != null)
				this.OnValueCommited(((EnumerationProperty.Item) this.comboBox.SelectedItem).Value);
			this.DeleteComboBox();
		}

		private void LostFocus(object sender, EventArgs args)
		{
			this.DeleteComboBox();
		}

		public override void Dispose()
		{
			this.DeleteComboBox();
			base.Dispose();
		}

		private void DeleteComboBox()
		{
			// Returns at once when no box exists, so Dispose after a closed drop-down does nothing
			// here.
			if (this.comboBox == null)
				return;
			this.comboBox.LostFocus -= new EventHandler(this.LostFocus);
			this.comboBox.DrawItem -= new DrawItemEventHandler(this.ComboBoxOnDrawItem);
			this.comboBox.DropDownClosed -= new EventHandler(this.ComboBoxOnDropDownClosed);
			this.parent.RemoveControl(this.comboBox);
			// Clearing the field marks the editor as closed for any later teardown call.
			this.comboBox = null;
		}

		public override void Draw(Graphics graphics)
		{
			base.Draw(graphics);
			if (this.ReadOnly)
				return;
			// The arrow is right-aligned in the row, for example a row 200 wide with a 16-wide
			// arrow draws it at x = 184; read-only rows get no arrow.
			graphics.DrawImage(Resources.DownArrow, new Point(this.Bounds.Width - Resources.DownArrow.Width, this.Bounds.Top));
		}
	}
}
