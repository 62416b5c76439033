/*
 * Turns a command parameter holding a selection into a list of names and passes it to one handler.
 * Execute takes Item entries by Name and string entries as they are, then invokes Executed.
 * CanExecute always allows running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace EoCPluginCSharp
{
    public class ItemCommand : ICommand
    {
        public delegate void ExecuteHandler(List<String> selectedScripts);
        public event ExecuteHandler Executed;

        public ItemCommand(ExecuteHandler action)
        {
            // Assigning the event inside the class replaces any earlier handlers, so only the
            // given action is called.
            this.Executed = action;
            CanExecuteChanged?.Invoke(this, null);
        }

        public void Execute(object parameter)
        {
            // Any parameter that is not an ObservableCollection of objects, including null, makes
            // Execute do nothing.
            ObservableCollection<object> selectedItems = parameter as ObservableCollection<object>;
            if (selectedItems != null)
            {
                List<String> selectedScripts = new List<String>();
                var items = selectedItems.OfType<Item>();
                if (items != null)
                {
                    foreach (Item item in items)
                    {
                        selectedScripts.Add(item.Name);
                    }
                }

                // Item names are added before strings, so in a mixed selection the list order can
                // differ from the selection order.
                var strings = selectedItems.OfType<String>();
                if (strings != null)
                {
                    selectedScripts.AddRange(strings);
                }

                this.Executed?.Invoke(selectedScripts);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
