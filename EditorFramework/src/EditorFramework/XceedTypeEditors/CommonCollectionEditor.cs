/*
 * Edits a list-valued property in a modal WinForms dialog built in code. A list box of the items
 * sits beside a property grid for the selected item, with Add, Remove, OK and Cancel buttons. Adds
 * and removes go to the list returned by Clone, and only OK hands that list back through the out
 * value for the base editor to store. Add is enabled only when ItemType finds an item type with a
 * public parameterless constructor.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace EditorFramework.XceedTypeEditors
{
    /// <summary>
    /// Dialog editor for list values: the items of a copy of the list are edited in a property grid,
    /// added and removed; OK stores the copy.
    /// </summary>
    public abstract class CommonCollectionEditor<T> : CommonDialogEditor<T> where T : class, IList, ICloneable, new()
    {
        protected override bool EditValue(T currentValue, out T newValue)
        {
            // A null current value starts from an empty new T, which the new() constraint allows.
            T copy = currentValue != null ? (T)currentValue.Clone() : new T();
            // Preset so the out value is the unchanged current list when the dialog is cancelled.
            newValue = currentValue;
            Type itemType = ItemType();

            using (Form form = new Form { Text = typeof(T).Name, Width = 600, Height = 400, StartPosition = FormStartPosition.CenterParent })
            {
                ListBox list = new ListBox { Dock = DockStyle.Left, Width = 200 };
                PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
                // Enabled only when an item type was found with a public parameterless
                // constructor, since the Add handler creates items with Activator.CreateInstance.
                Button add = new Button { Text = "Add", Dock = DockStyle.Left, Enabled = itemType != null && itemType.GetConstructor(Type.EmptyTypes) != null };
                Button remove = new Button { Text = "Remove", Dock = DockStyle.Left };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
                buttons.Controls.AddRange(new Control[] { ok, cancel, remove, add });
                form.Controls.Add(grid);
                form.Controls.Add(list);
                // WinForms docks controls in reverse order of adding, so the bottom panel and then
                // the left list take their space before the grid fills what remains.
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                foreach (object item in copy)
                {
                    list.Items.Add(item);
                }
                list.SelectedIndexChanged += (sender, e) => grid.SelectedObject = list.SelectedItem;
                // Reassigning the same item makes the list box re-read its text, so an edited
                // property shows in the list at once.
                grid.PropertyValueChanged += (sender, e) => list.Items[list.SelectedIndex] = list.SelectedItem;
                add.Click += (sender, e) =>
                {
                    object item = Activator.CreateInstance(itemType);
                    copy.Add(item);
                    // Items.Add returns the new index; selecting it also puts the new item in the
                    // grid through the SelectedIndexChanged handler.
                    list.SelectedIndex = list.Items.Add(item);
                };
                remove.Click += (sender, e) =>
                {
                    if (list.SelectedIndex >= 0)
                    {
                        // The copy and the list box keep the items in the same order, so one index
                        // serves both; the copy goes first because removing from the list box
                        // changes SelectedIndex.
                        copy.RemoveAt(list.SelectedIndex);
                        list.Items.RemoveAt(list.SelectedIndex);
                    }
                };

                if (form.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                newValue = copy;
                return true;
            }
        }

        /// <summary>
        /// The item type of the list, from its generic list base or its indexer.
        /// </summary>
        private static Type ItemType()
        {
            // Walks the base types, so a class deriving from List<X> yields X, and for T equal to
            // List<X> the first step already matches.
            for (Type type = typeof(T); type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            // Otherwise the type of the int indexer is used, which is object for an ArrayList;
            // null when neither is found, which leaves Add disabled.
            return typeof(T).GetProperty("Item", new[] { typeof(int) })?.PropertyType;
        }
    }
}
