/*
 * Keeps an undo/redo history of Command objects in one list, with stackMarker indexing the last
 * applied command, so entries above it are the redo tail. Do, JoinAndDo and the list overloads
 * first discard that tail, apply the command, append it and move the marker to the end. Undo,
 * Redo, UndoAll and RevertToClean only move the marker and call the command's Undo or Redo.
 * Modified compares the marker with the anchor saved by MarkAsClean. Each change is reported
 * through ModifiedStatusChanged, with a flag telling whether a significant command was involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlnoTix;
using EditorFramework;
using UiLibrary.Documents;

namespace UiLibrary.Commands
{
    public class CommandStack
    {

        #region Constructor

        public CommandStack()
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// History in execution order; entries above stackMarker are undone and can be redone.
        /// </summary>
        readonly List<Command> commands = new List<Command>();

        /// <summary>
        /// Index of the last applied command; -1 when nothing is applied, up to commands.Count - 1
        /// when nothing can be redone.
        /// </summary>
        int stackMarker = -1;

        /// <summary>
        /// Marker position at the last MarkAsClean; -1 means the clean state is the empty stack,
        /// and it is reset to -1 when the commands above it are discarded or a significant
        /// command joins the one at it.
        /// </summary>
        int modifiedAnchor = -1;

        public bool CanUndo
        {
            get
            {
                return (stackMarker >= 0) && (commands.Count > 0);
            }
        }

        public bool CanRedo
        {
            get
            {
                return (stackMarker < (commands.Count - 1));
            }
        }

        public bool Modified
        {
            get
            {
                // Only the commands between the clean point and the marker, in either direction,
                // are checked, and insignificant ones are ignored. With anchor 1 and marker 3,
                // indices 2 and 3 are checked; with anchor 2 and marker 0, the undone commands at
                // 1 and 2 are checked.
                if (modifiedAnchor != stackMarker)
                {
                    int i = Math.Min(stackMarker, modifiedAnchor) + 1;
                    int max = Math.Max(stackMarker, modifiedAnchor);
                        Command c;
                        while (i <= max)
                        {
                            c = commands[i];
                            if (c.Significant)
                            {
                                return true;
                            }
                            i++;
                        }
                
                }
                return false;
            }
        }

        public string UndoCommandName
        {
            get
            {
                if (CanUndo)
                {
                    return commands[stackMarker].Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string RedoCommandName
        {
            get
            {
                if (CanRedo)
                {
                    return commands[stackMarker + 1].Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion Properties

        #region Public methods


        #region Undo/Redo

        public event ModifiedStatusEventHandler ModifiedStatusChanged;

        public void Undo()
        {
            if (CanUndo)
            {
                // Post-decrement reads the command at the marker, then moves the marker below it,
                // so it becomes the first redo entry.
                var command = commands[stackMarker--];
                command.Undo();
                NotifyModifiedStatusChanged(command.Significant);
            }
        }

        /// <summary>
        /// The event is raised once after the whole loop, flagged significant if any undone command
        /// was.
        /// </summary>
        public void UndoAll()
        {
            bool signifiant = false;
            while (CanUndo)
            {
                var command = commands[stackMarker--];
                signifiant =  signifiant || command.Significant;
                command.Undo();
            }
            NotifyModifiedStatusChanged(signifiant);
        }

        /// <summary>
        /// Goes back to the state of the last MarkAsClean: undoes the commands done since then, or
        /// redoes the ones undone since then.
        /// </summary>
        public void RevertToClean()
        {
            // Modified is read before the marker moves, so the event reports whether the state had
            // differed from the clean point.
            bool significant = Modified;
            while (stackMarker > modifiedAnchor)
            {
                commands[stackMarker--].Undo();
            }
            while (stackMarker < modifiedAnchor)
            {
                commands[++stackMarker].Redo();
            }
            NotifyModifiedStatusChanged(significant);
        }

        public void Redo()
        {
            if (CanRedo)
            {
                // Pre-increment moves onto the first undone command and reapplies it.
                var command = commands[++stackMarker];
                command.Redo();
                NotifyModifiedStatusChanged(command.Significant);
            }
        }

        public void Do(Command command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // A new command invalidates the redo tail, so it is dropped before the command runs.
            FlushAboveMarker();
            command.Do();
            commands.Add(command);
            stackMarker = commands.Count - 1;
            NotifyModifiedStatusChanged(command.Significant);
        }

        public void JoinAndDo(Command command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            FlushAboveMarker();
            command.Do();
            // After FlushAboveMarker the marker is always the last index, so commands[stackMarker]
            // is valid whenever the list is non-empty.
            if (commands.Count > 0 &&  commands[stackMarker].GetType() == command.GetType())
            {
                
                // A command of the same runtime type absorbs the previous top entry into its
                // Commands list and replaces it, so one Undo covers both.
                command.Commands.Add(commands[stackMarker]);
                // The clean point was the removed entry; once it is merged into a significant
                // command, it no longer exists on the stack.
                if (modifiedAnchor == stackMarker && command.Significant)
                {
                    modifiedAnchor = -1;
                }
                commands.RemoveAt(stackMarker);
            }
            commands.Add(command);
            stackMarker = commands.Count - 1;
            NotifyModifiedStatusChanged(command.Significant);
        }

        public void Do(params Command[] commandsToDo)
        {
            if ((commandsToDo == null) || (commandsToDo.Length == 0))
            {
                throw new ArgumentNullException("commandsToDo");
            }
            // Null entries are dropped; if every entry was null, the empty list makes the list
            // overload throw.
            Do(commandsToDo.Where( c => (c != null)).ToList());
        }

        public void Do(List<Command> commandsToDo)
        {
            if ((commandsToDo == null) || (commandsToDo.Count == 0))
            {
                throw new ArgumentNullException("commandsToDo");
            }
            FlushAboveMarker();
            bool isSignificant = false;
            // If a command's Do throws, the commands already applied stay on the stack, the
            // failing one is not added, and the finally block still moves the marker and raises
            // the event before the exception propagates.
            try
            {
                commandsToDo.ForEach(c =>
                                         {
                                             c.Do();
                                             commands.Add(c);
                                             isSignificant = isSignificant || c.Significant;
                                         });
            }
            finally
            {
                stackMarker = commands.Count - 1;
                NotifyModifiedStatusChanged(isSignificant);
            }
        }

        void FlushAboveMarker()
        {
            if (CanRedo)
            {
                commands.RemoveRange(stackMarker + 1, commands.Count - stackMarker -1 );
                // If the clean point lay in the discarded tail, it can no longer be reached.
                if (modifiedAnchor > stackMarker)
                {
                    modifiedAnchor = -1;
                }
            }
        }

        public void MarkAsClean()
        {
            // The previous Modified value is passed as the flag, so listeners learn whether
            // marking actually cleared a significant change.
            var old = Modified;
            modifiedAnchor = stackMarker;
            NotifyModifiedStatusChanged(old);
        }

        public void Clear()
        {
            // Moving the marker to -1 first makes every entry part of the redo tail, so
            // FlushAboveMarker removes them all; no command is undone and no event is raised.
            stackMarker = -1;
            FlushAboveMarker();
        }

        #endregion

        /// <summary>
        /// Raises the event without touching the stack.
        /// </summary>
        public void Modify(bool significant)
        {
            NotifyModifiedStatusChanged(significant);
        }

        #endregion

        #region Private methods

        void NotifyModifiedStatusChanged(bool significant)
        {
            // Copying the delegate to a local means the null check and the invocation use the same
            // handler list.
            var handler = ModifiedStatusChanged;
            if (handler != null)
            {
                handler(this, new ModifiedStatusEventArgs() { SignificantChange = significant});
            }
        }

        #endregion

        public void DoAsync(Command command)
        {
            // The command is not run now: the executor is registered with the tick service and
            // runs it on its first update.
            MacrosHelper.GetService<TickService>().AddUpdateableObject(new AsyncCommandExecuter(command, this));
        }

        class AsyncCommandExecuter : IUpdateable
        {
            readonly Command m_Command;
            readonly CommandStack m_CommandStack;

            public AsyncCommandExecuter(Command command, CommandStack commandStack)
            {
                m_Command = command;
                m_CommandStack = commandStack;
            }

            public void Update(double currentTime, float deltaTime)
            {
                // Runs the command through the ordinary Do path, then unregisters so it executes
                // only once.
                m_CommandStack.Do(m_Command);
                MacrosHelper.GetService<TickService>().RemoveUpdateableObject(this);
            }
        }
    }
}
