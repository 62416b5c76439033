using System;
using System.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to move module.
    /// </summary>
    internal class MoveModuleCommand : Command
    {
        /// <summary>
        ///     Target module.
        /// </summary>
        private readonly Module module;

        /// <summary>
        ///     New module index.
        /// </summary>
        private int newIndex;

        /// <summary>
        ///     Constructor of Move module command.
        /// </summary>
        /// <param name="targetModule">Module to move.</param>
        /// <param name="newIndex">New index of module.</param>
        /// <exception cref="System.ArgumentNullException">Module can't be null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">New index should be more than 0 and not more than max index.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">New index can't be equal to old index.</exception>
        public MoveModuleCommand(Module targetModule, int newIndex) : base("Move module")
        {
            if (targetModule == null)
            {
                throw new ArgumentNullException("targetModule", "Module can't be equal to null");
            }

            // Index 0 is never a valid target, and moving a module to its own index is rejected so
            // the command always changes something.
            if (newIndex < 1 || newIndex > targetModule.ModuleContainer.LastIndex ||
                newIndex == targetModule.Index)
            {
                throw new ArgumentOutOfRangeException("newIndex",
                    "New index should be more than 0, less or equal to max existing index" +
                    " and it can't be equal current index of this module");
            }

            this.module = targetModule;
            this.newIndex = newIndex;
        }

        /// <summary>
        ///     Performs Move module command.
        /// </summary>
        public override void Do()
        {
            // Do, Undo and Redo all call the same move; each swaps newIndex with the old index so
            // the next call reverses it.
            this.MoveModule();
            base.Do();
        }

        /// <summary>
        ///     Undo move module command.
        /// </summary>
        public override void Undo()
        {
            this.MoveModule();
            base.Undo();
        }

        /// <summary>
        ///     Perform move module command.
        /// </summary>
        public override void Redo()
        {
            this.MoveModule();
            base.Redo();
        }

        #region Move Module Privates

        /// <summary>
        ///     Moves module.
        /// </summary>
        private void MoveModule()
        {
            int oldIndex = this.module.Index;
            // Example: from 2 to 5, the modules at 3, 4 and 5 each move down by one, and the moved
            // module takes 5.
            int modifier = this.newIndex > oldIndex ? 1 : -1;

            for (int i = oldIndex; i != this.newIndex; i += modifier)
            {
                // Neighbours are found by Index, not by list position; a gap in indices is skipped
                // without shifting anything.
                Module swapModule = this.module.ModuleContainer.Modules.FirstOrDefault(m => m.Index == i + modifier);

                if (swapModule != null)
                {
                    swapModule.Index -= modifier;
                }
            }

            // The module's own index is set only after its neighbours shift, so no lookup in the
            // loop matches it.
            this.module.Index = this.newIndex;
            this.newIndex = oldIndex;
        }

        #endregion
    }
}
