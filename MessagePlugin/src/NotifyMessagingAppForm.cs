/*
 * Builds the notify dialog: the message-and-room control fills the form above a right-aligned
 * Send/Cancel strip. Accepted becomes true only in the Send click handler, so Cancel, Escape or
 * closing the window leave it false.
 */
using System;
using System.Windows.Forms;

namespace MessagePlugin
{
  /// <summary>
  /// Modal dialog of MessagingAppNotifier. Accepted is true only when the user sends.
  /// </summary>
  public class NotifyMessagingAppForm : Form
  {
    public NotifyMessagingAppControl Control { get; } = new NotifyMessagingAppControl();

    public bool Accepted { get; private set; }

    public NotifyMessagingAppForm()
    {
      Text = "Notify";
      Width = 480;
      Height = 320;
      StartPosition = FormStartPosition.CenterParent;

      Button sendButton = new Button { Text = "Send", DialogResult = DialogResult.OK };
      Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
      // In a right-to-left flow the first button added sits rightmost, so Cancel is at the edge
      // with Send to its left.
      buttons.Controls.Add(cancelButton);
      buttons.Controls.Add(sendButton);

      Control.Dock = DockStyle.Fill;
      // The fill control is added before the strip because WinForms docks the last-added control
      // first, so the strip takes the bottom and the fill gets the rest.
      Controls.Add(Control);
      Controls.Add(buttons);

      AcceptButton = sendButton;
      CancelButton = cancelButton;
      sendButton.Click += OnSendClick;
    }

    private void OnSendClick(object sender, EventArgs e)
    {
      Accepted = true;
      Close();
    }
  }
}
