/*
 * A user control that pairs a temperature slider and a tint slider with numeric boxes, keeps each
 * pair in step, and sends edits to the atmosphere panel as "WhiteTemperature" and "WhiteTint". The
 * m_ChangingValue flag stops a write made by one sync path from re-entering the handlers and
 * echoing back. Tint runs -100..100 on its slider and is shown divided by 100 in its box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
	public class WhiteBalanceControl : UserControl
	{
		private AtmospherePanel m_AtmospherePanel;

		/// <summary>
		/// True while a handler or SetWhiteBalance is writing the paired controls.
		/// </summary>
		private bool m_ChangingValue;

		private LSFrameworkPluginCSharp.AtmospherePlugin.TemperatureSlider m_TempSlider;
		private LSFrameworkPluginCSharp.AtmospherePlugin.TintSlider m_TintSlider;
		private NumericUpDown m_TempNumeric;
		private NumericUpDown m_TintNumeric;

		private System.ComponentModel.Container components;

		public WhiteBalanceControl(AtmospherePanel atmospherePanel)
		{
			m_AtmospherePanel = atmospherePanel;
			m_ChangingValue = false;
			// If InitializeComponent throws, the partly built control is disposed before the
			// exception propagates.
			bool success = false;
			try
			{
				InitializeComponent();
				success = true;
			}
			finally
			{
				if (!success)
				{
					Dispose(true);
				}
			}
		}

		public void SetWhiteBalance(float temperature, float tint)
		{
			// With the flag set, the value-changed handlers skip, so these values reach the
			// controls only and are not sent to the panel.
			if(!m_ChangingValue)
			{
				m_ChangingValue = true;
				m_TempSlider.Value = temperature;
				m_TintSlider.Value = tint;
				m_TempNumeric.Value = (decimal)m_TempSlider.Value;
				// Tint 50 shows as 0.50; the box's -1..1 range requires tint within -100..100.
				m_TintNumeric.Value = (decimal)(tint / 100.0f);
				m_ChangingValue = false;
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
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#region Handy slider operations

		private void OnNumericValueChanged(object sender, System.EventArgs e) 
		{
			if(!m_ChangingValue)
			{
				m_ChangingValue = true;
				NumericUpDown nm = (NumericUpDown)sender;
				// Any sender other than the temperature box is handled as the tint box.
				if(nm == m_TempNumeric)
				{
					m_TempSlider.Value = (float)nm.Value;
					m_AtmospherePanel.SetProperty("WhiteTemperature", (float)m_TempNumeric.Value);
				}
				else
				{
					// A box value of 0.25 becomes slider value 25, which is what the panel
					// receives.
					m_TintSlider.Value = ((float)m_TintNumeric.Value * 100.0f);
					m_AtmospherePanel.SetProperty("WhiteTint", m_TintSlider.Value);
				}
				m_ChangingValue = false;
			}
		}

		private void OnValueChanged(object sender, System.EventArgs e) 
		{
			if(!m_ChangingValue)
			{
				m_ChangingValue = true;
				var tempSlider = (sender as LSFrameworkPluginCSharp.AtmospherePlugin.TemperatureSlider);
				if( tempSlider != null)
				{
					m_TempNumeric.Value = (decimal)tempSlider.Value;
					m_AtmospherePanel.SetProperty("WhiteTemperature", (float)m_TempNumeric.Value);
				}
				else
				{
					m_TintNumeric.Value = (decimal)(m_TintSlider.Value / 100.0f);
					m_AtmospherePanel.SetProperty("WhiteTint", m_TintSlider.Value);
				}
				m_ChangingValue = false;
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			m_TempSlider = new LSFrameworkPluginCSharp.AtmospherePlugin.TemperatureSlider();
			m_TintSlider = new LSFrameworkPluginCSharp.AtmospherePlugin.TintSlider();
			m_TempNumeric = new NumericUpDown();
			m_TintNumeric = new NumericUpDown();
			
			SuspendLayout();
			Label label = new Label();
			label.Text = "Temperature: ";
			label.Location = new Point(10, 10);
			label.Size = new Size(80, 20);

			Label label2 = new Label();
			label2.Text = "Tint: ";
			label2.Location = new Point(10, 35);
			label2.Size = new Size(80, 20);

			// 
			// tempSlider
			// 
			m_TempSlider.Location = new Point(100, 10);
			m_TempSlider.Name = "tempSlider";
			m_TempSlider.Size = new Size(200, 20);
			m_TempSlider.TabIndex = 1;
			m_TempSlider.LargeChange = 10;
			m_TempSlider.Minimum = -114;
			m_TempSlider.Maximum = 114;
			m_TempSlider.ValueChanged += new System.EventHandler(OnValueChanged);
			// 
			// tintSlider
			// 
			m_TintSlider.Location = new Point(100, 35);
			m_TintSlider.Name = "tintSlider";
			m_TintSlider.Size = new Size(200, 20);
			m_TintSlider.TabIndex = 1;
			m_TintSlider.LargeChange = 10;
			m_TintSlider.Minimum = -100;
			m_TintSlider.Maximum = 100;
			m_TintSlider.ValueChanged += new System.EventHandler(OnValueChanged);
			// 
			// m_TempNumeric
			// 
			m_TempNumeric.Location = new Point(305, 5);
			m_TempNumeric.Size = new Size(52, 15);
			m_TempNumeric.DecimalPlaces = 2;
			m_TempNumeric.Increment = 0.01m;
			m_TempNumeric.Maximum = 114;
			m_TempNumeric.Minimum = -114;
			m_TempNumeric.ValueChanged += new System.EventHandler(this.OnNumericValueChanged);
			// 
			// m_TintNumeric
			// 
			m_TintNumeric.Location = new Point(305, 30);
			m_TintNumeric.Size = new Size(52, 15);
			m_TintNumeric.DecimalPlaces = 2;
			m_TintNumeric.Increment = 0.01m;
			m_TintNumeric.Maximum = 1;
			m_TintNumeric.Minimum = -1;
			m_TintNumeric.ValueChanged += new System.EventHandler(OnNumericValueChanged);
			// 
			// WhiteBalanceControl
			// 
			AutoScaleDimensions = new SizeF(6.0f, 13.0f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(label);
			Controls.Add(m_TempSlider);
			Controls.Add(m_TempNumeric);
			Controls.Add(label2);
			Controls.Add(m_TintSlider);
			Controls.Add(m_TintNumeric);
			Name = "WhiteBalanceControl";
			Size = new Size(355, 60);
			ResumeLayout(false);

		}
		#endregion
	}
}
