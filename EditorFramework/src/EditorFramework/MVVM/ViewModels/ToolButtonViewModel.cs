/*
 * View model for a toolbar button that adds a tooltip, an image that notifies on change, and
 * commands for left and right clicks. SetImageSource converts a System.Drawing image to the WPF
 * BitmapImage it stores.
 */
using System.Drawing;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BelraLor.Helpers;

namespace EditorFramework.MVVM.ViewModels
{
  public class ToolButtonViewModel : ToolItemViewModel
  {
    public string ToolTipText { get; set; }

    private BitmapImage m_ImageSource;

    public BitmapImage ImageSource
    {
      get { return m_ImageSource; }
      set
      {
        if (value != m_ImageSource)
        {
          m_ImageSource = value;
          OnPropertyChanged(nameof(ImageSource));
        }
      }
    }

    public ICommand Command { get; set; }

    public ICommand RightClickCommand { get; set; }

    public void SetImageSource(Image image)
    {
      ImageSource = (BitmapImage)image.ToImageSource();
    }
  }
}
