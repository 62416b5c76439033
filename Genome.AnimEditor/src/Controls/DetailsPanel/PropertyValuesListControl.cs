/*
 * Right column of the details panel. It builds one editor item per visible property of the
 * selected entity, chosen by property type, lays them out in rows aligned with
 * PropertyNamesListControl, forwards clicks to editable items and hosts editor child controls.
 * Each rebuild disposes the previous items before creating new ones. Read-only state is decided
 * per property from the variable that owns it and from the kind of document open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using Genome.DataModel.Property;
using DortaLor;
using AlnoTix;
using BelraLor.Property;
using Entity = BelraLor.Property.Entity;
using Genome.DataModel.Variables;
using Rectangle = System.Drawing.Rectangle;
using Linq = System.Linq.Enumerable;

namespace Genome.AnimEditor.Controls.DetailsPanel
{
    internal sealed class PropertyValuesListControl : Control
    {
        #region Properties
        public readonly Genome.AnimEditor.Forms.DetailsPanel Owner;
        #endregion

        #region Variables
        private readonly List<Controls.DetailsPanel.PropertyEditors.PropertyListItem> items = new List<Controls.DetailsPanel.PropertyEditors.PropertyListItem>();
        #endregion

        #region Properties
        public int ItemHeight { get; set; }
        #endregion

        #region Constructors
        public PropertyValuesListControl(Genome.AnimEditor.Forms.DetailsPanel owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(@"owner");
            }
            Owner = owner;
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
        #endregion

        #region ProcessingInput

        /// <summary>
        /// Old items are disposed first so they release what they hold, such as the bone drop-down
        /// subscriptions.
        /// </summary>
        public void UpdateItems()
        {
            items.ForEach(item => item.Dispose());
            items.Clear();
            if (Owner.SelectedObject == null)
            {
                return;
            }
            AddEntityProperties(Owner.SelectedObject);
        }

        private void AddEntityProperties(Entity entity)
        {
            // In an animation blueprint resource document every property starts read-only.
            var animationBlueprintResourceDocument = Owner.CurrentDocument as AnimationBlueprintResourceDocument;
            AnimationBlueprintVariable animationBlueprintResourceVariable = null;
            foreach (var prop in entity.PropertyContainer.Properties)
            {
                var property = prop;
                var readOnly = animationBlueprintResourceDocument != null;
                var propertiesVariable = property.Owner as Variable;
                if (propertiesVariable != null)
                {
                    // External variables hide their default value, the same rule as in the names
                    // list, so both columns keep equal row counts.
                    if (propertiesVariable.IsExternal && property.Name == Variable.DefaultValuePropertyName)
                    {
                        continue;
                    }
                    // In a resource document a variable's default value becomes editable only when
                    // the resource has a variable whose UUID matches the variable's Id; that
                    // variable is handed to the item so commits go to it.
                    if (animationBlueprintResourceDocument != null&& property.Name == Variable.DefaultValuePropertyName)
                    {
                        animationBlueprintResourceVariable = Linq.FirstOrDefault(animationBlueprintResourceDocument.AnimationBlueprintResource.Variables, (var => var.UUID == propertiesVariable.Id));
                        readOnly = animationBlueprintResourceVariable == null;
                    }

                    // External variables are read-only in any document.
                    readOnly |= propertiesVariable.IsExternal;
                }
                // The editor class is picked by the property's runtime type.
                var item = PropertyEditorFactory.Create(property.GetType(), this, property);
                item.ReadOnly = readOnly;
                item.AnimationBlueprintResourceVariable = animationBlueprintResourceVariable;
                items.Add(item);
                // Children of expanded properties follow their parent, in the same depth-first
                // order as the names list.
                if (!property.IsCollapsed)
                {
                    AddEntityProperties(property);
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout and repaint are skipped while the control has no client area.
            if (!ClientSize.IsEmpty)
            {
                UpdateLayout();
                Invalidate();
            }

            base.OnSizeChanged(e);
        }

        public void UpdateLayout()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Same pitch as the names list (ItemHeight + 1 per row, shifted by ScrollOffset)
                // but inset 1 pixel on each side; e.g. width 200 with no margin gives items at x 1
                // with width 198.
                items[i].Bounds = new Rectangle(1 + Margin.Left,
                    (Owner.ScrollOffset + i) * (ItemHeight + 1) + Margin.Top,
                    Width - 2 - Margin.Horizontal,
                    ItemHeight);
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();

            if (e.Button == MouseButtons.Left)
            {
                var item = HitTest(e.Location);
                // Read-only rows ignore clicks; rows are not selected from this column.
                if (item != null && !item.ReadOnly)
                {
                    item.OnClick(e.Location);
                }
            }
        }

        /// <summary>
        /// Returns the last row containing the point, or null.
        /// </summary>
        private Controls.DetailsPanel.PropertyEditors.PropertyListItem HitTest(System.Drawing.Point location)
        {
            Controls.DetailsPanel.PropertyEditors.PropertyListItem hitItem = null;
            foreach (var item in items)
            {
                if (item.Bounds.Contains(location))
                {
                    hitItem = item;
                }
            }

            return hitItem;
        }
        /// <summary>
        /// Adds an editor's child control on first use and shows it; later calls only show it
        /// again.
        /// </summary>
        public void ShowControl(Control control)
        {
            if (!Controls.Contains(control))
            {
                Controls.Add(control);
            }
            control.Show();
        }

        /// <summary>
        /// Removes and disposes the control; null is ignored.
        /// </summary>
        public void RemoveControl(Control control)
        {
            if (control != null)
            {
                KillControl(control);
            }
        }

        private void KillControl(Control item)
        {
            if (Controls.Contains(item))
            {
                Controls.Remove(item);
            }

            item.Dispose();
        }

        #endregion

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            // Category rows are not drawn in this column. A category only draws its separator, and
            // only when the next row is a non-category. Example: rows [Cat, A, Cat2, Cat3, B] draw
            // Cat's separator, A, Cat3's separator, B.
            if (!e.ClipRectangle.IsEmpty)
            {
                Controls.DetailsPanel.PropertyEditors.PropertyListItem prev = null;
                foreach (var item in items)
                {
                    if (!item.IsCategory)
                    {
                        if (prev != null && prev.IsCategory)
                        {
                            prev.DrawSeparator(e.Graphics);
                        }

                        item.Draw(e.Graphics);
                    }

                    prev = item;
                }
            }
        }
        #endregion
    }
}
