// Stand-in for the DockPanelSuite VS2015 light theme (the theme packages are not served). The
// plainest working theme: flat light colours, text tabs and captions, simple splitters, no art.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            // Only the entries set in PlainPaletteFactory are filled, from fixed colours in code.
            // DockPanelSuite's VS2015LightTheme reads its whole palette from a bundled Visual
            // Studio theme file.
            ColorPalette = new DockPanelColorPalette(new PlainPaletteFactory());
            Skin = new DockPanelSkin();
            PaintingService = new PlainPaintingService();
            ImageService = new PlainImageService();
            Extender.DockPaneStripFactory = new Factories();
            Extender.DockPaneCaptionFactory = new Factories();
            Extender.AutoHideStripFactory = new Factories();
            Extender.AutoHideWindowFactory = new Factories();
            Extender.DockIndicatorFactory = new Factories();
            Extender.DockOutlineFactory = new Factories();
            Extender.PaneIndicatorFactory = new Factories();
            Extender.PanelIndicatorFactory = new Factories();
            Extender.WindowSplitterControlFactory = new Factories();
            Extender.DockPaneSplitterControlFactory = new Factories();
            Extender.DockWindowFactory = new Factories();
        }

        sealed class Factories :
            DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IAutoHideStripFactory,
            DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory,
            DockPanelExtender.IWindowSplitterControlFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IDockWindowFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new PlainPaneStrip(pane);
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new PlainPaneCaption(pane);
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new PlainAutoHideStrip(panel);
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new DockPanel.AutoHideWindowControl(panel);
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) => new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            public DockOutlineBase CreateDockOutline() => new PlainDockOutline();
            /// <summary>
            /// Both indicator factories return null. The library's theme builds the pane diamond
            /// and the panel edge indicators that it shows during a docking drag.
            /// </summary>
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => null;
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => null;
            public SplitterBase CreateSplitterControl(ISplitterHost host) => new PlainSplitter(host);
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) => new PlainDockWindow(dockPanel, dockState);
        }
    }

    sealed class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
    }

    /// <summary>Splitter between a dock window and the document area: drag to resize.</summary>
    sealed class PlainSplitter : SplitterBase
    {
        readonly ISplitterHost _host;
        Point _start;
        bool _dragging;

        public PlainSplitter(ISplitterHost host)
        {
            _host = host;
            BackColor = Colors.Background;
        }

        protected override int SplitterSize => 4;

        /// <summary>
        /// This is left empty, so no drag feedback starts; the resize is applied once, on mouse up,
        /// from the cursor's travel. The library's splitters begin a dock panel drag here, which
        /// shows the splitter's new position while the mouse moves.
        /// </summary>
        protected override void StartDrag()
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _dragging = true;
                _start = Control.MousePosition;
                Capture = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_dragging)
                return;
            _dragging = false;
            Capture = false;
            Point now = Control.MousePosition;
            int offset = _host.IsVertical ? now.X - _start.X : now.Y - _start.Y;
            if (offset != 0)
                _host.MoveSplitter(offset);
        }
    }

    static class Colors
    {
        public static readonly Color Background = Color.FromArgb(238, 238, 242);
        public static readonly Color Active = Color.FromArgb(0, 122, 204);
        public static readonly Color Inactive = Color.FromArgb(204, 206, 219);
        public static readonly Color Hover = Color.FromArgb(28, 151, 234);
        public static readonly Color Text = Color.FromArgb(30, 30, 30);
        public static readonly Color ActiveText = Color.White;
    }

    /// <summary>Tabs of a pane: one flat text tab per content, the active one highlighted.</summary>
    sealed class PlainPaneStrip : DockPaneStripBase
    {
        public PlainPaneStrip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Font = SystemFonts.MenuFont;
        }

        protected override int MeasureHeight()
        {
            // A tool window with a single content shows no tabs.
            if (Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1)
                return 0;
            return Font.Height + 8;
        }

        Rectangle TabRect(int index)
        {
            int x = 0;
            using (Graphics g = CreateGraphics())
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    int w = TextRenderer.MeasureText(g, TabText(i), Font).Width + 16;
                    if (i == index)
                        return new Rectangle(x, 0, w, Height);
                    x += w;
                }
            }
            return Rectangle.Empty;
        }

        string TabText(int i) => Tabs[i].Content.DockHandler.TabText ?? "";

        protected override Rectangle GetTabBounds(Tab tab) => TabRect(Tabs.IndexOf(tab));

        protected override int HitTest(Point point)
        {
            for (int i = 0; i < Tabs.Count; i++)
                if (TabRect(i).Contains(point))
                    return i;
            return -1;
        }

        /// <summary>
        /// This does nothing, so tabs that run past the strip's width stay clipped and the active
        /// tab is never scrolled into view. The library's VS2015 strip scrolls document tabs so the
        /// active one shows.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content)
        {
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            Rectangle r = index >= 0 && index < Tabs.Count ? TabRect(index) : ClientRectangle;
            path.AddRectangle(RectangleToScreen(r));
            return path;
        }

        /// <summary>
        /// Only the tab texts and the active highlight are painted. The library's VS2015 strip also
        /// draws close buttons on document tabs, a window list button and hover highlighting, none
        /// of which exist in this strip.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Colors.Background);
            for (int i = 0; i < Tabs.Count; i++)
            {
                Rectangle r = TabRect(i);
                bool active = Tabs[i].Content == DockPane.ActiveContent;
                if (active)
                {
                    using (SolidBrush b = new SolidBrush(DockPane.IsActivated ? Colors.Active : Colors.Inactive))
                        e.Graphics.FillRectangle(b, r);
                }
                TextRenderer.DrawText(e.Graphics, TabText(i), Font, r, active && DockPane.IsActivated ? Colors.ActiveText : Colors.Text,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int i = HitTest(e.Location);
            if (i >= 0 && e.Button == MouseButtons.Middle)
                TryCloseTab(i);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    /// <summary>Caption of a tool window pane: its text and a close glyph.</summary>
    sealed class PlainPaneCaption : DockPaneCaptionBase
    {
        public PlainPaneCaption(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Font = SystemFonts.MenuFont;
        }

        protected override int MeasureHeight() => Font.Height + 6;

        Rectangle CloseRect => new Rectangle(Width - Height, 0, Height, Height);

        protected override void OnPaint(PaintEventArgs e)
        {
            bool active = DockPane.IsActivated;
            e.Graphics.Clear(active ? Colors.Active : Colors.Inactive);
            Color text = active ? Colors.ActiveText : Colors.Text;
            Rectangle r = new Rectangle(4, 0, Math.Max(0, Width - Height - 4), Height);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText ?? "", Font, r, text,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            // The only caption button is a close glyph drawn as text. The library's VS2015 caption
            // also has auto-hide and options buttons, so here a tool window cannot be pinned to an
            // edge from its caption.
            if (DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton && DockPane.ActiveContent.DockHandler.CloseButtonVisible)
                TextRenderer.DrawText(e.Graphics, "\u00D7", Font, CloseRect, text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && CloseRect.Contains(e.Location) && DockPane.ActiveContent != null
                && DockPane.ActiveContent.DockHandler.CloseButton && DockPane.ActiveContent.DockHandler.CloseButtonVisible)
            {
                DockPane.CloseActiveContent();
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    /// <summary>Strips of auto-hidden contents along the panel's edges: one text tab each.</summary>
    sealed class PlainAutoHideStrip : AutoHideStripBase
    {
        static readonly DockState[] States = { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide };

        public PlainAutoHideStrip(DockPanel panel) : base(panel)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Font = SystemFonts.MenuFont;
        }

        protected override int MeasureHeight() => Font.Height + 6;

        IEnumerable<KeyValuePair<Rectangle, Tab>> Layout()
        {
            using (Graphics g = CreateGraphics())
            {
                foreach (DockState state in States)
                {
                    Rectangle strip = GetTabStripRectangle(state);
                    bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                    int pos = vertical ? strip.Top : strip.Left;
                    foreach (Pane pane in GetPanes(state))
                    {
                        foreach (Tab tab in pane.AutoHideTabs)
                        {
                            int len = TextRenderer.MeasureText(g, tab.Content.DockHandler.TabText ?? "", Font).Width + 16;
                            Rectangle r = vertical ? new Rectangle(strip.Left, pos, strip.Width, len) : new Rectangle(pos, strip.Top, len, strip.Height);
                            pos += len + 2;
                            yield return new KeyValuePair<Rectangle, Tab>(r, tab);
                        }
                    }
                }
            }
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            foreach (KeyValuePair<Rectangle, Tab> kv in Layout())
                if (kv.Value == tab)
                    return kv.Key;
            return Rectangle.Empty;
        }

        protected override IDockContent HitTest(Point point)
        {
            foreach (KeyValuePair<Rectangle, Tab> kv in Layout())
                if (kv.Key.Contains(point))
                    return kv.Value.Content;
            return null;
        }

        /// <summary>
        /// The control spans the whole panel, so it is kept behind the dock windows: only the edge
        /// strips, which no window covers, show.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Parent != null && Parent.Controls.GetChildIndex(this) != Parent.Controls.Count - 1)
                SendToBack();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Colors.Background);
            foreach (KeyValuePair<Rectangle, Tab> kv in Layout())
            {
                // Every tab is filled with the same inactive colour, with no hover highlight. The
                // library's auto-hide strip highlights the tab under the mouse.
                using (SolidBrush b = new SolidBrush(Colors.Inactive))
                    e.Graphics.FillRectangle(b, kv.Key);
                bool vertical = kv.Key.Height > kv.Key.Width;
                string text = kv.Value.Content.DockHandler.TabText ?? "";
                if (vertical)
                {
                    // Side strips read top to bottom: the text is drawn turned by 90 degrees.
                    Rectangle r = kv.Key;
                    GraphicsState state = e.Graphics.Save();
                    e.Graphics.TranslateTransform(r.Left + r.Width / 2f, r.Top + r.Height / 2f);
                    e.Graphics.RotateTransform(90);
                    using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    using (SolidBrush t = new SolidBrush(Colors.Text))
                        e.Graphics.DrawString(text, Font, t, new RectangleF(-r.Height / 2f, -r.Width / 2f, r.Height, r.Width), f);
                    e.Graphics.Restore(state);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, text, Font, kv.Key, Colors.Text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                }
            }
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    /// <summary>No outline is drawn while a content is dragged.</summary>
    sealed class PlainDockOutline : DockOutlineBase
    {
        /// <summary>
        /// Both hooks are empty. The library's outline shows a translucent preview window over the
        /// drop target while content is dragged.
        /// </summary>
        protected override void OnShow()
        {
        }

        protected override void OnClose()
        {
        }
    }

    sealed class PlainPaletteFactory : IPaletteFactory
    {
        public void Initialize(DockPanelColorPalette palette)
        {
            palette.MainWindowActive.Background = Colors.Background;
            palette.ToolWindowCaptionActive.Background = Colors.Active;
            palette.ToolWindowCaptionActive.Text = Colors.ActiveText;
            palette.ToolWindowCaptionInactive.Background = Colors.Inactive;
            palette.ToolWindowCaptionInactive.Text = Colors.Text;
            palette.TabSelectedActive.Background = Colors.Active;
            palette.TabSelectedActive.Text = Colors.ActiveText;
            palette.TabSelectedInactive.Background = Colors.Inactive;
            palette.TabSelectedInactive.Text = Colors.Text;
            palette.TabUnselected.Background = Colors.Background;
            palette.TabUnselected.Text = Colors.Text;
            palette.TabUnselectedHovered.Background = Colors.Hover;
            palette.TabUnselectedHovered.Text = Colors.ActiveText;
            palette.ToolWindowTabSelectedActive.Background = Colors.Background;
            palette.ToolWindowTabSelectedActive.Text = Colors.Active;
            palette.ToolWindowTabSelectedInactive.Background = Colors.Background;
            palette.ToolWindowTabSelectedInactive.Text = Colors.Text;
            palette.ToolWindowTabUnselected.Background = Colors.Background;
            palette.ToolWindowTabUnselected.Text = Colors.Text;
            palette.AutoHideStripDefault.Background = Colors.Inactive;
            palette.AutoHideStripDefault.Border = Colors.Inactive;
            palette.AutoHideStripDefault.Text = Colors.Text;
            palette.AutoHideStripHovered.Background = Colors.Hover;
            palette.AutoHideStripHovered.Border = Colors.Hover;
            palette.AutoHideStripHovered.Text = Colors.ActiveText;
            palette.DockTarget.Background = Colors.Background;
            palette.DockTarget.Border = Colors.Inactive;
            palette.DockTarget.ButtonBackground = Colors.Background;
            palette.DockTarget.ButtonBorder = Colors.Inactive;
            palette.DockTarget.GlyphArrow = Colors.Active;
            palette.DockTarget.GlyphBackground = Colors.Background;
            palette.DockTarget.GlyphBorder = Colors.Active;
        }
    }

    /// <summary>Brushes and pens cached by colour.</summary>
    sealed class PlainPaintingService : IPaintingService
    {
        readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();
        readonly Dictionary<KeyValuePair<Color, int>, Pen> _pens = new Dictionary<KeyValuePair<Color, int>, Pen>();

        public SolidBrush GetBrush(Color color)
        {
            if (!_brushes.TryGetValue(color, out SolidBrush b))
                _brushes[color] = b = new SolidBrush(color);
            return b;
        }

        public Pen GetPen(Color color, int thickness)
        {
            KeyValuePair<Color, int> key = new KeyValuePair<Color, int>(color, thickness);
            if (!_pens.TryGetValue(key, out Pen p))
                _pens[key] = p = new Pen(color, thickness);
            return p;
        }

        public void CleanUp()
        {
            foreach (SolidBrush b in _brushes.Values)
                b.Dispose();
            foreach (Pen p in _pens.Values)
                p.Dispose();
            _brushes.Clear();
            _pens.Clear();
        }
    }

    /// <summary>Blank placeholder images (this theme draws its glyphs as text).</summary>
    sealed class PlainImageService : IImageService
    {
        /// <summary>
        /// Each image is a new, fully transparent bitmap of the requested size. The library's theme
        /// supplies drawn glyphs for captions, tabs and dock guides instead.
        /// </summary>
        static Bitmap Blank(int size) => new Bitmap(size, size);

        public Bitmap Dockindicator_PaneDiamond { get; } = Blank(88);
        public Bitmap Dockindicator_PaneDiamond_Fill { get; } = Blank(88);
        public Bitmap Dockindicator_PaneDiamond_Hotspot { get; } = Blank(88);
        public Bitmap DockIndicator_PaneDiamond_HotspotIndex { get; } = Blank(88);
        public Image DockIndicator_PanelBottom { get; } = Blank(32);
        public Image DockIndicator_PanelFill { get; } = Blank(32);
        public Image DockIndicator_PanelLeft { get; } = Blank(32);
        public Image DockIndicator_PanelRight { get; } = Blank(32);
        public Image DockIndicator_PanelTop { get; } = Blank(32);
        public Bitmap DockPane_Close { get; } = Blank(16);
        public Bitmap DockPane_Dock { get; } = Blank(16);
        public Bitmap DockPane_List { get; } = Blank(16);
        public Bitmap DockPane_Option { get; } = Blank(16);
        public Bitmap DockPane_OptionOverflow { get; } = Blank(16);
        public Bitmap DockPaneActive_AutoHide { get; } = Blank(16);
        public Bitmap DockPaneActive_Close { get; } = Blank(16);
        public Bitmap DockPaneActive_Dock { get; } = Blank(16);
        public Bitmap DockPaneActive_Option { get; } = Blank(16);
        public Bitmap DockPaneActiveHover_AutoHide { get; } = Blank(16);
        public Bitmap DockPaneActiveHover_Close { get; } = Blank(16);
        public Bitmap DockPaneActiveHover_Dock { get; } = Blank(16);
        public Bitmap DockPaneActiveHover_Option { get; } = Blank(16);
        public Bitmap DockPaneHover_Close { get; } = Blank(16);
        public Bitmap DockPaneHover_Dock { get; } = Blank(16);
        public Bitmap DockPaneHover_List { get; } = Blank(16);
        public Bitmap DockPaneHover_Option { get; } = Blank(16);
        public Bitmap DockPaneHover_OptionOverflow { get; } = Blank(16);
        public Bitmap DockPanePress_AutoHide { get; } = Blank(16);
        public Bitmap DockPanePress_Close { get; } = Blank(16);
        public Bitmap DockPanePress_Dock { get; } = Blank(16);
        public Bitmap DockPanePress_List { get; } = Blank(16);
        public Bitmap DockPanePress_Option { get; } = Blank(16);
        public Bitmap DockPanePress_OptionOverflow { get; } = Blank(16);
        public Image TabActive_Close { get; } = Blank(16);
        public Image TabHoverActive_Close { get; } = Blank(16);
        public Image TabHoverInactive_Close { get; } = Blank(16);
        public Image TabHoverLostFocus_Close { get; } = Blank(16);
        public Image TabInactive_Close { get; } = Blank(16);
        public Image TabLostFocus_Close { get; } = Blank(16);
        public Image TabPressActive_Close { get; } = Blank(16);
        public Image TabPressInactive_Close { get; } = Blank(16);
        public Image TabPressLostFocus_Close { get; } = Blank(16);
    }
}
