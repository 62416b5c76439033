using System.Windows;
using System.Windows.Controls;

namespace BelraLor.Controls
{
    ///<summary>
    ///Customized TabControl
    ///Has configurable size of tab area
    ///</summary>
    public class LSTabControl : CachingTabControl
    {
        #region Dependency Properties
        /// <summary>
        /// Dependency property for TabAreaSize
        /// </summary>
        public static readonly DependencyProperty TabAreaSizeProperty = DependencyProperty.Register("TabAreaSize", typeof(GridLength), typeof(LSTabControl),
                new PropertyMetadata(new GridLength(1.0, GridUnitType.Auto)));

        /// <summary>
        /// By default the content area takes the remaining space (1*) and the tab area sizes itself
        /// to its content (Auto).
        /// </summary>
        public static readonly DependencyProperty ContentAreaSizeProperty = DependencyProperty.Register("ContentAreaSize", typeof(GridLength), typeof(LSTabControl),
                new PropertyMetadata(new GridLength(1.0, GridUnitType.Star)));

        /// <summary>
        /// Defaults to true. Nothing in this class reads it; it is exposed for templates to use.
        /// </summary>
        public static readonly DependencyProperty IsTabAreaResizeableProperty = DependencyProperty.Register("IsTabAreaResizeable", typeof(bool), typeof(LSTabControl),
                new PropertyMetadata(true));
        #endregion

        #region Regular Properites
        /// <summary>
        /// Represents the height of the tab area
        /// </summary>
        public GridLength TabAreaSize
        {
            get { return (GridLength)GetValue(TabAreaSizeProperty); }
            set { SetValue(TabAreaSizeProperty, value); }
        }

        /// <summary>
        /// Represents the height of the content area
        /// </summary>
        public GridLength ContentAreaSize
        {
            get { return (GridLength)GetValue(ContentAreaSizeProperty); }
            set { SetValue(ContentAreaSizeProperty, value); }
        }

        /// <summary>
        /// Indicates whether the tab area can be resized
        /// </summary>
        public bool IsTabAreaResizeable
        {
            get { return (bool)GetValue(IsTabAreaResizeableProperty); }
            set { SetValue(IsTabAreaResizeableProperty, value); }
        }
        #endregion

        /// <summary>
        /// Called to retrieve the tab container
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every item that is not a TabItem is wrapped in a new TabItem container.
            return new TabItem();
        }

        /// <summary>
        /// Determines whether specified item is a TabItem
        /// </summary>
        /// <param name="item">Item to validate</param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A TabItem passed in directly is used as its own container and is not wrapped again.
            return item is TabItem;
        }
    }
}
