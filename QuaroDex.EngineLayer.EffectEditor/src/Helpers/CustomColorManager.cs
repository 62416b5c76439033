using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor
{
    /// <summary>
    /// The custom colours of the colour dialogs and the colour new colour keys get, shared by all
    /// colour pickers of the editor for the session.
    /// </summary>
    public static class CustomColorManager
    {
        public static int[] CustomColors { get; set; } = new int[0];

        public static Color DefaultColor { get; set; } = Color.White;
    }
}
