/*
 * A command that passes the selected CombatGroupItem objects, as a list, to the handler given at
 * construction. It accepts either a typed ObservableCollection of CombatGroupItem or an
 * ObservableCollection of object, and it can always execute.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BelraLor;

namespace EoCPluginCSharp
{
    public class SelectGroupSubsetCommand : ICommand
    {
        public SelectGroupSubsetCommand(SelectGroupExecuteHandler action)
        {
            Executed = action;
            CanExecuteChanged?.Invoke(this, null);
        }

        public void Execute(object parameter)
        {
            var groupItems = parameter as ObservableCollection<CombatGroupItem>;
            if(groupItems != null)
            {
                Executed?.Invoke(groupItems.ToList());
            }

            // Generic classes are invariant, so a parameter matches at most one of the two casts
            // and the handler runs at most once. Any other parameter type does nothing.
            var itemCollection = parameter as ObservableCollection<object>;
            if(itemCollection != null)
            {
                // OfType keeps only the CombatGroupItem elements of a mixed collection; if there
                // are none, the handler still runs with an empty list.
                var castedItems = itemCollection.OfType<CombatGroupItem>();
                if(castedItems != null)
                {
                    Executed?.Invoke(castedItems.ToList());
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public event SelectGroupExecuteHandler Executed;
    }
}
