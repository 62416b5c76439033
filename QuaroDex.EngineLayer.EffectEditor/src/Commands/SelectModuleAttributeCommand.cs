/*
 * Selects a module attribute as an undoable InsignificantCommand: Do and Redo set its IsSelected
 * to true, and Undo sets it to false, each before calling the matching base method.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Command for selecting module attribute
    /// </summary>
    internal class SelectModuleAttributeCommand : InsignificantCommand
    {
        /// <summary>
        /// Selected module attribute
        /// </summary>
        private readonly ModuleAttribute moduleAttribute;

        #region Constructors and Destructors

        public SelectModuleAttributeCommand(ModuleAttribute moduleAttribute) : base("Select module attribute")
        {
            if(moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute");
            }

            this.moduleAttribute = moduleAttribute;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.moduleAttribute.IsSelected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.moduleAttribute.IsSelected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo does not remember the previous selection state; it always sets false, so an
            // attribute that was selected beforehand is deselected by undo.
            this.moduleAttribute.IsSelected = false;
            base.Undo();
        }

        #endregion
    }
}
