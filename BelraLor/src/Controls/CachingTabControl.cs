/*
 * Keeps one ContentPresenter, in the panel PART_ItemsHolder, for each tab that has been selected,
 * and shows only the selected one. Views already built therefore stay alive when the selection
 * moves. UpdateSelectedItem is the one place that creates a missing presenter and sets visibility.
 * It runs after the template is applied, on every selection or items change, and when item
 * containers have been generated. Presenters are found again by comparing their Content with a
 * tab's content. Until the template yields the panel, every step returns early.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelraLor.Controls
{
    /// <summary>
    /// A TabControl that keeps the content of every tab once it has been shown, so that switching
    /// tabs does not rebuild the views and they keep their state. The content is hosted in the
    /// panel named PART_ItemsHolder of the template; without that panel it behaves as a TabControl.
    /// </summary>
    [TemplatePart(Name = "PART_ItemsHolder", Type = typeof(Panel))]
    public class CachingTabControl : TabControl
    {
        private Panel m_ItemsHolder;

        public CachingTabControl()
        {
            // For data-bound items, ContainerFromItem returns null until containers exist. The
            // retry on ContainersGenerated gives the selected tab its presenter then.
            ItemContainerGenerator.StatusChanged += ItemContainerGeneratorStatusChanged;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Looked up on every template application; a template without the panel leaves this
            // null.
            m_ItemsHolder = GetTemplateChild("PART_ItemsHolder") as Panel;
            UpdateSelectedItem();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (m_ItemsHolder == null)
                return;

            // Additions need no handling here, since a presenter is made only when its tab is
            // first selected. Replace drops the old item's presenter; the new item gets one on
            // selection.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    m_ItemsHolder.Children.Clear();
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        // A removed item may have lost its container, so the item itself is
                        // compared with each presenter's content.
                        foreach (var item in e.OldItems)
                        {
                            ContentPresenter presenter = FindChildContentPresenter(item);
                            if (presenter != null)
                                m_ItemsHolder.Children.Remove(presenter);
                        }
                    }
                    break;
            }
            UpdateSelectedItem();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateSelectedItem();
        }

        private void ItemContainerGeneratorStatusChanged(object sender, System.EventArgs e)
        {
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                UpdateSelectedItem();
        }

        /// <summary>
        /// Creates the presenter of the selected tab if needed and shows it alone.
        /// </summary>
        private void UpdateSelectedItem()
        {
            if (m_ItemsHolder == null)
                return;

            TabItem selectedTab = GetSelectedTabItem();
            if (selectedTab != null)
                CreateChildContentPresenter(SelectedItem);

            foreach (ContentPresenter child in m_ItemsHolder.Children.OfType<ContentPresenter>())
            {
                // The Tag holds the TabItem given in CreateChildContentPresenter, so this reads
                // the tab's current IsSelected rather than a stored state.
                child.Visibility = ((TabItem)child.Tag).IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void CreateChildContentPresenter(object item)
        {
            // Returning early when a presenter exists keeps exactly one presenter per content.
            if (item == null || FindChildContentPresenter(item) != null)
                return;

            TabItem tabItem = item as TabItem ?? ItemContainerGenerator.ContainerFromItem(item) as TabItem;
            if (tabItem == null)
                return;

            // The selected-content template settings are copied once, at creation. Later changes
            // do not reach presenters already made. The presenter starts hidden until
            // UpdateSelectedItem shows it.
            var presenter = new ContentPresenter
            {
                Content = tabItem.Content,
                ContentTemplate = SelectedContentTemplate,
                ContentTemplateSelector = SelectedContentTemplateSelector,
                ContentStringFormat = SelectedContentStringFormat,
                Visibility = Visibility.Collapsed,
                Tag = tabItem
            };
            m_ItemsHolder.Children.Add(presenter);
        }

        private ContentPresenter FindChildContentPresenter(object data)
        {
            if (m_ItemsHolder == null || data == null)
                return null;
            TabItem tabItem = data as TabItem ?? ItemContainerGenerator.ContainerFromItem(data) as TabItem;
            // Content is compared by reference. Without a container, the data is taken to be the
            // content itself.
            object content = tabItem != null ? tabItem.Content : data;
            return m_ItemsHolder.Children.OfType<ContentPresenter>().FirstOrDefault(cp => cp.Content == content);
        }

        private TabItem GetSelectedTabItem()
        {
            object selectedItem = SelectedItem;
            if (selectedItem == null)
                return null;
            // For data items, the container is looked up by index.
            return selectedItem as TabItem ?? ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as TabItem;
        }
    }
}
