/*
 * Sorts the items of a tree-list view when the user clicks a grid column header. The behavior
 * listens on its TreeView for button clicks, including handled ones, and acts only when the
 * click's source is a GridViewColumnHeader whose column allows sorting and has a SortMemberPath.
 * It then replaces the sort of the items' default collection view with one description for that
 * path, flipping the direction on repeat clicks. It records the chosen direction on the header
 * through the attached SortDirection property. The last sorted header is remembered so its
 * direction can be cleared when another column is sorted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace VCPlugin.Panel.Presentation.Behaviors
{
    public class TreeListViewColumnHeaderSortBehavior : Behavior<TreeView>
    {

        #region Dependency Properties

        /// <summary>
        /// Null means the header's column is not the current sort column. No change callback is
        /// registered, so setting this only stores the value.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached("SortDirection", typeof(ListSortDirection?), typeof(TreeListViewColumnHeaderSortBehavior), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// The empty default leaves a column unsortable until a path is set, because the click
        /// handler ignores null or empty paths.
        /// </summary>
        public static readonly DependencyProperty SortMemberPathProperty = DependencyProperty.RegisterAttached("SortMemberPath", typeof(string), typeof(TreeListViewColumnHeaderSortBehavior), new FrameworkPropertyMetadata(String.Empty));
        public static readonly DependencyProperty CanUserSortProperty = DependencyProperty.RegisterAttached("CanUserSort", typeof(bool), typeof(TreeListViewColumnHeaderSortBehavior), new FrameworkPropertyMetadata(true));

        #endregion

        #region Private Properties

        /// <summary>
        /// Header whose SortDirection was last set. On the next sortable click it is reset to null
        /// before the clicked header is marked.
        /// </summary>
        private GridViewColumnHeader SortingColumnHeader { get; set; }


        //Getters
        public static ListSortDirection? GetSortDirection(GridViewColumnHeader target)
        {
            return (ListSortDirection?)target.GetValue(SortDirectionProperty);
        }

        public static string GetSortMemberPath(GridViewColumn target)
        {
            return (string)target.GetValue(SortMemberPathProperty);
        }

        public static bool GetCanUserSort(GridViewColumn target)
        {
            return (bool)target.GetValue(CanUserSortProperty);
        }


        //Setters
        public static void SetSortDirection(GridViewColumnHeader target, ListSortDirection? value)
        {
            target.SetValue(SortDirectionProperty, value);
        }

        public static void SetSortMemberPath(GridViewColumn target, string value)
        {
            target.SetValue(SortMemberPathProperty, value);
        }

        public static void SetCanUserSort(GridViewColumn target, bool value)
        {
            target.SetValue(CanUserSortProperty, value);
        }

        #endregion

        protected override void OnAttached()
        {
            // Passing true means clicks already marked handled by elements inside the tree still
            // reach this handler.
            AssociatedObject.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(this.OnTreeViewButtonClick), true);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(this.OnTreeViewButtonClick));
        }

        private void OnTreeViewButtonClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;

            if (header == null)
                return;

            if (header.Column == null)
                return;

            if (!GetCanUserSort(header.Column))
                return;

            string sortBy = GetSortMemberPath(header.Column);

            if (String.IsNullOrEmpty(sortBy))
                return;

            ItemsControl parent = TreeListViewMultiSelectBehavior.FindVisualAncestor<ItemsControl>(header);

            if (parent == null)
                return;

            CollectionView cw = (CollectionViewSource.GetDefaultView(parent.ItemsSource) as CollectionView);
            if (cw == null)
                return;

            // This is read before Clear, because the first description's path and direction decide
            // the next direction. With no descriptions, this is the default struct, whose null
            // path never matches sortBy, so the else branch runs.
            var descriptions = cw.SortDescriptions.FirstOrDefault();
            // Only one sort level is kept, and any secondary descriptions are dropped.
            cw.SortDescriptions.Clear();
            if (SortingColumnHeader != null)
                SetSortDirection(SortingColumnHeader, null);

            // Example: the first click on a column sorts it Descending, the second click
            // Ascending, and the third Descending again.
            if (descriptions.PropertyName == sortBy)
            {
                switch (descriptions.Direction)
                {
                    case ListSortDirection.Ascending:
                        cw.SortDescriptions.Insert(0, new SortDescription(sortBy, ListSortDirection.Descending));
                        SetSortDirection(header, ListSortDirection.Descending);
                        break;

                    case ListSortDirection.Descending:
                        cw.SortDescriptions.Insert(0, new SortDescription(sortBy, ListSortDirection.Ascending));
                        SetSortDirection(header, ListSortDirection.Ascending);
                        break;
                }
            }
            else
            {
                // Used for a different column or for the first sort, and it always starts
                // Descending.
                cw.SortDescriptions.Insert(0, new SortDescription(sortBy, ListSortDirection.Descending));
                SetSortDirection(header, ListSortDirection.Descending);
            }

            SortingColumnHeader = header;
        }
    }
}
