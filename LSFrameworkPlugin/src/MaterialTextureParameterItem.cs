/*
 * Editor row that binds a material's 2D texture parameter to a texture resource through a GUID
 * string. BuildControl creates a label, a GUID text box and a picker button. The button takes the
 * single selected resource, and leaving the text box parses a typed GUID and looks it up in the
 * resource bank. Both paths go through Assign, which rejects a cube/2D mismatch with the currently
 * bound texture, fills the controls and raises a value-changed event. InternalApplyToMaterial
 * later copies the text box into the parameter. UpdateInitialState records the UUID that
 * ResetValue restores.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class MaterialTextureParameterItem : MaterialParameterItem
    {

        /// <summary>
        /// UUID captured by UpdateInitialState and written back by ResetValue.
        /// </summary>
        private string m_InitialValue;

        private TableLayoutPanel m_TableLayoutPanel;

        private Label m_Label;
        private TextBox m_TextBox;
        private Button m_Button;


        public override void ResetValue()
        {
            ((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID = m_InitialValue;
            // Refreshes the controls so they show the restored value rather than whatever was last
            // typed.
            RefreshEditor();
        }

        public override void UpdateInitialState()
        {
            var tmpP=m_Parameter;
            m_InitialValue = ((MaterialTexture2DParameter)tmpP).TextureResourceUUID;
        }

        public MaterialTexture2DParameter TextureParameter => (MaterialTexture2DParameter)m_Parameter;

        public TextureResource BindedTexture
        {
            get
            {
                Guid id = new Guid();
                // Resolves from the parameter's stored UUID, not the text box, and yields null
                // when the UUID is empty, is not a GUID, or names a resource that is not a
                // TextureResource.
                if (!string.IsNullOrEmpty(((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID) && Guid.TryParse(((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID, out id))
                {
                    var bankResource = ResourceManager.Instance.ResourceBank.GetResource(id);
                    return bankResource as TextureResource;
                }
                return null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool InternalApplyToMaterial()
        {
            string text = m_TextBox.Text;
            // The parameter is written only when the text differs, and true reports that a change
            // was applied. Empty text is replaced by the string form of a default Guid, so the
            // parameter never receives an empty string.
            if (((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID != text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    Guid guid = new Guid();
                    text = guid.ToString();
                }
                ((MaterialTexture2DParameter)m_Parameter).TextureResourceUUID = text;
                return true;
            }
            return false;
        }

        private TableLayoutPanel BuildControl(MaterialTexture2DParameter parameter)
        {
            m_TableLayoutPanel = new TableLayoutPanel();
            m_TableLayoutPanel.ColumnCount = 5;
            m_Label = new Label();
            m_Label.AutoSize = true;
            m_Label.Dock = DockStyle.Fill;
            m_Label.Location = new System.Drawing.Point(3, 0);
            m_Label.Name = "texture name " + ((IMaterialParameter)parameter).ParameterName;
            m_Label.Size = new System.Drawing.Size(107, 26);
            m_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_TextBox = new TextBox();
            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.Location = new System.Drawing.Point(207, 3);
            m_TextBox.Margin = new Padding(3, 0, 3, 0);
            m_TextBox.Name = ((IMaterialParameter)parameter).ParameterName + " guid";
            m_TextBox.Size = new System.Drawing.Size(98, 20);
            // Validates a typed GUID when focus leaves the box.
            m_TextBox.Leave += new EventHandler(OnTextBoxLeave);
            Button button = new Button();
            m_Button = button;
            m_Button.Dock = DockStyle.Fill;
            m_Button.Name = ((IMaterialParameter)parameter).ParameterName + " res picker";
            m_Button.Margin = new Padding(3, 0, 3, 0);
            m_Button.Text = "<-";
            m_Button.UseVisualStyleBackColor = true;
            m_Button.Click += new EventHandler(OnAssignButtonClick);
            m_TableLayoutPanel.Controls.Add(m_Label, 0, 0);
            m_TableLayoutPanel.Controls.Add(m_TextBox, 1, 0);
            m_TableLayoutPanel.Controls.Add(m_Button, 2, 0);
            // The label and text box split the free width equally, and the button column is fixed
            // at 30 pixels.
            m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            m_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            m_TableLayoutPanel.Dock = DockStyle.Fill;
            m_TableLayoutPanel.Location = new System.Drawing.Point(113, 26);
            m_TableLayoutPanel.Margin = new Padding(0);
            m_TableLayoutPanel.Name = ((IMaterialParameter)parameter).ParameterName + " value layout";
            m_TableLayoutPanel.Padding = new Padding(0, 3, 0, 0);
            m_TableLayoutPanel.RowCount = 1;
            m_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            m_TableLayoutPanel.Size = new System.Drawing.Size(308, 26);
            return m_TableLayoutPanel;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool Assign(TextureResource texture)
        {
            var boundTexture = BindedTexture;
            // The kind check runs only when a texture is already bound, so a first assignment
            // accepts either kind. Example: with a 2D texture bound, picking a cube shows "Can not
            // use a Cube Texture for a parameter that uses a 2D Texture!", returns false and
            // leaves the controls unchanged.
            if (boundTexture != null && boundTexture.IsCube != texture.IsCube)
            {
                string boundKind;
                string newKind;
                if (boundTexture.IsCube)
                {
                    boundKind = "Cube Texture";
                }
                else
                {
                    boundKind = "2D Texture";
                }
                if (texture.IsCube)
                {
                    newKind = "Cube Texture";
                }
                else
                {
                    newKind = "2D Texture";
                }
                MessageBox.Show("Can not use a " + newKind + " for a parameter that uses a " + boundKind + "!", "Wrong Texture type!");
                return false;
            }
            // Assign only updates the controls and raises the event; the parameter itself changes
            // later in InternalApplyToMaterial.
            m_Label.Text = texture.TextureName;
            Guid guid = texture.GUID;
            m_TextBox.Text = guid.ToString();
            raise_OnValueChanged(this, null);
            return true;
        }

        private void OnAssignButtonClick(object sender, EventArgs e)
        {
            List<Resource> selectedResources = ResourceManager.Instance.SelectedResources;
            // Acts only when exactly one resource is selected. Zero or several selections, or a
            // non-texture, are ignored without a message.
            if (selectedResources.Count == 1)
            {
                TextureResource texture = selectedResources[0] as TextureResource;
                if (texture != null)
                {
                    Assign(texture);
                }
            }
        }

        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            bool assigned = false;
            Guid result = new Guid();
            // The typed text is kept only if it parses as a GUID, resolves to a TextureResource
            // and passes Assign. Empty, malformed, unknown, non-texture or mismatched input clears
            // both the text box and the label, and no value-changed event is raised.
            if (!string.IsNullOrEmpty(m_TextBox.Text) && Guid.TryParse(m_TextBox.Text, out result))
            {
                TextureResource texture = ResourceManager.Instance.ResourceBank.GetResource(result) as TextureResource;
                if (texture != null && Assign(texture))
                {
                    assigned = true;
                }
                if (assigned)
                {
                    return;
                }
            }
            // A later InternalApplyToMaterial sees this empty text and stores the default-Guid
            // string.
            m_TextBox.Text = "";
            m_Label.Text = "";
        }
    }
}
