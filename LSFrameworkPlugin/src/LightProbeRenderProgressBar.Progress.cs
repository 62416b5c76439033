using System;
using AlnoTix;

namespace DortaLor
{
    public partial class LightProbeRenderProgressBar
    {
        /// <summary>
        /// The bounce being rendered; the label becomes "value / maximum".
        /// </summary>
        public int Bounce
        {
            set
            {
                progressBarBounce.Value = Math.Min(Math.Max(value, 0), progressBarBounce.Maximum);
                labelProgressBounce.Text = progressBarBounce.Value + " / " + progressBarBounce.Maximum;
                UpdateTotal();
            }
        }

        /// <summary>
        /// The probe being rendered within the bounce.
        /// </summary>
        public int LightProbe
        {
            set
            {
                progressBarLightProbe.Value = Math.Min(Math.Max(value, 0), progressBarLightProbe.Maximum);
                labelProgressLightProbe.Text = progressBarLightProbe.Value + " / " + progressBarLightProbe.Maximum;
                UpdateTotal();
            }
        }

        /// <summary>
        /// The share of all cubemaps (bounces times probes) done, in percent.
        /// </summary>
        private void UpdateTotal()
        {
            int total = progressBarBounce.Maximum * progressBarLightProbe.Maximum;
            int done = progressBarBounce.Value * progressBarLightProbe.Maximum + progressBarLightProbe.Value;
            int percent = total > 0 ? done * 100 / total : 100;
            progressBarTotal.Maximum = 100;
            progressBarTotal.Value = Math.Min(percent, 100);
            labelProgressTotal.Text = progressBarTotal.Value + " %";
        }
    }
}
