/*
 * Edits one mod's settings in a dialog. SetModSettings keeps the caller's ModSettings object and
 * copies its values into the controls. The startup and menu level choices are held in fields
 * rather than read from the combo boxes, so the level lists can be supplied before or after the
 * settings; the stored choice is reselected once it appears in a list. Save writes the control
 * values back into the same object, rebuilds its dependency lists in list-box order, hands the
 * object to ModBackend for saving and hides the form. Cancel reloads the controls from that
 * unchanged object, and the up/down buttons set the order that Save records.
 */
namespace EoCPlugin
{
	using System;
	using System.Collections.Generic;
	
	using System.Drawing;
	using System.Windows.Forms;

	public partial class ModSettingsForm : Form
	{
		#region Inner Class Members
		GroupBox grpVisibleData;
		GroupBox grpInternalData;
		ComboBox cmbStartupLevel;
		Label lblStartupLevel;
		TextBox txtAuthor;
		Label lblAuthor;
		GroupBox grpVersionInfo;
		TextBox txtMinor;
		TextBox txtMajor;
		Label lblMinor;
		Label lblMajorVersion;
		TextBox txtDescription;
		Label lblDescription;
		TextBox txtBuild;
		TextBox txtRevision;
		Label lblBuild;
		Label lblRevision;
		GroupBox grpDependentModules;
		Button btnModDown;
		Button btnModUp;
		ListBox lstModules;
		GroupBox grpDependentDataPacks;
		Button btnDataDown;
		Button btnDataUp;
		ListBox lstDataPacks;
		GroupBox grpGameplayData;
		TextBox txtNumPlayers;
		Label lblNumPlayers;
		Button btnCancel;
		Button btnSave;
		Label lblTitle;
		TextBox txtTitle;
		ComboBox cbMenuLevel;
		Label lblMenuLevel;
		/// <summary>
		/// The chosen startup level, kept apart from the combo box so it survives until a level
		/// list containing it is bound.
		/// </summary>
		string m_StartupLevel;
		string m_MenuLevel;
		Button btnAddDepMod;
		Button btnRemoveDataPack;
		Button btnAddDataPack;
		Button btnRemoveDepMod;
		Label lblInfo;
		/// <summary>
		/// The object given to SetModSettings; it is edited in place on Save, and it stays null
		/// until SetModSettings is called, which must happen before Save or Cancel.
		/// </summary>
		ModSettings m_OldModSettings;
		/// <summary>
		/// Stays null unless something assigns it; Dispose checks for that before disposing it.
		/// </summary>
		System.ComponentModel.Container components = null;
		#endregion
		#region Constructor
		/// <summary>
		/// Default constructor for the ModSettingsForm class. Instantiates and sets up the UI-form
		/// </summary>
		public ModSettingsForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			bool initialized = false;
			// If InitializeComponent throws, initialized stays false and the finally block
			// disposes the half-built form before the exception propagates.
			try
			{
				InitializeComponent();
				m_StartupLevel = String.Empty;
				m_MenuLevel = String.Empty;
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
		#endregion

		protected override void Dispose( bool disposing )
		{
			try
			{
				if( disposing )
				{
					if (components != null) 
						components.Dispose();
				}
			}
			finally
			{
				// Runs in finally so the base form is disposed even if disposing the components
				// throws.
				base.Dispose( disposing );
			}
		}
		

		/// <summary>
		/// Sets up the various UI controls of the form
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModSettingsForm));
			this.grpVisibleData = new System.Windows.Forms.GroupBox();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.grpInternalData = new System.Windows.Forms.GroupBox();
			this.cbMenuLevel = new System.Windows.Forms.ComboBox();
			this.lblMenuLevel = new System.Windows.Forms.Label();
			this.cmbStartupLevel = new System.Windows.Forms.ComboBox();
			this.lblStartupLevel = new System.Windows.Forms.Label();
			this.grpVersionInfo = new System.Windows.Forms.GroupBox();
			this.txtBuild = new System.Windows.Forms.TextBox();
			this.txtRevision = new System.Windows.Forms.TextBox();
			this.lblBuild = new System.Windows.Forms.Label();
			this.txtMinor = new System.Windows.Forms.TextBox();
			this.lblRevision = new System.Windows.Forms.Label();
			this.txtMajor = new System.Windows.Forms.TextBox();
			this.lblMinor = new System.Windows.Forms.Label();
			this.lblMajorVersion = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpGameplayData = new System.Windows.Forms.GroupBox();
			this.txtNumPlayers = new System.Windows.Forms.TextBox();
			this.lblNumPlayers = new System.Windows.Forms.Label();
			this.grpDependentDataPacks = new System.Windows.Forms.GroupBox();
			this.btnRemoveDataPack = new System.Windows.Forms.Button();
			this.btnDataDown = new System.Windows.Forms.Button();
			this.btnAddDataPack = new System.Windows.Forms.Button();
			this.btnDataUp = new System.Windows.Forms.Button();
			this.lstDataPacks = new System.Windows.Forms.ListBox();
			this.grpDependentModules = new System.Windows.Forms.GroupBox();
			this.btnRemoveDepMod = new System.Windows.Forms.Button();
			this.btnAddDepMod = new System.Windows.Forms.Button();
			this.btnModDown = new System.Windows.Forms.Button();
			this.btnModUp = new System.Windows.Forms.Button();
			this.lstModules = new System.Windows.Forms.ListBox();
			this.lblInfo = new System.Windows.Forms.Label();
			this.grpVisibleData.SuspendLayout();
			this.grpInternalData.SuspendLayout();
			this.grpVersionInfo.SuspendLayout();
			this.grpGameplayData.SuspendLayout();
			this.grpDependentDataPacks.SuspendLayout();
			this.grpDependentModules.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpVisibleData
			// 
			this.grpVisibleData.Controls.Add(this.txtAuthor);
			this.grpVisibleData.Controls.Add(this.lblTitle);
			this.grpVisibleData.Controls.Add(this.lblAuthor);
			this.grpVisibleData.Controls.Add(this.txtTitle);
			this.grpVisibleData.Controls.Add(this.txtDescription);
			this.grpVisibleData.Controls.Add(this.lblDescription);
			this.grpVisibleData.Location = new System.Drawing.Point(12, 12);
			this.grpVisibleData.Name = "grpVisibleData";
			this.grpVisibleData.Size = new System.Drawing.Size(426, 194);
			this.grpVisibleData.TabIndex = 0;
			this.grpVisibleData.TabStop = false;
			this.grpVisibleData.Text = "Data";
			// 
			// txtAuthor
			// 
			this.txtAuthor.Location = new System.Drawing.Point(261, 41);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(156, 20);
			this.txtAuthor.TabIndex = 3;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new System.Drawing.Point(5, 21);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(42, 13);
			this.lblTitle.TabIndex = 6;
			this.lblTitle.Text = "Name*:";
			// 
			// lblAuthor
			// 
			this.lblAuthor.AutoSize = true;
			this.lblAuthor.Location = new System.Drawing.Point(258, 21);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(41, 13);
			this.lblAuthor.TabIndex = 2;
			this.lblAuthor.Text = "Author:";
			// 
			// txtTitle
			// 
			this.txtTitle.Location = new System.Drawing.Point(7, 41);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(248, 20);
			this.txtTitle.TabIndex = 5;
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(7, 87);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(410, 96);
			this.txtDescription.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new System.Drawing.Point(4, 70);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(63, 13);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "Description:";
			// 
			// grpInternalData
			// 
			this.grpInternalData.Controls.Add(this.cbMenuLevel);
			this.grpInternalData.Controls.Add(this.lblMenuLevel);
			this.grpInternalData.Controls.Add(this.cmbStartupLevel);
			this.grpInternalData.Controls.Add(this.lblStartupLevel);
			this.grpInternalData.Location = new System.Drawing.Point(12, 412);
			this.grpInternalData.Name = "grpInternalData";
			this.grpInternalData.Size = new System.Drawing.Size(206, 114);
			this.grpInternalData.TabIndex = 1;
			this.grpInternalData.TabStop = false;
			this.grpInternalData.Text = "Internal Data";
			// 
			// cbMenuLevel
			// 
			this.cbMenuLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMenuLevel.FormattingEnabled = true;
			this.cbMenuLevel.Location = new System.Drawing.Point(10, 83);
			this.cbMenuLevel.Name = "cbMenuLevel";
			this.cbMenuLevel.Size = new System.Drawing.Size(176, 21);
			this.cbMenuLevel.TabIndex = 3;
			this.cbMenuLevel.SelectedIndexChanged += new System.EventHandler(this.OnCbMenuLevelSelectedIndexChanged);
			// 
			// lblMenuLevel
			// 
			this.lblMenuLevel.AutoSize = true;
			this.lblMenuLevel.Location = new System.Drawing.Point(10, 66);
			this.lblMenuLevel.Name = "lblMenuLevel";
			this.lblMenuLevel.Size = new System.Drawing.Size(70, 13);
			this.lblMenuLevel.TabIndex = 2;
			this.lblMenuLevel.Text = "Menu Level*:";
			// 
			// cmbStartupLevel
			// 
			this.cmbStartupLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStartupLevel.FormattingEnabled = true;
			this.cmbStartupLevel.Location = new System.Drawing.Point(10, 37);
			this.cmbStartupLevel.Name = "cmbStartupLevel";
			this.cmbStartupLevel.Size = new System.Drawing.Size(176, 21);
			this.cmbStartupLevel.TabIndex = 1;
			this.cmbStartupLevel.SelectedIndexChanged += new System.EventHandler(this.OnCmbStartupLevelSelectedIndexChanged);
			// 
			// lblStartupLevel
			// 
			this.lblStartupLevel.AutoSize = true;
			this.lblStartupLevel.Location = new System.Drawing.Point(10, 19);
			this.lblStartupLevel.Name = "lblStartupLevel";
			this.lblStartupLevel.Size = new System.Drawing.Size(77, 13);
			this.lblStartupLevel.TabIndex = 0;
			this.lblStartupLevel.Text = "Startup Level*:";
			// 
			// grpVersionInfo
			// 
			this.grpVersionInfo.Controls.Add(this.txtBuild);
			this.grpVersionInfo.Controls.Add(this.txtRevision);
			this.grpVersionInfo.Controls.Add(this.lblBuild);
			this.grpVersionInfo.Controls.Add(this.txtMinor);
			this.grpVersionInfo.Controls.Add(this.lblRevision);
			this.grpVersionInfo.Controls.Add(this.txtMajor);
			this.grpVersionInfo.Controls.Add(this.lblMinor);
			this.grpVersionInfo.Controls.Add(this.lblMajorVersion);
			this.grpVersionInfo.Location = new System.Drawing.Point(12, 351);
			this.grpVersionInfo.Name = "grpVersionInfo";
			this.grpVersionInfo.Size = new System.Drawing.Size(426, 55);
			this.grpVersionInfo.TabIndex = 4;
			this.grpVersionInfo.TabStop = false;
			this.grpVersionInfo.Text = "Version";
			// 
			// txtBuild
			// 
			this.txtBuild.Location = new System.Drawing.Point(323, 17);
			this.txtBuild.Name = "txtBuild";
			this.txtBuild.Size = new System.Drawing.Size(50, 20);
			this.txtBuild.TabIndex = 3;
			// 
			// txtRevision
			// 
			this.txtRevision.Location = new System.Drawing.Point(237, 17);
			this.txtRevision.Name = "txtRevision";
			this.txtRevision.Size = new System.Drawing.Size(50, 20);
			this.txtRevision.TabIndex = 3;
			// 
			// lblBuild
			// 
			this.lblBuild.AutoSize = true;
			this.lblBuild.Location = new System.Drawing.Point(290, 20);
			this.lblBuild.Name = "lblBuild";
			this.lblBuild.Size = new System.Drawing.Size(33, 13);
			this.lblBuild.TabIndex = 1;
			this.lblBuild.Text = "Build:";
			// 
			// txtMinor
			// 
			this.txtMinor.Location = new System.Drawing.Point(133, 17);
			this.txtMinor.Name = "txtMinor";
			this.txtMinor.Size = new System.Drawing.Size(50, 20);
			this.txtMinor.TabIndex = 3;
			// 
			// lblRevision
			// 
			this.lblRevision.AutoSize = true;
			this.lblRevision.Location = new System.Drawing.Point(186, 20);
			this.lblRevision.Name = "lblRevision";
			this.lblRevision.Size = new System.Drawing.Size(51, 13);
			this.lblRevision.TabIndex = 1;
			this.lblRevision.Text = "Revision:";
			// 
			// txtMajor
			// 
			this.txtMajor.Location = new System.Drawing.Point(43, 17);
			this.txtMajor.Name = "txtMajor";
			this.txtMajor.Size = new System.Drawing.Size(50, 20);
			this.txtMajor.TabIndex = 2;
			// 
			// lblMinor
			// 
			this.lblMinor.AutoSize = true;
			this.lblMinor.Location = new System.Drawing.Point(96, 20);
			this.lblMinor.Name = "lblMinor";
			this.lblMinor.Size = new System.Drawing.Size(36, 13);
			this.lblMinor.TabIndex = 1;
			this.lblMinor.Text = "Minor:";
			// 
			// lblMajorVersion
			// 
			this.lblMajorVersion.AutoSize = true;
			this.lblMajorVersion.Location = new System.Drawing.Point(7, 20);
			this.lblMajorVersion.Name = "lblMajorVersion";
			this.lblMajorVersion.Size = new System.Drawing.Size(36, 13);
			this.lblMajorVersion.TabIndex = 0;
			this.lblMajorVersion.Text = "Major:";
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(284, 499);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 28);
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.OnBtnSaveClicked);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(365, 499);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(73, 28);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClicked);
			// 
			// grpGameplayData
			// 
			this.grpGameplayData.Controls.Add(this.txtNumPlayers);
			this.grpGameplayData.Controls.Add(this.lblNumPlayers);
			this.grpGameplayData.Location = new System.Drawing.Point(224, 412);
			this.grpGameplayData.Name = "grpGameplayData";
			this.grpGameplayData.Size = new System.Drawing.Size(214, 49);
			this.grpGameplayData.TabIndex = 2;
			this.grpGameplayData.TabStop = false;
			this.grpGameplayData.Text = "Gameplay Data";
			// 
			// txtNumPlayers
			// 
			this.txtNumPlayers.Location = new System.Drawing.Point(107, 20);
			this.txtNumPlayers.Name = "txtNumPlayers";
			this.txtNumPlayers.Size = new System.Drawing.Size(46, 20);
			this.txtNumPlayers.TabIndex = 1;
			// 
			// lblNumPlayers
			// 
			this.lblNumPlayers.AutoSize = true;
			this.lblNumPlayers.Location = new System.Drawing.Point(7, 23);
			this.lblNumPlayers.Name = "lblNumPlayers";
			this.lblNumPlayers.Size = new System.Drawing.Size(102, 13);
			this.lblNumPlayers.TabIndex = 0;
			this.lblNumPlayers.Text = "Number Of Players*:";
			// 
			// grpDependentDataPacks
			// 
			this.grpDependentDataPacks.Controls.Add(this.btnRemoveDataPack);
			this.grpDependentDataPacks.Controls.Add(this.btnDataDown);
			this.grpDependentDataPacks.Controls.Add(this.btnAddDataPack);
			this.grpDependentDataPacks.Controls.Add(this.btnDataUp);
			this.grpDependentDataPacks.Controls.Add(this.lstDataPacks);
			this.grpDependentDataPacks.Location = new System.Drawing.Point(230, 212);
			this.grpDependentDataPacks.Name = "grpDependentDataPacks";
			this.grpDependentDataPacks.Size = new System.Drawing.Size(208, 133);
			this.grpDependentDataPacks.TabIndex = 1;
			this.grpDependentDataPacks.TabStop = false;
			this.grpDependentDataPacks.Text = "Data Packs";
			// 
			// btnRemoveDataPack
			// 
			this.btnRemoveDataPack.Image = ((Image)resources.GetObject("btnRemoveDataPack.Image"));
			this.btnRemoveDataPack.Location = new System.Drawing.Point(175, 102);
			this.btnRemoveDataPack.Name = "btnRemoveDataPack";
			this.btnRemoveDataPack.Size = new System.Drawing.Size(24, 24);
			this.btnRemoveDataPack.TabIndex = 5;
			this.btnRemoveDataPack.UseVisualStyleBackColor = true;
			this.btnRemoveDataPack.Click += new System.EventHandler(this.OnBtnRemoveDataPackClick);
			// 
			// btnDataDown
			// 
			this.btnDataDown.Image = ((Image)resources.GetObject("btnDataDown.Image"));
			this.btnDataDown.Location = new System.Drawing.Point(175, 44);
			this.btnDataDown.Name = "btnDataDown";
			this.btnDataDown.Size = new System.Drawing.Size(24, 24);
			this.btnDataDown.TabIndex = 1;
			this.btnDataDown.UseVisualStyleBackColor = true;
			this.btnDataDown.Click += new System.EventHandler(this.OnBtnDataDownClicked);
			// 
			// btnAddDataPack
			// 
			this.btnAddDataPack.Image = ((Image)resources.GetObject("btnAddDataPack.Image"));
			this.btnAddDataPack.Location = new System.Drawing.Point(175, 74);
			this.btnAddDataPack.Name = "btnAddDataPack";
			this.btnAddDataPack.Size = new System.Drawing.Size(24, 24);
			this.btnAddDataPack.TabIndex = 4;
			this.btnAddDataPack.UseVisualStyleBackColor = true;
			this.btnAddDataPack.Click += new System.EventHandler(this.OnBtnAddDataPackClick);
			// 
			// btnDataUp
			// 
			this.btnDataUp.Image = ((Image)resources.GetObject("btnDataUp.Image"));
			this.btnDataUp.Location = new System.Drawing.Point(175, 16);
			this.btnDataUp.Name = "btnDataUp";
			this.btnDataUp.Size = new System.Drawing.Size(24, 24);
			this.btnDataUp.TabIndex = 1;
			this.btnDataUp.UseVisualStyleBackColor = true;
			this.btnDataUp.Click += new System.EventHandler(this.OnBtnDataUpClicked);
			// 
			// lstDataPacks
			// 
			this.lstDataPacks.FormattingEnabled = true;
			this.lstDataPacks.Location = new System.Drawing.Point(7, 17);
			this.lstDataPacks.Name = "lstDataPacks";
			this.lstDataPacks.Size = new System.Drawing.Size(162, 108);
			this.lstDataPacks.TabIndex = 0;
			// 
			// grpDependentModules
			// 
			this.grpDependentModules.Controls.Add(this.btnRemoveDepMod);
			this.grpDependentModules.Controls.Add(this.btnAddDepMod);
			this.grpDependentModules.Controls.Add(this.btnModDown);
			this.grpDependentModules.Controls.Add(this.btnModUp);
			this.grpDependentModules.Controls.Add(this.lstModules);
			this.grpDependentModules.Location = new System.Drawing.Point(12, 212);
			this.grpDependentModules.Name = "grpDependentModules";
			this.grpDependentModules.Size = new System.Drawing.Size(212, 133);
			this.grpDependentModules.TabIndex = 0;
			this.grpDependentModules.TabStop = false;
			this.grpDependentModules.Text = "Dependent Modules";
			// 
			// btnRemoveDepMod
			// 
			this.btnRemoveDepMod.Image = ((Image)resources.GetObject("btnRemoveDepMod.Image"));
			this.btnRemoveDepMod.Location = new System.Drawing.Point(180, 102);
			this.btnRemoveDepMod.Name = "btnRemoveDepMod";
			this.btnRemoveDepMod.Size = new System.Drawing.Size(24, 24);
			this.btnRemoveDepMod.TabIndex = 3;
			this.btnRemoveDepMod.UseVisualStyleBackColor = true;
			this.btnRemoveDepMod.Click += new System.EventHandler(this.OnBtnRemoveDepModClick);
			// 
			// btnAddDepMod
			// 
			this.btnAddDepMod.Image = ((Image)resources.GetObject("btnAddDepMod.Image"));
			this.btnAddDepMod.Location = new System.Drawing.Point(180, 74);
			this.btnAddDepMod.Name = "btnAddDepMod";
			this.btnAddDepMod.Size = new System.Drawing.Size(24, 24);
			this.btnAddDepMod.TabIndex = 2;
			this.btnAddDepMod.UseVisualStyleBackColor = true;
			this.btnAddDepMod.Click += new System.EventHandler(this.OnBtnAddDepModClick);
			// 
			// btnModDown
			// 
			this.btnModDown.Image = ((Image)resources.GetObject("btnModDown.Image"));
			this.btnModDown.Location = new System.Drawing.Point(180, 44);
			this.btnModDown.Name = "btnModDown";
			this.btnModDown.Size = new System.Drawing.Size(24, 24);
			this.btnModDown.TabIndex = 1;
			this.btnModDown.UseVisualStyleBackColor = true;
			this.btnModDown.Click += new System.EventHandler(this.OnBtnModDownClicked);
			// 
			// btnModUp
			// 
			this.btnModUp.Image = ((Image)resources.GetObject("btnModUp.Image"));
			this.btnModUp.Location = new System.Drawing.Point(180, 16);
			this.btnModUp.Name = "btnModUp";
			this.btnModUp.Size = new System.Drawing.Size(24, 24);
			this.btnModUp.TabIndex = 1;
			this.btnModUp.UseVisualStyleBackColor = true;
			this.btnModUp.Click += new System.EventHandler(this.OnBtnModUpClicked);
			// 
			// lstModules
			// 
			this.lstModules.FormattingEnabled = true;
			this.lstModules.Location = new System.Drawing.Point(7, 17);
			this.lstModules.Name = "lstModules";
			this.lstModules.Size = new System.Drawing.Size(166, 108);
			this.lstModules.TabIndex = 0;
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Location = new System.Drawing.Point(343, 469);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(93, 13);
			this.lblInfo.TabIndex = 5;
			this.lblInfo.Text = "(*) Required fields.";
			// 
			// ModSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(448, 539);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.grpVersionInfo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpInternalData);
			this.Controls.Add(this.grpGameplayData);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.grpDependentDataPacks);
			this.Controls.Add(this.grpDependentModules);
			this.Controls.Add(this.grpVisibleData);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ModSettingsForm";
			this.Text = "Mod Settings";
			this.grpVisibleData.ResumeLayout(false);
			this.grpVisibleData.PerformLayout();
			this.grpInternalData.ResumeLayout(false);
			this.grpInternalData.PerformLayout();
			this.grpVersionInfo.ResumeLayout(false);
			this.grpVersionInfo.PerformLayout();
			this.grpGameplayData.ResumeLayout(false);
			this.grpGameplayData.PerformLayout();
			this.grpDependentDataPacks.ResumeLayout(false);
			this.grpDependentModules.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}

		/// <summary>
		/// Sets the available startup levels combobox dropdown
		/// </summary>
		/// <param name="levels">List of available levels to choose from</param>
		public void SetAvailableStartupLevels(List<string> levels)
		{
			// Binding a DataSource can raise SelectedIndexChanged, whose handler overwrites
			// m_StartupLevel with the new selection, so the stored choice is captured first.
			string startupLevel = m_StartupLevel;
			// The blank entry at index 0 allows "no level" to be chosen; it is inserted into the
			// caller's list itself, so that list gains one item.
			levels.Insert(0,"");
			cmbStartupLevel.DataSource = levels;

			// If the stored level is not in the list, the selection stays where binding put it and
			// m_StartupLevel keeps whatever the handler wrote.
			if (levels.Contains(startupLevel))
			{
				cmbStartupLevel.SelectedItem = startupLevel;
			}
		}
		
		/// <summary>
		/// Sets the available menu levels combobox dropdown
		/// </summary>
		/// <param name="levels">List of available levels to choose from</param>
		public void SetAvailableMenuLevels(List<string> levels)
		{
			// Same capture-then-bind sequence as for the startup level, using the menu level combo
			// box.
			string menuLevel = m_MenuLevel;
			levels.Insert(0,"");
			cbMenuLevel.DataSource = levels;

			if (levels.Contains(menuLevel))
			{
				cbMenuLevel.SelectedItem = menuLevel;
			}
		}

		/// <summary>
		/// Returns the current ModSettings object
		/// </summary>
		/// <returns>The ModSettings object instance held by the form. Saving copies the
		/// values from the UI controls into it.</returns>
		public ModSettings GetModSettings()
		{
			return m_OldModSettings;
		}

		/// <summary>
		/// Holds the settings and shows them in the controls.
		/// </summary>
		public void SetModSettings(ModSettings settings)
		{
			// Each property setter below writes into its control; the Version setter keeps the old
			// fields unless the text has four parts.
			m_OldModSettings = settings;
			Title = settings.Title;
			Description = settings.Description;
			Version = settings.Version;
			Author = settings.Author;
			StartupLevel = settings.StartupLevel;
			MenuLevel = settings.MenuLevel;
			NumPlayers = settings.NumPlayers;
			// The list boxes hold only dependency names; Save rebuilds the ModDependency objects
			// from these names and their positions.
			lstModules.Items.Clear();
			foreach (ModDependency dependency in settings.ModDependencies)
			{
				lstModules.Items.Add(dependency.Name);
			}
			lstDataPacks.Items.Clear();
			foreach (ModDependency dependency in settings.DataDependencies)
			{
				lstDataPacks.Items.Add(dependency.Name);
			}
		}
		
		#region Public Properties
		/// <summary>
		/// Get/Set the mod title
		/// </summary>
		public string Title
		{
			get
			{
				return txtTitle.Text;
			}
			set
			{
				txtTitle.Text = value;
			}
		}
		
		/// <summary>
		/// Get/Set the mod description
		/// </summary>
		public string Description
		{
			get
			{
				return txtDescription.Text;
			}
			set
			{
				txtDescription.Text = value;
			}
		}

		/// <summary>
		/// Get/Set the mod version
		/// </summary>
		public string Version
		{
			get
			{
				// Joins the four fields with semicolons, for example 1, 2, 0 and 5 give "1;2;0;5",
				// and empty fields give ";;;".
				string version = txtMajor.Text + ";" +
					txtMinor.Text + ";" +
					txtRevision.Text + ";" +
					txtBuild.Text;
				return version;
			}
			set
			{
				string[] version = value.Split(';');
				if (version.Length == 4)
				{
					txtMajor.Text = version[0];
					txtMinor.Text = version[1];
					txtRevision.Text = version[2];
					txtBuild.Text = version[3];
				}
			}
		}
		
		/// <summary>
		/// Get/Set the mod author
		/// </summary>
		public string Author
		{
			get
			{
				return txtAuthor.Text;
			}
			set
			{
				txtAuthor.Text = value;
			}
		}

		/// <summary>
		/// Get/Set the full path to the mod startup level
		/// </summary>
		public string StartupLevel
		{
			get
			{
				return m_StartupLevel;
			}
			set
			{
				m_StartupLevel = value;
				List<string> levels = cmbStartupLevel.DataSource as List<string>;
				// The combo box is bound only after SetAvailableStartupLevels has run; before
				// that, only the field is set. Selecting the item raises the change handler, which
				// sets the same value again without another index change.
				if (levels != null && levels.Contains(value))
				{
					cmbStartupLevel.SelectedItem = value;
				}
			}
		}
		
		/// <summary>
		/// Get/Set the full path to the mod menu level
		/// </summary>
		public string MenuLevel
		{
			get
			{
				return m_MenuLevel;
			}
			set
			{
				m_MenuLevel = value;
				List<string> levels = cbMenuLevel.DataSource as List<string>;
				// Same rule as StartupLevel, applied to the menu level combo box.
				if (levels != null && levels.Contains(value))
				{
					cbMenuLevel.SelectedItem = value;
				}
			}
		}
		
		/// <summary>
		/// Get/Set the number of potential players supported by the mod
		/// </summary>
		public int NumPlayers
		{
			get
			{
				// Text that is empty, not a number or outside the Int32 range throws; the user is
				// then shown a message and 2 is returned.
				try
				{
					return Convert.ToInt32(txtNumPlayers.Text);
				}
				catch (Exception)
				{
					MessageBox.Show("Please enter a numerical value for the number of players!\n"+
							"Will default back to 2");
				}
				return 2;
			}
			set
			{
				txtNumPlayers.Text = Convert.ToString(value);
			}
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// On Save button press
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnSaveClicked(object sender, EventArgs e)
		{
			// Copies each property into the held object; reading NumPlayers here can show its
			// message box and store 2.
			m_OldModSettings.Title = Title;
			m_OldModSettings.Description = Description;
			m_OldModSettings.Version = Version;
			m_OldModSettings.Author = Author;
			m_OldModSettings.StartupLevel = StartupLevel;
			m_OldModSettings.MenuLevel = MenuLevel;
			m_OldModSettings.NumPlayers = NumPlayers;
			
			// Dependent mods and data packs
			m_OldModSettings.CleanModDependencies();
			// Both dependency lists are emptied first so the loops below add each entry once,
			// avoiding duplicates of the earlier entries.
			m_OldModSettings.CleanDataDependencies();
				
			int numMods = lstModules.Items.Count;
			for (int i = 0; i < numMods; i++)
			{
				// The second argument is the list position, so for modules A, B, C the
				// dependencies get 0, 1 and 2 in display order.
				m_OldModSettings.AddModDependency(new ModDependency(lstModules.Items[i].ToString(), i));
			}
			
			int numData = lstDataPacks.Items.Count;
			for (int i = 0; i < numData; i++)
			{
				m_OldModSettings.AddDataDependency(new ModDependency(lstDataPacks.Items[i].ToString(), i));
			}
			
			// The edited object becomes the backend's active settings before it is saved.
			ModBackend modBackend = ModBackend.Instance;
			modBackend.ActiveSettings = m_OldModSettings;
			
			modBackend.SaveCurrentModSettings();

			// Hiding instead of closing keeps the form and its controls available for the next
			// time it is shown.
			Hide();
		}
		
		/// <summary>
		/// On Cancel button press
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnCancelClicked(object sender, EventArgs e)
		{
			// Only Save writes into the held object, so reloading from it discards unsaved edits
			// in the controls.
			SetModSettings(m_OldModSettings);
			Hide();
		}
		
		/// <summary>
		/// On Module Up button click. Move sorting order of currently selected module up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnModUpClicked(object sender, EventArgs e)
		{
			int index = lstModules.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected and 0 for the top item; neither can
			// move up.
			if (index > 0)
			{
				string tempItem = lstModules.Items[index] as string;
				lstModules.Items.RemoveAt(index);
				lstModules.Items.Insert(index-1, tempItem);
			}
		}

		/// <summary>
		/// On Module Down button click. Move sorting order of currently selected module down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnModDownClicked(object sender, EventArgs e)
		{
			int index = lstModules.SelectedIndex;
			// For items A, B, C with B selected (index 1): B is removed, then inserted at 2,
			// giving A, C, B. The last item cannot move down.
			if (index > - 1 && index < lstModules.Items.Count-1)
			{
				string tempItem = lstModules.Items[index] as string;
				lstModules.Items.RemoveAt(index);
				lstModules.Items.Insert(index+1, tempItem);
			}
		}
		
		/// <summary>
		/// On Data Up button click. Move sorting order of currently selected data pack up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnDataUpClicked(object sender, EventArgs e)
		{
			// Same remove-and-reinsert move as the module list, applied to the data packs.
			int index = lstDataPacks.SelectedIndex;
			if (index > 0)
			{
				string tempItem = lstDataPacks.Items[index] as string;
				lstDataPacks.Items.RemoveAt(index);
				lstDataPacks.Items.Insert(index-1, tempItem);
			}
		}

		/// <summary>
		/// On Data Down button click. Move sorting order of currently selected data pack down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnDataDownClicked(object sender, EventArgs e)
		{
			int index = lstDataPacks.SelectedIndex;
			if (index > - 1 && index < lstDataPacks.Items.Count-1)
			{
				string tempItem = lstDataPacks.Items[index] as string;
				lstDataPacks.Items.RemoveAt(index);
				lstDataPacks.Items.Insert(index+1, tempItem);
			}
		}
		
		/// <summary>
		/// Fires when a new value is selected in the startup level combo box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnCmbStartupLevelSelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing the blank first entry sets StartupLevel to an empty string.
			StartupLevel = cmbStartupLevel.SelectedItem as string;
		}
		
		/// <summary>
		/// On New Module button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnBtnAddDepModClick(object sender, EventArgs e)
		{
		}

		void OnBtnRemoveDepModClick(object sender, EventArgs e)
		{
			
		}
		
		void OnBtnAddDataPackClick(object sender, EventArgs e)
		{
			
		}
		
		void OnBtnRemoveDataPackClick(object sender, EventArgs e)
		{
			
		}
		
		void OnCbMenuLevelSelectedIndexChanged(object sender, EventArgs e)
		{
			// Same as the startup handler: the selected menu level, or an empty string for the
			// blank entry, becomes MenuLevel.
			MenuLevel = cbMenuLevel.SelectedItem as string;
		}
		#endregion
	}
}
