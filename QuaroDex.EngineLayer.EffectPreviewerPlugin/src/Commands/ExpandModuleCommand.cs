/*
 * Marks an effect module as expanded as an undoable step: Do and Redo set its IsCollapsed flag to
 * false, Undo sets it to true, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module expanding command
    /// </summary>
    internal class ExpandModuleCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Module whose flag is changed; the constructor rejects null, so it is never null here.
        /// </summary>
        private readonly Module module;

        #endregion

        #region Constructors

        public ExpandModuleCommand(Module module)
            : base("Expand module")
        {
            if (module == null)
            {
                throw new ArgumentNullException("module", "Module can't be equal to null");
            }
            this.module = module;
        }

        #endregion

        #region Commands

        public override void Do()
        {
            module.IsCollapsed = false;
            base.Do();
        }

        public override void Undo()
        {
            // True is written rather than the flag's value before Do, so undoing on a module that
            // was already expanded leaves it collapsed.
            module.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            module.IsCollapsed = false;
            base.Redo();
        }

        #endregion
    }
}
