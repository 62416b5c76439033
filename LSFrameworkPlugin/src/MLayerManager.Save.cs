namespace DortaLor
{
    public partial class MLayerManager
    {
        /// <summary>
        /// Has the engine write the dirty layers and the level's local data; they are clean
        /// again once written.
        /// </summary>
        public override bool DoSave()
        {
            if (!ls.Globals.LayerManager_Save(GetDirtyLayers().ToArray(), IsLocalDataDirty()))
                return false;
            ClearDirtyLayers();
            SetLocalDataDirty(false);
            return true;
        }
    }
}
