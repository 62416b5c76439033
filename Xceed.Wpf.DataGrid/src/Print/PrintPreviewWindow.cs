/*
 * Shows a PrintPreviewControl in a window, hosted in a Grid. The window is disabled while
 * printing, refuses to close during printing, and on closing sets DialogResult from whether
 * printing succeeded. Initialization sets the window's owner to the window that contains the data
 * grid, if no owner is set yet, and then passes the arguments on to the preview control. Once
 * closed, the window disposes itself, which detaches the preview control and disposes it.
 */
using System;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.DataGrid.Print
{
  internal sealed class PrintPreviewWindow
    : Window, IDisposable
  {
    #region Public Properties

    public PrintPreviewControl PrintPreviewControl
    {
      get
      {
        return m_printPreviewControl;
      }
      set
      {
        m_printPreviewControl = value;
      }
    }

    #endregion Public Properties

    #region Internal Methods

    internal PrintPreviewWindow( PrintPreviewControl printPreviewControl )
    {
      if( printPreviewControl == null )
        throw new ArgumentNullException( "printPreviewControl" );
      
      m_printPreviewControl = printPreviewControl;

      Grid host = new Grid();
      host.Children.Add( m_printPreviewControl );

      this.AddChild( host );
      
      this.CommandBindings.Add(
        new CommandBinding( ApplicationCommands.Close, this.OnCloseCommand ) );

      m_printPreviewControl.IsPrintingChanged +=
        new RoutedEventHandler( this.PrintPreviewControl_IsPrintingChanged );
    }

    /// <summary>
    /// Disables the whole window for as long as printing is in progress.
    /// </summary>
    private void PrintPreviewControl_IsPrintingChanged( object sender, RoutedEventArgs e )
    {
      this.IsEnabled = !m_printPreviewControl.IsPrinting;
    }

    private void OnCloseCommand(
      object sender,
      ExecutedRoutedEventArgs e )
    {
      e.Handled = true;
      this.Close();
    }

    /// <summary>
    /// Cancels closing while the preview is printing. DialogResult is assigned only when the close
    /// is not cancelled.
    /// </summary>
    protected override void OnClosing( CancelEventArgs e )
    {
      if( m_printPreviewControl != null )
      {
        e.Cancel = m_printPreviewControl.IsPrinting;
      }
      if( !e.Cancel && m_printPreviewControl != null )
      {
        this.DialogResult = m_printPreviewControl.PrintedSuccessfully;
      }

      base.OnClosing( e );
    }

    /// <summary>
    /// Disposal runs before the base handler.
    /// </summary>
    protected override void OnClosed( EventArgs e )
    {
      this.Dispose();
      base.OnClosed( e );
    }

    /// <summary>
    /// The owner is looked up only when there is a grid and no owner is set yet. Any exception
    /// while finding or setting it is swallowed, so initialization of the preview control goes
    /// ahead regardless.
    /// </summary>
    internal void InitializePrintPreviewControl( DataGridControl datagridControl, string documentTitle, bool userPageRangeEnabled, EventHandler<ProgressEventArgs> progressCallBack, bool showProgressWindow, PrintTicket defaultPrintTicket )
    {
      if( datagridControl != null )
      {
        try
        {
          if( this.Owner == null )
          {
            this.Owner = Xceed.Utils.Wpf.TreeHelper.FindParent<Window>( datagridControl );
          }
        }
        catch
        {
        }
      }

      m_printPreviewControl.InitializePrintPreviewControl( datagridControl, documentTitle, userPageRangeEnabled, progressCallBack, showProgressWindow, defaultPrintTicket );
    }

    #endregion Internal Methods

    #region IDisposable Members

    /// <summary>
    /// Clears Owner, detaches the printing handler and disposes the preview control. A second call
    /// finds the field null and skips those steps.
    /// </summary>
    public void Dispose()
    {
      if( this.Owner != null )
        this.Owner = null;

      if( m_printPreviewControl != null )
      {
        m_printPreviewControl.IsPrintingChanged -= new RoutedEventHandler( this.PrintPreviewControl_IsPrintingChanged );
        m_printPreviewControl.Dispose();
        m_printPreviewControl = null;
      }
    }

    #endregion IDisposable Members

    #region Private Members

    private PrintPreviewControl m_printPreviewControl;

    #endregion Private Members
  }
}
