namespace EoCPlugin
{
    public partial class EoCPluginClass
    {
        /// <summary>
        /// The game side of the dialog editor; the start hands it to the dialog plugin before the
        /// plugin is made.
        /// </summary>
        public static AlreRio.IDialogGameImports GetDialogGameImports()
        {
            return new DialogGameImports();
        }
    }
}
