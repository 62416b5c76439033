/*
 * A WinForms control that edits a four-component colour, with X, Y and Z as channels and W as an
 * intensity, using a colour wheel, RGB or HSV sliders, a luminance slider and numeric boxes. The
 * shown handlers share m_Color and m_HSV, set m_ChangingColor while they work, then pass m_Color
 * to the atmosphere panel under the control's Name and repaint the tree view of the TreeNode held
 * in Tag. PaintControl draws a header swatch, or the raw numbers in offset mode. ControlTreeNode
 * links a control and a tree node to each other through Tag and adds blank child rows for the
 * control's height.
 */
using System;
using BelraLor;
using LSFrameworkPluginCSharp.AtmospherePlugin;
using System.Windows.Forms;
using System.Drawing;
using LSFrameworkPluginCSharp;
using System.Drawing.Drawing2D;
using AlnoTix;

namespace DortaLor
{
    public partial class ColorEditorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// W is a multiplier on X, Y and Z: GetHeaderColor multiplies by it and the luminance
        /// slider writes it.
        /// </summary>
        private Vector4 m_Color;
        /// <summary>
        /// X holds the wheel's hue, Y its saturation scaled to 0..1, and Z is the value handed to
        /// HSVToRGB.
        /// </summary>
        private Vector3 m_HSV;
        private AtmospherePanel m_AtmospherePanel;
        /// <summary>
        /// Set while a handler updates linked controls, so the change events those updates raise
        /// are ignored.
        /// </summary>
        private bool m_ChangingColor;
        /// <summary>
        /// When true, PaintControl prints the components as text instead of drawing a swatch.
        /// </summary>
        private bool m_IsOffset;
        private AtmosphereColorWheel colorWheel1;
        private Cyotek.Windows.Forms.RgbaColorSlider rSlider;
        private Cyotek.Windows.Forms.RgbaColorSlider gSlider;
        private Cyotek.Windows.Forms.RgbaColorSlider bSlider;
        private Cyotek.Windows.Forms.HueColorSlider hSlider;
        private SaturationSlider sSlider;
        private ValueSlider lSlider;
        private LuminanceSlider luminanceSlider;
        private RadioButton m_btnRGB;
        private RadioButton m_btnHSV;
        private NumericUpDown valueRH;
        private NumericUpDown valueGS;
        private NumericUpDown valueBV;
        private NumericUpDown valueLum;
        private ValueSlider vSliderWheel;
        private NumericUpDown valueWheel;
        
        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.Container components = null;

