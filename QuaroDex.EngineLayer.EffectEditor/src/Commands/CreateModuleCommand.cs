/*
 * Adds a new module from a factory to a component, keyed by the factory's id, as an undoable
 * command. Do creates the module and adds it. Undo syncs the module with the component, restores
 * the component's default properties and removes the entry. Redo adds the same module back and
 * restores its properties into the component. The constructor rejects a factory that is not
 * enabled for the component's name, so no change is made in that case.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CreateModuleCommand : Command
    {
        private Module CreatedModule { get; set; }
        private readonly ModuleFactory moduleFactory;
        private readonly Component component;

        public CreateModuleCommand(Component component, ModuleFactory moduleFactory) : base("Create module")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component", "Component can't be equal to null");
            }
            if (moduleFactory == null)
            {
                throw new ArgumentNullException("moduleFactory", "Module factory can't be equal to null");
            }
            if (!moduleFactory.IsEnabledForComponent(component.Name))
            {
                throw new ArgumentException("Target module is not available for target component");
            }

            this.component = component;
            this.moduleFactory = moduleFactory;
        }

        public override void Do()
        {
            AddNewModule();

            base.Do();
        }

        public override void Undo()
        {
            RemoveCreatedModule();

            base.Undo();
        }

        public override void Redo()
        {
            AddCreatedModule();

            base.Redo();
        }

        private void RemoveCreatedModule()
        {
            // The module is synced before the defaults go back into the component. Removal matches
            // by module, so every entry holding this module is dropped.
            CreatedModule.SyncWithComponent();
            CreatedModule.RestoreDefaultPropertiesInComponent();
            component.Modules.ModulesWithId.RemoveAll(pair => pair.Value == CreatedModule);
        }

        private void AddCreatedModule()
        {
            component.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module>(moduleFactory.Id, CreatedModule));
            CreatedModule.RestoreModulePropertiesInComponent();
        }

        private void AddNewModule()
        {
            // Attributes are initialized on the new module before it is added to the component.
            CreatedModule = moduleFactory.CreateModule(component).InitializeAttributes();
            component.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module>(moduleFactory.Id, CreatedModule));
        }
    }
}
