/*
 * Shows a scrolling column of variable names, one row per variable that the nearest enclosing
 * preview editor returns for its current search text. UpdateItems rebuilds the rows, UpdateLayout
 * places them using the editor's scroll offset, and OnPaint draws each row. Being placed under a
 * parent runs all three steps. A resize lays the rows out again and asks the editor to refresh its
 * scrollbar. ContentHeight gives the total height the rows need for scrolling.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DortaLor;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    internal sealed class NameList : UserControl
    {
        public const int ItemHeight = 18;
        private const int TopOffset = 3;
        private const int LeftMargin = 3;
        private const int RightMargin = 3;

        /// <summary>
        /// Walks up the parent chain and returns the nearest ancestor that is an
        /// AnimationPreviewEditorControl. It returns null while the list is not under one, and then
        /// UpdateItems and UpdateLayout do nothing.
        /// </summary>
        public AnimationPreviewEditorControl PreviewEditor
        {
            get
            {
                for (var control = Parent; control != null; control = control.Parent)
                {
                    var editor = control as AnimationPreviewEditorControl;
                    if (editor != null)
                        return editor;
                }
                return null;
            }
        }

        private List<NameListItem> Items { get; } = new List<NameListItem>();

        /// <summary>
        /// Each row takes ItemHeight plus a one-pixel gap; the last gap is dropped and the top
        /// offset is added. With 4 items this is 4 × 19 − 1 + 3 = 78.
        /// </summary>
        public int ContentHeight => (Items.Count * (ItemHeight + 1) - 1) + TopOffset;

        public NameList()
        {
            DoubleBuffered = true;
            InitializeComponent();
        }

        public void UpdateItems()
        {
            Items.Clear();
            if (PreviewEditor != null)
                Items.AddRange(PreviewEditor.GetFilteredItems(PreviewEditor.SearchText).Select(v => new NameListItem(this, v)).ToList());
        }

        public void UpdateLayout()
        {
            if (PreviewEditor != null)
            {
                // Rows start at the top offset, shifted up by the editor's scroll offset, so
                // scrolling moves the rows rather than the control. With width 200 and scroll 0,
                // the first row is (3, 3, 194, 18) and the second starts at top 22.
                int top = ClientRectangle.Top - PreviewEditor.ScrollOffset + TopOffset;
                Items.ForEach(item =>
                {
                    item.Bounds = new Rectangle(ClientRectangle.Left + LeftMargin, top, ClientRectangle.Width - LeftMargin - RightMargin, ItemHeight);
                    top += ItemHeight + 1;
                });
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!e.ClipRectangle.IsEmpty)
            {
                Items.ForEach(item => item.Draw(e.Graphics));
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (!ClientSize.IsEmpty)
            {
                UpdateLayout();
                PreviewEditor?.UpdateScrollbar();
                Invalidate();
            }
            base.OnSizeChanged(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // In the constructor Parent is still null, so the list stays empty. Once the control
            // is placed, the editor can be found and the rows are built, laid out and repainted.
            if (Parent != null)
                InitializeComponent();
            base.OnParentChanged(e);
        }

        private void InitializeComponent()
        {
            UpdateItems();
            UpdateLayout();
            Invalidate();
        }
    }

    internal class NameListItem
    {
        public const int ItemMargin = 1;

        public NameList Owner { get; }

        public AnimationBlueprintVariable Variable { get; }

        public Rectangle Bounds { get; set; } = Rectangle.Empty;

        public NameListItem(NameList owner, AnimationBlueprintVariable variable)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            if (variable == null)
                throw new ArgumentNullException(nameof(variable));

            Owner = owner;
            Variable = variable;
        }

        public void Draw(Graphics graphics)
        {
            // Rows that have not been laid out keep Rectangle.Empty and are skipped.
            if (!Bounds.IsEmpty)
            {
                using (Pen separatorPen = new Pen(StyleManager.CurrentStyle.ModuleSeparatorColor))
                {
                    using (SolidBrush backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.SubWindowBackColor))
                        graphics.FillRectangle(backgroundBrush, Bounds);

                    // Bounds.Bottom is one past the row's last pixel, so the separator fills the
                    // one-pixel gap that UpdateLayout leaves between rows.
                    graphics.DrawLine(separatorPen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom);
                }

                using (Font font = new Font("Segoe UI", 8f))
                {
                    var format = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter,
                        FormatFlags = StringFormatFlags.LineLimit
                    };
                    using (format)
                    using (SolidBrush textBrush = new SolidBrush(StyleManager.CurrentStyle.TextForeColor))
                        graphics.DrawString(Variable.Name, font, textBrush, new RectangleF(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height), format);
                }
            }
        }
    }
}
