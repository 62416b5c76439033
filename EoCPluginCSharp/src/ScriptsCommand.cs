/*
 * WPF command that takes an ObservableCollection<object> parameter and passes its ScriptItem
 * entries, as a new list, to the handler given to the constructor. CanExecute always returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace EoCPluginCSharp
{
    public class ScriptsCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public ScriptsCommand(ExecuteHandler action)
        {
            Executed = action;
            CanExecuteChanged?.Invoke(this, null);
        }

        public void Execute(object parameter)
        {
            // Any other parameter type, including null, is ignored and the handler is not called.
            // Elements that are not ScriptItem are dropped, so the handler may receive an empty
            // list.
            if (parameter is System.Collections.ObjectModel.ObservableCollection<object> observableCollection)
            {
                var scriptItems = observableCollection.OfType<ScriptItem>();
                if (scriptItems != null)
                {
                    Executed?.Invoke(scriptItems.ToList<ScriptItem>());
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event ExecuteHandler Executed;
        public delegate void ExecuteHandler(List<ScriptItem> selectedScripts);
    }
}
