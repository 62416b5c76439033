/*
 * Edits a list of strings as comma-separated text in a watermark text box, suggesting completions
 * from AvailableItems as the user types. Typing raises OnTextChanged, which runs SuggestHint;
 * SuggestHint uses TryGetCurrentItemData to find the item under the caret and GetHint to choose a
 * completion, which is appended as selected text. Return or comma accept that selection in
 * OnPreviewKeyDown. Losing focus commits the parsed items, either to CommitChangesCommandOverride
 * or by diffing them into AssignedItems. The IgnoreTextChanges and IgnoreCollectionChanges flags
 * stop the control's own edits from re-triggering hinting or text refreshes, and RefreshText
 * rebuilds the text from AssignedItems.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;


namespace BelraLor.Controls
{
    /// <summary>
    /// A textbox control which supports hint text suggestion and multiple item assignment.
    /// </summary>
    public sealed class TextBoxHintListEditor : WatermarkTextBox, IWeakEventListener
    {
        static TextBoxHintListEditor()
        {
            // Points the default style key at this type, so WPF looks up a theme style for
            // TextBoxHintListEditor instead of reusing the base text box style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxHintListEditor), new FrameworkPropertyMetadata(typeof(TextBoxHintListEditor)));
        }

        /// <summary>
        /// Gets or sets the value indicating the list of available hint items.
        /// </summary>
        public ICollection<string> AvailableItems
        {
            get { return (ICollection<string>)GetValue(AvailableItemsProperty); }
            set { SetValue(AvailableItemsProperty, value); }
        }

        /// <summary>
        /// Dependency property for <see cref="AvailableItems"/>.
        /// </summary>
        public static readonly DependencyProperty AvailableItemsProperty = DependencyProperty.Register(
            "AvailableItems",
            typeof(ICollection<string>),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the value indicating the the list of assigned items.
        /// </summary>
        public ICollection<string> AssignedItems
        {
            get { return (ICollection<string>)GetValue(AssignedItemsProperty); }
            set { SetValue(AssignedItemsProperty, value); }
        }

        /// <summary>
        /// Dependecy property for <see cref="AssignedItems"/>.
        /// </summary>
        public static readonly DependencyProperty AssignedItemsProperty = DependencyProperty.Register(
            "AssignedItems",
            typeof(ICollection<string>),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(null, OnAssignedItemsChanged));

        /// <summary>
        /// Moves the weak collection-changed subscription from the old AssignedItems to the new
        /// one, refreshing the text in between. Through the weak event manager the collection holds
        /// no strong reference to the control. A collection that does not implement
        /// INotifyCollectionChanged is still shown, but later in-place edits to it go unnoticed.
        /// </summary>
        private static void OnAssignedItemsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (TextBoxHintListEditor)sender;

            var oldCollection = e.OldValue as INotifyCollectionChanged;
            if (null != oldCollection) {
                CollectionChangedEventManager.RemoveListener(oldCollection, control);
            }

            control.RefreshText();

            var newCollection = e.NewValue as INotifyCollectionChanged;
            if (null != newCollection) {
                CollectionChangedEventManager.AddListener(newCollection, control);
            }
        }

        /// <summary>
        /// Forwards an event only when it comes from the collection currently in AssignedItems, so
        /// a subscription left on a replaced collection is ignored and reported as unhandled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CollectionChangedEventManager) && sender == this.AssignedItems)
            {
                this.OnAssignedItemsCollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                return true;
            }

            return false;
        }

        private void OnAssignedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Skipped while OnLostKeyboardFocus applies its own adds and removes, so the text is
            // rebuilt once at the end rather than after each change.
            if (!this.IgnoreCollectionChanges)
            {
                this.RefreshText();
            }
        }

        /// <summary>
        /// In multiple mode the text is rebuilt from AssignedItems, e.g. ["red", "blue"] becomes
        /// "red, blue", and a null collection leaves the text unchanged. In single mode Text is
        /// re-read from its binding source instead, which discards typed text that was never pushed
        /// back.
        /// </summary>
        private void RefreshText()
        {
            if (this.CanAssignMultiple)
            {
                if (null != this.AssignedItems)
                {
                    this.SetCurrentText(String.Join(", ", this.AssignedItems));
                }
            }
            else
            {
                BindingExpression be = this.GetBindingExpression(TextProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether hints are enabled.
        /// </summary>
        public bool IsHintsEnabled
        {
            get { return (bool)GetValue(IsHintsEnabledProperty); }
            set { SetValue(IsHintsEnabledProperty, value); }
        }

        /// <summary>
        /// Dependency property for <see cref="IsHintsEnabled"/>.
        /// </summary>
        public static readonly DependencyProperty IsHintsEnabledProperty = DependencyProperty.Register(
            "IsHintsEnabled",
            typeof(bool),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets or sets the value indicating whether multiple items can be assigned and managed.
        /// </summary>
        public bool CanAssignMultiple
        {
            get { return (bool)GetValue(CanAssignMultipleProperty); }
            set { SetValue(CanAssignMultipleProperty, value); }
        }

        /// <summary>
        /// Dependency property for <see cref="CanAssignMultiple"/>.
        /// </summary>
        public static readonly DependencyProperty CanAssignMultipleProperty = DependencyProperty.Register(
            "CanAssignMultiple",
            typeof(bool),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets or sets the value indicating whether changes to the item collection can be pushed to a source,
        /// defaults to <see cref="CommitChangesCommandOverride"/> if defined.
        /// </summary>
        public bool CanCommitChanges
        {
            get { return (bool)GetValue(CanCommitChangesProperty); }
            set { SetValue(CanCommitChangesProperty, value); }
        }

        /// <summary>
        /// Dependency property for <see cref="CanCommitChanges"/>.
        /// </summary>
        public static readonly DependencyProperty CanCommitChangesProperty = DependencyProperty.Register(
            "CanCommitChanges",
            typeof(bool),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gets or sets the command used to commit changes.
        /// </summary>
        public ICommand CommitChangesCommandOverride
        {
            get { return (ICommand)GetValue(CommitChangesCommandOverrideProperty); }
            set { SetValue(CommitChangesCommandOverrideProperty, value); }
        }

        /// <summary>
        /// Dependency property for <see cref="CommitChangesCommandOverride"/>.
        /// </summary>
        public static readonly DependencyProperty CommitChangesCommandOverrideProperty = DependencyProperty.Register(
            "CommitChangesCommandOverride",
            typeof(ICommand),
            typeof(TextBoxHintListEditor),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the current textbox text value without triggering value changes for any assignments.
        /// This method is used when changes initiated within the control need to be applied without both a full
        /// re-assignment via Binding re-evaluation and a trip to the ViewModel.
        /// </summary>
        /// <param name="value">Value to set the text to</param>
        private void SetCurrentText(string value)
        {
            // SetCurrentValue changes the value without replacing a binding on Text with a local
            // value, so later binding updates still reach the control.
            this.SetCurrentValue(TextBox.TextProperty, value);
        }

        /// <summary>
        /// Re-entrancy guards: IgnoreTextChanges blocks hinting while SuggestHint rewrites the
        /// text, and IgnoreCollectionChanges blocks refreshes while a commit edits AssignedItems.
        /// </summary>
        private bool IgnoreTextChanges { get; set; }
        private bool IgnoreCollectionChanges { get; set; }
        /// <summary>
        /// A new Regex is built on each access. Spaces split items as well as commas: "dark red,
        /// blue" yields "dark", "red" and "blue".
        /// </summary>
        private Regex ItemSplitterRegex
        {
            // match a string of at least one character that is not whitespace nor a comma
            get { return new Regex(@"([^,\s])+"); }
        }

        /// <summary>
        /// Commits only when CanCommitChanges is set. If CommitChangesCommandOverride is set and
        /// its CanExecute allows it, the parsed items go to that command; otherwise AssignedItems
        /// is diffed against them. Example: assigned {a, b}, text "b, c", available {a, b, c}: a is
        /// removed, c is added, and the refresh writes "b, c".
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (this.CanCommitChanges)
            {
                this.IgnoreCollectionChanges = true;

                // Materialized once so the command and both diff passes see the same list; Except
                // yields distinct items, so typing "a, a" adds a single a.
                var newItems = GetCurrentItems().ToList();
                if (this.CommitChangesCommandOverride != null)
                {
                    if (this.CommitChangesCommandOverride.CanExecute(newItems))
                    {
                        this.CommitChangesCommandOverride.Execute(newItems);
                    }
                }
                else if (null != this.AssignedItems)
                {
                    foreach (string removedItem in this.AssignedItems.Except(newItems).ToList())
                    {
                        this.AssignedItems.Remove(removedItem);
                    }
                    // Only items found in AvailableItems are added; unknown typed words are
                    // dropped and disappear at the following refresh. A null AvailableItems adds
                    // nothing.
                    foreach (string addedItem in newItems.Except(this.AssignedItems).Intersect(this.AvailableItems ?? Enumerable.Empty<string>()).ToList())
                    {
                        this.AssignedItems.Add(addedItem);
                    }
                }

                this.IgnoreCollectionChanges = false;
                this.RefreshText();
            }

            base.OnLostKeyboardFocus(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Hinting runs only for the user's own typing: it needs keyboard focus and enabled
            // hints, and no hint may already be in progress, because SuggestHint's SetCurrentText
            // raises TextChanged again.
            if (this.IsKeyboardFocusWithin && this.IsHintsEnabled && !this.IgnoreTextChanges)
            {
                this.IgnoreTextChanges = true;
                this.SuggestHint();
                this.IgnoreTextChanges = false;
            }

            base.OnTextChanged(e);
        }

      
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Return accepts a selected hint by collapsing the selection to the end of the current
            // item. It then clears focus, which runs the commit in OnLostKeyboardFocus.
            if (e.Key == Key.Return)
            {
                string currentItem;
                int currentItemStartIndex;
                int currentItemEndIndex;
                if (this.TryGetCurrentItemData(out currentItem, out currentItemStartIndex, out currentItemEndIndex))
                {
                    if (this.SelectionLength > 0 || currentItemEndIndex == this.CaretIndex)
                    {
                        // If hint text exists then override the end result to the hint text
                        this.SelectionStart = currentItemEndIndex;
                        this.SelectionLength = 0;
                    }
                }

                Keyboard.ClearFocus();
            }
            else if (e.Key == Key.OemComma && this.CanAssignMultiple)
            {
                // In multiple mode, a comma typed at the end of an item or over a selected hint
                // accepts the hint and inserts ", " after the item. Marking the key handled keeps
                // the comma from also being typed. Example: "re" shows as "Red" with "d" selected,
                // and the comma gives "Red, " with the caret at 5. Elsewhere the comma is typed
                // normally.
                string currentItem;
                int currentItemStartIndex;
                int currentItemEndIndex;
                if (this.TryGetCurrentItemData(out currentItem, out currentItemStartIndex, out currentItemEndIndex))
                {
                    if (this.SelectionLength > 0 || currentItemEndIndex == this.CaretIndex)
                    {
                        this.SetCurrentText(this.Text.Insert(currentItemEndIndex, ", "));
                        this.SelectionStart = currentItemEndIndex + 2;
                        this.SelectionLength = 0;
                        e.Handled = true;
                    }
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Single mode yields the whole text as one item, even when it is empty.
        /// </summary>
        private IEnumerable<string> GetCurrentItems()
        {
            if (this.CanAssignMultiple)
            {
                foreach (Match match in this.ItemSplitterRegex.Matches(this.Text))
                {
                    string item = match.Groups[0].Value;
                    yield return item;
                }
            }
            else
            {
                yield return this.Text;
            }
        }

        /// <summary>
        /// Finds the item whose span contains the caret; a caret just after the item's last
        /// character counts, one before its first does not. Example: in "red, blue", caret 3 gives
        /// "red" spanning 0..3, while caret 4 finds nothing and returns false. Matches are
        /// separated by at least one character, so at most one qualifies.
        /// </summary>
        private bool TryGetCurrentItemData(out string currentItem, out int currentItemStartIndex, out int currentItemEndIndex)
        {
            if (this.CanAssignMultiple)
            {
                var caretIndex = this.CaretIndex;
                currentItem = String.Empty;
                currentItemStartIndex = -1;
                currentItemEndIndex = -1;

                foreach (Match match in this.ItemSplitterRegex.Matches(this.Text))
                {
                    string item = match.Groups[0].Value;
                    // item is valid if it was entered before the caret and the end of its text is after the caret as well
                    if (match.Index < caretIndex && match.Index + match.Length >= caretIndex)
                    {
                        currentItem = item;
                        currentItemStartIndex = match.Index;
                        currentItemEndIndex = match.Index + match.Length;
                    }
                }

                return !String.IsNullOrEmpty(currentItem) && currentItemStartIndex >= 0 && currentItemEndIndex > currentItemStartIndex;
            }
            else {
                currentItem = this.Text;
                currentItemStartIndex = 0;
                currentItemEndIndex = this.Text.Length;

                return !String.IsNullOrEmpty(currentItem);
            }
        }

        private void SuggestHint()
        {
            string currentItem;
            int currentItemStartIndex;
            int currentItemEndIndex;
            bool hasValidCurrentItem = this.TryGetCurrentItemData(out currentItem, out currentItemStartIndex, out currentItemEndIndex);

            // Hints only when the caret sits at the end of the current item and neither Backspace
            // nor Delete is held, so deleting characters does not immediately re-append the hint.
            if (this.SelectionStart == currentItemEndIndex && !Keyboard.IsKeyDown(Key.Back) && !Keyboard.IsKeyDown(Key.Delete) && hasValidCurrentItem)
            {
                string hint = this.GetHint(currentItem);

                if (!String.IsNullOrEmpty(hint))
                {
                    // Let's append the hint now
                    int selectionStart = currentItemEndIndex;
                    // The typed item is replaced by the hint, which may change its letter case.
                    // Only the added tail is selected, so further typing overwrites it. Example:
                    // item "re" at 0..2 with hint "Red" gives length 0+3-2 = 1, and the text
                    // becomes "Red" with "d" selected.
                    int selectionLength = currentItemStartIndex + hint.Length - selectionStart;

                    string newText = this.Text;
                    newText = newText.Remove(currentItemStartIndex, currentItemEndIndex - currentItemStartIndex);
                    newText = newText.Insert(currentItemStartIndex, hint);
                    
                    this.SetCurrentText(newText);
                    this.SelectionStart = selectionStart;
                    this.SelectionLength = selectionLength >= 0 ? selectionLength : 0;
                }
                else
                {
                    this.SelectionStart = currentItemEndIndex;
                }
            }
        }

        /// <summary>
        /// Items already entered elsewhere in the text are excluded, so they are not suggested
        /// twice. Matching ignores case and prefers an exact match over a prefix; each takes the
        /// first hit in AvailableItems order, so with ["Redwood", "Red"] the text "red" returns
        /// "Red". The result is empty for null AvailableItems, empty text or no match.
        /// </summary>
        private string GetHint(string text)
        {
            if (null != this.AvailableItems)
            {
                var otherItems = this.GetCurrentItems().Where(item => item != text);
                var availableItems = this.AvailableItems.Except(otherItems);

                if (!String.IsNullOrEmpty(text))
                {
                    var l_text = text.ToLower();
                    foreach (string item in availableItems)
                    {
                        if (item.ToLower().Equals(l_text))
                        {
                            return item;
                        }
                    }
                    foreach (string item in availableItems)
                    {
                        if (item.ToLower().StartsWith(l_text))
                        {
                            return item;
                        }
                    }
                }
            }

            return string.Empty;
        }
    }
}
