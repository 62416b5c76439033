/*
 * Represents one row of the property-name column. It lays out, draws and handles clicks for a
 * single Property, reading selection, collapse and nesting level straight from that property. The
 * owning PropertyNamesListControl assigns Bounds, then calls Draw and OnClick. Every sub-rectangle
 * (category arrow, add button, text) is recomputed from Bounds and the property's level on each
 * call, so nothing is cached between layout and input. Expand, collapse and add go through the
 * current document's command stack, while the Selected setter writes straight to the property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelraLor.Property;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property.LayeredBlendPerBoneNode;
using BelraLor;
using UiLibrary.Styles;
using Font = System.Drawing.Font;
using AlnoTix;
using Genome.AnimEditor.Forms;
using Genome.DataModel;
using Genome.DataModel.Variables;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Genome.AnimEditor.Properties;
using UiLibrary.Commands;
using UiLibrary.Properties;

namespace Genome.AnimEditor.Controls.DetailsPanel
{
    internal class NameListItem
    {
        #region Variables
        /// <summary>
        /// Horizontal indent per nesting level in pixels; level 2 shifts the arrow and text 24
        /// pixels right.
        /// </summary>
        private const int indentLevelWidth = 12;
        private const int categoryArrowTopMarging = 4;
        private const int categoryArrowLeftMarging = 2;
        /// <summary>
        /// Gap between the category arrow (or the indent, when there is no arrow) and the start of
        /// the name text.
        /// </summary>
        private const int textLeftMarging = 4;

        private readonly Property property;
        #endregion

        #region Properties
        /// <summary>
        /// Nesting depth taken from the property, multiplied by indentLevelWidth for layout.
        /// </summary>
        private int IndentLevel
        {
            get { return property.Level; }
        }
        public PropertyNamesListControl owner { get; private set; }
        public Property Property
        {
            get { return property; }
        }
        /// <summary>
        /// Row rectangle in the owner's client coordinates, set by
        /// PropertyNamesListControl.UpdateLayout; all hit tests and drawing derive from it.
        /// </summary>
        public Rectangle Bounds { get; set; }
        public bool Selected
        {
            get { return property.IsSelected; }
            set { property.IsSelected = value;}
        }
        public bool IsCategory
        {
            get { return property.IsCategory; }
        }
        public bool IsExtendable
        {
            // Only categories can show the add button; a non-category property flagged extendable
            // still returns false.
            get { return IsCategory && property.IsExtendable; }
        }
        public bool IsCategoryCollapsed
        {
            get { return property.IsCollapsed; }
            set { property.IsCollapsed = value; }
        }
        private string Name
        {
            get { return property.Name;}
        }
        /// <summary>
        /// Arrow image is picked by selection state so it stays visible on the selected background;
        /// when collapsed it is rotated 270 degrees to point sideways instead of down.
        /// </summary>
        private System.Drawing.Image CategoryArrowImage
        {
            get
            {
                    System.Drawing.Image arrowImage = Selected ? UiLibrary.Properties.Resources.DownArrowVeryLightGrayMostlyWhite : UiLibrary.Properties.Resources.DownArrow;

                    if (IsCategoryCollapsed)
                    {
                        arrowImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                return arrowImage;
            }
        }
        
        /// <summary>
        /// Add-button image, also swapped for the selected background.
        /// </summary>
        private System.Drawing.Image AddButtonImage
        {
            get
            {
                return Selected
                           ? Properties.Resources.AddPropertyItemSelected
                           : Properties.Resources.AddPropertyItem;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A null property is rejected at once because every member reads through it; owner is
        /// stored without a check.
        /// </summary>
        public NameListItem(Property property, PropertyNamesListControl owner)
        {
            if (property == null)
            {
                throw new NullReferenceException(@"property");
            }
            this.property = property;
            this.owner = owner;
        }
        #endregion

        #region Layouting

        /// <summary>
        /// Performs mouse click on the item
        /// </summary>
        /// <param name="location">click location</param>
        public void OnClick(Point location)
        {
            // Only category rows react here; a click on a plain property's name does nothing
            // beyond the selection the owner performs before calling this.
            if (IsCategory)
            {
                // Clicking the arrow toggles collapse through an expand or collapse command, so
                // the change is undoable.
                if (GetCategoryArrowBound().Contains(location))
                {
                    if (IsCategoryCollapsed)
                    {
                        owner.Owner.CurrentDocument.Commands.Do(new ExpandPropertyCategoryCommand(Property));
                    }
                    else
                    {
                        owner.Owner.CurrentDocument.Commands.Do(new CollapsePropertyCategoryCommand(Property));
                    }
                }
                // The add-button test runs independently of the arrow test.
                if (IsExtendable)
                {
                    if (GetAddButtonBound().Contains(location))
                    {
                        try
                        {
                            // Only branch-filter categories get a new child; for any other
                            // extendable category the click is ignored.
                            if (property is BranchFiltersCategoryProperty)
                            {
                                // The child's name is the container's current property count, e.g.
                                // a container holding 3 properties yields the name "3".
                                var newProperty = new SingleBranchFilterCategoryProperty(property, property.PropertyContainer.Properties.Count.ToString());
                                // The new property is taken out of the container before
                                // AddPropertyCommand runs, leaving the insertion to the command on
                                // the document's stack.
                                property.PropertyContainer.Properties.Remove(newProperty);
                                owner.Owner.CurrentDocument.Commands.Do(new AddPropertyCommand(property, newProperty));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are reported through the framework message service, if one
                            // is set, and swallowed so the click handler does not throw.
                            AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("Can't add property.\nDetailed message:\n{0}\nStack trace:\n{1}", 
                                                                new object[] { ex.Message, ex.StackTrace }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Arrow rectangle inside the row, or Rectangle.Empty (width 0) for non-categories.
        /// Example: Bounds at (0, 40), level 2 and a 16x16 arrow give (26, 44, 16, 16): 24 indent
        /// plus 2 left margin, and 4 top margin.
        /// </summary>
        private Rectangle GetCategoryArrowBound()
        {
            if (!property.IsCategory)
            {
                return Rectangle.Empty;
            }
            System.Drawing.Image arrowImage = CategoryArrowImage;
            int indent = indentLevelWidth*IndentLevel;
            return new Rectangle(Bounds.X + indent + categoryArrowLeftMarging, Bounds.Y + categoryArrowTopMarging, arrowImage.Width, arrowImage.Height);
        }

        /// <summary>
        /// Add-button rectangle flush with the row's right edge and 4 pixels from its top, or
        /// Rectangle.Empty when the row is not extendable.
        /// </summary>
        private Rectangle GetAddButtonBound()
        {
            if (!IsExtendable)
            {
                return Rectangle.Empty;
            }
            System.Drawing.Image arrowImage = AddButtonImage;
            return new Rectangle(Bounds.X + Bounds.Width - arrowImage.Width, Bounds.Y + categoryArrowTopMarging, arrowImage.Width, arrowImage.Height);
        }

        /// <summary>
        /// Text starts after the indent, the arrow width and textLeftMarging, and stops before the
        /// add button; empty arrow or button rectangles contribute 0. Example: a level 1 category
        /// with a 16-wide arrow starts its text 12 + 16 + 4 = 32 pixels in.
        /// </summary>
        private Rectangle GetTextBound()
        {
            int indent = indentLevelWidth * IndentLevel + GetCategoryArrowBound().Width + textLeftMarging;
            return new Rectangle(Bounds.X + indent, Bounds.Y, Bounds.Width - indent - GetAddButtonBound().Width, Bounds.Height-1);
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Background is painted first so the arrow, button and text drawn afterwards sit on top of
        /// it.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            DrawBackground(graphics);
            DrawCategoryArrow(graphics);
            DrawAddButtonArrow(graphics);
            DrawText(graphics);
        }

        private void DrawBackground(Graphics graphics)
        {
            using (var uiBrush = new SolidBrush(Selected ? StyleManager.CurrentStyle.SelectedModuleBackColor : StyleManager.CurrentStyle.ModuleStackBackColor))
            {
                graphics.FillRectangle(uiBrush, Bounds);
            }
        }

        private void DrawCategoryArrow(Graphics graphics)
        {
            if (IsCategory)
            {
                Rectangle categoryArrowsBound = GetCategoryArrowBound();
                graphics.DrawImage(CategoryArrowImage, categoryArrowsBound);
            }
        }

        private void DrawAddButtonArrow(Graphics graphics)
        {
            if (IsExtendable)
            {
                Rectangle categoryArrowsBound = GetAddButtonBound();
                graphics.DrawImage(AddButtonImage, categoryArrowsBound);
            }
        }

        private void DrawText(Graphics graphics)
        {
            // Selected rows use bold text and the selected foreground colour to match the selected
            // background.
            FontStyle style = Selected ? FontStyle.Bold : FontStyle.Regular;
            Color textColor = Selected ? StyleManager.CurrentStyle.SelectedTextForeColor : StyleManager.CurrentStyle.TextForeColor;
            
            using (var font = new Font(@"Segoe UI", 8, style))
            {
                // Pen width is the owner's ItemMargin (1), the same spacing UpdateLayout leaves
                // between rows.
                using (var p = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor, owner.ItemMargin))
                {
                    using (var brush = new SolidBrush(textColor))
                    {
                        using (var format = new StringFormat
                        {
                            Alignment = StringAlignment.Near,
                            LineAlignment = StringAlignment.Near,
                            Trimming = StringTrimming.EllipsisCharacter,
                            FormatFlags = StringFormatFlags.LineLimit
                        })
                        {
                            graphics.DrawString(Name, font, brush, GetTextBound(), format);
                            // The separator runs along Bounds.Y + Bounds.Height, just below the
                            // row, in that spacing.
                            graphics.DrawLine(p, Bounds.X, Bounds.Y + Bounds.Height, Bounds.Width, Bounds.Y + Bounds.Height);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
