/*
 * Unmutes a module, with undo. Do and Redo restore the module's own properties into its component
 * and clear IsMuted. Undo instead syncs the module with its component, restores default properties
 * into the component, and sets IsMuted. The module's earlier mute state is not recorded.
 */
using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class UnmuteModuleCommand : Command
    {
        readonly Module module;

        public UnmuteModuleCommand(Module module) : base("Unmute module")
        {
            if (module == null)
                throw new ArgumentNullException("module", "Module can't be equal to null");

            this.module = module;
        }

        public override void Do()
        {
            UnmuteModule();
            base.Do();
        }

        public override void Undo()
        {
            MuteModule();
            base.Undo();
        }

        public override void Redo()
        {
            UnmuteModule();
            base.Redo();
        }

        /// <summary>
        /// The sync call comes before the default properties are written into the component, and
        /// IsMuted is set last.
        /// </summary>
        void MuteModule()
        {
            module.SyncWithComponent();
            module.RestoreDefaultPropertiesInComponent();
            module.IsMuted = true;
        }

        void UnmuteModule()
        {
            module.RestoreModulePropertiesInComponent();
            module.IsMuted = false;
        }
    }
}
