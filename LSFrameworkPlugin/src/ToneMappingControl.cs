/*
 * Lets a user set tone-mapping values with track bars and sends each change to the AtmospherePanel
 * given to the constructor, through SetProperty keyed by the track bar's Name. Shoulder, slope and
 * toe each pair a track bar with a numeric box. The two handlers keep each pair in step, and each
 * writes only when the other side differs, so the round trip stops after one pass. The luminance
 * track bar has no box, and the three curve pairs start disabled.
 */
using AlnoTix;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BelraLor;

namespace DortaLor
{
	public partial class ToneMappingControl : UserControl
	{
		#region Fields
		private Vector4 m_Color;
		private AtmospherePanel m_AtmospherePanel;
		private System.ComponentModel.Container components;
		#endregion
		
		#region UI Elements
		Label label162;
		public Label ToneMapLuminanceApplyLabel;
		public TrackBar ToneMapLuminanceApply;
		public NumericUpDown ToneMapToeNumeric;
		public NumericUpDown ToneMapSlopeNumeric;
		public NumericUpDown ToneMapShoulderNumeric;
		protected Label label53;
		public TrackBar ToneMapShoulder;
		protected Label label50;
		public TrackBar ToneMapSlope;
		protected Label label55;
		public TrackBar ToneMapToe;
		#endregion

		#region Construction, Destruction, Initialization
		public ToneMappingControl(AtmospherePanel atmospherePanel)
		{
			m_AtmospherePanel = atmospherePanel;
			bool success = false;
			try
			{
				InitializeComponent();
				success = true;
			}
			finally
			{
				// If InitializeComponent throws, the partly built control is disposed before the
				// exception leaves the constructor.
				if (!success)
				{
					Dispose(true);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try
				{
					var components = this.components;
					if(components != null)
						components.Dispose();
				}
				finally
				{
					// Runs in finally so the base cleanup still happens if disposing the container
					// throws.
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}
		#endregion
		
		/// <summary>
		/// Method for tandem trackbar-numericupdown operation.
		/// </summary>
		private void TrackBarValueChanged(object sender, System.EventArgs e) 
		{
			// Track bars run from 0 to 100. The box shows that value divided by 100, with a 0.001
			// nudge away from zero, so 37 gives about 0.37001.
			int nRawVal = ((TrackBar)sender).Value;

			float fVal;
			if (nRawVal != 0)
			{
				float floatVal = (float)Math.Sign(nRawVal) *  0.001f;
				fVal = (float)((float)nRawVal + floatVal) / 100.0f;

				// The ends are pinned to exactly 1 and -1 so the nudge cannot push past the box
				// maximum of 1.
				if (nRawVal == 100)
				{
					fVal = 1.0f;
				}
				else if (nRawVal == -100)
				{
					fVal = -1.0f;
				}
			}
			else
			{
				fVal = 0.0f;
			}

			// The box is only rewritten when it differs by more than 0.001. The raw 0 to 100 track
			// value, not the scaled one, goes to the panel under the track bar's Name.
			if (sender == ToneMapShoulder && Math.Abs((float)ToneMapShoulderNumeric.Value - fVal) > 0.001f)
			{
				// Setting the box fires NumericUpDownFloatValueChanged, which maps 0.37001 back to
				// 37; that matches the bar, so it stops there.
				ToneMapShoulderNumeric.Value = (decimal)fVal;
				m_AtmospherePanel.SetProperty(ToneMapShoulder.Name, (float)ToneMapShoulder.Value);
			}
			else if (sender == ToneMapSlope && Math.Abs((float)ToneMapSlopeNumeric.Value - fVal) > 0.001f)
			{
				ToneMapSlopeNumeric.Value = (decimal)fVal;
				m_AtmospherePanel.SetProperty(ToneMapSlope.Name, (float)ToneMapSlope.Value);
			}
			else if (sender == ToneMapToe && Math.Abs((float)ToneMapToeNumeric.Value - fVal) > 0.001f)
			{
				ToneMapToeNumeric.Value = (decimal)fVal;
				m_AtmospherePanel.SetProperty(ToneMapToe.Name, (float)ToneMapToe.Value);
			}
			else if (sender == ToneMapLuminanceApply)
			{
				// No box comparison gates this branch, so every luminance move reaches the panel.
				m_AtmospherePanel.SetProperty(ToneMapLuminanceApply.Name, (float)ToneMapLuminanceApply.Value);
			}
		}

		/// <summary>
		/// Each ValueChanged handler is attached after the initial Value is set, so the starting
		/// values of 10 and 100 are not sent to the panel.
		/// </summary>
		public void InitializeComponent()
		{
			#region Designer Init

			this.label162 = new System.Windows.Forms.Label();
			this.ToneMapLuminanceApplyLabel = new System.Windows.Forms.Label();
			this.ToneMapLuminanceApply = new System.Windows.Forms.TrackBar();

			this.ToneMapToeNumeric = new System.Windows.Forms.NumericUpDown();
			this.ToneMapSlopeNumeric = new System.Windows.Forms.NumericUpDown();
			this.ToneMapShoulderNumeric = new System.Windows.Forms.NumericUpDown();
			this.label53 = new System.Windows.Forms.Label();
			this.ToneMapToe = new System.Windows.Forms.TrackBar();
			this.label50 = new System.Windows.Forms.Label();
			this.ToneMapSlope = new System.Windows.Forms.TrackBar();
			this.label55 = new System.Windows.Forms.Label();
			this.ToneMapShoulder = new System.Windows.Forms.TrackBar();
			
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapLuminanceApply)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapToeNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapSlopeNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapShoulderNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapToe)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapSlope)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapShoulder)).BeginInit();

