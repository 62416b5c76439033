using System.Collections.Generic;
using System.Linq;

namespace UiLibrary.Commands
{
    /// <summary>
    /// Undoable step kept on a document's CommandStack. A command may hold child commands: they are
    /// done and redone in order before the command's own change, and undone in reverse order after
    /// it, so one undo step can cover several changes.
    /// </summary>
    public class Command
    {
        public Command(string name)
            : this(name, true)
        {
        }

        public Command(string name, bool significant, params Command[] commands)
        {
            Name = name;
            Significant = significant;
            if (commands != null)
            {
                Commands.AddRange(commands.Where(c => c != null));
            }
        }

        public string Name { get; }

        /// <summary>
        /// A significant command marks the document as modified; an insignificant one (selection,
        /// expansion, scrolling) is undoable but leaves the modified state alone.
        /// </summary>
        public bool Significant { get; }

        public List<Command> Commands { get; protected set; } = new List<Command>();

        public virtual void Do()
        {
            Commands.ForEach(c => c.Do());
        }

        public virtual void Undo()
        {
            for (int i = Commands.Count - 1; i >= 0; i--)
            {
                Commands[i].Undo();
            }
        }

        public virtual void Redo()
        {
            Commands.ForEach(c => c.Redo());
        }
    }
}