        public ColorEditorControl(AtmospherePanel atmospherePanel, bool isOffset)
        {
            m_Color = null;
            m_AtmospherePanel = atmospherePanel;
            m_ChangingColor = false;
            m_IsOffset = isOffset;
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

		public void PaintControl(Graphics g, Rectangle bounds)
		{
			Rectangle rect = bounds;
			// The drawing starts 155 px right of the row's left edge.
			rect.Offset(155, 0);
			if (!m_IsOffset)
			{
				Vector3 color = GetHeaderColor();
				rect.Width = 200;
				rect.Inflate(0,-2);
				float top = Math.Max(color.X, Math.Max(color.Y, color.Z));
				// With the largest channel at most 1 the colour is drawn as a solid fill; for
				// example (0.8, 0.4, 0.2) fills solidly.
				if (top <= 1)
				{
					SolidBrush b = new SolidBrush(ColorHelpers.LinearToSrgb(color.X, color.Y, color.Z, 1f));
					g.FillRectangle(b, rect);
					b.Dispose();
				}
				else
				{
					// Brighter colours become a gradient: the colour scaled so its top channel is
					// 1 at both ends and the full colour in the middle, e.g. (2, 1, 0.5) gives (1,
					// 0.5, 0.25) at the ends.
					Vector3 cs = color/top;
					Color gr = ColorHelpers.LinearToSrgb(cs.X, cs.Y, cs.Z, 1f);
				    Color bott =
						ColorHelpers.LinearToSrgb(color.X, color.Y, color.Z, 1f);
					ColorBlend blend = new ColorBlend();
					// The Color.Empty end colours are placeholders, since InterpolationColors sets
					// the real blend.
					LinearGradientBrush b = new LinearGradientBrush(rect, Color.Empty, Color.Empty, 0, false);
					blend.Colors = new Color[]{gr, bott, gr};
					blend.Positions = new float[]{0f, .5f, 1f};
					b.InterpolationColors = blend;
					g.FillRectangle(b, rect);
					b.Dispose();
				}
				g.DrawRectangle(Pens.Black, rect);
			}
			else
			{
				PointF loc = rect.Location;
				Vector4 colr = m_Color;
				g.DrawString("R: "+colr.X.ToString("F2")+" G: "+colr.Y.ToString("F2")+" B: "+colr.Z.ToString("F2")
					+" W: "+colr.W.ToString("F2"), new Font("Arial", 10), Brushes.Black, loc);
					
			}
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private Vector3 GetHeaderColor()
        {
			Vector4 color = m_Color;
            // Premultiplies by intensity, e.g. (0.5, 0.25, 1) with W 2 gives (1, 0.5, 2).
            return color.ToVector3()*color.W;
        }

        private void OnColorWheelChanged(object sender, EventArgs e)
        {
			//if handling events get trapped in a cycle, stop cycle
			if(!m_ChangingColor)
			{
				m_ChangingColor = true;

                // The wheel's saturation is divided by HslColor.Scale to get 0..1, and the current
                // value m_HSV.Z is kept.
                HSVToRGB((float)colorWheel1.HslColor.H, (float)(colorWheel1.HslColor.S / Cyotek.Windows.Forms.HslColor.Scale),
                    m_HSV.Z, m_Color);

                m_HSV.X = (float)colorWheel1.HslColor.H;
                m_HSV.Y = (float)(colorWheel1.HslColor.S / Cyotek.Windows.Forms.HslColor.Scale);

                // Only the visible slider set is refreshed to match the new colour.
                if (m_btnRGB.Checked)
                {
                    SetRGBSliders();
                }
                else
                {
                    SetHSVSliders();
                }

				// Name is the property name that ControlTreeNode assigned, and Tag must be a
				// TreeNode already in a TreeView.
				m_AtmospherePanel.SetProperty(Name, m_Color);
				((TreeNode)Tag).TreeView.Invalidate();
				m_ChangingColor = false;
			}
        }

        private void OnLuminanceChanged(object sender, System.EventArgs e)
        {
			//if handling events get trapped in a cycle, stop cycle
			if(!m_ChangingColor)
			{
                
				m_ChangingColor = true;

                // With Maximum 200 the slider's midpoint maps to 1.0, e.g. 150 gives 1.5 and 200
                // gives 2.0, matching valueLum's 0..2 range.
                float lumVal = (float)(luminanceSlider.Value / (luminanceSlider.Maximum * .5));
                m_Color.W = lumVal;
                valueLum.Value = (decimal)m_Color.W;

				m_AtmospherePanel.SetProperty(Name, m_Color);
				((TreeNode)Tag).TreeView.Invalidate();
				m_ChangingColor = false;
                
			}
        }

        private void OnModeCheckedChanged(object sender, System.EventArgs e)
        {
			//if handling events get trapped in a cycle, stop cycle
			if(!m_ChangingColor)
			{
				m_ChangingColor = true;
				// Both radio buttons raise CheckedChanged when one is selected, so each updates
				// its highlight, but only the newly checked one swaps the slider sets.
				if(sender == m_btnHSV)
				{
					m_btnHSV.BackColor = m_btnHSV.Checked ? System.Drawing.Color.DarkGray
						: System.Windows.Forms.Control.DefaultBackColor;
					if(m_btnHSV.Checked)
					{
						// HSV is recomputed from the current colour before the HSV sliders are
						// filled.
						m_HSV = RGBToHSV(m_Color);
						Controls.Remove(rSlider);
						Controls.Remove(gSlider);
						Controls.Remove(bSlider);
						Controls.Add(hSlider);
						Controls.Add(sSlider);
						Controls.Add(lSlider);
						// In HSV mode the first box spans 0..360 and the second 0..1; RGB mode
						// returns both to 0..2.
						valueRH.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
						SetHSVSliders();
						valueGS.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
					}
				}
				else if(sender == m_btnRGB)
				{
					m_btnRGB.BackColor = m_btnRGB.Checked ? System.Drawing.Color.DarkGray
						: System.Windows.Forms.Control.DefaultBackColor;
					if(m_btnRGB.Checked)
					{
						Controls.Add(rSlider);
						Controls.Add(gSlider);
						Controls.Add(bSlider);
						Controls.Remove(hSlider);
						Controls.Remove(sSlider);
						Controls.Remove(lSlider);
						valueGS.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
						SetRGBSliders();
						valueRH.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
					}
				}
				m_ChangingColor = false;
			}
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.colorWheel1 = new LSFrameworkPluginCSharp.AtmospherePlugin.AtmosphereColorWheel();
            this.rSlider = new Cyotek.Windows.Forms.RgbaColorSlider();
            this.gSlider = new Cyotek.Windows.Forms.RgbaColorSlider();
            this.bSlider = new Cyotek.Windows.Forms.RgbaColorSlider();
            this.luminanceSlider = new LSFrameworkPluginCSharp.AtmospherePlugin.LuminanceSlider();
            this.hSlider = new Cyotek.Windows.Forms.HueColorSlider();
            this.sSlider = new LSFrameworkPluginCSharp.AtmospherePlugin.SaturationSlider();
            this.lSlider = new LSFrameworkPluginCSharp.AtmospherePlugin.ValueSlider();
            this.m_btnRGB = new System.Windows.Forms.RadioButton();
            this.m_btnHSV = new System.Windows.Forms.RadioButton();
            this.valueRH = new System.Windows.Forms.NumericUpDown();
            this.valueGS = new System.Windows.Forms.NumericUpDown();
            this.valueBV = new System.Windows.Forms.NumericUpDown();
            this.valueLum = new System.Windows.Forms.NumericUpDown();
            this.vSliderWheel = new LSFrameworkPluginCSharp.AtmospherePlugin.ValueSlider();
            this.valueWheel = new System.Windows.Forms.NumericUpDown();
            this.SuspendLayout();
            // 
            // colorWheel1
            // 
            this.colorWheel1.Location = new System.Drawing.Point(0, 0);
            this.colorWheel1.Name = "colorWheel1";
            this.colorWheel1.Size = new System.Drawing.Size(150, 150);
            this.colorWheel1.TabIndex = 1;
            this.colorWheel1.ColorChanged += new System.EventHandler(this.OnColorWheelChanged);
            // 
            // vSliderWheel
            // 
            this.vSliderWheel.Location = new System.Drawing.Point(0, 155);
            this.vSliderWheel.Name = "lSliderWheel";
            this.vSliderWheel.Size = new System.Drawing.Size(100, 20);
            this.vSliderWheel.TabIndex = 1;
            this.vSliderWheel.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // valueWheel
            //
            this.valueWheel.Location = new System.Drawing.Point(105, 150);
            this.valueWheel.Size = new System.Drawing.Size(45, 15);
            this.valueWheel.DecimalPlaces = 2;
            this.valueWheel.Increment = new decimal(new int[] { 1, 0, 0, 0x20000 });
            this.valueWheel.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            this.valueWheel.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
            // 
            // rSlider
            // 
            this.rSlider.Location = new System.Drawing.Point(155, 40);
            this.rSlider.Name = "rSlider";
            this.rSlider.Size = new System.Drawing.Size(150, 20);
            this.rSlider.TabIndex = 1;
            this.rSlider.ValueChanged += new System.EventHandler(this.OnColorChanged);
            // 
            // gSlider
            // 
            this.gSlider.Channel = Cyotek.Windows.Forms.RgbaChannel.Green;
            this.gSlider.Location = new System.Drawing.Point(155, 65);
            this.gSlider.Name = "gSlider";
            this.gSlider.Size = new System.Drawing.Size(150, 20);
            this.gSlider.TabIndex = 1;
            this.gSlider.ValueChanged += new System.EventHandler(this.OnColorChanged);
            // 
            // bSlider
            // 
            this.bSlider.Channel = Cyotek.Windows.Forms.RgbaChannel.Blue;
            this.bSlider.Location = new System.Drawing.Point(155, 90);
            this.bSlider.Name = "bSlider";
            this.bSlider.Size = new System.Drawing.Size(150, 20);
            this.bSlider.TabIndex = 1;
            this.bSlider.ValueChanged += new System.EventHandler(this.OnColorChanged);
            // 
            // hSlider
            // 
            this.hSlider.Location = new System.Drawing.Point(155, 40);
            this.hSlider.Name = "hSlider";
            this.hSlider.Size = new System.Drawing.Size(150, 20);
            this.hSlider.TabIndex = 1;
            this.hSlider.ValueChanged += new System.EventHandler(this.OnHueChanged);
            // 
            // sSlider
            // 
            this.sSlider.Location = new System.Drawing.Point(155, 65);
            this.sSlider.Name = "sSlider";
            this.sSlider.Size = new System.Drawing.Size(150, 20);
            this.sSlider.TabIndex = 1;
            this.sSlider.ValueChanged += new System.EventHandler(this.OnSaturationChanged);
            // 
            // lSlider
            // 
            this.lSlider.Location = new System.Drawing.Point(155, 90);
            this.lSlider.Name = "lSlider";
            this.lSlider.Size = new System.Drawing.Size(150, 20);
            this.lSlider.TabIndex = 1;
            this.lSlider.ValueChanged += new System.EventHandler(this.OnValueChanged);

            this.luminanceSlider.Location = new System.Drawing.Point(155, 115);
            this.luminanceSlider.Name = "luminanceSlider";
            this.luminanceSlider.Size = new System.Drawing.Size(150, 20);
            this.luminanceSlider.Maximum = 200;
            this.luminanceSlider.TabIndex = 1;
            this.luminanceSlider.ValueChanged += new System.EventHandler(this.OnLuminanceChanged);

            // m_btnRGB
            // 
            this.m_btnRGB.Location = new System.Drawing.Point(0, 0);
            this.m_btnRGB.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_btnRGB.Text = "RGB";
            this.m_btnRGB.AutoSize = false;
            this.m_btnRGB.Size = new System.Drawing.Size(40, 24);
            this.m_btnRGB.Checked = true;
            this.m_btnRGB.BackColor = System.Drawing.Color.DarkGray;
            this.m_btnRGB.CheckedChanged += new System.EventHandler(this.OnModeCheckedChanged);
            // 
            // m_btnHSV
            // 
            this.m_btnHSV.Location = new System.Drawing.Point(45, 0);
            this.m_btnHSV.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_btnHSV.Text = "HSV";
            this.m_btnHSV.AutoSize = false;
            this.m_btnHSV.Size = new System.Drawing.Size(40, 24);
            this.m_btnHSV.CheckedChanged += new System.EventHandler(this.OnModeCheckedChanged);

            this.valueRH.Location = new System.Drawing.Point(305, 35);
            this.valueRH.Size = new System.Drawing.Size(60, 15);
            this.valueRH.DecimalPlaces = 2;
            this.valueRH.Increment = new decimal(new int[] { 1, 0, 0, 0x20000 });
            this.valueRH.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            this.valueRH.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
            // 
            // valueGS
            // 
            this.valueGS.Location = new System.Drawing.Point(305, 60);
            this.valueGS.Size = new System.Drawing.Size(60, 15);
            this.valueGS.DecimalPlaces = 2;
            this.valueGS.Increment = new decimal(new int[] { 1, 0, 0, 0x20000 });
            this.valueGS.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            
            this.valueGS.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
            // 
            // valueBV
            // 
            this.valueBV.Location = new System.Drawing.Point(305, 85);
            this.valueBV.Size = new System.Drawing.Size(60, 15);
            this.valueBV.DecimalPlaces = 2;
            this.valueBV.Increment = new decimal(new int[] { 1, 0, 0, 0x20000 });
            this.valueBV.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            
            this.valueBV.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
            // 
            // valueLum
            // 
            this.valueLum.Location = new System.Drawing.Point(305, 110);
            this.valueLum.Size = new System.Drawing.Size(60, 15);
            this.valueLum.DecimalPlaces = 2;
            this.valueLum.Increment = new decimal(new int[] { 1, 0, 0, 0x20000 });
            this.valueLum.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            
            this.valueLum.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
            //Set Panel
            System.Windows.Forms.Panel rgbhsvPanel = new System.Windows.Forms.Panel();
            rgbhsvPanel.Location = new System.Drawing.Point(155, 0);
            rgbhsvPanel.Size = new System.Drawing.Size(85, 24);
            rgbhsvPanel.Controls.Add(m_btnRGB);
            rgbhsvPanel.Controls.Add(m_btnHSV);
            
            // 
            // ColorEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(rgbhsvPanel);
            this.Controls.Add(colorWheel1);
            this.Controls.Add(rSlider);
            this.Controls.Add(gSlider);
            this.Controls.Add(bSlider);
            this.Controls.Add(luminanceSlider);
            this.Controls.Add(valueWheel);
            this.Controls.Add(vSliderWheel);
            this.Controls.Add(valueRH);
            this.Controls.Add(valueGS);
            this.Controls.Add(valueBV);
            this.Controls.Add(valueLum);
                   
            this.Name = "ColorEditorControl";
            this.Size = new System.Drawing.Size(365, 170);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// The node count is the control height divided by itemHeight, rounded up; a 170 px control
    /// with 16 px items adds 11 blank children.
    /// </summary>
    public class ControlTreeNode : TreeNode
    {
        public ControlTreeNode(string text, string propName, int itemHeight, Control control)
            :
            base(text)
        {
            control.Name = propName;
            control.Tag = this;
			Tag = control;
			int count = 0;
			float iHeight = (float)itemHeight;
			if((float)System.Math.Ceiling(control.Height/iHeight) > 0)
			{
				while(count < System.Math.Ceiling(control.Height/iHeight))
				{
					Nodes.Add("");
					count++;
				}
			}
        }
    }
}
