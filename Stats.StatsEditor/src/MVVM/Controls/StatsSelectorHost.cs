/*
 * A WPF drop-down control lets the user pick a stats object, and the picking itself happens in a
 * Windows Forms selector embedded through a WindowsFormsHost. Three dependency properties keep
 * each other in step: setting SelectedStat writes SelectedStatName, and a new SelectedStatName is
 * looked up again through MStatsManager and written back to SelectedStat. AllowedStatTypes decides
 * which objects the selector lists. OnApplyTemplate finds the popup and host parts, and the
 * selector's events are wired only while the popup is open. Completing or cancelling a selection
 * closes the popup, while keys open it, clear the value, or copy and paste the name through the
 * clipboard.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Forms.Integration;
using EoCPlugin;

namespace Stats.StatsEditor.MVVM.Controls
{
    public sealed class StatSelectorDropDown : System.Windows.Controls.Control
    {
        public bool IsDropDownOpen
        {
            get { return (bool) GetValue(IsDropDownProperty); }
            set { SetValue(IsDropDownProperty, value); }
        }

        /// <summary>
        /// Set to true by typing and by arrow keys, and set back to false by CloseDropDown.
        /// </summary>
        public static readonly DependencyProperty IsDropDownProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool),
            typeof(StatSelectorDropDown), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedStatProperty = DependencyProperty.Register("SelectedStat", typeof(MStatsObject), typeof(StatSelectorDropDown),
            new PropertyMetadata(null, SelectedStatPropertyChangedCallback));

        /// <summary>
        /// Pushes the new object into the embedded selector once the template has been applied,
        /// then mirrors its name into SelectedStatName, using an empty string for null. That name
        /// change resolves the name and assigns SelectedStat again. The chain stops once an
        /// assignment leaves the value equal, since WPF raises no change callback then.
        /// </summary>
        private static void SelectedStatPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var stat = o as StatSelectorDropDown;

            var newValue = args.NewValue as MStatsObject;
            if (stat?.selectorHost != null)
            {
                stat.selectorHost.Selector.CurrentStatsObject = newValue;
            }

            if (stat != null)
            {
                stat.SelectedStatName = newValue == null ? string.Empty : newValue.Name;
            }
        }

        public MStatsObject SelectedStat
        {
            get { return (MStatsObject) GetValue(SelectedStatProperty); }
            set { SetValue(SelectedStatProperty, value); }
        }

        /// <summary>
        /// Every control that keeps the default shares the same default list instance. Only
        /// assigning a new list raises the callback; adding items to the existing list does not
        /// repopulate the selector.
        /// </summary>
        public static readonly DependencyProperty AllowedStatTypesProperty = DependencyProperty.Register("AllowedStatTypes",
            typeof(List<string>), typeof(StatSelectorDropDown),
            new PropertyMetadata(new List<string>(), AllowedStatTypesPropertyChangedCallback));

        /// <summary>
        /// Before the template is applied selectorHost is null, so nothing is populated here and
        /// OnApplyTemplate does it later with the current list.
        /// </summary>
        private static void AllowedStatTypesPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var stat = o as StatSelectorDropDown;

            if (stat != null)
            {
                var allowedStatTypes = (args.NewValue as List<string>).ToArray();
                var statObjects = MStatsManager.Instance.GetStatObjectsIncludingBase(allowedStatTypes);
                stat.selectorHost?.Selector.PopulateItems(statObjects);
            }
        }

        public List<string> AllowedStatTypes
        {
            get { return (List<string>) GetValue(AllowedStatTypesProperty); }
            set { SetValue(AllowedStatTypesProperty, value); }
        }

        public static readonly DependencyProperty SelectedStatNameProperty = DependencyProperty.Register("SelectedStatName", typeof(string),
            typeof(StatSelectorDropDown), new PropertyMetadata(null, SelectedStatNamePropertyChangedCallback));

        /// <summary>
        /// Resolves the name back to an object, including base objects. The result is null when no
        /// object has that name.
        /// </summary>
        private static void SelectedStatNamePropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var stat = o as StatSelectorDropDown;

            if (stat != null && args.NewValue != args.OldValue)
            {
                stat.SelectedStat = MStatsManager.Instance.FindStatsObjectIncludingBase((string)args.NewValue);
            }
        }

        public string SelectedStatName
        {
            get { return (string) GetValue(SelectedStatNameProperty); }
            set { SetValue(SelectedStatNameProperty, value); }
        }

        /// <summary>
        /// Typing anywhere in the control opens the popup, and the KeyDown subscription adds Ctrl+C
        /// and Ctrl+V.
        /// </summary>
        public StatSelectorDropDown()
        {
            AddHandler(TextInputEvent, new TextCompositionEventHandler(OnTextInput));
            this.KeyDown += OnHotkeyDown;
        }

        /// <summary>
        /// The class override OnKeyDown runs before this handler. It ignores C and V, so those keys
        /// arrive here unhandled.
        /// </summary>
        private void OnHotkeyDown(object sender, KeyEventArgs args)
        {
            switch (args.Key)
            {
                case Key.C:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        var statDD = sender as StatSelectorDropDown;

                        if (statDD != null)
                        {
                            statDD.CopyToClipboard();
                            args.Handled = true;
                        }
                    }
                    break;
                case Key.V:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        var statDD = sender as StatSelectorDropDown;

                        if (statDD != null)
                        {
                            statDD.PasteFromClipboard();
                            args.Handled = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies only the name, so a paste in another cell looks the object up again. An empty
        /// selection copies an empty string.
        /// </summary>
        private void CopyToClipboard()
        {
            Clipboard.Clear();
            Clipboard.SetText(SelectedStatName ?? string.Empty);
        }

        /// <summary>
        /// Whitespace-only text posts an error and leaves the selection alone. An unknown name
        /// posts an error and still clears the selection: the selector gets null and the name
        /// becomes empty, which in turn sets SelectedStat.
        /// </summary>
        private void PasteFromClipboard()
        {
            var statName = Clipboard.GetText();

            if (!string.IsNullOrWhiteSpace(statName))
            {
                var statsObj = MStatsManager.Instance.FindStatsObjectIncludingBase(statName);

                if (statsObj == null)
                {
                    AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"Cannot insert statObject into the cell, because statObject '{statName}' doesn't exist");
                }

                if (selectorHost != null)
                {
                    selectorHost.Selector.CurrentStatsObject = statsObj;
                }

                SelectedStatName = statsObj == null ? string.Empty : statsObj.Name;
            }
            else
            {
                AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage("You are trying to insert empty string or null into the cell. Don't do it!");
            }
        }

        private void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsDropDownOpen)
                IsDropDownOpen = true;
        }

        /// <summary>
        /// Detaches from the previous popup before fetching the parts again, so reapplying the
        /// template does not leave handlers attached to an old popup.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (popup != null)
            {
                popup.Opened -= PopupOnOpened;
                popup.Closed -= PopupOnClosed;
            }

            base.OnApplyTemplate();

            popup = (Popup) GetTemplateChild("PART_Popup");
            selectorHost = (StatsSelectorHost) GetTemplateChild("PART_Selector");

            if (popup != null)
            {
                popup.Opened += PopupOnOpened;
                popup.Closed += PopupOnClosed;
            }

            if (selectorHost != null)
            {
                // Fills the selector with the current allowed types and selection, and sizes the
                // popup to the selector's minimum width.
                var statObjects = MStatsManager.Instance.GetStatObjectsIncludingBase(AllowedStatTypes.ToArray());
                selectorHost.Selector.PopulateItems(statObjects);
                selectorHost.Selector.CurrentStatsObject = SelectedStat;

                if (popup != null)
                    popup.Width = selectorHost.Selector.MinimumSize.Width;
            }
        }

        /// <summary>
        /// Unhooks the selector events so that they reach this control only while the popup is
        /// open.
        /// </summary>
        private void PopupOnClosed(object sender, System.EventArgs eventArgs)
        {
            selectorHost.Selector.SelectionCompleted -= SelectorOnSelectionCompleted;
            selectorHost.Selector.SelectionCanceled -= SelectorOnSelectionCanceled;
        }

        private void PopupOnOpened(object sender, System.EventArgs eventArgs)
        {
            if (selectorHost != null)
            {
                selectorHost.Selector.SelectionCompleted += SelectorOnSelectionCompleted;
                selectorHost.Selector.SelectionCanceled += SelectorOnSelectionCanceled;
                selectorHost.Selector.Focus();
            }
        }

        /// <summary>
        /// Cancelling discards the selector's pending choice by restoring the last committed
        /// SelectedStat.
        /// </summary>
        private void SelectorOnSelectionCanceled(object sender, System.EventArgs eventArgs)
        {
            // Revert the selected stats object
            selectorHost.Selector.CurrentStatsObject = SelectedStat;
            CloseDropDown();
        }

        /// <summary>
        /// Commits the choice, which also updates SelectedStatName through the change callback.
        /// </summary>
        private void SelectorOnSelectionCompleted(object sender, System.EventArgs eventArgs)
        {
            SelectedStat = selectorHost.Selector.CurrentStatsObject;
            CloseDropDown();
        }

        private void CloseDropDown()
        {
            IsDropDownOpen = false;
            // Returns keyboard focus from the hosted Windows Forms selector, so later keys reach
            // this control's handlers again.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Arrow keys are always marked handled, so they open the popup instead of moving focus.
        /// Delete clears the value only while the popup is closed; when it is open, the key is left
        /// unhandled for other handlers.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            switch (args.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    args.Handled = true;
                    if (!IsDropDownOpen)
                        IsDropDownOpen = true;
                    break;
                case Key.Delete:
                    if (!IsDropDownOpen)
                    {
                        SelectedStat = null;
                        args.Handled = true;
                    }
                    break;
            }

            base.OnKeyDown(args);
        }

        /// <summary>
        /// Both fields are assigned in OnApplyTemplate and stay null until the template is applied
        /// or when it lacks the named part.
        /// </summary>
        private Popup popup;
        private StatsSelectorHost selectorHost;
    }

    /// <summary>
    /// The constructor creates a StatsSelector as the hosted child. Selector returns null if Child
    /// is later replaced by a control of another type.
    /// </summary>
    public class StatsSelectorHost : WindowsFormsHost
    {
        public StatsSelector Selector => Child as StatsSelector;

        public StatsSelectorHost()
        {
            Child = new StatsSelector();
        }
    }
}
