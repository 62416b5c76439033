/*
 * Windows Forms toolbar button that mirrors a ToolButtonViewModel. At construction it copies the
 * name, tooltip, image and enabled state, and afterwards it follows Enabled changes. A click runs
 * the view model's Command, and a right mouse-down runs RightClickCommand. For a
 * ToolToggleViewModel, the checked state is kept in step both ways through the two checked-changed
 * handlers. Dispose detaches the view model subscriptions so the view model no longer references
 * the button.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using BelraLor.Helpers;

namespace EditorFramework.MVVM.ViewModels
{
  public class ToolButton : ToolStripButton
  {
    private readonly ToolButtonViewModel m_ButtonViewModel;

    public ToolButton(ToolButtonViewModel viewModel)
    {
      if ((object)viewModel == null)
        throw new ArgumentNullException(nameof (viewModel));
      m_ButtonViewModel = viewModel;
      Name = Text = m_ButtonViewModel.Name;
      ToolTipText = m_ButtonViewModel.ToolTipText;
      Click += OnClick;
      MouseDown += OnMouseDown;
      CheckedChanged += OnCheckedChanged;
      // The image is copied only here, so later ImageSource changes on the view model do not reach
      // the button.
      if ((object)m_ButtonViewModel.ImageSource != null)
        Image = ((BitmapSource)m_ButtonViewModel.ImageSource).ToImage();
      Enabled = m_ButtonViewModel.Enabled;
      m_ButtonViewModel.OnEnabledChanged += ButtonViewModelOnEnabledChanged;
    }

    private void OnMouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;
      m_ButtonViewModel.RightClickCommand?.Execute(null);
    }

    private void ButtonViewModelOnEnabledChanged(object sender, EventArgs e)
    {
      Enabled = m_ButtonViewModel.Enabled;
      if (Enabled)
        return;
      // Disabling forces the button unchecked. The handler is detached meanwhile so this reset is
      // not written back into the toggle view model's Checked.
      CheckedChanged -= OnCheckedChanged;
      Checked = false;
      CheckedChanged += OnCheckedChanged;
    }

    public ToolButton(ToolToggleViewModel viewModel)
      : this((ToolButtonViewModel)viewModel)
    {
      CheckOnClick = viewModel.CheckOnClick;
      Checked = viewModel.Checked;
      viewModel.OnCheckedChanged += ViewModelOnCheckedChanged;
    }

    private void ViewModelOnCheckedChanged(object sender, EventArgs e)
    {
      ToolToggleViewModel toolToggleViewModel = m_ButtonViewModel as ToolToggleViewModel;
      if (toolToggleViewModel == null)
        return;
      Checked = toolToggleViewModel.Checked;
    }

    private void OnCheckedChanged(object sender, EventArgs eventArgs)
    {
      ToolToggleViewModel toolToggleViewModel = m_ButtonViewModel as ToolToggleViewModel;
      if (toolToggleViewModel == null)
        return;
      // No loop arises with ViewModelOnCheckedChanged, because both sides raise their events only
      // when the value actually changes.
      toolToggleViewModel.Checked = Checked;
    }

    private void OnClick(object sender, EventArgs eventArgs)
    {
      // The view model itself is passed as the command parameter.
      m_ButtonViewModel.Command.Execute(m_ButtonViewModel);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Click -= OnClick;
        CheckedChanged -= OnCheckedChanged;
        m_ButtonViewModel.OnEnabledChanged -= ButtonViewModelOnEnabledChanged;
        ToolToggleViewModel toolToggleViewModel = m_ButtonViewModel as ToolToggleViewModel;
        if (toolToggleViewModel != null)
          toolToggleViewModel.OnCheckedChanged -= ViewModelOnCheckedChanged;
      }
      base.Dispose(disposing);
    }
  }
}
