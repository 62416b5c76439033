using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace BelraLor.Controls
{
    /// <summary>
    /// An editable combo box whose list shows only the items containing the typed text (case
    /// ignored). Choosing an item from the list, or pressing Enter, commits the selection.
    /// </summary>
    public class FilteredComboBox : ComboBox
    {
        /// <summary>
        /// While true, text changes do not filter the list (e.g. while the text is set from the
        /// selected item).
        /// </summary>
        protected bool ignoreFilterTextChanged = true;

        private string m_FilterText = string.Empty;

        public FilteredComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        /// <summary>
        /// Raised when the user confirms the selected item.
        /// </summary>
        public event EventHandler SelectedItemCommited;

        protected virtual void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (ignoreFilterTextChanged)
                return;

            m_FilterText = Text ?? string.Empty;
            RefreshFilter();
            if (!IsDropDownOpen && IsKeyboardFocusWithin)
                IsDropDownOpen = true;
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            ignoreFilterTextChanged = false;
            base.OnDropDownOpened(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            ignoreFilterTextChanged = true;
            m_FilterText = string.Empty;
            RefreshFilter();
            base.OnDropDownClosed(e);
            if (SelectedItem != null)
                OnSelectedItemCommited();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter && SelectedItem != null)
            {
                IsDropDownOpen = false;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected virtual void OnSelectedItemCommited()
        {
            var handler = SelectedItemCommited;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void RefreshFilter()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource ?? Items);
            if (view == null)
                return;
            if (string.IsNullOrEmpty(m_FilterText))
                view.Filter = null;
            else
                view.Filter = item => item != null && GetItemText(item).IndexOf(m_FilterText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private string GetItemText(object item)
        {
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                var property = item.GetType().GetProperty(DisplayMemberPath);
                if (property != null)
                    return Convert.ToString(property.GetValue(item, null));
            }
            return item.ToString();
        }
    }
}
