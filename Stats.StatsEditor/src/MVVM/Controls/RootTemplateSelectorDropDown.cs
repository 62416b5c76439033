/*
 * A dropdown editor that turns the selector in its template into a bindable Guid. OnApplyTemplate
 * moves the selection handlers from any earlier selector to the new PART_Selector. A completed
 * selection writes the chosen root template's GUID to SelectedGuid and closes the dropdown, while
 * a cancel only closes it.
 */
using System;
using System.Windows;
using RootTemplateSelectorPlugin.MVVM.Views;

namespace Stats.StatsEditor.MVVM.Controls
{
    /// <summary>
    /// Cell editor of root template fields: a dropdown (template parts PART_Popup and
    /// PART_Selector, a RootTemplateSelector) whose completed selection becomes SelectedGuid.
    /// </summary>
    public sealed class RootTemplateSelectorDropDown : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool),
            typeof(RootTemplateSelectorDropDown), new PropertyMetadata(false));

        /// <summary>
        /// Two-way by default, so a binding on SelectedGuid gets the chosen id back without having
        /// to ask for two-way mode.
        /// </summary>
        public static readonly DependencyProperty SelectedGuidProperty = DependencyProperty.Register("SelectedGuid", typeof(Guid?),
            typeof(RootTemplateSelectorDropDown), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private RootTemplateSelector selector;

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public Guid? SelectedGuid
        {
            get { return (Guid?)GetValue(SelectedGuidProperty); }
            set { SetValue(SelectedGuidProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // The previous selector is unhooked first; otherwise, after the template is applied
            // again, the old selector would keep writing into this control.
            if (selector != null)
            {
                selector.SelectionCompleted -= SelectorOnSelectionCompleted;
                selector.SelectionCanceled -= SelectorOnSelectionCanceled;
            }

            base.OnApplyTemplate();

            // A missing part gives null and the control then never reacts, while a part of another
            // type makes the cast throw.
            selector = (RootTemplateSelector)GetTemplateChild("PART_Selector");

            if (selector != null)
            {
                selector.SelectionCompleted += SelectorOnSelectionCompleted;
                selector.SelectionCanceled += SelectorOnSelectionCanceled;
            }
        }

        private void SelectorOnSelectionCompleted(object sender, EventArgs eventArgs)
        {
            // With no root template selected, the result is null, which clears the bound value.
            SelectedGuid = selector.SelectedRootTemplate?.GUID;
            IsDropDownOpen = false;
        }

        private void SelectorOnSelectionCanceled(object sender, EventArgs eventArgs)
        {
            // A cancel leaves SelectedGuid at its previous value.
            IsDropDownOpen = false;
        }
    }
}
