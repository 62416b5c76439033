/*
 * View model for a menu entry with an optional submenu, command, key gesture, checkbox state and
 * image. Setting IsEnabled pushes the same value to every direct child in Items. Each child that
 * is itself a MenuItemViewModel carries it on to its own children. IsChecked raises
 * OnCheckedChanged before the property notification, and changing ImageSource also notifies
 * HaveImage.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BelraLor.Helpers;

namespace EditorFramework.MVVM.ViewModels
{
  public class MenuItemViewModel : MenuItemBaseViewModel
  {
    public string ToolTip { get; set; }

    public ObservableCollection<MenuItemBaseViewModel> Items { get; } = new ObservableCollection<MenuItemBaseViewModel>();

    public bool IsCheckable { get; set; }

    private bool m_IsChecked;

    public ICommand Command { get; set; }

    public KeyGesture Gesture { get; set; }

    public string GestureText
    {
      get
      {
        // Empty when no gesture is set, so the menu shows no shortcut text.
        return Gesture?.GetDisplayStringForCulture(CultureInfo.CurrentCulture) ?? string.Empty;
      }
    }

    public event System.EventHandler OnCheckedChanged;

    public bool IsChecked
    {
      get { return m_IsChecked; }
      set
      {
        if (m_IsChecked != value)
        {
          m_IsChecked = value;
          OnCheckedChanged?.Invoke(this, null);
          OnPropertyChanged(nameof(IsChecked));
        }
      }
    }

    public override bool IsEnabled
    {
      get { return m_IsEnabled; }
      set
      {
        if (value != m_IsEnabled)
        {
          m_IsEnabled = value;
          
          // Children are updated before this item's own notification is raised. Items added later
          // keep whatever state they already had.
          ChangeChildrenEnablebility();
          OnPropertyChanged(nameof(IsEnabled));
        }
      }
    }

    private void ChangeChildrenEnablebility()
    {
      foreach (var item in Items)
      {
        item.IsEnabled = IsEnabled;
      }
    }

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
          OnPropertyChanged(nameof(HaveImage));
        }
      }
    }

    public bool HaveImage
    {
      get { return m_ImageSource != null; }
    }

    public void SetImageSource(Image image)
    {
      // The cast to BitmapImage throws if the converted image source is of another type.
      ImageSource = (BitmapImage)image.ToImageSource();
    }

    public string ToolTipText { get; set; }
  }
}
