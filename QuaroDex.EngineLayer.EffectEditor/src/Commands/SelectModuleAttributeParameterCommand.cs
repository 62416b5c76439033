/*
 * Selects a module attribute parameter undoably and, on undo, restores which channel was selected
 * among the parameters of the same attribute. Do first records the first parameter whose Channel
 * is selected, then marks the target selected through SetParameterSelection. That method looks the
 * parameter up by Name in its attribute's Parameters list. Undo deselects the target and, if a
 * channel was recorded, reselects channels by matching channel names.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using System.Linq;

    using QuaroDex.DataLayer.Module;

    using UiLibrary.Commands;

    /// <summary>
    /// Command for selecting module attribute parameter
    /// </summary>
    internal class SelectModuleAttributeParameterCommand : InsignificantCommand
    {
        /// <summary>
        /// Selected module attribute parameter
        /// </summary>
        private readonly ModuleAttributeParameter moduleAttributeParameter;

        /// <summary>
        /// Parameter whose <see cref="ModuleAttributeParameter.Channel"/> was selected before
        /// <see cref="moduleAttributeParameter"/> got selected
        /// </summary>
        private ModuleAttributeParameter lastSelectedChannel; 

        #region Constructors and Destructors

        public SelectModuleAttributeParameterCommand(ModuleAttributeParameter moduleAttributeParameter)
            : base("Select parameter of module attribute")
        {
            if (moduleAttributeParameter == null)
            {
                throw new ArgumentNullException(
                    "moduleAttributeParameter", "Module attribute parameter can't be equal to null");
            }

            this.moduleAttributeParameter = moduleAttributeParameter;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // This must run before the selection change so that it captures the channel selected
            // beforehand; Redo does not repeat it, so the value from the first Do is kept.
            this.lastSelectedChannel = this.moduleAttributeParameter.ModuleAttribute.Parameters
                .FirstOrDefault(p => p.Channel.Selected);
            this.SetParameterSelection(this.moduleAttributeParameter, true);

            base.Do();
        }

        public override void Redo()
        {
            this.SetParameterSelection(this.moduleAttributeParameter, true);

            base.Redo();
        }

        public override void Undo()
        {
            this.SetParameterSelection(this.moduleAttributeParameter, false);
            if (this.lastSelectedChannel != null)
            {
                // Every parameter's channel is set, selected only if its name equals the recorded
                // channel's name, so channels sharing that name are all reselected and all others
                // are deselected.
                this.lastSelectedChannel.ModuleAttribute.Parameters
                    .ForEach(p => p.Channel.Selected = p.Channel.Name == this.lastSelectedChannel.Channel.Name);
            }

            base.Undo();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Set parameter for selection/deselection types
        /// </summary>
        /// <param name="parameter">Parameter for selection/deselection operation</param>
        /// <param name="value">Select if true and deselect if false</param>
        private void SetParameterSelection(ModuleAttributeParameter parameter, bool value)
        {
            // The first parameter with a matching Name gets the flag, which can be a different
            // object than the one passed in when names repeat; if none matches, nothing changes.
            ModuleAttributeParameter selectedParameter = parameter.ModuleAttribute.Parameters
                .FirstOrDefault(p => p.Name == parameter.Name);
            if (selectedParameter != null)
            {
                selectedParameter.IsSelected = value;
            }
        }

        #endregion
    }
}
