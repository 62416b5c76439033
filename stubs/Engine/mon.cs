using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's editor-monitor namespace mon: the trigger visualizer (which triggers
// are drawn) and the free functions the editor calls on it. It keeps the visibility state only.
namespace mon
{
    public unsafe struct EoCTriggerVisualizer
    {
        private int m_Id;

        public void BindDynamicAreaTrigger(GameObjects.Trigger* trigger)
        {
        }

        public void BindAreaTrigger(GameObjects.Trigger* trigger)
        {
        }

        public void UnbindAreaTrigger(GameObjects.Trigger* trigger)
        {
        }

        public void UpdateBoundingBox(GameObjects.Trigger* trigger)
        {
        }
    }

    public static unsafe class UtilFunctions
    {
        private static EoCTriggerVisualizer* s_Visualizer;
        private static readonly HashSet<IntPtr> s_HiddenTriggers = new HashSet<IntPtr>();
        private static bool s_AllHidden;
        private static ecl.Level* s_Level;

        public static EoCTriggerVisualizer* GetEoCTriggerVisualizer()
        {
            if (s_Visualizer == null)
                s_Visualizer = (EoCTriggerVisualizer*)Marshal.AllocHGlobal(sizeof(EoCTriggerVisualizer));
            return s_Visualizer;
        }

        public static bool HasHiddenTriggers(EoCTriggerVisualizer* visualizer)
        {
            return s_AllHidden || s_HiddenTriggers.Count > 0;
        }

        /// <summary>
        /// Hides every trigger, or shows every trigger again (also those hidden one by one).
        /// </summary>
        public static void HideAllTriggerVisuals(EoCTriggerVisualizer* visualizer, bool hide)
        {
            s_AllHidden = hide;
            if (!hide)
                s_HiddenTriggers.Clear();
        }

        public static void HideTriggerVisual(EoCTriggerVisualizer* visualizer, GameObjects.Trigger* trigger)
        {
            s_HiddenTriggers.Add((IntPtr)trigger);
        }

        public static void ShowTriggerVisual(EoCTriggerVisualizer* visualizer, GameObjects.Trigger* trigger)
        {
            s_HiddenTriggers.Remove((IntPtr)trigger);
        }

        public static bool IsTriggerVisualHidden(EoCTriggerVisualizer* visualizer, GameObjects.Trigger* trigger)
        {
            return s_AllHidden || s_HiddenTriggers.Contains((IntPtr)trigger);
        }

        private static IntPtr s_ShapeEditTrigger;
        private static readonly HashSet<IntPtr> s_SelectedTriggers = new HashSet<IntPtr>();

        /// <summary>
        /// Shows a hidden trigger's visual or hides a shown one.
        /// </summary>
        public static void ToggleTriggerVisual(EoCTriggerVisualizer* visualizer, void* trigger)
        {
            if (!s_HiddenTriggers.Remove((IntPtr)trigger))
                s_HiddenTriggers.Add((IntPtr)trigger);
        }

        /// <summary>
        /// Draws the trigger with its shape handles until EndShapeEdit.
        /// </summary>
        public static void BeginShapeEdit(EoCTriggerVisualizer* visualizer, void* trigger)
        {
            s_ShapeEditTrigger = (IntPtr)trigger;
        }

        public static bool IsShapeEditing(EoCTriggerVisualizer* visualizer)
        {
            return s_ShapeEditTrigger != IntPtr.Zero;
        }

        /// <summary>
        /// Ends shape editing; the trigger is drawn selected or unselected again.
        /// </summary>
        public static void EndShapeEdit(EoCTriggerVisualizer* visualizer, void* trigger, bool selected)
        {
            s_ShapeEditTrigger = IntPtr.Zero;
            if (selected)
                s_SelectedTriggers.Add((IntPtr)trigger);
            else
                s_SelectedTriggers.Remove((IntPtr)trigger);
        }

        /// <summary>
        /// The client's current level; null while no level is loaded.
        /// </summary>
        public static ecl.Level* GetEoCEngineLevel()
        {
            return s_Level;
        }

        public static void EnterLevel(int levelId)
        {
        }
    }
}
