/*
 * Removes a module from the component that owns it, as an undoable command that can put it back
 * under the same id. Do and Redo first handle an unmuted module: they sync it with the component
 * and restore the component's default properties. They then record the module's id and drop every
 * entry holding it. Undo re-adds the entry and, if the module is unmuted, restores its properties
 * into the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class DeleteModuleCommand : Command
    {
        public DeleteModuleCommand(Module module) : base("Delete module")
        {
            if (module == null)
            {
                throw new ArgumentNullException("module", "Module can't be equal to null");
            }
            // The owning component is read at construction, so later steps reach it even while the
            // module is detached.
            component = module.ModuleContainer.Component;
            this.module = module;
        }

        public override void Do()
        {
            DeleteModule();

            base.Do();
        }

        public override void Undo()
        {
            AddModule();

            base.Undo();
        }

        public override void Redo()
        {
            DeleteModule();

            base.Redo();
        }

        private void AddModule()
        {
            component.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module>(guid, module));
            if (!module.IsMuted) module.RestoreModulePropertiesInComponent();
        }

        private void DeleteModule()
        {
            if (!module.IsMuted)
            {
                module.SyncWithComponent();
                module.RestoreDefaultPropertiesInComponent();
            }
            // First throws when the module is not in the list, so the module must still be present
            // when Do or Redo runs.
            guid = component.Modules.ModulesWithId.First(pair => pair.Value == module).Key;
            component.Modules.ModulesWithId.RemoveAll(pair => pair.Value == module);
        }

        private readonly Module module;
        private readonly ComponentBase component;
        /// <summary>
        /// Id taken from the module's entry on each delete and reused by Undo.
        /// </summary>
        private Guid guid;
    }
}
