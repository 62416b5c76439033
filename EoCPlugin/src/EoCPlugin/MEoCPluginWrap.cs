namespace EoCPlugin
{
    /// <summary>
    /// Engine calls of the plugin that have no managed wrapper of their own: trigger visuals of
    /// the debug drawing and the terrain's editor data.
    /// </summary>
    internal static unsafe class MEoCPluginWrap
    {
        /// <summary>
        /// The engine's debug drawing, which draws the trigger visuals.
        /// </summary>
        public static mon.EoCTriggerVisualizer* DebugLib
        {
            get { return mon.UtilFunctions.GetEoCTriggerVisualizer(); }
        }

        public static void UpdateTriggerVisual(mon.EoCTriggerVisualizer* debugLib, ls.Trigger* trigger)
        {
            debugLib->UpdateBoundingBox((GameObjects.Trigger*)trigger);
        }

        public static void UpdateClientTriggerVisual(mon.EoCTriggerVisualizer* debugLib, ls.Trigger* trigger)
        {
            debugLib->UpdateBoundingBox((GameObjects.Trigger*)trigger);
        }

        public static bool SaveTerrainEditorData(ls.Terrain* terrain, char* fileName)
        {
            if (terrain == null)
                return false;
            GameObjects.Ext.SaveMetaData(terrain, fileName);
            return true;
        }
    }
}
