namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste module attribute into module attribute collection of selected module
    /// with undo/redo capability
    /// </summary>
    internal class PasteModuleAttributeCommand : Command
    {
        /// <summary>
        /// Old module attribute that was already existing in module
        /// </summary>
        private readonly ModuleAttribute oldModuleAttribute;

        /// <summary>
        /// New module attribute that will be add to module
        /// </summary>
        private ModuleAttribute newModuleAttribute;

        #region Constructors and Destructors

        /// <summary>
        /// Command constructor
        /// </summary>
        /// <param name="newModuleAttribute">New module attribute that will be add to module</param>
        /// <param name="oldModuleAttribute">Old module attribute that was already existing in module</param>
        public PasteModuleAttributeCommand(ModuleAttribute newModuleAttribute, ModuleAttribute oldModuleAttribute)
            : base("Paste module attribute")
        {
            if (newModuleAttribute == null)
            {
                throw new ArgumentNullException(
                    "newModuleAttribute", "Module attribute can't be equal to null");
            }

            if (oldModuleAttribute == null)
            {
                throw new ArgumentNullException(
                    "oldModuleAttribute", "Module attribute can't be equal to null");
            }

            this.newModuleAttribute = newModuleAttribute;
            this.oldModuleAttribute = oldModuleAttribute;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // A fresh clone is swapped in on each Do, and the clone is kept for Redo and Undo. The
            // pasted source attribute is therefore never put into the module itself.
            ModuleAttribute.Swap(this.newModuleAttribute = this.newModuleAttribute.Clone(null), this.oldModuleAttribute);

            base.Do();
        }

        public override void Redo()
        {
            // Swap is its own inverse, so Redo and Undo make the same call and must strictly
            // alternate.
            ModuleAttribute.Swap(this.newModuleAttribute, this.oldModuleAttribute);

            base.Redo();
        }

        public override void Undo()
        {
            ModuleAttribute.Swap(this.newModuleAttribute, this.oldModuleAttribute);

            base.Undo();
        }

        #endregion
    }
}
