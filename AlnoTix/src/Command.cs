/*
 * Groups the operations performed by one user action into a single undoable unit, with a display
 * identifier and an icon index. Operations are appended as the action runs. Undo then replays them
 * newest first, while Redo and Finish run oldest first, so a later operation is always undone
 * before the ones added ahead of it. The subclasses only preset the identifier text and override
 * IconIndex with fixed values. None of them changes how operations are stored or replayed.
 */
namespace AlnoTix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for a command.
    /// Contains a list of operations.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// Display text of the command. It starts empty and is filled by a subclass constructor or
        /// by the Identifier setter.
        /// </summary>
        protected string m_Id;

        /// <summary>
        /// List of undoable operations.
        /// </summary>
        private List<IOperation> m_operations;

        public Command()
        {
            this.m_Id = "";
            this.m_operations = new List<IOperation>();
        }

        public virtual string Identifier
        {
            get => this.m_Id;
            set => this.m_Id = value;
        }

        /// <summary>
        /// Subclasses override this with fixed values, and several share one: Create and Clone both
        /// return 1, and Select and Deselect both return 0 like the base.
        /// </summary>
        public virtual int IconIndex => 0;

        public int OperationCount => this.m_operations.Count;

        public void AddOperation(IOperation operation) => this.m_operations.Add(operation);

        /// <summary>
        /// Searches in insertion order, so when identifiers repeat the first operation added wins.
        /// Returns null when nothing matches. CompareTo is culture-sensitive, and a null argument
        /// never matches because any string compares greater than null.
        /// </summary>
        public IOperation GetOperation(string identifier)
        {
            foreach (IOperation item in this.m_operations)
            {
                if (item.Identifier.CompareTo(identifier) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first operation with that identifier. An unknown identifier is ignored.
        /// </summary>
        public void RemoveOperation(string identifier)
        {
            IOperation operation = this.GetOperation(identifier);
            if (operation != null)
            {
                this.m_operations.Remove(operation);
            }
        }

        /// <summary>
        /// Needs at least one operation, because on an empty list RemoveAt(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveLastOperation() => this.m_operations.RemoveAt(this.m_operations.Count - 1);

        /// <summary>
        /// Undo
        /// </summary>
        public void Undo()
        {
            // Walks from the last index down to 0. For operations A, B and C added in that order,
            // the calls are C.Undo, B.Undo, A.Undo. With no operations, nothing runs.
            for (int index = this.m_operations.Count - 1; index > -1; index--)
            {
                this.m_operations[index].Undo();
            }
        }

        /// <summary>
        /// Redo
        /// </summary>
        public void Redo()
        {
            // Replays in insertion order (A, B, C), the reverse of Undo, so undoing and then
            // redoing restores the original sequence.
            foreach (IOperation operation in this.m_operations)
            {
                operation.Redo();
            }
        }

        /// <summary>
        /// Finish
        /// </summary>
        public void Finish()
        {
            // Calls Finish on every operation in insertion order. Nothing is removed from the
            // list.
            foreach (IOperation operation in this.m_operations)
            {
                operation.Finish();
            }
        }
    }

    /// <summary>
    /// Command for select.
    /// </summary>
    public class SelectCommand : Command
    {
        public SelectCommand()
        {
            this.m_Id = "Select object(s)";
        }

        public override int IconIndex => 0;
    }

    /// <summary>
    /// Command for deselect.
    /// </summary>
    public class DeselectCommand : Command
    {
        public DeselectCommand()
        {
            this.m_Id = "Deselect object(s)";
        }

        public override int IconIndex => 0;
    }

    /// <summary>
    /// Command for translate.
    /// </summary>
    public class TranslateCommand : Command
    {
        public TranslateCommand()
        {
            this.m_Id = "Translate object(s)";
        }

        public override int IconIndex => 2;
    }

    /// <summary>
    /// Command for rotate.
    /// </summary>
    public class RotateCommand : Command
    {
        public RotateCommand()
        {
            this.m_Id = "Rotate object(s)";
        }

        public override int IconIndex => 3;
    }

    /// <summary>
    /// Command for create.
    /// </summary>
    public class CreateCommand : Command
    {
        /// <summary>
        /// Sets no identifier, so it stays the empty string from the base constructor unless the
        /// Identifier setter is used.
        /// </summary>
        public CreateCommand()
        {
        }

        public override int IconIndex => 1;
    }

    /// <summary>
    /// Command for property.
    /// </summary>
    public class PropertyCommand : Command
    {
        /// <summary>
        /// Example: prop "Color" gives the identifier "Color changed".
        /// </summary>
        public PropertyCommand(string prop)
        {
            this.m_Id = prop + " changed";
        }

        public override int IconIndex => 4;
    }

    /// <summary>
    /// Command for property.
    /// </summary>
    public class EntityPropertyCommand : Command
    {
        public EntityPropertyCommand(string prop, string entity)
        {
            // For prop "Color" and entity "Lamp", the three pieces concatenate to "Property
            // 'Color' changed (Lamp)".
            string[] textArray1 = new[] { "Property '" + prop, "' changed (" + entity, ")" };
            this.m_Id = string.Concat(textArray1);
        }

        public override int IconIndex => 4;
    }

    /// <summary>
    /// Command for cloning.
    /// </summary>
    public class CloneCommand : Command
    {
        public CloneCommand()
        {
            this.m_Id = "Clone object(s)";
        }

        public override int IconIndex => 1;
    }

    /// <summary>
    /// Command for delete.
    /// </summary>
    public class DeleteCommand : Command
    {
        public DeleteCommand()
        {
            this.m_Id = "Delete object(s)";
        }

        public override int IconIndex => 7;
    }

    /// <summary>
    /// Command for terrain editing.
    /// </summary>
    public class TerrainCommand : Command
    {
        public TerrainCommand(string @params)
        {
            // Prefixes the caller's text, so "raise" gives "Terrain raise". The Wall and Dialog
            // commands build their identifiers the same way.
            this.m_Id = "Terrain " + @params;
        }

        public override int IconIndex => 5;
    }

    /// <summary>
    /// Command for walls
    /// </summary>
    public class WallCommand : Command
    {
        public WallCommand(string @params)
        {
            this.m_Id = "Wall " + @params;
        }

        public override int IconIndex => 6;
    }

    /// <summary>
    /// Command for dialogs and dialogues
    /// </summary>
    public class DialogCommand : Command
    {
        public DialogCommand(string @params)
        {
            this.m_Id = "Dialog " + @params;
        }

        public override int IconIndex => 4;
    }
}
