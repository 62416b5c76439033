/*
 * Shows a PrintPreviewControl inside a white, black-bordered popup that closes when it loses
 * focus, because StaysOpen is false. While the preview is printing, the popup stays open and is
 * disabled, so it cannot be dismissed or used. The Close command or any other close raises
 * OnClosed, which disposes the popup and, with it, the preview control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Printing;
using Xceed.Utils.Wpf;

namespace Xceed.Wpf.DataGrid.Print
{
  internal sealed class PrintPreviewPopup
    : Popup, IDisposable
  {
    public PrintPreviewPopup(
      PrintPreviewControl printPreviewControl )
    {
      if( printPreviewControl == null )
        throw new ArgumentNullException( "printPreviewControl" );
      
      this.StaysOpen = false;
      
      m_printPreviewControl = printPreviewControl;

      this.Child = new Border()
      {
        Background = Brushes.White,
        BorderBrush = Brushes.Black,
        BorderThickness = new Thickness( 1 ),
        Padding = new Thickness( 4 ),
        Child = m_printPreviewControl
      };

      // ApplicationCommands.Close raised from inside the preview closes the popup.
      this.CommandBindings.Add(
        new CommandBinding( ApplicationCommands.Close, this.OnCloseCommand ) );

      m_printPreviewControl.IsPrintingChanged += 
        new RoutedEventHandler( this.PrintPreviewControl_IsPrintingChanged );
    }

    internal void InitializePrintPreviewControl( DataGridControl datagridControl, string documentTitle, bool userPageRangeEnabled, EventHandler<ProgressEventArgs> progressCallBack, bool showProgressWindow, PrintTicket defaultPrintTicket )
    {
      m_printPreviewControl.InitializePrintPreviewControl( datagridControl, documentTitle, userPageRangeEnabled, progressCallBack, showProgressWindow, defaultPrintTicket );
    }

    private void OnCloseCommand(
      object sender,
      ExecutedRoutedEventArgs e )
    {
      // Marked handled so the command does not route further.
      e.Handled = true;
      this.StaysOpen = false;
      this.IsOpen = false;
    }

    /// <summary>
    /// Disposal follows every close, so after closing the popup no longer holds the preview
    /// control.
    /// </summary>
    protected override void OnClosed( EventArgs e )
    {
      base.OnClosed( e );
      this.Dispose();
    }

    /// <summary>
    /// Keeps the popup open and disabled for as long as IsPrinting is true, then restores light
    /// dismissal and enables it again.
    /// </summary>
    private void PrintPreviewControl_IsPrintingChanged( object sender, RoutedEventArgs e )
    {
      if( m_printPreviewControl.IsPrinting == true )
        this.StaysOpen = true;
      else
        this.StaysOpen = false;

      this.IsEnabled = !m_printPreviewControl.IsPrinting;
    }

    #region IDisposable Members

    /// <summary>
    /// The Border, which holds the preview control, is removed before the control is disposed. A
    /// second call finds the field null and skips the disposal.
    /// </summary>
    public void Dispose()
    {
      Border childBorder = this.Child as Border;

      if( childBorder != null )
        this.Child = null;

      if( m_printPreviewControl != null )
      {
        m_printPreviewControl.IsPrintingChanged -= new RoutedEventHandler( this.PrintPreviewControl_IsPrintingChanged );
        m_printPreviewControl.Dispose();
        m_printPreviewControl = null;
      }
    }

    #endregion

#region Private Members

    private PrintPreviewControl m_printPreviewControl;

#endregion Private Members
  }
}
