using System.Collections.Generic;
using System.Windows.Forms;

namespace MessagePlugin
{
  /// <summary>
  /// Content of the notify dialog: the message text, which the user may edit, and the chat room to
  /// post it to.
  /// </summary>
  public class NotifyMessagingAppControl : UserControl
  {
    private readonly TextBox m_MessageTextBox;
    private readonly ComboBox m_RoomComboBox;

    public NotifyMessagingAppControl()
    {
      m_MessageTextBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
      m_RoomComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
      Controls.Add(m_MessageTextBox);
      Controls.Add(m_RoomComboBox);
    }

    public string MessageText
    {
      get { return m_MessageTextBox.Text; }
      set { m_MessageTextBox.Text = value; }
    }

    /// <summary>
    /// The first room is preselected.
    /// </summary>
    public void AddRooms(IEnumerable<string> roomNames)
    {
      foreach (string name in roomNames)
      {
        m_RoomComboBox.Items.Add(name);
      }

      if (m_RoomComboBox.SelectedIndex < 0 && m_RoomComboBox.Items.Count > 0)
      {
        m_RoomComboBox.SelectedIndex = 0;
      }
    }

    public string SelectedRoom
    {
      get { return m_RoomComboBox.SelectedItem as string; }
      set { m_RoomComboBox.SelectedItem = value; }
    }
  }
}
