/*
 * Marks an effect module as collapsed as an undoable step: Do and Redo set its IsCollapsed flag to
 * true, Undo sets it to false, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module collapsing command
    /// </summary>
    internal class CollapseModuleCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Module whose flag is changed; the constructor rejects null, so it is never null here.
        /// </summary>
        private readonly Module module;

        #endregion

        #region Constructors

        public CollapseModuleCommand(Module module)
            : base("Collapse module")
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
            module.IsCollapsed = true;
            base.Do();
        }

        public override void Undo()
        {
            // False is written rather than the flag's value before Do, so undoing on a module that
            // was already collapsed leaves it expanded.
            module.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            module.IsCollapsed = true;
            base.Redo();
        }

        #endregion
    }
}
