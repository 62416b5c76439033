/*
 * Shows one key frame on a chart as a 10 by 10 marker centred on the frame's position. That
 * position is kept in device coordinates. SyncLocation fills it from the key frame, and the
 * ViewLocation setter moves it while holding time fixed when the key frame forbids time changes.
 * All drawing and hit testing go through ViewFrameRectangle, which recentres and limits the marker
 * on each access. Draw paints the fill, the bevelled frame and the selection outline in that
 * order.
 */
using System;
using System.Linq;
using BelraLor;
using QuaroDex.DataLayer.Property.Data;
using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>叙述一个坐标点</summary>
    internal class PlotPoint
    {
        /// <summary>坐标点宽度的参数</summary>
        private const int width = 10;
        /// <summary>坐标点高度的参数</summary>
        private const int height = 10;
        /// <summary>
        /// Marker centre in device coordinates; setting ViewLocation can move it away from the key
        /// frame's values until SyncLocation recomputes it.
        /// </summary>
        private Vector2 location;
        private readonly KeyFrame keyFrame;
        private readonly ChartElement parent;

        /// <summary>构造一个唯一的坐标点</summary>
        /// <param name="_parent">ChartElement参数. 此参数默认是因为参数的类型确定必须是ChartElement. _parent参数不可为空.</param>
        /// <param name="_keyFrame">KeyFrame参数. 此参数默认是因为参数的类型确定必须是KeyFrame.  _keyFrame 参数不可为空.</param>
        public PlotPoint(ChartElement _parent, KeyFrame _keyFrame)
        {
            if (_parent == null)
            {
                throw new ArgumentNullException("_parent");
            }
            if (_keyFrame == null)
            {
                throw new ArgumentNullException("_keyFrame");
            }

            this.parent = _parent;
            this.keyFrame = _keyFrame;
            this.SyncLocation();
        }

        /// <summary>检测一个点是否同当前坐标区域重叠.</summary>
        /// <param name="p">想要检测的点</param>
        /// <returns>True: 说明检测点和坐标点的区域是重叠的. False: 说明检测点和坐标点的区域没有重叠.</returns>
        public bool Contains(Vector2 p)
        {
            // Tests against the limited rectangle, so the clickable area is the area that gets
            // drawn.
            return this.ViewFrameRectangle.Contains(p);
        }

        /// <summary>得到坐标点区域在视图区间的位置信息</summary>
        public RectangleF ViewFrameRectangle
        {
            get
            {
                // Computed fresh on each access: the view centre minus half the size gives the
                // top-left corner, so a centre at (100, 50) yields a 10 by 10 rectangle at (95,
                // 45), which LimitViewRectangle then receives.
                Vector2 x = new Vector2(this.ViewLocation);
                Vector2 sz = new Vector2(width, height);
                Vector2 pos = x - sz * 0.5f;
                return Parent.LimitViewRectangle(new RectangleF(pos, sz));
            }
        }

        /// <summary>得到坐标点的坐标信息在视景区域内的位置信息</summary>
        public Vector2 ViewLocation
        {
            get
            {
                return Parent.DeviceToView(location);
            }
            set
            {
                Vector2 loc = new Vector2(Parent.ViewToDevice(value));
                // When the key frame cannot change time only Y is taken, so dragging sideways
                // moves the marker vertically only.
                if (KeyFrame.CanChangeTime)
                {
                    location = loc;
                }
                else
                {
                    location.Y = loc.Y;
                }
            }
        }

        /// <summary>
        /// Recomputes the device position from the key frame's current time and value, discarding
        /// any position set through ViewLocation.
        /// </summary>
        public void SyncLocation()
        {
            Parent.LogicalToDevice(this.KeyFrame.Time, this.KeyFrame.Value, out this.location);
        }

        /// <summary>返回坐标点所属的显示器对象</summary>
        public ChartElement Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>返回坐标点关联的关键帧</summary>
        public KeyFrame KeyFrame
        {
            get
            {
                return this.keyFrame;
            }
        }

        /// <summary>绘制坐标点</summary>
        public void Draw(Graphics graphics, bool isSelected, Color channelColor)
        {
            // An empty limited rectangle skips all drawing. The fill is painted first so the frame
            // and selection lines lie on top.
            if (!this.ViewFrameRectangle.IsEmpty)
            {
                this.DrawArea(graphics, channelColor);
                this.DrawFrame(graphics, channelColor);
                this.DrawSelectionFrame(graphics, isSelected);
            }
        }

        /// <summary>绘制坐标点边框</summary>
        private void DrawFrame(Graphics graphics, Color channelColor)
        {
            // Bevel: two channel-coloured lines (alpha 128 outer, 185 inner) along the bottom and
            // right edges, then two white lines (alpha 170 outer, 85 inner) along the top and left
            // edges. Each coordinate reads ViewFrameRectangle again, so the rectangle is
            // recomputed for every use.
            Pen p = new Pen(Color.FromArgb(128, channelColor), 1.0f);
            graphics.DrawLine(p, this.ViewFrameRectangle.Right, this.ViewFrameRectangle.Bottom, this.ViewFrameRectangle.Left, this.ViewFrameRectangle.Bottom);
            graphics.DrawLine(p, this.ViewFrameRectangle.Right, this.ViewFrameRectangle.Bottom - 1, this.ViewFrameRectangle.Right, this.ViewFrameRectangle.Top);
            p.Dispose();

            p = new Pen(Color.FromArgb(185, channelColor), 1.0f);
            graphics.DrawLine(p, this.ViewFrameRectangle.Right - 1, this.ViewFrameRectangle.Bottom - 1, this.ViewFrameRectangle.Left, this.ViewFrameRectangle.Bottom - 1);
            graphics.DrawLine(p, this.ViewFrameRectangle.Right - 1, this.ViewFrameRectangle.Bottom - 2, this.ViewFrameRectangle.Right - 1, this.ViewFrameRectangle.Top);
            p.Dispose();

            p = new Pen(Color.FromArgb(170, Color.White), 1.0f);
            graphics.DrawLine(p, this.ViewFrameRectangle.Left, this.ViewFrameRectangle.Top, this.ViewFrameRectangle.Left, this.ViewFrameRectangle.Bottom - 1);
            graphics.DrawLine(p, this.ViewFrameRectangle.Left + 1, this.ViewFrameRectangle.Top, this.ViewFrameRectangle.Right - 1, this.ViewFrameRectangle.Top);
            p.Dispose();

            p = new Pen(Color.FromArgb(85, Color.White), 1.0f);
            graphics.DrawLine(p, this.ViewFrameRectangle.Left + 1, this.ViewFrameRectangle.Top + 1, this.ViewFrameRectangle.Left + 1, this.ViewFrameRectangle.Bottom - 2);
            graphics.DrawLine(p, this.ViewFrameRectangle.Left + 2, this.ViewFrameRectangle.Top + 1, this.ViewFrameRectangle.Right - 2, this.ViewFrameRectangle.Top + 1);
            p.Dispose();
        }

        /// <summary>绘制坐标点选中时的特效</summary>
        private void DrawSelectionFrame(Graphics graphics, bool isSelected)
        {
            if (isSelected)
            {
                // Two outlines outside the marker, solid black 1 px out and translucent black 2 px
                // out, so the selection shows without covering the frame.
                Pen p = new Pen(Color.Black, 1.0f);
                graphics.DrawRectangle(p, this.ViewFrameRectangle.X - 1, this.ViewFrameRectangle.Y - 1, this.ViewFrameRectangle.Width + 2, this.ViewFrameRectangle.Height + 2);
                p.Dispose();

                p = new Pen(Color.FromArgb(85, Color.Black), 1.0f);
                graphics.DrawRectangle(p, this.ViewFrameRectangle.X - 2, this.ViewFrameRectangle.Y - 2, this.ViewFrameRectangle.Width + 4, this.ViewFrameRectangle.Height + 4);
                p.Dispose();
            }
        }

        /// <summary>绘制坐标点区域</summary>
        private void DrawArea(Graphics graphics, Color channelColor)
        {
            Brush b = new SolidBrush(channelColor);
            // The fill is one pixel narrower and shorter than the rectangle, leaving the right and
            // bottom edges to the outer frame lines.
            graphics.FillRectangle(b, new RectangleF(this.ViewFrameRectangle.X, this.ViewFrameRectangle.Y, this.ViewFrameRectangle.Width - 1, this.ViewFrameRectangle.Height - 1));
            b.Dispose();
        }
    }
}
