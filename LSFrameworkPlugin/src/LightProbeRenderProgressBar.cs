/*
 * A borderless, always-on-top form with three progress bars: bounces, light probes and a total.
 * Setting NumBounces or NumLightProbes sets that bar's Maximum, refreshes its "value / maximum"
 * label and then calls UpdateTotal. Any exception is posted as an error message through the
 * ToolFramework message service instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

using SysDebug = System.Diagnostics.Debug;

namespace DortaLor
{
    public partial class LightProbeRenderProgressBar : Form
    {
        /// <summary>
        /// If InitializeComponent throws, the partly built form is disposed before the exception is
        /// rethrown.
        /// </summary>
        public LightProbeRenderProgressBar()
        {
            try
            {
                InitializeComponent();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public int NumBounces
        {
            set
            {
                try
                {
                    // ProgressBar rejects a negative maximum with an exception, which the catch
                    // turns into an error message. For example, 3 with the bar at 1 shows "1 / 3".
                    progressBarBounce.Maximum = value;
                    labelProgressBounce.Text = progressBarBounce.Value + " / " + progressBarBounce.Maximum;
                    UpdateTotal();
                }
                catch (Exception ex)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("Error setting NumBounces in LightProbeRenderProgressBar:\n{0}", ex.Message));
                }
            }
        }

        public int NumLightProbes
        {
            set
            {
                try
                {
                    // Follows the same pattern as NumBounces: 100 probes with the bar at 0 shows
                    // "0 / 100".
                    progressBarLightProbe.Maximum = value;
                    labelProgressLightProbe.Text = progressBarLightProbe.Value + " / " + progressBarLightProbe.Maximum;
                    UpdateTotal();
                }

                catch (Exception ex)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("Error setting NumLightProbes in LightProbeRenderProgressBar:\n{0}", ex.Message));
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBarBounce = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.labelProgressLightProbe = new System.Windows.Forms.Label();
            this.progressBarLightProbe = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.labelProgressBounce = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.progressBarTotal = new System.Windows.Forms.ProgressBar();
            this.labelProgressTotal = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBarBounce
            // 
            this.progressBarBounce.Location = new System.Drawing.Point(12, 60);
            this.progressBarBounce.Name = "progressBarBounce";
            this.progressBarBounce.Size = new System.Drawing.Size(434, 23);
            this.progressBarBounce.Step = 1;
            this.progressBarBounce.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Bounce";
            // 
            // labelProgressLightProbe
            // 
            this.labelProgressLightProbe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgressLightProbe.AutoSize = true;
            this.labelProgressLightProbe.Location = new System.Drawing.Point(392, 86);
            this.labelProgressLightProbe.Name = "labelProgressLightProbe";
            this.labelProgressLightProbe.Size = new System.Drawing.Size(54, 13);
            this.labelProgressLightProbe.TabIndex = 2;
            this.labelProgressLightProbe.Text = "100 / 100";
            // 
            // progressBarLightProbe
            // 
            this.progressBarLightProbe.Location = new System.Drawing.Point(12, 102);
            this.progressBarLightProbe.Name = "progressBarLightProbe";
            this.progressBarLightProbe.Size = new System.Drawing.Size(434, 23);
            this.progressBarLightProbe.Step = 1;
            this.progressBarLightProbe.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 86);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Light Probe";
            // 
            // labelProgressBounce
            // 
            this.labelProgressBounce.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgressBounce.AutoSize = true;
            this.labelProgressBounce.Location = new System.Drawing.Point(416, 44);
            this.labelProgressBounce.Name = "labelProgressBounce";
            this.labelProgressBounce.Size = new System.Drawing.Size(30, 13);
            this.labelProgressBounce.TabIndex = 5;
            this.labelProgressBounce.Text = "3 / 3";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(12, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(124, 13);
            this.labelTitle.TabIndex = 6;
            this.labelTitle.Text = "Rendering LightProbes...";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Total";
            // 
            // progressBarTotal
            // 
            this.progressBarTotal.Location = new System.Drawing.Point(12, 144);
            this.progressBarTotal.Name = "progressBarTotal";
            this.progressBarTotal.Size = new System.Drawing.Size(434, 23);
            this.progressBarTotal.Step = 1;
            this.progressBarTotal.TabIndex = 8;
            // 
            // labelProgressTotal
            // 
            this.labelProgressTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgressTotal.AutoSize = true;
            this.labelProgressTotal.Location = new System.Drawing.Point(410, 128);
            this.labelProgressTotal.Name = "labelProgressTotal";
            this.labelProgressTotal.Size = new System.Drawing.Size(36, 13);
            this.labelProgressTotal.TabIndex = 9;
            this.labelProgressTotal.Text = "100 %";
            // 
            // LightProbeRenderProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(458, 180);
            this.Controls.Add(this.labelProgressTotal);
            this.Controls.Add(this.progressBarTotal);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelProgressBounce);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBarLightProbe);
            this.Controls.Add(this.labelProgressLightProbe);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBarBounce);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LightProbeRenderProgressBar";
            this.Text = "Rendering LightProbes...";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The finally block still disposes the base form even if disposing the container throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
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
        #endregion

        #region Member

        private ProgressBar progressBarBounce;
        private ProgressBar progressBarLightProbe;
        private ProgressBar progressBarTotal;
        private Label labelTitle;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label labelProgressBounce;
        private Label labelProgressLightProbe;
        private Label labelProgressTotal;
        /// <summary>
        /// InitializeComponent never assigns this field, which is why Dispose checks it for null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion
    }
}