			// 
			// ToneMappingControl
			// 
			this.Controls.Add(this.label162);
			this.Controls.Add(this.ToneMapLuminanceApplyLabel);
			this.Controls.Add(this.ToneMapLuminanceApply);

			this.Controls.Add(this.ToneMapToeNumeric);
			this.Controls.Add(this.ToneMapSlopeNumeric);
			this.Controls.Add(this.ToneMapShoulderNumeric);
			this.Controls.Add(this.label53);
			this.Controls.Add(this.ToneMapToe);
			this.Controls.Add(this.label50);
			this.Controls.Add(this.ToneMapSlope);
			this.Controls.Add(this.label55);
			this.Controls.Add(this.ToneMapShoulder);
			
			this.Size = new System.Drawing.Size(367, 195);

			// 
			// label162
			// 
			this.label162.AutoSize = true;
			this.label162.Location = new System.Drawing.Point(9, 157);
			this.label162.Name = "label162";
			this.label162.Size = new System.Drawing.Size(142, 13);
			this.label162.TabIndex = 35;
			this.label162.Text = "Apply to Luminance Channel";

			// 
			// ToneMapLuminanceApplyLabel
			// 
			this.ToneMapLuminanceApplyLabel.AutoSize = true;
			this.ToneMapLuminanceApplyLabel.Location = new System.Drawing.Point(334, 157);
			this.ToneMapLuminanceApplyLabel.Name = "ToneMapLuminanceApplyLabel";
			this.ToneMapLuminanceApplyLabel.Size = new System.Drawing.Size(21, 13);
			this.ToneMapLuminanceApplyLabel.TabIndex = 34;
			this.ToneMapLuminanceApplyLabel.Text = "0%";

			// 
			// ToneMapLuminanceApply
			// 
			this.ToneMapLuminanceApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ToneMapLuminanceApply.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.ToneMapLuminanceApply.LargeChange = 10;
			this.ToneMapLuminanceApply.Location = new System.Drawing.Point(6, 170);
			this.ToneMapLuminanceApply.Maximum = 100;
			this.ToneMapLuminanceApply.MinimumSize = new System.Drawing.Size(180, 0);
			this.ToneMapLuminanceApply.Name = "ToneMapLuminanceApply";
			this.ToneMapLuminanceApply.Size = new System.Drawing.Size(353, 45);
			this.ToneMapLuminanceApply.TabIndex = 32;
			this.ToneMapLuminanceApply.TickFrequency = 10;
			this.ToneMapLuminanceApply.Value = 10;
			this.ToneMapLuminanceApply.ValueChanged += new System.EventHandler(TrackBarValueChanged);

