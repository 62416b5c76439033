/*
 * Builds the value control for vector parameters: a five-column TableLayoutPanel with one TextBox
 * per channel. When isColor is set, a "..." button in the last column opens a color picker. Edits
 * raise OnValueChanged unless the item is locked. Subclasses bracket programmatic text updates
 * with Lock and Unlock, so Unlock raises the event once at the end and then clears the cached
 * picker color. On items with a button, typed text is clamped to whole numbers from 0 to 255.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DortaLor
{
    public abstract class MaterialParameterVecItem : MaterialParameterItem
    {

      public TableLayoutPanel m_TableLayoutPanel;
      public TextBox[] m_TextBoxes; 

      public Button m_Button; 

      /// <summary>
      /// Holds the color chosen in the picker only until RefreshEditor runs. Unlock resets it to
      /// Color.Empty.
      /// </summary>
      public Color m_CachedColor;

      public int m_ChannelCount;

      /// <summary>
      /// While this is true, OnTextChanged ignores edits entirely: it neither clamps the text nor
      /// raises OnValueChanged.
      /// </summary>
      public bool m_Locked = false;

      /// <summary>
      /// The color button always goes in column 4, the last of the five columns, after the channel
      /// text boxes.
      /// </summary>
      public MaterialParameterVecItem(IMaterialParameter parameter, int count, bool isColor)
          : base(parameter, new TableLayoutPanel())
      {
          m_TableLayoutPanel = (TableLayoutPanel)m_Control;
          BuildControl(count);

          if (isColor)
          {
              m_Button = new Button();
              m_Button.Dock = DockStyle.Fill;             
              m_Button.Name = parameter.ParameterName + " color";
              m_Button.Margin = new Padding(3, 0, 3, 0);
              m_Button.Text = "...";
              m_Button.UseVisualStyleBackColor = true;
              m_Button.Click += new EventHandler(OnColorButtonClick);
              
              m_TableLayoutPanel.Controls.Add(m_Button, 4, 0);
          }
      }

      protected void Lock()
      {
          m_Locked = true;  
      }
      protected void Unlock()
      {
          m_Locked = false;
          raise_OnValueChanged(this, null);
          m_CachedColor = Color.Empty;
      }

      private TableLayoutPanel BuildControl(int count)
      {
          m_ChannelCount = count;

          m_TableLayoutPanel.ColumnCount = 5;
          
          m_TextBoxes = new TextBox[m_ChannelCount];
          for (int i = 0; i < m_ChannelCount; ++i)
          {
              m_TextBoxes[i] = new TextBox();
              m_TextBoxes[i].Dock = DockStyle.Fill;              
              m_TextBoxes[i].Location = new System.Drawing.Point(207, 3);
              m_TextBoxes[i].Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
              m_TextBoxes[i].Name = "textBox4";
              m_TextBoxes[i].Size = new System.Drawing.Size(98, 20);
              m_TextBoxes[i].Text = "0.0";
              m_TextBoxes[i].TextChanged += new EventHandler(OnTextChanged);
              m_TableLayoutPanel.Controls.Add(m_TextBoxes[i], i, 0);
          }

          // Adds four 25% columns for the channels whatever count is, then a fixed 30-pixel column
          // for the button.
          for (uint i = 4; i > 0; )
          {
              m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
              --i;
          }
          m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30));

          m_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
          m_TableLayoutPanel.Location = new System.Drawing.Point(113, 26);
          m_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
          m_TableLayoutPanel.Name = "m_TableLayoutPanelVec3";
          m_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
          m_TableLayoutPanel.RowCount = 1;
          m_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));

     
          m_TableLayoutPanel.Size = new System.Drawing.Size(308, 26);

          return m_TableLayoutPanel;
      }

      /// <summary>
      /// Seeds the picker with the current value converted from linear to sRGB, using alpha 1 for
      /// three-channel values. On OK the chosen color is only cached, and the subclass's
      /// RefreshEditor shows it in the text boxes. The parameter itself is not written here.
      /// </summary>
      private void OnColorButtonClick(object sender, EventArgs e)
      {
          Cyotek.Windows.Forms.ColorPickerDialog dialog = new Cyotek.Windows.Forms.ColorPickerDialog();
          MaterialVector3Parameter vec3 = m_Parameter as MaterialVector3Parameter;
          MaterialVector4Parameter vec4 = m_Parameter as MaterialVector4Parameter;
          float x;
          float y;
          float z;
          float w;

          if (vec3 != null)
          {
              x = vec3.Value.X;
              y = vec3.Value.Y;
              z = vec3.Value.Z;
              w = 1.0f;
              dialog.ShowAlphaChannel = false;
          }
          else if (vec4 != null)
          {
              x = vec4.Value.X;
              y = vec4.Value.Y;
              z = vec4.Value.Z;
              w = vec4.Value.W;
              dialog.ShowAlphaChannel = true;
          }
          else
          {
              throw new Exception("only MaterialVector3Parameter & MaterialVector4Parameter accepted");
          }

          dialog.Color = AlnoTix.ColorHelpers.LinearToSrgb(x, y, z, w);
          dialog.ShowAlphaChannel = true;
          if (dialog.ShowDialog() != DialogResult.OK)
          {
              return;
          }

          m_CachedColor = dialog.Color;
          
          RefreshEditor();
      }

      /// <summary>
      /// On items with a color button, the text is parsed as an integer and clamped. "300" becomes
      /// 255; "-5" becomes 0; "abc" becomes 0 because a failed TryParse leaves 0 in radix; "007"
      /// becomes "7". The box is rewritten only when the clamped text differs, which fires this
      /// handler again with text that now matches.
      /// </summary>
      private void OnTextChanged(object sender, EventArgs args)
      {
          if (!m_Locked)
          {
              if (m_Button != null)
              {
                  int channel;

                  TextBox elem = sender as TextBox;
                  if (sender != null)
                  {
                      int radix = 10;
                      Int32.TryParse(elem.Text, out radix);

                      bool isAboveMin = radix >= 0L;
                      bool isBelowMax = radix <= 255L;

                      channel = 0;
                      if (isAboveMin)
                      {
                          channel = isBelowMax ? radix : 255;
                      }
                      radix = channel;

                      if (channel.ToString() != elem.Text)
                      {
                          elem.Text = radix.ToString();
                      }
                  }
              }

              // Raised for every unlocked edit, whether or not the item has a color button.
              raise_OnValueChanged(this, null);
          }

      }
    }
}
