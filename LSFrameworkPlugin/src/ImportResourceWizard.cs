/*
 * A modal dialog that collects a target package and a resource name for importing one file into
 * the resource bank, with the import options shown in a property grid bound to the extra-data
 * object. The constructor takes the default name from the file name, fills the package list from
 * the resource manager and binds the options. On OK, the code checks that the chosen package
 * exists and holds no resource of the same type and name. It then adds the file through the
 * resource manager method that matches the type, or, when the edit flag is set, renames or moves
 * an existing resource and saves. When the input is rejected, DialogResult is reset to None so the
 * form stays open for correction.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using AlnoTix;

#endregion

namespace DortaLor
{
    /// <summary>
    /// Summary description for ImportResourceWizard.
    /// </summary>
    public class ImportResourceWizard : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblPackage;
        private System.Windows.Forms.Label lblName;
        private GroupBox gbOptions;
        private Button btnCancel;
        private Button btnOK;
        private Button btnOKForAll;
        private VisualHint.SmartPropertyGrid.PropertyGrid pgOptions;
        private ComboBox cbPackage;
        private TextBox txtName;

        private ComboBox cbDataMod;
        private Label lblDataMod;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Selects which resource manager add method runs and which existing resources count as
        /// name clashes.
        /// </summary>
        private ls.EResourceType m_Type;
        /// <summary>
        /// Source path, passed unchanged to every add call.
        /// </summary>
        private string m_FileName;
        private bool m_EditMode;
        private Resource m_ResourceToEdit;

        /// <summary>
        /// Edited live through the property grid; its Localized flag goes to each add call, and the
        /// texture and physics calls receive the whole object.
        /// </summary>
        private ImportResourceExtraData m_ImportExtraData;

        /// <summary>
        /// If any step throws before initialized is set, the finally block disposes the base form
        /// so partly built controls are released, and the exception still propagates to the caller.
        /// </summary>
        public ImportResourceWizard(ls.EResourceType type, string filename, ImportResourceExtraData extraData)
        {
            m_Type = type;
            m_FileName = filename;
            m_EditMode = false;
            m_ResourceToEdit = null;

            bool initialized = false;

            try
            {
                InitializeComponent();
                // Defaults the name to the bare file name, e.g. "C:\art\rock.dds" becomes "rock";
                // this raises TextChanged, but the OK buttons stay disabled until a package is
                // also chosen.
                txtName.Text = System.IO.Path.GetFileNameWithoutExtension(filename);

                // Must run after InitializeComponent, which creates cbPackage.
                FillComboList();
                m_ImportExtraData = extraData;

                // Option edits in the grid write straight into extraData, so the caller sees them
                // through its own reference.
                pgOptions.SelectedObject = extraData;
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }

        }

        /// <summary>
        /// Set after construction, because the package list is only filled in the constructor;
        /// setting it raises TextChanged, which refreshes the button states.
        /// </summary>
        public string SelectedPackage
        {
            set
            {
                cbPackage.Text = value;
            }
            get
            {
                return cbPackage.Text;
            }
        }

        /// <summary>
        /// On btn ok click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        public void OnBtnOKClick(object sender, System.EventArgs e)
        {
            // By the time this runs, the clicked button has already set the form's DialogResult
            // (OK, or Yes for Ok For All), so the dialog closes unless the handler resets it to
            // None.
            ResourceManager resourceManager = ResourceManager.Instance;

            if (!string.IsNullOrEmpty(cbPackage.Text))
            {
                // check for duplicates
                ResourcePackage package = ResourceManager.Instance.ResourceBank.GetPackage(cbPackage.Text);

                if (package != null)
                {
                    foreach (Resource resource in package.GetResources())
                    {
                        // Clashes are checked per type and by exact, case-sensitive name, so a
                        // texture and a sound may share a name.
                        if (resource.GetResourceType() == m_Type && resource.Name == txtName.Text)
                        {
                            ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("A resource with name " + txtName.Text + " already exists in this package, please choose a different name!");
                            // Cancels the close the button already requested, keeping the dialog
                            // open so the user can change the name.
                            this.DialogResult = System.Windows.Forms.DialogResult.None;
                            return;
                        }
                    }

                    if (!m_EditMode)
                    {
                        switch (m_Type)
                        {
                            case (ls.EResourceType.VISUAL):
                                resourceManager.AddVisual(m_FileName, cbPackage.Text, txtName.Text, m_ImportExtraData.Localized);
                                break;

                            case (ls.EResourceType.ANIMATION):
                                resourceManager.AddAnimation(m_FileName, cbPackage.Text, txtName.Text, m_ImportExtraData.Localized);
                                break;

                            case (ls.EResourceType.TEXTURE):
                                ImportResourceExtraData extraTexture = m_ImportExtraData;
                                resourceManager.AddTexture(m_FileName, cbPackage.Text, txtName.Text,
                                                            extraTexture, extraTexture.Localized);
                                break;

                            case (ls.EResourceType.MATERIAL):
                                resourceManager.AddMaterial(m_FileName, cbPackage.Text, txtName.Text, m_ImportExtraData.Localized);
                                break;

                            case (ls.EResourceType.PHYSICS):
                                ImportResourceExtraData extraPhysics = m_ImportExtraData;
                                resourceManager.AddPhysics(m_FileName, cbPackage.Text, txtName.Text,
                                                            extraPhysics, extraPhysics.Localized);
                                break;

                            case (ls.EResourceType.EFFECT):
                                // The typed name is not passed for effects, so for this type it
                                // only matters for the clash check.
                                resourceManager.AddEffect(m_FileName, cbPackage.Text, m_ImportExtraData.Localized);
                                break;

                            case (ls.EResourceType.SCRIPT):
                                resourceManager.AddScript(m_FileName, cbPackage.Text, txtName.Text, m_ImportExtraData.Localized);
                                break;

                            case (ls.EResourceType.SOUND):
                                // As with effects, the typed name is not passed here.
                                resourceManager.AddSound(m_FileName, cbPackage.Text, m_ImportExtraData.Localized);
                                break;

                            // Other types add nothing, but the form still closes with the button's
                            // result.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        ResourcePackage oldPackage = resourceManager.ResourceBank.GetPackage(m_ResourceToEdit.PackageName);
                        ResourcePackage newPackage = resourceManager.ResourceBank.GetPackage(cbPackage.Text);

                        // Both the source and the target package must be editable; if either is
                        // not, no change is made and only the error message is shown.
                        if (resourceManager.CanEditPackage(m_ResourceToEdit.PackageName) && resourceManager.CanEditPackage(cbPackage.Text))
                        {
                            if (oldPackage != null && newPackage != null)
                            {
                                // Marks both packages as changed, since the resource may leave one
                                // and join the other.
                                oldPackage.Dirty = newPackage.Dirty = true;
                                m_ResourceToEdit.Name = txtName.Text;
                                m_ResourceToEdit.PackageName = cbPackage.Text;
                                resourceManager.Save();
                                resourceManager.FlagResourcesUpdated();
                            }
                        }
                        else
                        {
                            ((ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService))).Msg("Failed to move or rename the resource, see the message panel for details!");
                        }
                    }

                    // The button's DialogResult is kept, so the caller can tell OK (OK) from Ok
                    // For All (Yes).
                    Close();
                }
                else
                {
                    // The package name is not in the bank: the red text flags it and is reset on
                    // the next edit by OnCbPackageTextChanged.
                    cbPackage.ForeColor = Color.Red;
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                }
            }
        }


        private void DisposeComponents()
        {
            // Disposes the designer component container only if one exists.
            System.ComponentModel.Container tempComponents = this.components;
            if ((tempComponents != null))
            {
                tempComponents.Dispose();
            }
        }

        /// <summary>
        /// On btn cancel click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        private void OnBtnCancelClick(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// On btn ok for all click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        private void OnBtnOKForAllClick(object sender, System.EventArgs e)
        {
            // Runs the same validation and import; the only difference is the Yes result set by
            // this button, which the caller can read.
            OnBtnOKClick(sender, e);
        }

        /// <summary>
        /// On cb package TextChanged event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        private void OnCbPackageTextChanged(object sender, System.EventArgs e)
        {
            // Also wired to txtName, so editing either field clears the red error colour and
            // rechecks the buttons. Both buttons need a non-empty package and name; clearing the
            // name disables both.
            cbPackage.ForeColor = SystemColors.ControlText;
            bool okEnabled;

            if (!string.IsNullOrEmpty(cbPackage.Text) && !string.IsNullOrEmpty(txtName.Text))
            {
                okEnabled = true;
            }
            else
            {
                okEnabled = false;
            }

            btnOK.Enabled = okEnabled;

            bool okForAllEnabled;

            if (!string.IsNullOrEmpty(cbPackage.Text) && !string.IsNullOrEmpty(txtName.Text))
            {
                okForAllEnabled = true;
            }
            else
            {
                okForAllEnabled = false;
            }

            btnOKForAll.Enabled = okForAllEnabled;
        }

        /// <summary>
        /// Fills the combo list.
        /// </summary>
        private void FillComboList()
        {
            // Lists every package in the bank by name; the combo is Sorted, so the names show
            // alphabetically whatever their order in the bank.
            foreach (ResourcePackage package in ResourceManager.Instance.ResourceBank.GetPackageList().Values)
            {
                cbPackage.Items.Add(package.GetName());
            }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPackage = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.pgOptions = new VisualHint.SmartPropertyGrid.PropertyGrid();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOKForAll = new System.Windows.Forms.Button();
            this.cbPackage = new System.Windows.Forms.ComboBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.cbDataMod = new System.Windows.Forms.ComboBox();
            this.lblDataMod = new System.Windows.Forms.Label();
            this.gbOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPackage
            // 
            this.lblPackage.AutoSize = true;
            this.lblPackage.Location = new System.Drawing.Point(13, 39);
            this.lblPackage.Name = "lblPackage";
            this.lblPackage.Size = new System.Drawing.Size(53, 13);
            this.lblPackage.TabIndex = 0;
            this.lblPackage.Text = "Package:";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(28, 64);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name:";
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.pgOptions);
            this.gbOptions.Location = new System.Drawing.Point(16, 87);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(493, 211);
            this.gbOptions.TabIndex = 2;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // pgOptions
            // 
            this.pgOptions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pgOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgOptions.Location = new System.Drawing.Point(3, 16);
            this.pgOptions.Name = "pgOptions";
            this.pgOptions.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            this.pgOptions.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            this.pgOptions.Size = new System.Drawing.Size(487, 192);
            this.pgOptions.TabIndex = 0;
            this.pgOptions.Text = "propertyGrid1";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(434, 304);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClick);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(353, 304);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "Ok";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnBtnOKClick);
            // 
            // btnOKForAll
            // 
            this.btnOKForAll.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOKForAll.Enabled = false;
            this.btnOKForAll.Location = new System.Drawing.Point(272, 304);
            this.btnOKForAll.Name = "btnOKForAll";
            this.btnOKForAll.Size = new System.Drawing.Size(75, 23);
            this.btnOKForAll.TabIndex = 3;
            this.btnOKForAll.Text = "Ok For All";
            this.btnOKForAll.UseVisualStyleBackColor = true;
            this.btnOKForAll.Click += new System.EventHandler(this.OnBtnOKForAllClick);
            // 
            // cbPackage
            // 
            this.cbPackage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPackage.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbPackage.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbPackage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPackage.FormattingEnabled = true;
            this.cbPackage.Location = new System.Drawing.Point(72, 36);
            this.cbPackage.Name = "cbPackage";
            this.cbPackage.Size = new System.Drawing.Size(434, 21);
            this.cbPackage.Sorted = true;
            this.cbPackage.TabIndex = 4;
            this.cbPackage.TextChanged += new System.EventHandler(this.OnCbPackageTextChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(72, 61);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(434, 20);
            this.txtName.TabIndex = 5;
            this.txtName.TextChanged += new System.EventHandler(this.OnCbPackageTextChanged);
            // 
            // cbDataMod
            // 
            this.cbDataMod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataMod.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbDataMod.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbDataMod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataMod.FormattingEnabled = true;
            this.cbDataMod.Location = new System.Drawing.Point(72, 10);
            this.cbDataMod.Name = "cbDataMod";
            this.cbDataMod.Size = new System.Drawing.Size(434, 21);
            this.cbDataMod.Sorted = true;
            this.cbDataMod.TabIndex = 7;
            // 
            // lblDataMod
            // 
            this.lblDataMod.AutoSize = true;
            this.lblDataMod.Location = new System.Drawing.Point(11, 13);
            this.lblDataMod.Name = "lblDataMod";
            this.lblDataMod.Size = new System.Drawing.Size(56, 13);
            this.lblDataMod.TabIndex = 6;
            this.lblDataMod.Text = "Data mod:";
            // 
            // ImportResourceWizard
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(521, 339);
            this.ControlBox = false;
            this.Controls.Add(this.cbDataMod);
            this.Controls.Add(this.lblDataMod);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.cbPackage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnOKForAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblPackage);
            this.MaximizeBox = false;
            this.Name = "ImportResourceWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import resource...";
            this.TopMost = true;
            this.gbOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgOptions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            // On explicit disposal the component container is freed first, and the finally block
            // makes sure the base form is still disposed even if that throws. A finalizer call
            // skips the managed cleanup.
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
