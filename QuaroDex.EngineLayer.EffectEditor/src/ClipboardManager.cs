using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;

namespace QuaroDex.EngineLayer.EffectEditor
{
    /// <summary>
    /// Holds what the effect editor copied: either timeline items (components, one track or one
    /// track group) or module stack items (modules, one attribute or one attribute parameter).
    /// </summary>
    public sealed class ClipboardManager
    {
        public static ClipboardManager Instance { get; } = new ClipboardManager();

        private ClipboardManager()
        {
        }

        public List<Component> Components { get; } = new List<Component>();

        public Track Track { get; set; }

        public TrackGroup TrackGroup { get; set; }

        public List<Module> Modules { get; } = new List<Module>();

        public ModuleAttribute ModuleAttribute { get; set; }

        public ModuleAttributeParameter ModuleAttributeParameter { get; set; }

        /// <summary>
        /// Copied modules are cloned into their own container, so they still name the component
        /// they were copied from.
        /// </summary>
        public ComponentBase ComponentOfModule
        {
            get { return Modules.FirstOrDefault()?.ModuleContainer.Component; }
        }

        public bool HasAvailableComponent => Components.Count > 0;

        public bool HasAvailableTrack => Track != null;

        public bool HasAvailableTrackGroup => TrackGroup != null;

        public bool HasAvailableModule => Modules.Count > 0;

        public bool HasAvailableModuleAttribute => ModuleAttribute != null;

        public bool HasAvailableModuleAttributeParameter => ModuleAttributeParameter != null;

        public bool IsEmpty
        {
            get
            {
                return !HasAvailableComponent && !HasAvailableTrack && !HasAvailableTrackGroup &&
                       !HasAvailableModule && !HasAvailableModuleAttribute && !HasAvailableModuleAttributeParameter;
            }
        }

        public void ClearAllSavedTracksStuff()
        {
            Components.Clear();
            Track = null;
            TrackGroup = null;
        }

        public void ClearAllModulesStuff()
        {
            Modules.Clear();
            ModuleAttribute = null;
            ModuleAttributeParameter = null;
        }
    }
}
