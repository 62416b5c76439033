/*
 * A form without a control box that lets a user rename a script resource and edit a parameter
 * object in a property grid. SetScriptResource loads the name into the text box and binds the
 * grid. Edits in either control set the shared Dirty flag, which also adds a "*" to the title. OK
 * runs ApplyChanges, which writes the name back and flags the resource dirty, then closes; Cancel
 * closes without writing. Grid values that differ from their DefaultValue are shown bold when
 * properties are created and whenever they change.
 */
using DortaLor;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace EoCPlugin
{
    public partial class ScriptResourceEditorPanel : Form
    {
        /// <summary>
        /// Edits a script resource's name and parameters; changes reach the resource only through
        /// ApplyChanges when OK is pressed.
        /// </summary>
        protected ScriptResource m_ScriptResource;
        /// <summary>
        /// The grid edits this object in place; it is created once in the constructor and no shown
        /// code replaces it.
        /// </summary>
        protected ScriptParameters m_ScriptParameters;
        /// <summary>
        /// Backing field for Dirty. Name or grid edits set it, and loading or ApplyChanges clears
        /// it.
        /// </summary>
        protected bool m_Dirty;

        public ScriptResourceEditorPanel()
        {
            InitializeComponent();
            m_ScriptParameters = new ScriptParameters();
            // Sets the plain title at startup.
            Dirty = false;
        }

        public void SetScriptResource(ScriptResource scriptResource)
        {
            m_ScriptResource = scriptResource;
            
            // Setting Text raises TextChanged, which sets Dirty. FillPropertyGrid runs afterwards
            // and clears it, so a freshly loaded resource shows no "*". Swapping these two steps
            // would open the form already marked dirty.
            scriptNameTextBox.Text = scriptResource.Name;

            FillPropertyGrid();
        }

        /// <summary>
        /// Shows a value in bold unless it equals its DefaultValue, so edited parameters stand out.
        /// A property with no DefaultValue is always bold, and one with a null Value is left alone.
        /// </summary>
        protected void CheckDefaultValue(PropertyEnumerator propEnum)
        {
            if (propEnum.Property.Value != null)
            {
                DefaultValueAttribute da = (System.ComponentModel.DefaultValueAttribute)propEnum.Property.Value.GetAttribute(typeof(DefaultValueAttribute));
                // For example, with a default of 0, a value of 0 gets this form's regular font,
                // while a value of 5 is shown bold.
                if (da != null && da.Value.Equals(propEnum.Property.Value.GetValue()))
                {
                    propEnum.Property.Value.Font = this.Font;
                }
                else
                {
                    // The bold font is built from the property's current font, so its family and
                    // size are kept.
                    propEnum.Property.Value.Font = new Font(propEnum.Property.Value.Font, FontStyle.Bold);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Detach the grid from the parameters before its components are disposed.
                    propParameters.SelectedObject = null;
                    components?.Dispose();
                }
                finally
                {
                    // This sits in finally so the base form is disposed even if disposing the
                    // components throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Shows the parameters of the script in the grid.
        /// </summary>
        protected void FillPropertyGrid()
        {
            propParameters.SelectedObject = m_ScriptParameters;
            Dirty = false;
        }

        /// <summary>
        /// Renames the resource to the name in the text box and marks its package modified.
        /// </summary>
        protected void ApplyChanges()
        {
            if (m_ScriptResource != null && m_Dirty)
            {
                // The name is assigned only when it actually differs, so edits that touch only the
                // parameters leave Name untouched.
                if (m_ScriptResource.Name != scriptNameTextBox.Text)
                {
                    m_ScriptResource.Name = scriptNameTextBox.Text;
                }
                // The resource is flagged whenever this form was dirty, including when only a grid
                // value changed and the name stayed the same.
                m_ScriptResource.Dirty = true;
            }
            // This is cleared even when no resource is set, so the title always loses its "*"
            // here.
            Dirty = false;
        }

        protected bool Dirty
        {
            get
            {
                return m_Dirty;
            }
            set
            {
                m_Dirty = value;
                // Reset the title each time so repeated edits never stack more than one "*".
                this.Text = "ScriptResource Editor";

                if (value)
                {
                    this.Text += "*";
                }
            }
        }

        private void InitializeComponent()
        {
            scriptNameLabel = new System.Windows.Forms.Label();
            scriptNameTextBox = new System.Windows.Forms.TextBox();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            propParameters = new VisualHint.SmartPropertyGrid.PropertyGrid();
            ((System.ComponentModel.ISupportInitialize)propParameters).BeginInit();
            SuspendLayout();
            // 
            // scriptNameLabel
            // 
            scriptNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            scriptNameLabel.Location = new System.Drawing.Point(3, 2);
            scriptNameLabel.Name = "scriptNameLabel";
            scriptNameLabel.Size = new System.Drawing.Size(88, 13);
            scriptNameLabel.TabIndex = 7;
            scriptNameLabel.Text = "Script Name";
            // 
            // scriptNameTextBox
            // 
            scriptNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            scriptNameTextBox.Location = new System.Drawing.Point(3, 18);
            scriptNameTextBox.Name = "scriptNameTextBox";
            scriptNameTextBox.Size = new System.Drawing.Size(501, 20);
            scriptNameTextBox.TabIndex = 8;
            scriptNameTextBox.TextChanged += new System.EventHandler(scriptNameTextBox_TextChanged);
            // 
            // okButton
            // 
            okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            okButton.Location = new System.Drawing.Point(420, 498);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 26);
            okButton.TabIndex = 9;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(okButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            cancelButton.Location = new System.Drawing.Point(339, 498);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 26);
            cancelButton.TabIndex = 10;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // 
            // propParameters
            // 
            propParameters.BorderStyle = System.Windows.Forms.BorderStyle.None;
            propParameters.Location = new System.Drawing.Point(0, 45);
            propParameters.Name = "propParameters";
            propParameters.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            propParameters.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            propParameters.Size = new System.Drawing.Size(507, 447);
            propParameters.TabIndex = 13;
            propParameters.PropertyCreated += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyCreatedEventHandler(propParameters_PropertyCreated);
            propParameters.PropertyChanged += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyChangedEventHandler(propParameters_PropertyChanged);
            // 
            // ScriptResourceEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(507, 530);
            ControlBox = false;
            Controls.Add(scriptNameLabel);
            Controls.Add(scriptNameTextBox);
            Controls.Add(propParameters);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Name = "ScriptResourceEditorPanel";
            ((System.ComponentModel.ISupportInitialize)propParameters).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label scriptNameLabel;
        private System.Windows.Forms.TextBox scriptNameTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private VisualHint.SmartPropertyGrid.PropertyGrid propParameters;
        private System.ComponentModel.Container components;

        private void okButton_Click(object sender, EventArgs e)
        {
            // Cancel only closes, so edits that were not applied are dropped.
            ApplyChanges();
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void propParameters_PropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            // The check runs on every change, so a value edited back to its default returns to the
            // regular font.
            CheckDefaultValue(e.PropertyEnum);
            Dirty = true;
        }

        private void propParameters_PropertyCreated(object sender, PropertyCreatedEventArgs e)
        {
            // Newly created properties get their bold state before the user edits anything.
            CheckDefaultValue(e.PropertyEnum);
        }

        private void scriptNameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // This fires for any text change, including the assignment made in SetScriptResource.
            Dirty = true;
        }
    }
}
