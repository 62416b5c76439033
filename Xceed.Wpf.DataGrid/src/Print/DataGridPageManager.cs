/*
 * Builds a second, read-only DataGridControl that mirrors a source grid's columns, merged headers,
 * detail and group configurations and items. It hosts that grid in a page control sized to the
 * paginator's imageable area and walks through it page by page with an AutoScroller. Initialize
 * must run before the paging and dimension methods, because it copies the configuration, lays out
 * the page and creates the scroller, whose Scrolled event lays out the page again. Layout and
 * per-page steps catch their exceptions into one stored error; once it is set, those steps become
 * no-ops and the paging methods return false. Dispose detaches the print grid from its data, view
 * and host, and a null paginator marks the manager as disposed.
 */
using System;
using System.Windows.Media;
using Xceed.Utils.Wpf;
using Xceed.Wpf.DataGrid.Views;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Linq;
using System.Threading;

namespace Xceed.Wpf.DataGrid.Print
{
  internal sealed class DataGridPageManager
    : IDisposable
  {
    #region Constructors

    /// <summary>
    /// All three arguments are required. The print grid and its page control are built here, but
    /// columns and items are not copied until Initialize. The page control takes the source grid's
    /// DataContext, so bindings in the page template resolve against the same object as the source
    /// grid.
    /// </summary>
    internal DataGridPageManager( DataGridControl dataGridControl,
                                  PrintViewBase view,
                                  DataGridPaginator paginator )
    {
      if( dataGridControl == null )
        throw new ArgumentNullException( "dataGridControl" );

      if( view == null )
        throw new ArgumentNullException( "view" );

      if( paginator == null )
        throw new ArgumentNullException( "paginator" );
      
     m_sourceDataGridControl = dataGridControl;
     m_printDataGridControl = CreateDataGridForPrinting( dataGridControl, view );
     m_pageControl = CreateDataGridPageControl( m_printDataGridControl, view, dataGridControl.DataContext );
      m_paginator = paginator;
    }

    #endregion

    #region Public Properties
    
    /// <summary>
    /// The page control that hosts the print grid; this is the visual that shows the current page.
    /// </summary>
    internal Visual View
    {
      get
      {
        return m_pageControl;
      }
    }

    /// <summary>
    /// Becomes true at the first exception caught by UpdatePage, PreparePage or RestorePage.
    /// Nothing here resets m_error, so it stays true for the rest of the manager's life.
    /// </summary>
    internal bool IsInError
    {
      get
      {
        return m_error != null;
      }
    }

    internal Exception Error
    {
      get
      {
        return m_error;
      }
    }

    #endregion // Public Properties

    #region Private Properties

    private bool IsInitialized
    {
      get
      {
        return m_isInitialized;
      }
    }

    private void SetIsInitialized()
    {
      m_isInitialized = true;
    }

   /// <summary>
   /// Dispose nulls m_paginator, so a null paginator stands for the disposed state.
   /// </summary>
   private bool IsDisposed
    {
      get
      {
        return m_paginator == null;
      }
    }

    /// <summary>
    /// The paginator's imageable area with its orientation applied; UpdatePage sizes and arranges
    /// the page control to this rectangle.
    /// </summary>
    private Rect ViewRect
    {
      get
      {
        return m_paginator.GetOrientedImageableArea();
      }
    }

    #endregion // Private Properties

    #region Internal Methods

    /// <summary>
    /// The flag is set before any work, so a second call returns at once, even if the first one
    /// failed part way. Steps run in order: copy the configuration, lay out once, copy global state
    /// from the source grid's DataGridContext into the print grid's, then lay out again so the
    /// restored state shows. PrepareDataGridForPrinting is not inside a try block, so its
    /// exceptions reach the caller instead of being stored in m_error.
    /// </summary>
    internal void Initialize()
    {
      if( this.IsInitialized )
        return;

      this.SetIsInitialized();

      PrepareDataGridForPrinting( m_sourceDataGridControl, m_printDataGridControl );

      this.UpdatePage();

      if( !this.IsInError )
      {
        SaveRestoreGlobalStateVisitor visitor = new SaveRestoreGlobalStateVisitor( true );
        visitor.SaveState( m_sourceDataGridControl.DataGridContext );
        visitor.RestoreState( m_printDataGridControl.DataGridContext );

        this.UpdatePage();
      }

      // The scroller is created even after an error, so the dimension and position getters, which
      // do not check IsInError, still have an instance to call.
      m_autoScroller = CreateAutoScroller( m_printDataGridControl );
      m_autoScroller.Scrolled += new EventHandler( this.OnAutoScrollerScrolled );

      if( !this.IsInError )
      {
        // Home is skipped after an error, leaving the scroller at whatever position it was created
        // with.
        m_autoScroller.Home();
      }
    }

    /// <summary>
    /// Returns false on error, so a caller looping on this method stops. Any relayout after a move
    /// depends on the scroller raising Scrolled, which is handled by OnAutoScrollerScrolled.
    /// </summary>
    internal bool MoveNextPage()
    {
      if( this.IsInError )
        return false;
      
      return m_autoScroller.MoveNext();
    }

    internal bool HasMorePage()
    {
      if( this.IsInError )
        return false;
      
      return m_autoScroller.CanMoveNext();
    }

    /// <summary>
    /// Order matters: components first undo their preparation of the previous page, then the layout
    /// is refreshed, then the components prepare the current page.
    /// </summary>
    internal void RefreshView()
    {
      if( this.IsInError )
        return;

      this.RestorePage();
      this.UpdatePage();
      this.PreparePage();
    }

    /// <summary>
    /// These getters pass straight through to the scroller and need Initialize to have created it.
    /// </summary>
    internal double GetFirstDirectionExtentDimension()
    {
      return m_autoScroller.GetFirstDirectionExtentDimension();
    }

    internal double GetSecondDirectionExtentDimension()
    {
      return m_autoScroller.GetSecondDirectionExtentDimension();
    }

    internal double GetFirstDirectionViewportDimension()
    {
      return m_autoScroller.GetFirstDirectionViewportDimension();
    }

    internal double GetSecondDirectionViewportDimension()
    {
      return m_autoScroller.GetSecondDirectionViewportDimension();
    }

    internal int GetFirstDirectionPosition()
    {
      return m_autoScroller.FirstDirectionPosition;
    }

    internal int GetSecondDirectionPosition()
    {
      return m_autoScroller.SecondDirectionPosition;
    }

    internal int GetLinearPosition()
    {
      return m_autoScroller.LinearPosition;
    }

    #endregion // Internal Methods

    #region Private Methods

    /// <summary>
    /// Re-lays out the page after each scroll, so the page content matches the new scroll position.
    /// </summary>
    private void OnAutoScrollerScrolled( object sender, EventArgs e )
    {
      this.UpdatePage();
    }

    /// <summary>
    /// Sets the page control to the imageable area's width and height, then measures to that size
    /// and arranges at that rectangle, including its offset. UpdateLayout forces the layout to
    /// finish now. After that, every print component is told to update. Any exception is stored
    /// rather than rethrown, and all later layout steps then return early.
    /// </summary>
    private void UpdatePage()
    {
      if( this.IsInError )
        return;

      try
      {
        Rect viewRect = this.ViewRect;

        m_pageControl.Height = viewRect.Height;
        m_pageControl.Width = viewRect.Width;

        m_pageControl.Measure( viewRect.Size );
        m_pageControl.Arrange( viewRect );
        m_pageControl.UpdateLayout();

        // Lets pending dispatcher work run, at the given priority, before the components are asked
        // to update their page.
        DispatcherHelper.DoEvents( System.Windows.Threading.DispatcherPriority.ApplicationIdle );

        foreach( IPrintPageInit printComponent in GetPrintComponents( m_printDataGridControl ) )
        {
          printComponent.UpdatePage();
        }
      }
      catch( Exception ex )
      {
        // Only the first exception is ever kept, because every step returns early once m_error is
        // set.
        m_error = ex;
      }
    }

    private void PreparePage()
    {
      if( this.IsInError )
        return;

      try
      {
        foreach( IPrintPageInit printComponent in GetPrintComponents( m_printDataGridControl ) )
        {
          printComponent.PreparePage();
        }
      }
      catch( Exception ex )
      {
        m_error = ex;
      }
    }

    /// <summary>
    /// Also called from Dispose, so components can undo per-page changes before the grid is taken
    /// apart; it is skipped if an error was recorded.
    /// </summary>
    private void RestorePage()
    {
      if( this.IsInError )
        return;

      try
      {
        foreach( IPrintPageInit printComponent in GetPrintComponents( m_printDataGridControl ) )
        {
          printComponent.RestorePage();
        }
      }
      catch( Exception ex )
      {
        m_error = ex;
      }
    }

    /// <summary>
    /// If the grid itself implements IPrintPageInit, it is the only component returned. Otherwise
    /// the grid's descendants that implement IPrintPageInit are found by a depth-first search, with
    /// a delegate that returns false for nodes that are themselves IPrintPageInit. The tree is
    /// searched again on each call, so components created by the latest layout are included.
    /// </summary>
    private static IEnumerable<IPrintPageInit> GetPrintComponents( DataGridControl dataGridControl )
    {
      IPrintPageInit itemsHost = dataGridControl as IPrintPageInit;

      if( itemsHost != null )
        return new IPrintPageInit[] { itemsHost };

      return TreeHelper.GetDescendants<IPrintPageInit>( new DepthFirstSearchTreeTraversalStrategy(), dataGridControl, null, delegate( DependencyObject item )
      {
        return !( item is IPrintPageInit );
      } );
    }

    /// <summary>
    /// The print grid is built from the print view alone; the source grid's settings are copied
    /// later by PrepareDataGridForPrinting.
    /// </summary>
    private static DataGridControl CreateDataGridForPrinting( DataGridControl source, PrintViewBase view )
    {
      return new DataGridControl( view );
    }

    /// <summary>
    /// The style is set before ApplyTemplate, so the template applied is the one from PageStyle
    /// when one is given. ApplyTemplate runs before DataGridHostDecorator is read, so the print
    /// grid is placed into the decorator of the applied template.
    /// </summary>
    private static DataGridPageControl CreateDataGridPageControl( DataGridControl source, PrintViewBase view, object dataContext )
    {
      DataGridPageControl target = new DataGridPageControl( source );
      target.DataContext = dataContext;

      if( view.PageStyle != null )
        target.Style = view.PageStyle;

      target.ApplyTemplate();
      target.DataGridHostDecorator.Child = source;
      return target;
    }

    /// <summary>
    /// Uses the items host's own scroller when the host provides one; otherwise a default
    /// AutoScroller is built over the grid's ScrollViewer. The page print order comes from the
    /// print view.
    /// </summary>
    private static AutoScroller CreateAutoScroller( DataGridControl printDataGridControl )
    {
      IAutoScrollerProvider autoScrollerProvider = printDataGridControl.ItemsHost as IAutoScrollerProvider;
      ScrollViewer scrollViewer = printDataGridControl.ScrollViewer;

      AutoScroller autoScroller = ( autoScrollerProvider != null ) ? autoScrollerProvider.CreateAutoScroller( scrollViewer ) : new AutoScroller( scrollViewer );
      var view = printDataGridControl.GetView() as PrintViewBase;
      autoScroller.PagePrintOrder = view.PagePrintOrder;

      return autoScroller;
    }

    /// <summary>
    /// BeginInit and EndInit group the property changes, and the finally block makes sure EndInit
    /// runs even if a copy throws. Auto-creation is turned off so that only the copied columns and
    /// detail configurations appear. The source view's ColumnStretchMode decides how star widths
    /// are copied.
    /// </summary>
    private static void PrepareDataGridForPrinting( DataGridControl source, DataGridControl target )
    {
      target.BeginInit();

      try
      {
        target.AutoCreateDetailConfigurations = false;
        target.AutoCreateColumns = false;
        target.AsyncDataRetrievalTimeout = source.AsyncDataRetrievalTimeout;


        target.FlowDirection = source.FlowDirection;
        target.DefaultDetailConfiguration = source.DefaultDetailConfiguration;
        target.DefaultGroupConfiguration = source.DefaultGroupConfiguration;
        target.GroupConfigurationSelector = source.GroupConfigurationSelector;

        target.ReadOnly = true;
        target.Focusable = false;

        // We should not navigate in the DataGridControl, we are actually taking a snapshot.
        target.NavigationBehavior = NavigationBehavior.None;

        ColumnStretchMode columnStretchMode = TableView.GetColumnStretchMode( source.View );
        CopyColumnsConfiguration( source.DataGridContext.ColumnManager, target.DataGridContext.ColumnManager, columnStretchMode );
        CopyDetailConfigurations( source.DetailConfigurations, target.DetailConfigurations, columnStretchMode );
      }
      finally
      {
        target.EndInit();
      }

      // Set after EndInit. An ICollectionView source is shared as it stands; otherwise the
      // source's Items collection is used instead of the raw source.
      target.ItemsSource = ( source.ItemsSource is ICollectionView ) ? source.ItemsSource : source.Items;
    }

    /// <summary>
    /// All changes happen inside DeferUpdate, so the target manager updates once, when the using
    /// block ends. Only items of type Column are copied. The dictionary maps each source column or
    /// merged column to its copy and is used to set MainColumn and to rebuild the merged headers'
    /// child lists.
    /// </summary>
    private static void CopyColumnsConfiguration( ColumnHierarchyManager sourceManager, ColumnHierarchyManager targetManager, ColumnStretchMode columnStretchMode )
    {
      using( targetManager.DeferUpdate() )
      {
        var columnDictionary = new Dictionary<ColumnBase, ColumnBase>();

        MergedHeaderCollection mergedHeaders = sourceManager.MergedHeaders;
        ColumnCollection columns = sourceManager.Columns;
        ColumnCollection targetColumns = targetManager.Columns;

        foreach( Column column in from item in columns select new { Original = item, Resolved = item as Column } into column where column.Resolved != null select column.Resolved )
        {
          Column newColumn = Column.Create( column.FieldName, column.Title, column.GetDisplayMemberBinding() );
          newColumn.Title = column.Title;
          newColumn.TitleTemplate = column.TitleTemplate;
          newColumn.TitleTemplateSelector = column.TitleTemplateSelector;

          newColumn.CellContentStringFormat = column.CellContentStringFormat;
          newColumn.CellContentTemplate = column.CellContentTemplate;
          newColumn.CellContentTemplateSelector = column.CellContentTemplateSelector;
          newColumn.CellHorizontalContentAlignment = column.CellHorizontalContentAlignment;
          newColumn.CellVerticalContentAlignment = column.CellVerticalContentAlignment;

          // We must copy this or the column will have the wrong ForeignKeyConfiguration.
          newColumn.GroupConfiguration = column.GroupConfiguration;

          newColumn.GroupValueStringFormat = column.GroupValueStringFormat;
          newColumn.GroupValueTemplate = column.GroupValueTemplate;
          newColumn.GroupValueTemplateSelector = column.GroupValueTemplateSelector;

          newColumn.DefaultCulture = column.DefaultCulture;

          newColumn.TextTrimming = column.TextTrimming;
          newColumn.TextWrapping = column.TextWrapping;

          newColumn.ForeignKeyConfiguration = column.ForeignKeyConfiguration;

          newColumn.Visible = column.Visible;
          newColumn.VisiblePosition = column.VisiblePosition;
          newColumn.Description = column.Description;
          CopyColumnWidth( column, newColumn, columnStretchMode );

          columnDictionary.Add( column, newColumn );
          targetColumns.Add( newColumn );
        }

        ColumnBase targetColumn;
        // MainColumn is set only when the source's main column is one of the copied Column
        // instances.
        if( columns.MainColumn != null && columnDictionary.TryGetValue( columns.MainColumn, out targetColumn ) )
        {
          targetColumns.MainColumn = targetColumn;
        }

        // Headers are read from last to first and each copy is inserted at index 0, so the target
        // ends up in the source's order. For example, with source headers [H0, H1], H1 is inserted
        // first, then H0 goes in front of it.
        for( int i = mergedHeaders.Count - 1; i >= 0; i-- )
        {
          MergedHeader sourceHeader = mergedHeaders[i];
          MergedHeader targetHeader = new MergedHeader();
          targetManager.MergedHeaders.Insert( 0, targetHeader );

          MergedColumnCollection sourceMergedColumns = sourceHeader.MergedColumns;
          MergedColumnCollection targetMergedColumns = targetHeader.MergedColumns;

          foreach( MergedColumn sourceMergedColumn in sourceMergedColumns )
          {
            var targetMergedColumn = new MergedColumn();
            targetMergedColumn.FieldName = sourceMergedColumn.FieldName;
            targetMergedColumn.Title = sourceMergedColumn.Title;
            targetMergedColumn.TitleTemplate = sourceMergedColumn.TitleTemplate;
            targetMergedColumn.TitleTemplateSelector = sourceMergedColumn.TitleTemplateSelector;
            targetMergedColumn.TextTrimming = sourceMergedColumn.TextTrimming;
            targetMergedColumn.TextWrapping = sourceMergedColumn.TextWrapping;
            targetMergedColumn.Visible = sourceMergedColumn.Visible;
            targetMergedColumn.VisiblePosition = sourceMergedColumn.VisiblePosition;
            CopyColumnWidth( sourceMergedColumn, targetMergedColumn, columnStretchMode );

            foreach( ColumnBase sourceChildColumn in sourceMergedColumn.ChildColumns )
            {
              ColumnBase targetChildColumn;
              // Children with no entry in the dictionary, such as columns that are not of type
              // Column, are dropped from the copy.
              if( columnDictionary.TryGetValue( sourceChildColumn, out targetChildColumn ) )
              {
                targetMergedColumn.ChildColumns.Add( targetChildColumn );
              }
            }

            // Registered after its own children are resolved. Because headers run from last to
            // first, merged columns of H0 can find those of H1 as children, but not the other way
            // round.
            columnDictionary.Add( sourceMergedColumn, targetMergedColumn );
            targetMergedColumns.Add( targetMergedColumn );
          }
        }
      }
    }

    /// <summary>
    /// Copies depth-first and recursively. Each copy turns off default headers and footers and
    /// auto-creation, so only the copied columns and the entries taken from the source's Headers
    /// and Footers appear. The copy is added to the target collection before its nested
    /// configurations are copied into it.
    /// </summary>
    private static void CopyDetailConfigurations( DetailConfigurationCollection sourceDetailConfigurations, DetailConfigurationCollection targetDetailConfigurations, ColumnStretchMode columnStretchMode )
    {
      for( int i = 0; i < sourceDetailConfigurations.Count; i++ )
      {
        DetailConfiguration sourceDetailConfiguration = sourceDetailConfigurations[ i ];
        var targetDetailConfiguration = new DetailConfiguration();
        targetDetailConfiguration.UseDefaultHeadersFooters = false;
        targetDetailConfiguration.AutoCreateDetailConfigurations = false;
        targetDetailConfiguration.AutoCreateColumns = false;

        CopyColumnsConfiguration( sourceDetailConfiguration.ColumnManager, targetDetailConfiguration.ColumnManager, columnStretchMode );

        targetDetailConfiguration.AutoCreateForeignKeyConfigurations = sourceDetailConfiguration.AutoCreateForeignKeyConfigurations;

        targetDetailConfiguration.Title = sourceDetailConfiguration.Title;
        targetDetailConfiguration.TitleTemplate = sourceDetailConfiguration.TitleTemplate;
        targetDetailConfiguration.RelationName = sourceDetailConfiguration.RelationName;
        targetDetailConfiguration.ItemContainerStyle = sourceDetailConfiguration.ItemContainerStyle;
        targetDetailConfiguration.ItemContainerStyleSelector = sourceDetailConfiguration.ItemContainerStyleSelector;
        targetDetailConfiguration.DefaultDetailConfiguration = sourceDetailConfiguration.DefaultDetailConfiguration;
        targetDetailConfiguration.DefaultGroupConfiguration = sourceDetailConfiguration.DefaultGroupConfiguration;
        targetDetailConfiguration.GroupConfigurationSelector = sourceDetailConfiguration.GroupConfigurationSelector;

        for( int j = 0; j < sourceDetailConfiguration.Headers.Count; j++ )
        {
          targetDetailConfiguration.Headers.Add( sourceDetailConfiguration.Headers[ j ] );
        }

        for( int j = 0; j < sourceDetailConfiguration.Footers.Count; j++ )
        {
          targetDetailConfiguration.Footers.Add( sourceDetailConfiguration.Footers[ j ] );
        }

        targetDetailConfigurations.Add( targetDetailConfiguration );
        CopyDetailConfigurations( sourceDetailConfiguration.DetailConfigurations, targetDetailConfiguration.DetailConfigurations, columnStretchMode );
      }
    }

    /// <summary>
    /// A star width is replaced by the source's ActualWidth as a fixed width, except where the
    /// stretch mode leaves it alone. Under First the first visible column keeps the target's
    /// default, under Last the last visible one does, and under All every star column does. For
    /// example, under Last, star columns A (first visible, ActualWidth 120) and B (last visible): A
    /// gets 120 and B is left unset. For any other unit type, Width.Value is assigned as a plain
    /// double.
    /// </summary>
    private static void CopyColumnWidth( ColumnBase sourceColumn, ColumnBase destinationColumn, ColumnStretchMode mode )
    {
      double columnWidth;
      if( sourceColumn.Width.UnitType == ColumnWidthUnitType.Star )
      {
        switch( mode )
        {
          case ColumnStretchMode.First:
            if( sourceColumn.IsFirstVisible )
              return;
            break;
          case ColumnStretchMode.Last:
            if( sourceColumn.IsLastVisible )
              return;
            break;
          case ColumnStretchMode.All:
            return;
        }

        columnWidth = sourceColumn.ActualWidth;
      }
      else
      {
        columnWidth = sourceColumn.Width.Value;
      }

      destinationColumn.Width = columnWidth;
    }

    #endregion // Private Methods

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose( true );
      GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Interlocked.Exchange swaps the paginator out atomically, so only the first call, from
    /// Dispose or from the finalizer on any thread, goes on; later calls return. On the finalizer
    /// path (disposing false) no other objects are touched and only the fields are nulled.
    /// </summary>
    private void Dispose( bool disposing )
    {
      // Dispose only once.
      DataGridPaginator paginator = Interlocked.Exchange( ref m_paginator, null );
      if( paginator == null )
        return;
      
      if( disposing )
      {
        this.RestorePage();

        if( m_printDataGridControl != null )
        {
          var printView = m_printDataGridControl.GetView() as PrintViewBase;
          m_printDataGridControl.CleanUpAfterUnload();
          if( printView != null )
            m_printDataGridControl.RemovePrintViewFromLogicalTree( printView );
          
          // Clearing ItemsSource releases the print grid's hold on the source's data.
          m_printDataGridControl.ItemsSource = null;
        }

        if( m_pageControl != null )
        {
          m_pageControl.DataContext = null;
          m_pageControl.DataGridHostDecorator.Child = null;
        }

        if( m_autoScroller != null )
        {
          // A new delegate with the same target and method is equal to the one added in
          // Initialize, so this removes that subscription.
          m_autoScroller.Scrolled -= new EventHandler( this.OnAutoScrollerScrolled );
        }
      }

      m_sourceDataGridControl = null;
      m_printDataGridControl = null;
      m_pageControl = null;
      m_autoScroller = null;
      m_paginator = null;
    }

    ~DataGridPageManager()
    {
      this.Dispose( false );
    }

    #endregion IDisposable Members

    #region Private Fields
    
    /// <summary>
    /// Set once, at the start of Initialize.
    /// </summary>
    private bool m_isInitialized;
    private DataGridControl m_sourceDataGridControl;
    private DataGridControl m_printDataGridControl;
    private DataGridPageControl m_pageControl;
    private DataGridPaginator m_paginator;
   private AutoScroller m_autoScroller;
    /// <summary>
    /// The first exception caught by a layout or per-page step; null while there is no error.
    /// </summary>
    private Exception m_error;

    #endregion Private Fields
  }
}
