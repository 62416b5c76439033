using System;
using System.Windows.Forms;

namespace LSFrameworkPluginCSharp.AtmospherePlugin
{
    /// <summary>
    /// The hue and saturation wheel of the atmosphere colour editor.
    /// </summary>
    public class AtmosphereColorWheel : Cyotek.Windows.Forms.ColorWheel
    {
    }

    /// <summary>
    /// A slider of the atmosphere colour editors; LargeChange is the step of a page click.
    /// </summary>
    public class AtmosphereSlider : Cyotek.Windows.Forms.ColorSlider
    {
        private float m_LargeChange = 10;

        public float LargeChange
        {
            get { return m_LargeChange; }
            set { m_LargeChange = value; }
        }
    }

    public class SaturationSlider : AtmosphereSlider
    {
    }

    public class ValueSlider : AtmosphereSlider
    {
    }

    public class LuminanceSlider : AtmosphereSlider
    {
    }

    public class TemperatureSlider : AtmosphereSlider
    {
    }

    public class TintSlider : AtmosphereSlider
    {
    }

    /// <summary>
    /// The button that puts an atmosphere property back to its default.
    /// </summary>
    public class ResetButton : Button
    {
    }
}
