namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste module attribute parameter into selected module attribute
    /// with undo/redo capability
    /// </summary>
    internal class PasteModuleAttributeParameterCommand : Command
    {
        /// <summary>
        /// Old module attribute parameter that was already existing in module attribute
        /// </summary>
        private readonly ModuleAttributeParameter oldModuleAttributeParameter;

        /// <summary>
        /// New module attribute parameter that will be add to module attribute
        /// </summary>
        private ModuleAttributeParameter newModuleAttributeParameter;

        #region Constructors and Destructors

        /// <summary>
        /// Command constructor
        /// </summary>
        /// <param name="newModuleAttributeParameter">New module attribute parameter that will be add to module attribute</param>
        /// <param name="oldModuleAttributeParameter">Old module attribute parameter that was already existing in module attribute</param>
        public PasteModuleAttributeParameterCommand(ModuleAttributeParameter newModuleAttributeParameter, ModuleAttributeParameter oldModuleAttributeParameter)
            : base("Paste module attribute parameter")
        {
            if (newModuleAttributeParameter == null)
            {
                throw new ArgumentNullException(
                    "newModuleAttributeParameter", "Module attribute parameter can't be equal to null");
            }

            if (oldModuleAttributeParameter == null)
            {
                throw new ArgumentNullException(
                    "oldModuleAttributeParameter", "Module attribute parameter can't be equal to null");
            }

            this.newModuleAttributeParameter = newModuleAttributeParameter;
            this.oldModuleAttributeParameter = oldModuleAttributeParameter;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // As with attributes, Do swaps in a clone and keeps it, so repeated pastes of one
            // source never share an instance.
            ModuleAttributeParameter.Swap(this.newModuleAttributeParameter = this.newModuleAttributeParameter.Clone(), this.oldModuleAttributeParameter);

            base.Do();
        }

        public override void Redo()
        {
            // Calling the same Swap twice restores the original state, which is why Redo and Undo
            // are identical.
            ModuleAttributeParameter.Swap(this.newModuleAttributeParameter, this.oldModuleAttributeParameter);

            base.Redo();
        }

        public override void Undo()
        {
            ModuleAttributeParameter.Swap(this.newModuleAttributeParameter, this.oldModuleAttributeParameter);

            base.Undo();
        }

        #endregion
    }
}
