/*
 * Shows the service's messages in a grid filtered by type, category checkboxes and a search box,
 * and offers clear, copy, toggle-all and send actions. RefreshMessages rebuilds the shown
 * collection from the service's store under its lock. Add appends single new items, folds a repeat
 * of the last non-System message into the existing row, and keeps the view at the bottom if it
 * already was. Filtered is the rule both paths share, and m_Initialized keeps both idle until the
 * constructor has finished.
 */
using System;
using AlnoTix;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading;
using Xceed.Wpf.DataGrid;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace MessagePlugin
{
  /// <summary>
  /// Interaction logic for MessagePanelUserControl.xaml
  /// </summary>
  public partial class MessagePanelUserControl : UserControl
  {
    private ObservableCollection<MessageItem> m_FilteredMessages;
    public ObservableCollection<MessageItem> Messages
    {
      get { return m_FilteredMessages; }
    }

    public bool IsBuildInternal { get; }

    private bool m_Initialized = false;
    private MessageService m_MessageService;
    private string m_FilterText;
    private Regex m_SearchRegex;
    private MessagingAppNotifier m_MessagingAppNotifier = new MessagingAppNotifier();


    public MessagePanelUserControl( MessageService messageService )
    {
      m_MessageService = messageService;

      InitializeComponent();
      // The detail row starts collapsed; a selection in the grid opens it.
      ShowExtraInfo(false);

      m_FilteredMessages = new ObservableCollection<MessageItem>();

      AssertsEnabled.IsChecked = m_MessageService.AssertsEnabled;
      // Pushes the checkbox state to the service; its refresh returns early because m_Initialized
      // is still false.
      EnableAssertsCheckChange(null, null);

      m_MessagingAppNotifier.Init();

      m_Initialized = true;

      // Without developer permissions the Debug and Asserts options are unchecked and hidden, so
      // System messages are filtered out.
      if (!FileAccess.Instance.HasDeveloperPermissions()) {
        DebugEnabled.IsChecked = false;
        AssertsEnabled.IsChecked = false;
        DebugEnabled.Visibility = System.Windows.Visibility.Collapsed;
        AssertsEnabled.Visibility = System.Windows.Visibility.Collapsed;
      }

      IsBuildInternal = !FileAccess.Instance.IsBuildExternal;
    }

    private void ShowExtraInfo( bool show )
    {
      if (show)
      {
        // Row 2 holds the extra-info area: half a star share when shown, zero height when hidden.
        m_ContainerGrid.RowDefinitions[2].Height = new System.Windows.GridLength(0.5, GridUnitType.Star);
      }
      else
      {
        m_ContainerGrid.RowDefinitions[2].Height = new System.Windows.GridLength(0);
      }
    }

    /// <summary>
    /// Depth-first search returning the first descendant of type T in child order, or null when
    /// there is none.
    /// </summary>
    private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
    {
      T child = default(T);
      int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < numVisuals; i++)
      {
        Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
        child = v as T;
        if (child == null)
        {
          child = GetVisualChild<T>(v);
        }
        if (child != null)
        {
          break;
        }
      }
      return child;
    }

    private void RefreshFilters(object sender, System.Windows.RoutedEventArgs e)
    {
      this.RefreshMessages();
    }

    public void RefreshMessages()
    {
      if (!m_Initialized)
      {
        return;
      }

      // Dispatcher processing stays suspended while the collection is emptied and refilled, and
      // the service's store is locked so other threads cannot change it during the loop.
      using( this.Dispatcher.DisableProcessing() )
      {
        m_FilteredMessages.Clear();

        // lock out threads..
        m_MessageService.Messages.Lock();

        foreach (MessageItem item in m_MessageService.Messages)
        {
          if( this.Filtered(item) )
          {
            m_FilteredMessages.Add(item);
          }
        }

        m_MessageService.Messages.Unlock();
      }

      Grid.InvalidateVisual();
      if( m_FilteredMessages.Count > 0 )
      {
        Grid.BringItemIntoView(m_FilteredMessages[m_FilteredMessages.Count - 1]);
      }
    }

    public void Add(MessageItem item)
    {
      if( !m_Initialized )
      {
        return;
      }

      // A new item whose text equals the last non-System row is not added; if that row is still
      // the last one it is removed and re-added so the grid sees an Add and redraws it. The check
      // runs before filtering, so a repeat is dropped whether or not it passes the filters.
      MessageItem lastItem = GetLastNoSystem();
      if (lastItem != null && lastItem.Message == item.Message)
      {
        Grid.InvalidateVisual();

        if (m_FilteredMessages.Count > 0 && m_FilteredMessages[m_FilteredMessages.Count - 1] == lastItem)
        {
          m_FilteredMessages.RemoveAt(m_FilteredMessages.Count - 1); // Make a 'Add' event being fired..
          m_FilteredMessages.Add(lastItem);
        }

        return;
      }

      if (this.Filtered(item))
      {
        ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(Grid);
        // Auto-scroll is decided before adding, while the offset can still equal the scrollable
        // height; e.g. at offset 400 of 400 the view follows the new row, at 250 it stays put.
        bool autoScroll = scrollViewer != null && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight;

        m_FilteredMessages.Add(item);


        if (autoScroll)
        {

          scrollViewer.ScrollToBottom();
        }
      }
    }

    public String GetLastMessage()
    {
      // Returns last message
      if( m_FilteredMessages.Count > 0 )
      {
        return m_FilteredMessages[m_FilteredMessages.Count - 1].ShortMessage;
      }
      return null;
    }

    // Button Event Handlers
    // =================================================================
    private void ClearButtonClick(object sender, System.Windows.RoutedEventArgs e)
    {
      this.ResetMessages();
    }

    private void CopyButtonClick(object sender, System.Windows.RoutedEventArgs e)
    {
      string clip = "";
      foreach (MessageItem item in m_FilteredMessages)
      {
        // Each row becomes "Category:\tMessage", a line break, ExtraInfo and another line break;
        // with no rows the clipboard gets an empty string.
        clip += item.Category + ":\t" + item.Message;
        clip += Environment.NewLine + item.ExtraInfo + Environment.NewLine;
      }
      Clipboard.SetText(clip);
    }

    private void EnableAssertsCheckChange(object sender, System.Windows.RoutedEventArgs e)
    {
      // An indeterminate checkbox counts as unchecked.
      Boolean enabled = AssertsEnabled.IsChecked ?? false;
      m_MessageService.AssertsEnabled = enabled;
      RefreshMessages();
    }

    private void AllButtonClick(object sender, System.Windows.RoutedEventArgs e)
    {
      // Acts as a toggle: when all seven categories are checked they are all unchecked, otherwise
      // all are checked; e.g. one unchecked box makes the AND false and the result true.
      bool allValue = true;
      allValue &= CodeEnabled.IsChecked ?? false;
      allValue &= ArtEnabled.IsChecked ?? false;
      allValue &= DesignEnabled.IsChecked ?? false;
      allValue &= AnimEnabled.IsChecked ?? false;
      allValue &= ScriptEnabled.IsChecked ?? false;
      allValue &= SoundEnabled.IsChecked ?? false;
      allValue &= GenomeEnabled.IsChecked ?? false;
      allValue = !allValue;

      using (this.Dispatcher.DisableProcessing())
      {
        CodeEnabled.IsChecked = allValue;
        ArtEnabled.IsChecked = allValue;
        DesignEnabled.IsChecked = allValue;
        AnimEnabled.IsChecked = allValue;
        ScriptEnabled.IsChecked = allValue;
        SoundEnabled.IsChecked = allValue;
        GenomeEnabled.IsChecked = allValue;
      }
      RefreshMessages();
    }

    // =================================================================

    private bool Filtered( MessageItem item )
    {

      // True keeps the item. System messages need the Debug box, categories without a case in the
      // switch pass, and the search pattern applies only after the category check succeeds.
      if (!(DebugEnabled.IsChecked ?? false) && item.Type == EMessageType.System)
      {
        return false;
      }

      bool ret = true;
      switch (item.Category)
      {
        case EMessageCategory.Code: ret = CodeEnabled.IsChecked ?? false; break;
        case EMessageCategory.Art: ret = ArtEnabled.IsChecked ?? false; break;
        case EMessageCategory.Design: ret = DesignEnabled.IsChecked ?? false; break;
        case EMessageCategory.Animation: ret = AnimEnabled.IsChecked ?? false; break;
        case EMessageCategory.Script: ret = ScriptEnabled.IsChecked ?? false; break;
        case EMessageCategory.Sound: ret = SoundEnabled.IsChecked ?? false; break;
        case EMessageCategory.Genome: ret = GenomeEnabled.IsChecked ?? false; break;
      }

      if (ret && !string.IsNullOrEmpty(m_FilterText))
      {
        // Apply Regex Filter
        ret = m_SearchRegex.IsMatch(Regex.Replace(item.Message, @"\r\n?|\n", ""));
      }

      return ret;
    }

    private MessageItem GetLastNoSystem()
    {
      // Scans from the newest row backwards, skipping System messages; null when the list is empty
      // or holds only System rows.
      for (int i = m_FilteredMessages.Count - 1; i >= 0;i-- )
      {
        if (m_FilteredMessages[i].Type != EMessageType.System)
        {
          return m_FilteredMessages[i];
        }
      }
      return null;
    }

    private void NotifyClick(object sender, System.Windows.RoutedEventArgs e)
    {
      if (Grid.SelectedItem != null)
      {
        MessageItem item = Grid.SelectedItem as MessageItem;
        if (item != null)
        {
          // Only a selected MessageItem is sent; with none selected nothing happens.
          m_MessagingAppNotifier.Notify(item);
        }
      }
    }

    public void ResetMessages()
    {
      m_MessageService.Messages.Lock();
      m_MessageService.Messages.Clear();
      // The store stays locked through the refresh that rebuilds the view from it.
      this.RefreshMessages();
      m_MessageService.Messages.Unlock();
    }

    private void GridSelectionChanged(object sender, DataGridSelectionChangedEventArgs dataGridSelectionChangedEventArgs)
    {
      ShowExtraInfo(Grid.SelectedItems.Count > 0);
    }

    private void GridLostFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      ShowExtraInfo(false);
    }

    private void GridGotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      GridSelectionChanged(null, null);
    }

    private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
      // Compared with the stored pattern text from the last change, before it is rebuilt.
      bool isTextNew = m_FilterText != m_SearchText.Text;
      // Regex.Escape turns each space into "\ ", which is then replaced so that "foo bar" becomes
      // ^(?=.*foo)(?=.*bar).*$: both words must appear, in any order, ignoring case. An empty box
      // leaves m_FilterText empty and Filtered skips the pattern.
      m_FilterText = System.Text.RegularExpressions.Regex.Escape(m_SearchText.Text);

      // In case of multiple keywords, we perform a logical "and" search..
      m_FilterText = m_FilterText.Replace("\\ ", ")(?=.*");
      m_SearchRegex = new Regex("^(?=.*" + m_FilterText + ").*$", RegexOptions.IgnoreCase);

      if (isTextNew) this.RefreshMessages();
    }

    // Allows us to set the control's UI to cover the whole panel..
    protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
    {
      // The container grid takes the full arranged size, and that size is returned whatever the
      // base arrange reports.
      m_ContainerGrid.Width = arrangeBounds.Width;
      m_ContainerGrid.Height = arrangeBounds.Height;
      base.ArrangeOverride(arrangeBounds);
      return arrangeBounds;
    }
  }
}
