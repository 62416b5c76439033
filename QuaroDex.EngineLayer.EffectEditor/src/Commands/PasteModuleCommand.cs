namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using System.Collections.Generic;

    using QuaroDex.DataLayer;
    using QuaroDex.DataLayer.Module;

    using BelraLor.Helpers;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste module for selected component into selected track & track group with undo/redo capability 
    /// </summary>
    internal class PasteModuleCommand : Command
    {
        /// <summary>
        /// Module that will be paste during command execution
        /// </summary>
        private readonly Module module;

        /// <summary>
        /// Component that was selected for pasting module during command execution
        /// </summary>
        private readonly Component component;

        #region Constructors and Destructors

        /// <summary>
        /// Command constructor
        /// </summary>
        /// <param name="targetComponent">Component that was selected for pasting module during command execution</param>
        /// <param name="module">Module that will be paste during command execution</param>
        public PasteModuleCommand(Component targetComponent, Module module)
            : base("Paste module")
        {
            if (targetComponent == null)
            {
                throw new ArgumentNullException(
                    "targetComponent", "Component can't be equal to null");
            }

            if (module == null)
            {
                throw new ArgumentNullException(
                    "module", "Module can't be equal to null");
            }

            this.module = module;
            this.component = targetComponent;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.PasteModule();

            base.Do();
        }

        public override void Redo()
        {
            this.PasteModule();

            base.Redo();
        }

        public override void Undo()
        {
            this.RemovePastedModule();
            
            base.Undo();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Paste <see cref="module"/> to <see cref="component"/>
        /// </summary>
        private void PasteModule()
        {
            this.component.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module>(this.module.Id, this.module));

            // A muted module keeps the component's default values, so its stored values are only
            // pushed into the component when it is not muted.
            if (!this.module.IsMuted)
            {
                this.module.RestoreModulePropertiesInComponent();
            }
        }

        /// <summary>
        /// Remove paste from <see cref="component"/>
        /// </summary>
        private void RemovePastedModule()
        {
            if (!this.module.IsMuted)
            {
                // The module first takes the component's current values and then puts back the
                // defaults, so a later Redo pastes exactly what was in effect.
                this.module.SyncWithComponent();
                this.module.RestoreDefaultPropertiesInComponent();
            }

            this.component.Modules.ModulesWithId.RemoveAll(pair => pair.Value == this.module);
        }

        #endregion
    }
}