			// 
			// ToneMapToeNumeric
			// 
			this.ToneMapToeNumeric.DecimalPlaces = 2;
			this.ToneMapToeNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.ToneMapToeNumeric.Location = new System.Drawing.Point(12, 131);
			this.ToneMapToeNumeric.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapToeNumeric.MaximumSize = new System.Drawing.Size(60, 0);
			this.ToneMapToeNumeric.MinimumSize = new System.Drawing.Size(60, 0);
			this.ToneMapToeNumeric.Name = "ToneMapToeNumeric";
			this.ToneMapToeNumeric.Size = new System.Drawing.Size(60, 20);
			this.ToneMapToeNumeric.TabIndex = 31;
			this.ToneMapToeNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapToeNumeric.ValueChanged+=new EventHandler(NumericUpDownFloatValueChanged);
			this.ToneMapToeNumeric.Enabled = false;
			// 
			// ToneMapSlopeNumeric
			// 
			this.ToneMapSlopeNumeric.DecimalPlaces = 2;
			this.ToneMapSlopeNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.ToneMapSlopeNumeric.Location = new System.Drawing.Point(12, 83);
			this.ToneMapSlopeNumeric.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapSlopeNumeric.MaximumSize = new System.Drawing.Size(60, 0);
			this.ToneMapSlopeNumeric.MinimumSize = new System.Drawing.Size(60, 0);
			this.ToneMapSlopeNumeric.Name = "ToneMapSlopeNumeric";
			this.ToneMapSlopeNumeric.Size = new System.Drawing.Size(60, 20);
			this.ToneMapSlopeNumeric.TabIndex = 30;
			this.ToneMapSlopeNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapSlopeNumeric.ValueChanged+=new EventHandler(NumericUpDownFloatValueChanged);
			this.ToneMapSlopeNumeric.Enabled = false;
			// 
			// ToneMapShoulderNumeric
			// 
			this.ToneMapShoulderNumeric.DecimalPlaces = 2;
			this.ToneMapShoulderNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.ToneMapShoulderNumeric.Location = new System.Drawing.Point(12, 32);
			this.ToneMapShoulderNumeric.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapShoulderNumeric.MaximumSize = new System.Drawing.Size(60, 0);
			this.ToneMapShoulderNumeric.MinimumSize = new System.Drawing.Size(60, 0);
			this.ToneMapShoulderNumeric.Name = "ToneMapShoulderNumeric";
			this.ToneMapShoulderNumeric.Size = new System.Drawing.Size(60, 20);
			this.ToneMapShoulderNumeric.TabIndex = 29;
			this.ToneMapShoulderNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.ToneMapShoulderNumeric.ValueChanged+=new EventHandler(NumericUpDownFloatValueChanged);
			this.ToneMapShoulderNumeric.Enabled = false;
			
			// 
			// label53
			// 
			this.label53.AutoSize = true;
			this.label53.Location = new System.Drawing.Point(9, 115);
			this.label53.Name = "label53";
			this.label53.Size = new System.Drawing.Size(26, 13);
			this.label53.TabIndex = 29;
			this.label53.Text = "Toe";
			this.label53.Enabled = false;

