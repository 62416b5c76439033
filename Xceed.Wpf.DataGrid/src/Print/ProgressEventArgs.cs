/*
 * Carries a ProgressInfo to progress handlers; as a CancelEventArgs it also exposes a Cancel flag
 * that handlers can set.
 */
using System.ComponentModel;

namespace Xceed.Wpf.DataGrid.Print
{
  public class ProgressEventArgs
    : CancelEventArgs
  {
    public ProgressEventArgs( ProgressInfo progressInfo )
    {
      m_progressInfo = progressInfo;
    }

    public ProgressInfo ProgressInfo
    {
      get
      {
        return m_progressInfo;
      }
    }

    private ProgressInfo m_progressInfo;

  }
}
