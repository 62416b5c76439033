/*
 * Selects a module as an undoable InsignificantCommand by setting its IsSelected flag: true on Do
 * and Redo, false on Undo.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Select module with undo/redo support
    /// </summary>
    internal class SelectModuleCommand : InsignificantCommand
    {
        /// <summary>
        /// Module to select
        /// </summary>
        private readonly Module module;

        #region Constructors and Destructors

        public SelectModuleCommand(Module module) : base("Select module")
        {
            if (module == null)
            {
                // Null is rejected here so that Do, Redo and Undo can use the module without
                // checks.
                throw new ArgumentNullException("module");
            }

            this.module = module;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.module.IsSelected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.module.IsSelected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo sets false whether or not the module was already selected before Do, so undo
            // can deselect a module that had been selected earlier.
            this.module.IsSelected = false;
            base.Undo();
        }

        #endregion
    }
}