			// 
			// ToneMapToe
			// 
			this.ToneMapToe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ToneMapToe.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.ToneMapToe.LargeChange = 10;
			this.ToneMapToe.Location = new System.Drawing.Point(78, 131);
			this.ToneMapToe.Maximum = 100;
			this.ToneMapToe.MinimumSize = new System.Drawing.Size(180, 0);
			this.ToneMapToe.Name = "ToneMapToe";
			this.ToneMapToe.Size = new System.Drawing.Size(281, 45);
			this.ToneMapToe.TabIndex = 28;
			this.ToneMapToe.TickFrequency = 10;
			this.ToneMapToe.Value = 100;
			this.ToneMapToe.ValueChanged+=new EventHandler(TrackBarValueChanged);
			this.ToneMapToe.Enabled = false;

			// 
			// label50
			// 
			this.label50.AutoSize = true;
			this.label50.Location = new System.Drawing.Point(9, 67);
			this.label50.Name = "label50";
			this.label50.Size = new System.Drawing.Size(34, 13);
			this.label50.TabIndex = 27;
			this.label50.Text = "Slope";
			this.label50.Enabled = false;

			// 
			// ToneMapSlope
			// 
			this.ToneMapSlope.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ToneMapSlope.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.ToneMapSlope.LargeChange = 10;
			this.ToneMapSlope.Location = new System.Drawing.Point(78, 83);
			this.ToneMapSlope.Maximum = 100;
			this.ToneMapSlope.MinimumSize = new System.Drawing.Size(180, 0);
			this.ToneMapSlope.Name = "ToneMapSlope";
			this.ToneMapSlope.Size = new System.Drawing.Size(281, 45);
			this.ToneMapSlope.TabIndex = 26;
			this.ToneMapSlope.TickFrequency = 10;
			this.ToneMapSlope.Value = 100;
			this.ToneMapSlope.ValueChanged+=new EventHandler(TrackBarValueChanged);
			this.ToneMapSlope.Enabled = false;

			// 
			// label55
			// 
			this.label55.AutoSize = true;
			this.label55.Location = new System.Drawing.Point(9, 16);
			this.label55.Name = "label55";
			this.label55.Size = new System.Drawing.Size(49, 13);
			this.label55.TabIndex = 25;
			this.label55.Text = "Shoulder";
			this.label55.Enabled = false;

			// 
			// ToneMapShoulder
			// 
			this.ToneMapShoulder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ToneMapShoulder.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.ToneMapShoulder.LargeChange = 10;
			this.ToneMapShoulder.Location = new System.Drawing.Point(78, 32);
			this.ToneMapShoulder.Maximum = 100;
			this.ToneMapShoulder.MinimumSize = new System.Drawing.Size(180, 0);
			this.ToneMapShoulder.Name = "ToneMapShoulder";
			this.ToneMapShoulder.Size = new System.Drawing.Size(281, 45);
			this.ToneMapShoulder.TabIndex = 24;
			this.ToneMapShoulder.TickFrequency = 10;
			this.ToneMapShoulder.Value = 100;
			this.ToneMapShoulder.ValueChanged+=new EventHandler(TrackBarValueChanged);
			this.ToneMapShoulder.Enabled = false;

			((System.ComponentModel.ISupportInitialize)(this.ToneMapLuminanceApply)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapToeNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapSlopeNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapShoulderNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapToe)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapSlope)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ToneMapShoulder)).EndInit();
			this.ResumeLayout(false);
			#endregion
		}

		/// <summary>
		/// Mirror of TrackBarValueChanged: the box's value (-1 to 1) moves its track bar (-100 to
		/// 100), whose handler then passes the value on to the panel.
		/// </summary>
		private void NumericUpDownFloatValueChanged(object sender, System.EventArgs e)
		{
			NumericUpDown box = (NumericUpDown)sender;
			// Any box other than the toe or slope box is treated as the shoulder box.
			TrackBar bar = box == ToneMapToeNumeric ? ToneMapToe : box == ToneMapSlopeNumeric ? ToneMapSlope : ToneMapShoulder;
			int value = (int)Math.Round((float)box.Value * 100.0f);
			// Clamps to the bar's range, so a result past either end lands on that end.
			value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
			// Skipping an equal value avoids firing TrackBarValueChanged again.
			if (bar.Value != value)
				bar.Value = value;
		}
	}
}
