/*
 * Removes a component from its track by clearing the component's Track, as an undoable command. A
 * static factory builds delete commands for a set of components. Do and Redo remember the current
 * track before clearing it, and Undo puts that track back.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class DeleteComponentCommand : Command
    {
        private Track track;
        private readonly Component component;

        public DeleteComponentCommand(Component component) : base("Delete Component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            this.component = component;
        }

        public override void Do()
        {
            track = component.Track;
            component.Track = null;

            base.Do();
        }

        public override void Undo()
        {
            component.Track = track;
            // The remembered track is cleared after restoring, and Redo reads it afresh from the
            // component.
            track = null;

            base.Undo();
        }

        public override void Redo()
        {
            track = component.Track;
            component.Track = null;

            base.Redo();
        }

        /// <summary>
        /// Returns null for a null or empty array and a single DeleteComponentCommand for one
        /// component. Otherwise it returns a Delete All command with one child per component, so
        /// three components give one parent with three children.
        /// </summary>
        public static Command CreateDeleteCommand(Component[] components)
        {
            if (components == null)
            {
                return null;
            }

            if(components.Length == 0)
            {
                return null;
            }
            else if (components.Length == 1)
            {
                return new DeleteComponentCommand(components[0]);
            }
            else
            {
                Command command = new Command("Delete All");

                foreach (Component component in components)
                {
                    command.Commands.Add(new DeleteComponentCommand(component));
                }

                return command;
            }
        }
    }
}
