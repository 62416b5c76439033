/*
 * Draws a small box beside a key frame's point on a chart that shows its time and value, and lets
 * the user edit either number in place. The box's anchor is kept in device coordinates, taken from
 * the key frame when the label is constructed. ViewLocation turns that anchor into a view position
 * offset from the point. Clicking opens a TextBox over the left (time) or right (value) half of
 * the box. When the TextBox loses focus, Update sends a ChangeKeyFrameTimeAndValue command through
 * the effect document if the parsed number changed, and CloseEditor then disposes the TextBox and
 * raises InPlaceEditorClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiLibrary;
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer.Property.Data;
using BelraLor;
using BelraLor.Helpers;
using UiLibrary.Styles;
using QuaroDex.EngineLayer.EffectEditor.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>叙述一个坐标点的编辑框</summary>
    internal class PlotLabel
    {
        /// <summary>
        /// Anchor point in device coordinates; set in the constructor and by the ViewLocation
        /// setter, and read back for placing the box and for the live text while IsMoving.
        /// </summary>
        protected Vector2 location;
        private readonly KeyFrame keyFrame;
        private readonly ChartElement parent;
        /// <summary>
        /// In-place TextBox; it is null whenever no edit is in progress, which is the condition
        /// OpenEditor, Update and CloseEditor test.
        /// </summary>
        protected TextBox labelEditor;
        /// <summary>
        /// Chosen once in OpenEditor from the half that was clicked: true edits the time, false
        /// edits the value.
        /// </summary>
        private bool IsInTime;
        /// <summary>
        /// While true, EditorText shows numbers converted from the current anchor instead of the
        /// key frame, so the label follows a drag before it is committed.
        /// </summary>
        public bool IsMoving { get; set; }
        protected Vector2 size = new Vector2(80, 20);

        /// <summary>在当前坐标系中绘制一个唯一的坐标点文本框</summary>
        /// <param name="parent">ChartElement参数. 默认此参数是因为参数的类型必须是ChartElement. parent参数不能为空.</param>
        /// <param name="keyFrame">keyFrame参数. 默认此参数是因为参数的类型必须是KeyFrame. keyFrame参数不能为空.</param>
        public PlotLabel(ChartElement parent, KeyFrame keyFrame)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (keyFrame == null)
            {
                throw new ArgumentNullException("keyFrame");
            }
            this.parent = parent;
            this.keyFrame = keyFrame;
            // The anchor is computed once here; PlotLabel does not reread the key frame's time and
            // value to move it afterwards.
            Parent.LogicalToDevice ( this.keyFrame.Time, this.keyFrame.Value, out this.location );
        }

        /// <summary>检测point是否同当前坐标区域重叠</summary>
        public bool Contains ( Point p )
        {
            // Hit test against the offset and limited box, so it matches the rectangle that
            // DrawBackground paints.
            return new RectangleF ( ViewLocation, this.size ).Contains ( p );
        }

        /// <summary>检测point是否同当前坐标文本框区域重叠</summary>
        public virtual bool IsInTextLabel ( Point p )
        {
            return this.Contains ( p );
        }

        /// <summary>得到坐标点文本框在视图坐标系中的位置</summary>
        public Vector2 ViewLocation
        {
            get
            {
                Vector2 d = Parent.DeviceToView(this.location);

                // On the left half of the frame the box starts 5 px left of the point and extends
                // right; on the right half it is shifted by 5 minus its width, so with the default
                // 80 px width a point at X 300 gives X 225 and the box ends 5 px right of the
                // point.
                if (d.X < Parent.ViewFrameRectangle.Left + Parent.ViewFrameRectangle.Width / 2)
                {
                    d.X -= 5.0f;
                }
                else
                {
                    d.X += (5 - Size.Width);
                }

                // When the stored Y is above the frame's middle the box moves 15 px down;
                // otherwise it is raised by 15 plus its height, so a 20 px box ends 15 px above
                // the point.
                if (this.location.Y < Parent.ViewFrameRectangle.Top + Parent.ViewFrameRectangle.Height / 2)
                {
                    d.Y += 15.0f;
                }
                else
                {
                    d.Y -= ( 15 + this.Size.Height );
                }

                // The offset box is passed through the chart's LimitViewRectangle, and only the
                // location of the rectangle it returns is used.
                Vector2 b = new Vector2(this.Parent.LimitViewRectangle(new RectangleF(d, this.Size)).Location);
                return b;
            }
            set
            {
                // The setter stores the given view point itself as the anchor and does not undo
                // the getter's offsets, so assigning ViewLocation its own value moves the anchor.
                this.location = Parent.ViewToDevice(value);
            }
        }

        /// <summary>得到坐标点文本框的尺寸</summary>
        public Size Size
        {
            get
            {
                return this.size;
            }
        }

        /// <summary>返回对应的显示器对象</summary>
        public ChartElement Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>返回对应的关键桢对象</summary>
        public KeyFrame KeyFrame
        {
            get
            {
                return keyFrame;
            }
        }

        /// <summary>
        /// Text drawn in the box as "time / value", each number using the N format with its
        /// precision; with time precision 2 and value precision 3, a frame at 0.5 and 1.25 reads
        /// "0.50 / 1.250". The N format also inserts the culture's group separators in large
        /// values.
        /// </summary>
        protected virtual string EditorText
        {
            get
            {
                float t = KeyFrame.Time;
                float v = KeyFrame.Value;

                if ( this.IsMoving )
                {
                    // During a drag the numbers come from the anchor converted back to logical
                    // units, not from the key frame.
                    this.Parent.ViewToLogical(this.Parent.DeviceToView(this.location), out t, out v);
                }
                string retString = t.ToString("N" + PlotControl.TimePrecision) + " / " + v.ToString("N" + this.Parent.Parent.ValuePrecision);
                return retString; 
            }
        }

        public virtual void Draw(Graphics graphics)
        {
            this.DrawBackground(graphics);
            this.DrawContent(graphics);
        }

        /// <summary>绘制坐标点文本框背景</summary>
        protected virtual void DrawBackground ( Graphics graphics )
        {
            // Both draw methods skip an empty rectangle; the brush and pen are created on each
            // call and disposed afterwards.
            Rectangle r = new Rectangle ( this.ViewLocation, this.Size );
            if ( !r.IsEmpty )
            {
                Brush b = new SolidBrush ( StyleManager.CurrentStyle.AttributeBackColor );
                Pen p = new Pen ( StyleManager.CurrentStyle.GraphAttributeGridColor, 1.0f );
                graphics.FillRectangle ( b, r );
                graphics.DrawRectangle ( p, r.Left, r.Top, r.Width, r.Height );
                p.Dispose (); 
                b.Dispose ();
            }
        }

        /// <summary>绘制坐标点文本框文本</summary>
        protected virtual void DrawContent ( Graphics graphics )
        {
            Rectangle r = new Rectangle ( this.ViewLocation, this.Size );
            if ( !r.IsEmpty )
            {
                Brush b = new SolidBrush ( StyleManager.CurrentStyle.AttributeTextColor );
                Font f = new Font ( "Segoe UI", 8, FontStyle.Italic );
                StringFormat sf = new StringFormat() { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center };
                graphics.DrawString ( this.EditorText, f, b, r, sf );
                sf.Dispose ();
                f.Dispose ();
                b.Dispose ();
            }
        }

        /// <summary>
        /// Gives the single number for the editor, time or value depending on IsInTime, with the
        /// same precision as EditorText. It is the editor's initial text, the text Escape restores,
        /// and the baseline Update compares against.
        /// </summary>
        private string TextForEditor
        {
            get
            {
                if (this.IsInTime)
                    return this.KeyFrame.Time.ToString("N" + PlotControl.TimePrecision);
                else
                    return this.KeyFrame.Value.ToString("N" + this.Parent.Parent.ValuePrecision);
            }
        }

        private bool HitTestIsInTime(Vector2 loc)
        {
            // True when the point falls in the left half of the box, which spans the full height
            // and half the width.
            return new RectangleF(this.ViewLocation, this.size * new Vector2(0.5f, 1.0f)).Contains(loc);
        }

        private void labelEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape restores the original text before moving focus away, so the LostFocus
            // handler's Update sees no change and only closes the editor.
            if (e.KeyCode == Keys.Escape)
            {
                this.labelEditor.Text = this.TextForEditor;
                Parent.Parent.Focus();
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                // Enter and Tab only move focus to the plot control; the resulting LostFocus
                // commits the text and closes the editor.
                this.Parent.Parent.Focus();
            }
        }

        private void labelEditor_LostFocus(object sender, EventArgs e)
        {
            // Update must run before CloseEditor, because Update does nothing once labelEditor has
            // been set to null.
            this.Update();
            this.CloseEditor();
        }

        /// <summary>激活坐标文本框编辑器</summary>
        public virtual void OpenEditor(Point loc, EventHandler inPlaceEditorCloseEventHandler)
        {
            // Does nothing while an editor is already open, so a second call creates no second
            // TextBox and adds no second closed handler.
            if (labelEditor == null)
            {
                if (KeyFrame == null)
                {
                    throw new NullReferenceException("editedLabel's KeyFrame is null");
                }

                this.IsInTime = this.HitTestIsInTime(new Vector2(loc));

                labelEditor = new TextBox();
                labelEditor.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
                labelEditor.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
                labelEditor.Font = new Font("Segoe UI", 8, FontStyle.Italic);
                // The TextBox covers exactly the half that was clicked: the left half at the box
                // origin, or the right half shifted by half the width. With the default size it is
                // 40 by 20.
                labelEditor.Location = this.IsInTime ? this.ViewLocation : this.ViewLocation + this.size * new Vector2(0.5f, 0.0f);
                labelEditor.Size = this.size * new Vector2(0.5f, 1.0f);
                labelEditor.TextAlign = HorizontalAlignment.Center;
                labelEditor.Text = TextForEditor;
                labelEditor.KeyDown += new KeyEventHandler(labelEditor_KeyDown);
                labelEditor.LostFocus += new EventHandler(labelEditor_LostFocus);
                labelEditor.AcceptsTab = true;
                // The TextBox is added to the plot control, which is the chart's own Parent, and
                // is then focused with its text selected so that typing replaces it.
                Parent.Parent.Controls.Add(labelEditor);
                labelEditor.Show();
                labelEditor.Focus();
                labelEditor.SelectAll();

                if (inPlaceEditorCloseEventHandler != null)
                    InPlaceEditorClosed += inPlaceEditorCloseEventHandler;
            }
        }

        /// <summary>关闭坐标文本框编辑器</summary>
        public virtual void CloseEditor()
        {
            if (labelEditor != null)
            {
                labelEditor.Hide();

                if (labelEditor != null)
                {
                    try
                    {
                        // A NullReferenceException from removing the control is swallowed, so the
                        // editor is still disposed and the event still raised.
                        Parent.Parent.Controls.Remove(labelEditor);
                    }
                    catch (NullReferenceException)
                    { }

                    this.labelEditor.KeyDown -= new KeyEventHandler(labelEditor_KeyDown);
                    labelEditor.Dispose();
                    // The field is cleared before InPlaceEditorClosed is raised, so handlers see
                    // no editor open and a repeated CloseEditor call does nothing.
                    labelEditor = null;

                    this.OnEditorClosed();
                }
            }
        }

        /// <summary>更新关键帧信息</summary>
        public virtual void Update()
        {
            if (labelEditor != null)
            {
                if (KeyFrame == null)
                {
                    throw new NullReferenceException("editedLabel's KeyFrame is null");
                }

                // Nothing happens unless the text differs from what the editor opened with. Empty
                // or unparsable text is ignored and leaves the key frame unchanged.
                if (labelEditor.Text != TextForEditor)
                {
                    string text = labelEditor.Text;

                    if (!string.IsNullOrEmpty(text))
                    {
                        if ( this.IsInTime )
                        {
                            float fValue;
                            // The time is parsed with the current culture and clamped to 0..1.
                            // Typing 1.7 gives 1.0, and if the key frame's time already equals 1.0
                            // within 1e-05, no command is issued. The value stays as it is.
                            if ( float.TryParse ( text, out fValue ) )
                            {
                                fValue = MathHelper.Clamp ( fValue, 0.0f, 1.0f );
                                // The change goes through the effect document's command list,
                                // which is reached by casting the plot control's Parent to
                                // AttributeList; any other type makes the cast throw
                                // InvalidCastException.
                                if (!MathHelper.FloatEqual(fValue, KeyFrame.Time, 1e-05f))
                                {
                                    ( ( AttributeList ) Parent.Parent.Parent ).EffectView.EffectDoc.Commands.Do ( new ChangeKeyFrameTimeAndValue ( this.Parent.Parent.SelectedChannel, KeyFrame, fValue, KeyFrame.Value ) );
                                }
                            } 
                        }
                        else
                        {
                            float fValue;
                            if (float.TryParse(text, out fValue))
                            {
                                // The value is clamped to the plot control's
                                // DefaultMinValue..DefaultMaxValue range and committed with the
                                // key frame's current time kept.
                                fValue = MathHelper.Clamp(fValue, this.Parent.Parent.DefaultMinValue, this.Parent.Parent.DefaultMaxValue);
                                if (!MathHelper.FloatEqual(fValue, KeyFrame.Value, 1e-05f))
                                {
                                    ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(new ChangeKeyFrameTimeAndValue(this.Parent.Parent.SelectedChannel, KeyFrame, KeyFrame.Time, fValue));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised by CloseEditor each time an open editor is closed, with this PlotLabel as sender
        /// and null event args.
        /// </summary>
        public event EventHandler InPlaceEditorClosed;

        protected void OnEditorClosed()
        {
            if (InPlaceEditorClosed != null)
                InPlaceEditorClosed(this, null);
        }
    }
}
