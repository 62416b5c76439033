/*
 * A small tag chip that shows a name next to an "X" button. It paints its own rounded outline
 * filled with AliceBlue over the parent's background colour. Clicking the button raises
 * RemoveRequested, and the owner decides what removal means. CanDelete shows or hides the button,
 * and TagName reads or writes the label text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlreRio
{
	/// <summary>
	/// Summary description for MTagLabel.
	/// </summary>
	public class MTagLabel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label m_TagName;
		private System.Windows.Forms.Button m_Remove;
		private System.ComponentModel.Container components;
		
		public event	System.EventHandler RemoveRequested;

		public MTagLabel()
		{
			
			InitializeComponent();

			// UserPaint, Opaque and AllPaintingInWmPaint leave the whole surface to OnPaint,
			// including the background, which is why OnPaint clears first.
			SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | 
                    ControlStyles.OptimizedDoubleBuffer, true); 

			// Setting a transparent BackColor is only accepted because
			// SupportsTransparentBackColor was enabled just above, so this must stay after
			// SetStyle.
			BackColor = Color.Transparent;
			m_TagName.BackColor = Color.Transparent;
			m_Remove.BackColor = Color.Transparent;
		
        }

		 /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            try
            {
                if ( disposing )
                {
					if (components != null) 
					{
						components.Dispose();
					}
                }
            }
			finally
			{
				base.Dispose(disposing);
			}
		}
		

		public bool CanDelete
		{
			set { m_Remove.Visible = value; }
		}

		public string TagName
		{
			set { m_TagName.Text = value; }
			get { return m_TagName.Text; }
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
            Control parent = Parent;

            Graphics g = pe.Graphics;
			// The surface is cleared to the parent's colour so the corners outside the rounded
			// outline blend in; painting assumes the chip has been placed in a parent.
			g.Clear(parent.BackColor);

            Point asp = AutoScrollPosition;

			g.TranslateTransform(AutoScrollPosition.X, asp.Y);

			Pen p = new Pen(Color.Black);
			SolidBrush b = new SolidBrush(Color.AliceBlue);
			
			GraphicsPath path = new GraphicsPath(FillMode.Winding);
			Point ul = new Point(0, 0);

			Rectangle rect = new Rectangle(0, 0, Size.Width, Size.Height);
			
				// Each corner is a 5x5 arc. At the default 74x24 size the right arcs sit at x=64
				// and the bottom ones at y=14, so the outline spans about 0..69 by 0..19.
				// CloseFigure joins the arcs with straight edges.
				path.AddArc(ul.X, ul.Y, 5, 5, 180, 90); 
			path.AddArc(rect.Right - 10, rect.Top, 5, 5, 270, 90);
			path.AddArc(rect.Right - 10, rect.Bottom - 10, 5, 5, 0, 90);
			path.AddArc(rect.Left ,rect.Bottom-10, 5, 5, 90, 90);
			path.CloseFigure();

			g.FillPath(b,path);
			g.DrawPath(p,path);
			
			// Calling the base after drawing still raises any Paint handlers on top of the drawn
			// shape.
			base.OnPaint (pe);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_TagName = new System.Windows.Forms.Label();
			this.m_Remove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_TagName
			// 
			this.m_TagName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_TagName.Location = new System.Drawing.Point(3, 6);
			this.m_TagName.Name = "m_TagName";
			this.m_TagName.Size = new System.Drawing.Size(52, 13);
			this.m_TagName.TabIndex = 0;
			this.m_TagName.Text = "mmmmmmmmmmmm";
			// 
			// m_Remove
			// 
			this.m_Remove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Remove.FlatAppearance.BorderSize = 0;
			this.m_Remove.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.m_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_Remove.Font = new System.Drawing.Font("Microsoft Sans Serif", 5.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Remove.Location = new System.Drawing.Point(55, 3);
			this.m_Remove.Margin = new System.Windows.Forms.Padding(0);
			this.m_Remove.Name = "m_Remove";
			this.m_Remove.Size = new System.Drawing.Size(14, 14);
			this.m_Remove.TabIndex = 1;
			this.m_Remove.Text = "X";
			this.m_Remove.UseVisualStyleBackColor = true;
			this.m_Remove.Click += new System.EventHandler(this.m_Remove_Click);
			// 
			// MTagLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.m_Remove);
			this.Controls.Add(this.m_TagName);
			this.Name = "MTagLabel";
			this.Size = new System.Drawing.Size(74, 24);
			this.ResumeLayout(false);
		}
		#endregion

		private void m_Remove_Click(object sender, EventArgs e)
		{
			RemoveRequested?.Invoke(this, new EventArgs());
		}
	}
}
