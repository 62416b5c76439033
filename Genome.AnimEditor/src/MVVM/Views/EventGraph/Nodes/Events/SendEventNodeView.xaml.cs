/*
 * Does the same selector wiring as GameplayEventNodeView, but a committed selection goes to
 * CommitChanges on a SendEventNodeViewModel DataContext. Template reapplication moves the handlers
 * to the new PART_Selector. The wheel is ignored while the list is closed, and child tooltips are
 * disabled for as long as the drop-down is open.
 */
using Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Events;
using GraphLibrary.MVVM.Views.GraphItems;
using BelraLor;
using BelraLor.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Genome.AnimEditor.MVVM.Views.EventGraph.Nodes.Events
{
    public class SendEventNodeView : GraphItemView
    {
        static SendEventNodeView()
        {
            // Overriding the default style key selects the template for this type, which is where
            // OnApplyTemplate looks for PART_Selector.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SendEventNodeView), new FrameworkPropertyMetadata(typeof(SendEventNodeView)));
        }

        private FilteredComboBox Selector { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // CRUNCH, UNHOOK FROM PREVIOUSLY HOOKED
            if (Selector != null)
            {
                // Detach from the selector of an earlier template before replacing it, so no stale
                // selector keeps raising events into this view.
                Selector.PreviewMouseWheel -= SelectorOnPreviewMouseWheel;
                Selector.SelectedItemCommited -= SelectedItemOnCommited;
                Selector.DropDownOpened -= SelectorOnDropDownOpened;
                Selector.DropDownClosed -= SelectorOnDropDownClosed;
            }

            // A missing part gives null and leaves the view with no selector handlers.
            Selector = (FilteredComboBox) GetTemplateChild("PART_Selector");

            if (Selector != null)
            {
                Selector.PreviewMouseWheel += SelectorOnPreviewMouseWheel;
                Selector.SelectedItemCommited += SelectedItemOnCommited;
                Selector.DropDownOpened += SelectorOnDropDownOpened;
                Selector.DropDownClosed += SelectorOnDropDownClosed;
            }
        }

        private void SelectorOnDropDownClosed(object sender, System.EventArgs eventArgs)
        {
            ChangeEnableParentTooltips(true);
        }

        private void SelectorOnDropDownOpened(object sender, System.EventArgs eventArgs)
        {
            ChangeEnableParentTooltips(false);
        }

        /// <summary>
        /// Tooltips are switched off on open and on again on close, so they cannot pop up over the
        /// open list.
        /// </summary>
        private void ChangeEnableParentTooltips(bool enable)
        {
            foreach (var child in this.GetChildren())
            {
                if (child != null)
                {
                    ToolTipService.SetIsEnabled(child, enable);
                }
            }
        }

        private void SelectorOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel only reaches the selector while its list is open.
            if (!Selector.IsDropDownOpen)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The commit is skipped when DataContext is some other type or null.
        /// </summary>
        private void SelectedItemOnCommited(object sender, System.EventArgs eventArgs)
        {
            (DataContext as SendEventNodeViewModel)?.CommitChanges();
        }
    }
}
