namespace WorldOutlinerPlugin.WorldOutliner.Resources
{
    /// <summary>
    /// The images of Icons.resx (resource WorldOutlinerPlugin.WorldOutliner.Resources.Icons).
    /// </summary>
    internal static class Icons
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("WorldOutlinerPlugin.WorldOutliner.Resources.Icons", typeof(Icons).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Layer_Active_Black => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Layer_Active_Black");

        internal static global::System.Drawing.Bitmap Layer_Black => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Layer_Black");

        internal static global::System.Drawing.Bitmap WorldOutliner => (global::System.Drawing.Bitmap)ResourceManager.GetObject("WorldOutliner");
    }
}
