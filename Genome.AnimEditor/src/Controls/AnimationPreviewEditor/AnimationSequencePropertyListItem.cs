/*
 * Draws and edits an animation-sequence variable as one row of the property list. The row shows a
 * background with a bottom separator line, the variable's Text, and a down arrow. The owner sets
 * Bounds, which also places textBounds; Draw then paints the background, measures the text, places
 * the arrow just after it and draws the text, in that order. A left click opens the owner's shared
 * ResourceSelectorDropDown, and closing it writes the chosen resource's GUID back to the variable,
 * with Guid.Empty meaning none.
 */
namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    using System;
    using System.Drawing;
    using ResourceSelectorPlugin;
    using UiLibrary;
    using UiLibrary.Properties;
    using UiLibrary.Styles;

    internal sealed class AnimationSequencePropertyListItem : PropertyListItem
    {
        /// <summary>
        /// Horizontal padding on each side of the arrow, and the arrow's vertical offset from the
        /// top of the text.
        /// </summary>
        private const int ArrowHMargin = 6;
        private const int ArrowVMargin = 3;

        /// <summary>
        /// The lighter arrow is drawn while the drop-down is open for this row, the regular one
        /// otherwise.
        /// </summary>
        private static Bitmap DownArrowVeryLightGrayMostlyWhite = Resources.DownArrowVeryLightGrayMostlyWhite;
        private static Bitmap DownArrow = Resources.DownArrow;

        private RectangleF textBounds = Rectangle.Empty;

        public AnimationSequencePropertyListItem(PropertyList owner, DortaLor.AnimationBlueprintAnimationSequenceVariable variable)
            : base(owner, variable)
        {
        }

        /// <summary>
        /// No child control is hosted; editing goes through the drop-down instead.
        /// </summary>
        public override System.Windows.Forms.Control Control => null;

        public override Rectangle Bounds
        {
            set
            {
                base.Bounds = value;
                // Only the text origin follows the row here; MeasureText sets the text size on
                // each Draw.
                this.textBounds.Location = value.Location;
            }
        }

        /// <summary>
        /// True from opening the drop-down until its Closed event; it selects the arrow image and
        /// the highlighted selector box.
        /// </summary>
        private bool IsSelected { get; set; }

        private Image Arrow => this.IsSelected ? DownArrowVeryLightGrayMostlyWhite : DownArrow;

        private void PaintBackground(Graphics graphics)
        {
            using (Pen borderPen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor, 1.0f))
            {
                using (var backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                {
                    graphics.FillRectangle(backgroundBrush, this.Bounds);
                }

                // The separator runs along Bounds.Bottom, from Left to Right - 1.
                graphics.DrawLine(borderPen, this.Bounds.Left, this.Bounds.Bottom, this.Bounds.Right - 1, this.Bounds.Bottom);
            }
        }

        private void MeasureText(Graphics graphics, string text)
        {
            using (StringFormat stringFormat = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit })
            {
                // With no resource set, the text size is zero, so the arrow sits just after the
                // row's left edge. Otherwise the text may use the row width minus both arrow
                // margins and the arrow: a 200-pixel row with a 9-pixel arrow leaves 200 - 12 - 9
                // = 179.
                if (((DortaLor.AnimationBlueprintAnimationSequenceVariable)this.Variable).Value != Guid.Empty)
                {
                    this.textBounds.Size = graphics.MeasureString(text, this.Owner.Font, this.Bounds.Width - ArrowHMargin * 2 - this.Arrow.Width, stringFormat);
                }
                else
                {
                    this.textBounds.Size = Size.Empty;
                }
            }
        }

        private void PaintSelector(Graphics graphics)
        {
            this.MeasureText(graphics, this.Variable.Text);

            if (this.IsSelected)
            {
                // The highlight covers the measured text plus both margins and the arrow, and is
                // one pixel shorter than the row.
                Rectangle selectionRectangle = new Rectangle(this.Bounds.Left, this.Bounds.Top, (int)this.textBounds.Width + ArrowHMargin * 2 + this.Arrow.Width, this.Bounds.Height - 1);
                using (SolidBrush selectionBackgroundBrush = new SolidBrush(StyleManager.CurrentStyle.ModuleStackBackColor))
                {
                    graphics.FillRectangle(selectionBackgroundBrush, selectionRectangle);
                }

                using (Pen selectionPen = new Pen(StyleManager.CurrentStyle.ActiveEffectBorderColor))
                {
                    graphics.DrawRectangle(selectionPen, selectionRectangle);
                }
            }

            // The arrow is placed ArrowHMargin after the end of the measured text, so it moves
            // with the text width.
            graphics.DrawImage(this.Arrow, new RectangleF(this.textBounds.Right + ArrowHMargin, this.textBounds.Top + ArrowVMargin, this.Arrow.Width, this.Arrow.Height));
        }

        private void PaintText(Graphics graphics)
        {
            using (StringFormat stringFormat = new StringFormat() { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit })
            {
                using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                {
                    if (((DortaLor.AnimationBlueprintAnimationSequenceVariable)this.Variable).Value != Guid.Empty)
                    {
                        graphics.DrawString(this.Variable.Text, this.Owner.Font, textBrush, this.textBounds, stringFormat);
                    }
                }
            }
        }

        public override void Draw(Graphics graphics)
        {
            // Rows with empty bounds are skipped. PaintSelector must run before PaintText because
            // it measures the text bounds that PaintText draws into.
            if (!this.Bounds.IsEmpty)
            {
                this.PaintBackground(graphics);
                this.PaintSelector(graphics);
                this.PaintText(graphics);
            }
        }

        private void ShowAnimationSelectionPanel()
        {
            // The drop-down is created once per owner and shared by its items. Each opening adds
            // this item's Closed handler, which removes itself when it runs.
            if (this.Owner.DropDown == null)
            {
                this.Owner.DropDown = new ResourceSelectorDropDown<DortaLor.AnimationResource>();
            }

            this.IsSelected = true;
            this.Owner.DropDown.Closed += this.DropDownOnClosed;

            DortaLor.AnimationBlueprintAnimationSequenceVariable variable = (DortaLor.AnimationBlueprintAnimationSequenceVariable)this.Variable;
            // Preselects the current resource, or nothing when the variable is empty or the
            // looked-up resource is not an AnimationResource.
            this.Owner.DropDown.ActiveResource = variable.Value != Guid.Empty ? DortaLor.ResourceManager.Instance.GetResource(variable.Value) as DortaLor.AnimationResource : null;
            this.Owner.DropDown.Show(this.Owner, System.Windows.Forms.Cursor.Position);
        }

        private void DropDownOnClosed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            this.Owner.DropDown.Closed -= this.DropDownOnClosed;
            this.IsSelected = false;

            DortaLor.AnimationBlueprintAnimationSequenceVariable variable = (DortaLor.AnimationBlueprintAnimationSequenceVariable)this.Variable;
            // Closing with no resource chosen stores Guid.Empty; the variable is assigned only
            // when the GUID differs.
            Guid resourceID = this.Owner.DropDown.ActiveResource?.GUID ?? Guid.Empty;

            if (variable.Value != resourceID)
            {
                variable.Value = resourceID;
            }

            // Repaints this row at once so the arrow reverts and the new text shows.
            this.Owner.Invalidate(this.Bounds);
            this.Owner.Update();
        }

        public override void OnClick(System.Windows.Forms.MouseEventArgs args)
        {
            // Focus moves to the owner list for any button; only the left button opens the picker.
            this.Owner.Focus();

            if (args.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.ShowAnimationSelectionPanel();
            }

            this.Owner.Invalidate(this.Bounds);
        }
    }
}
