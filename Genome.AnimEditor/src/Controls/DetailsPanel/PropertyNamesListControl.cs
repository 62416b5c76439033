/*
 * Left column of the details panel. It flattens the selected entity's property tree into
 * NameListItem rows, positions and paints them, and turns mouse and keyboard input into selection,
 * expand/collapse and delete commands on the current document. UpdateItems rebuilds the rows and
 * UpdateLayout assigns their bounds from the panel's scroll offset; painting and hit testing use
 * those bounds, so a rebuild must be followed by a layout. Row order and pitch follow the same
 * rules as PropertyValuesListControl, so row i here names the value shown in row i there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Forms;
using BelraLor.Property;
using Entity = BelraLor.Property.Entity;
using AlnoTix;
using UiLibrary.Commands;
using Point = System.Drawing.Point;
using BelraLor;
using UiLibrary.Styles;
using Font = System.Drawing.Font;
using Genome.AnimEditor.Properties;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using UiLibrary.Properties;
using Genome.DataModel;
using Genome.DataModel.Variables;

namespace Genome.AnimEditor.Controls.DetailsPanel
{
    internal sealed class PropertyNamesListControl : Control
    {
        #region Properties
        public readonly Genome.AnimEditor.Forms.DetailsPanel Owner;

        /// <summary>
        /// Spacing between rows, also used as the width of the separator line each row draws.
        /// </summary>
        public int ItemMargin
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns -1 when no row is selected.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return items.IndexOf(SelectedItem); }
        }

        /// <summary>
        /// First row whose property is marked selected, or null.
        /// </summary>
        private NameListItem SelectedItem
        {
            get { return items.Find(item => item.Selected); }
        }
        #endregion

        #region Properties
        public int ItemHeight { get; set; }
        /// <summary>
        /// Total height of all rows at a pitch of ItemHeight + 1, e.g. 10 rows of height 20 need
        /// 210 pixels.
        /// </summary>
        public int ContentHeight
        {
            get
            {
                return items.Count * (ItemHeight + 1);
            }
        }
        #endregion

        #region Variables
        private readonly List<NameListItem> items = new List<NameListItem>(); 
        #endregion

        #region Constructors
        public PropertyNamesListControl(Genome.AnimEditor.Forms.DetailsPanel owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(@"owner");
            }
            Owner = owner;
            // Double buffering, with all painting done in WM_PAINT, avoids flicker while rows are
            // repainted.
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
        #endregion

        #region Overrides
        protected override void OnSizeChanged(EventArgs e)
        {
            // Bounds are recomputed on every resize, but repainting is skipped while the client
            // area is empty.
            UpdateLayout();

            if (!ClientSize.IsEmpty)
            {
                Invalidate();
            }

            base.OnSizeChanged(e);
        }
        #endregion

        #region ProcessingInput

        /// <summary>
        /// Rebuilds the rows only; bounds stay unset until UpdateLayout runs. With no selected
        /// object the list stays empty.
        /// </summary>
        public void UpdateItems()
        {
            items.Clear();
            if (Owner.SelectedObject == null)
            {
                return;
            }
            AddEntityProperties(Owner.SelectedObject);
        }

        /// <summary>
        /// Depth-first walk: each property is followed by its children when it is expanded, so
        /// collapsing a category hides its whole subtree. The default-value property of an external
        /// variable is skipped, matching the filter in PropertyValuesListControl.
        /// </summary>
        private void AddEntityProperties(Entity entity)
        {
            foreach (Property prop in entity.PropertyContainer.Properties)
            {
                {
                    var variable = prop.Owner as Variable;
                    if (variable != null && variable.IsExternal && prop.Name == Variable.DefaultValuePropertyName)
                    {
                        continue;
                    }
                }
                { 
                    var item = new NameListItem(prop, this);
                    items.Add(item);
                    if (!prop.IsCollapsed)
                    {
                        AddEntityProperties(prop);
                    }
                }
            }
        }

        public void UpdateLayout()
        {
            for (int x = 0; x < items.Count; ++x)
            {
                // Row top is (index + ScrollOffset) * (ItemHeight + ItemMargin); e.g. ItemHeight
                // 20, offset -2 and index 5 give 3 * 21 = 63 plus Margin.Top. Rows scrolled out of
                // view still get bounds, above or below the client area.
                int y = (x + Owner.ScrollOffset) * (ItemHeight + ItemMargin);
                items[x].Bounds = new Rectangle(Margin.Left,
                                                y + Margin.Top,
                                                    Bounds.Width - Margin.Horizontal,
                                                    ItemHeight);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken so OnKeyUp receives the arrow and Delete keys.
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                NameListItem item = HitTest(e.Location);
                if (item != null)
                {
                    // The row is selected before its own click handling, so an arrow or add-button
                    // click also selects the row.
                    SelectItem(item);
                    item.OnClick(e.Location);
                }
            }
        }


        /// <summary>
        /// Returns the last row containing the point, or null when the click falls between or below
        /// rows.
        /// </summary>
        private NameListItem HitTest(Point location)
        {
            NameListItem hitItem = null;
            foreach (var item in items)
            {
                if (item.Bounds.Contains(location))
                {
                    hitItem = item;
                }
            }

            return hitItem;
        }

        #endregion

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!e.ClipRectangle.IsEmpty)
            {
                if (Owner.SelectedObject != null)
                {
                    // Every row is drawn, including those outside the visible area.
                    items.ForEach(item => item.Draw(e.Graphics));
                }
            }
        }
        #endregion

        /// <summary>
        /// Clicking the selected row does nothing. Otherwise the deselection of the previous row is
        /// nested in the select command, so switching rows is one undo step.
        /// </summary>
        private void SelectItem(NameListItem item)
        {
            if (item.Selected)
            {
                return;
            }
            var selectCommand = new SelectPropertyCommand(item.Property);
            if (SelectedItem != null)
            {
                selectCommand.Commands.Add(new DeselectPropertyCommand(SelectedItem.Property));
            }
            Owner.CurrentDocument.Commands.Do(selectCommand);
         }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Each key check below is separate and only the one matching KeyData acts. Up and Down
            // stop at the first and last row, Left collapses an expanded category and Right
            // expands a collapsed one.
            int index = SelectedItemIndex;

            if (index != -1)
            {
                if (e.KeyData == Keys.Up && index > 0)
                {
                    SelectItem(items[index - 1]);
                }
                if (e.KeyData == Keys.Down && index < items.Count - 1)
                {
                    SelectItem(items[index + 1]);
                }
                if (e.KeyData == Keys.Left && SelectedItem.IsCategory && !SelectedItem.IsCategoryCollapsed)
                {
                    Owner.CurrentDocument.Commands.Do(new CollapsePropertyCategoryCommand(SelectedItem.Property));
                }
                if (e.KeyData == Keys.Right && SelectedItem.IsCategory && SelectedItem.IsCategoryCollapsed)
                {
                    Owner.CurrentDocument.Commands.Do(new ExpandPropertyCategoryCommand(SelectedItem.Property));
                }
                // Delete only removes children of an extendable category; other properties ignore
                // it. Failures are reported and swallowed.
                var parentProperty = SelectedItem.Property.Owner as Property;
                if (e.KeyData == Keys.Delete && parentProperty != null &&
                    parentProperty.IsCategory && parentProperty.IsExtendable)
                {
                    try
                    {
                        Owner.CurrentDocument.Commands.Do(new RemovePropertyCommand(SelectedItem.Property));
                    }
                    catch (Exception ex)
                    {
                        AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("Can't delete property.\nDetailed message:\n{0}\nStack trace:\n{1}", 
                                                                new object[] { ex.Message, ex.StackTrace }));
                    }
                }
            }
        }
    }
}
