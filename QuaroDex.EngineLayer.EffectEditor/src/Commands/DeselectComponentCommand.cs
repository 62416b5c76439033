using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to deselect component.
    /// </summary>
    internal class DeselectComponentCommand : InsignificantCommand
    {
        /// <summary>
        ///     Targer Component.
        /// </summary>
        private readonly Component component;

        /// <summary>
        ///     Constructor of Deselect Component command.
        /// </summary>
        /// <param name="component">Component to deselect.</param>
        /// <exception cref="System.ArgumentNullException">Component shouldn't be null.</exception>
        public DeselectComponentCommand(Component component)
            : base("Deselect Component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            this.component = component;
        }

        /// <summary>
        ///     Performs Deselect Component command.
        /// </summary>
        public override void Do()
        {
            this.component.Selected = false;
            base.Do();
        }

        /// <summary>
        ///     Undoes Deselect Component command.
        /// </summary>
        public override void Undo()
        {
            this.component.Selected = true;
            base.Undo();
        }

        /// <summary>
        ///     Performs Deselect command again.
        /// </summary>
        public override void Redo()
        {
            this.component.Selected = false;
            base.Redo();
        }

        /// <summary>
        ///     Creates command that deselect all components, that are selected at this moment.
        /// </summary>
        /// <param name="components">Components, that should be deselected, if they are selected.</param>
        /// <returns>Deselect command or null if all components are deselected. </returns>
        public static Command CreateDeselectCommand(Component[] components)
        {
            // A null or empty array yields no command at all, so callers must check for null
            // before adding the result anywhere.
            if (components == null)
            {
                return null;
            }

            if (components.Length == 0)
            {
                return null;
            }

            // A single component gets its own command directly, without a wrapping "Deselect All"
            // command.
            if (components.Length == 1)
            {
                return components[0].Selected ? new DeselectComponentCommand(components[0]) : null;
            }

            // For several components, one command holds a child per component, so the whole set is
            // undone and redone as one step.
            Command deselectCommand = new InsignificantCommand("Deselect All");
            int selectedCount = 0;
            foreach (Component tempComponent in components)
            {
                // A child is created only for a component that is selected at this moment.
                if (tempComponent.Selected)
                {
                    deselectCommand.Commands.Add(new DeselectComponentCommand(tempComponent));
                    selectedCount++;
                }
            }

            return selectedCount > 0 ? deselectCommand : null;
        }
    }
}
