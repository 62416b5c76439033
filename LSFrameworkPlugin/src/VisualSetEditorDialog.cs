/*
 * Runs a dockable editor for one visual set resource. Each visual slot and color slot gets its own
 * group of list, step, replace and random controls. The constructors build the controls and
 * dispose the base control if that build throws. SetData must be called next. It binds a
 * VisualSetEditorDialogData, opens scoped access to the resource file, decides whether saving and
 * close confirmation apply, and binds every slot's controls through GetTypeContext and
 * GetColorContext. Save either stores only the selection indices or writes the edited set back
 * through the resource manager. Closing can be held back by DoCancelClose, and Dispose drops the
 * module-unload subscription.
 */
namespace DortaLor
{
    using BelraLor;
    using BelraLor.Controls;
    using AlnoTix;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    /// <summary>An editor for visual sets.</summary>
    public partial class VisualSetEditorDialog : BelraLor.Controls.DockContentControl, AlnoTix.IUpdateable
    {
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel16;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel20;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel19;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel18;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel17;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TabControl tabControl;

        /// <summary>
        /// Controls for the visual slots. GetTypeContext maps slot index 0 to the Visual1 controls,
        /// index 1 to the Visual2 controls, and so on up to index 8 for Visual9; the two random
        /// buttons and the clear-random button for the whole set sit outside that mapping.
        /// </summary>
        private System.Windows.Forms.TabPage tabVisual1List;
        private TableLayoutPanel tableVisual1ListVerticalSplit;
        private ListBox m_ListBoxVisual1List;
        private TableLayoutPanel tableVisual1ButtonSplit;
        private Button m_BtnUseSelectedVisual1;
        private Button m_BtnRemoveVisual1List;
        private Button m_BtnAddVisual1List;
        private System.Windows.Forms.TabPage tabVisual2List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.ListBox m_ListBoxVisual2List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Button m_BtnUseSelectedVisual2;
        private System.Windows.Forms.Button m_BtnRemoveVisual2List;
        private System.Windows.Forms.Button m_BtnAddVisual2List;
        private System.Windows.Forms.TabPage tabVisual3List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.ListBox m_ListBoxVisual3List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Button m_BtnUseSelectedVisual3;
        private System.Windows.Forms.Button m_BtnRemoveVisual3List;
        private System.Windows.Forms.Button m_BtnAddVisual3List;
        private System.Windows.Forms.TabPage tabVisual4List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.ListBox m_ListBoxVisual4List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.Button m_BtnUseSelectedVisual4;
        private System.Windows.Forms.Button m_BtnRemoveVisual4List;
        private System.Windows.Forms.Button m_BtnAddVisual4List;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabPage tabVisual5List;
        private System.Windows.Forms.TabPage tabVisual6List;
        private System.Windows.Forms.TabPage tabVisual7List;
        private System.Windows.Forms.TabPage tabVisual8List;
        private System.Windows.Forms.TabPage tabVisual9List;
        private System.Windows.Forms.TextBox m_Random;
        private System.Windows.Forms.TableLayoutPanel tableRandom;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Button m_BtnNextVisual4;
        private System.Windows.Forms.Button m_BtnPrevVisual4;
        private System.Windows.Forms.TextBox m_SelectedVisual4;
        private System.Windows.Forms.Button m_BtnClearRandom;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button m_BtnNextVisual2;
        private System.Windows.Forms.Button m_BtnPrevVisual2;
        private System.Windows.Forms.TextBox m_SelectedVisual2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button m_BtnNextVisual3;
        private System.Windows.Forms.Button m_BtnPrevVisual3;
        private System.Windows.Forms.TextBox m_SelectedVisual3;
        private System.Windows.Forms.Button m_BtnClearVisual4Random;
        private System.Windows.Forms.Button m_BtnClearVisual2Random;
        private System.Windows.Forms.Button m_BtnClearVisual3Random;
        private System.Windows.Forms.Button m_BtnClearVisual1Random;
        private System.Windows.Forms.Button m_BtnRandom;
        private System.Windows.Forms.Button m_BtnRandomVisual4;
        private System.Windows.Forms.Button m_BtnRandomVisual2;
        private System.Windows.Forms.Button m_BtnRandomVisual3;
        private System.Windows.Forms.Button m_BtnReplaceVisual1;
        private System.Windows.Forms.Button m_BtnReplaceVisual2;
        private System.Windows.Forms.Button m_BtnReplaceVisual3;
        private System.Windows.Forms.Button m_BtnReplaceVisual4;
        private System.Windows.Forms.TableLayoutPanel tableSelectVisual1Buttons;
        private System.Windows.Forms.Button m_BtnNextVisual1;
        private System.Windows.Forms.Button m_BtnPrevVisual1;
        private System.Windows.Forms.TextBox m_SelectedVisual1;
        private System.Windows.Forms.Button m_BtnRandomVisual1;
        private System.Windows.Forms.Button m_BtnNextColor1;
        private System.Windows.Forms.Button m_BtnPrevColor1;
        private System.Windows.Forms.Button m_BtnClearColor1Random;
        private System.Windows.Forms.Button m_BtnRandomColor1;
        private System.Windows.Forms.TextBox m_SelectedColor1;
        /// <summary>
        /// Controls for the color slots. Only colors 1 to 3 have their own list tab and add, use,
        /// replace and remove buttons; colors 4 and 5 have step, random and clear-random controls
        /// only.
        /// </summary>
        private System.Windows.Forms.TabPage tabColor1List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel14;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel15;
        private System.Windows.Forms.Button m_BtnUseSelectedColor1;
        private System.Windows.Forms.Button m_BtnRemoveColor1;
        private System.Windows.Forms.Button m_BtnAddColor1;
        private System.Windows.Forms.Button m_BtnReplaceColor1;
        private System.Windows.Forms.DataGridView m_DataGridViewColor1List;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnColor1List;
        private System.Windows.Forms.Button m_BtnRandomColor5;
        private System.Windows.Forms.Button m_BtnRandomColor4;
        private System.Windows.Forms.Button m_BtnRandomColor3;
        private System.Windows.Forms.Button m_BtnRandomColor2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox m_SelectedColor5;
        private System.Windows.Forms.Button m_BtnNextColor5;
        private System.Windows.Forms.Button m_BtnPrevColor5;
        private System.Windows.Forms.Button m_BtnClearColor5Random;
        private System.Windows.Forms.TextBox m_SelectedColor4;
        private System.Windows.Forms.Button m_BtnNextColor4;
        private System.Windows.Forms.Button m_BtnPrevColor4;
        private System.Windows.Forms.Button m_BtnClearColor4Random;
        private System.Windows.Forms.TextBox m_SelectedColor3;
        private System.Windows.Forms.Button m_BtnNextColor3;
        private System.Windows.Forms.Button m_BtnPrevColor3;
        private System.Windows.Forms.Button m_BtnClearColor3Random;
        private System.Windows.Forms.TextBox m_SelectedColor2;
        private System.Windows.Forms.Button m_BtnNextColor2;
        private System.Windows.Forms.Button m_BtnPrevColor2;
        private System.Windows.Forms.Button m_BtnClearColor2Random;
        private System.Windows.Forms.TabPage tabColor2List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel21;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel22;
        private System.Windows.Forms.Button m_BtnUseSelectedColor2;
        private System.Windows.Forms.Button m_BtnRemoveColor2;
        private System.Windows.Forms.Button m_BtnAddColor2;
        private System.Windows.Forms.Button m_BtnReplaceColor2;
        private System.Windows.Forms.DataGridView m_DataGridViewColor2List;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnColor2List;
        private System.Windows.Forms.TabPage tabColor3List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel23;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel24;
        private System.Windows.Forms.Button m_BtnUseSelectedColor3;
        private System.Windows.Forms.Button m_BtnRemoveColor3;
        private System.Windows.Forms.Button m_BtnAddColor3;
        private System.Windows.Forms.Button m_BtnReplaceColor3;
        private System.Windows.Forms.DataGridView m_DataGridViewColor3List;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnColor3List;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel25;
        private System.Windows.Forms.Button m_BtnSet;

        /// <summary>
        /// Preview hosting. m_PreviewPanel stays null when the preview is not created, so Update
        /// checks it before forwarding time.
        /// </summary>
        private DockPanel m_PreviewPanelPanel;
        private PreviewPanelToDockContentAdapter<PreviewPanel> m_PreviewPanel;
        private ToolStripComboBox m_AnimationDropDown;
        /// <summary>
        /// May be null; SetData and Save skip the preview-visual handling in that case.
        /// </summary>
        private ToolStripTextBox m_PreviewResourceTextBox;

        private Button m_BtnSave;
        private TableLayoutPanel tableLayoutPanel30;
        private Button m_BtnNextVisual9;
        private Button m_BtnPrevVisual9;
        private TextBox m_SelectedVisual9;
        private Button m_BtnRandomVisual9;
        private Button m_BtnClearVisual9Random;
        private TableLayoutPanel tableLayoutPanel29;
        private Button m_BtnNextVisual8;
        private Button m_BtnPrevVisual8;
        private TextBox m_SelectedVisual8;
        private Button m_BtnRandomVisual8;
        private Button m_BtnClearVisual8Random;
        private TableLayoutPanel tableLayoutPanel28;
        private Button m_BtnNextVisual7;
        private Button m_BtnPrevVisual7;
        private TextBox m_SelectedVisual7;
        private Button m_BtnRandomVisual7;
        private Button m_BtnClearVisual7Random;
        private TableLayoutPanel tableLayoutPanel27;
        private Button m_BtnNextVisual6;
        private Button m_BtnPrevVisual6;
        private TextBox m_SelectedVisual6;
        private Button m_BtnRandomVisual6;
        private Button m_BtnClearVisual6Random;
        private TableLayoutPanel tableLayoutPanel26;
        private Button m_BtnNextVisual5;
        private Button m_BtnPrevVisual5;
        private TextBox m_SelectedVisual5;
        private Button m_BtnRandomVisual5;
        private Button m_BtnClearVisual5Random;
        private TableLayoutPanel tableLayoutPanel34;
        private ListBox m_ListBoxVisual5List;
        private TableLayoutPanel tableLayoutPanel35;
        private Button m_BtnUseSelectedVisual5;
        private Button m_BtnRemoveVisual5List;
        private Button m_BtnAddVisual5List;
        private Button m_BtnReplaceVisual5;
        private TableLayoutPanel tableLayoutPanel36;
        private ListBox m_ListBoxVisual6List;
        private TableLayoutPanel tableLayoutPanel37;
        private Button m_BtnUseSelectedVisual6;
        private Button m_BtnRemoveVisual6List;
        private Button m_BtnAddVisual6List;
        private Button m_BtnReplaceVisual6;
        private TableLayoutPanel tableLayoutPanel38;
        private ListBox m_ListBoxVisual7List;
        private TableLayoutPanel tableLayoutPanel39;
        private Button m_BtnUseSelectedVisual7;
        private Button m_BtnRemoveVisual7List;
        private Button m_BtnAddVisual7List;
        private Button m_BtnReplaceVisual7;
        private TableLayoutPanel tableLayoutPanel40;
        private ListBox m_ListBoxVisual8List;
        private TableLayoutPanel tableLayoutPanel41;
        private Button m_BtnUseSelectedVisual8;
        private Button m_BtnRemoveVisual8List;
        private Button m_BtnAddVisual8List;
        private Button m_BtnReplaceVisual8;
        private TableLayoutPanel tableLayoutPanel42;
        private ListBox m_ListBoxVisual9List;
        private TableLayoutPanel tableLayoutPanel43;
        private Button m_BtnUseSelectedVisual9;
        private Button m_BtnRemoveVisual9List;
        private Button m_BtnAddVisual9List;
        private Button m_BtnReplaceVisual9;
        private Button m_BtnCancel;

        /// <summary>Whether we applied the visual set.</summary>
        private bool m_VisualSetApplied;

        /// <summary>If set the dialog will confirm the close.</summary>
        private bool m_ConfirmCancel;

        /// <summary>Indicates that the user has made changes.</summary>
        private bool m_Dirty;

        /// <summary>
        /// If set the field content is not completely validated.
        /// </summary>
        private bool m_NeedsValidation;

        /// <summary>
        /// Holds the preview text box value as it stood after SetData cleared blank or invalid IDs,
        /// before any user edit.
        /// </summary>
        private string m_PreviewResourceOriginalText;
        /// <summary>
        /// Created in SetData and disposed in OnClose; its CanSave result decides whether the save
        /// button is enabled and whether Save writes anything.
        /// </summary>
        private AlnoTix.ScopedFileAccess m_FileAccess;
        /// <summary>
        /// Set by SetData; Save dereferences it, so SetData has to run before Save.
        /// </summary>
        private VisualSetEditorDialogData m_Data;
        /// <summary>
        /// Native visual pointer, cleared to null by both constructors.
        /// </summary>
        private unsafe ls.Visual* m_Visual;

        private Button btnResources;
        private FlowLayoutPanel flowLayoutPanel1;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// The type descriptors for the visuals.
        /// </summary>
        private VisualSetEditorDialog.VisualSetTypeContext[] m_TypeContexts;

        /// <summary>
        /// The type descriptors for the colors.
        /// </summary>
        private VisualSetEditorDialog.VisualSetColorContext[] m_ColorContexts;

        private ulong m_StartRenderableObjects;
        
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="withPreview">Create a DockingPanel with a Preview Panel</param>
        /// <param name="withVisualResourceSelector"></param>
        /// <param name="id"></param>
        public unsafe VisualSetEditorDialog(bool withPreview, bool withVisualResourceSelector, string id)
            : base(id)
        {
            // Every flag starts cleared, and the preview panel starts null until
            // InitializeWinformContent creates one.
            this.m_Visual = null;
            this.m_VisualSetApplied = false;
            this.m_ConfirmCancel = false;
            this.m_Dirty = false;
            this.m_NeedsValidation = false;
            this.m_PreviewResourceOriginalText = System.String.Empty;
            this.m_PreviewPanel = null;
            // Stays false if either initializer throws, so the finally block can tell a failed
            // build from a successful one.
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                this.InitializeWinformContent(withPreview,withVisualResourceSelector);
                initialized = true;
            }
            finally
            {
                // On failure this calls the base class's Dispose directly, so this class's
                // override and ReleaseResources do not run; the exception still propagates to the
                // caller.
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="withPreview">Create a DockingPanel with a Preview Panel</param>
        /// <param name="withVisualResourceSelector"></param>
        public unsafe VisualSetEditorDialog(bool withPreview, bool withVisualResourceSelector)
        {
            // Same setup as the id constructor, but it relies on the base class's parameterless
            // constructor instead of passing an id.
            this.m_Visual = null;
            this.m_VisualSetApplied = false;
            this.m_ConfirmCancel = false;
            this.m_Dirty = false;
            this.m_NeedsValidation = false;
            this.m_PreviewResourceOriginalText = System.String.Empty;
            this.m_PreviewPanel = null;
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                this.InitializeWinformContent(withPreview,withVisualResourceSelector);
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

        /// <summary>Sets the visual set edit data.</summary>
        /// <param name="data">A reference to the visual set edit data.</param>
        public void SetData(VisualSetEditorDialogData data)
        {
            // Validate the input parameter.
            if (data == null)
            {
                // A null argument is reported as ArgumentException, not ArgumentNullException.
                throw new ArgumentException("SetData called with null data.");
            }

            // Resource associated with the dialog.
            BelraLor.Path resourceFile = data.Resource.FileName;

            // Attempt to access the resource file.
            this.m_FileAccess = new AlnoTix.ScopedFileAccess(resourceFile, true);
            // An editable resource only gets a warning when it is out of sync or read-only;
            // execution continues and the dialog still opens. A non-editable set instead loses the
            // clear-random button for the whole set.
            if (data.VisualSet.CanEditResource)
            {
                if (data.Resource.VersionControlStatus == FileStatus.OutSync)
                {
                    System.Windows.Forms.MessageBox.Show("You do not have the latest version of this visual set! Changes will not apply.", "Read-only", MessageBoxButtons.OK);
                }
                else if (!this.m_FileAccess.CanSave)
                {
                    System.Windows.Forms.MessageBox.Show("The resource set " + data.Resource.FileName + " is readonly! Changes will not apply.", "Read-only", MessageBoxButtons.OK);
                }
            }
            else
            {
                m_BtnClearRandom.Enabled = false;
            }

            // store the passed data
            this.m_Data = data;

            // disable the save button if we're editing a shared resource and we don't have write access.
            this.m_BtnSave.Enabled = (this.m_Data.VisualSet.CanEditResource && !this.m_FileAccess.CanSave) ? false : true;

            // Close confirmation applies only to editable resources; Save clears it again before
            // closing.
            this.m_ConfirmCancel = (this.m_Data.VisualSet.CanEditResource) ? true : false;

            // Passes the two lookups that turn a slot index into its controls, so the contexts can
            // bind each slot's buttons, list and output box.
            this.InitContexts(i=>GetTypeContext(i),i=>this.GetColorContext(i));
            
            // Both whole-set buttons carry VisualSetTypeMax as their tag, while the per-slot
            // controls come from indices 0 to 8 in GetTypeContext.
            this.m_BtnClearRandom.Tag = VisualSetEditorDialog.VisualSetTypeMax;
            this.m_BtnRandom.Tag = VisualSetEditorDialog.VisualSetTypeMax;

            if (this.m_PreviewResourceTextBox != null)
            {
                // A missing or whitespace-only last-used preview ID becomes an empty string. A
                // non-blank one is then kept only if IsValidVisualResourceID accepts it.
                this.m_PreviewResourceTextBox.Text = string.IsNullOrWhiteSpace(this.m_Data.Resource.LastUsedPreviewVisual)
                                                     ? string.Empty
                                                     : this.m_Data.Resource.LastUsedPreviewVisual;
                
                if (!this.IsValidVisualResourceID(this.m_PreviewResourceTextBox.Text))
                {
                    this.m_PreviewResourceTextBox.Text = string.Empty;
                }

                // The handlers are attached only after the text has been set, so the assignments
                // above do not fire previewResourceTextBox_TextChanged.
                this.m_PreviewResourceOriginalText = this.m_PreviewResourceTextBox.Text;
                this.m_PreviewResourceTextBox.TextChanged += new EventHandler(previewResourceTextBox_TextChanged);
                this.m_PreviewResourceTextBox.Validated += new EventHandler(previewResourceTextBox_Validated);
                this.m_PreviewResourceTextBox.KeyUp += new KeyEventHandler(previewResourceTextBox_KeyUp);
            }

            // The ID from the data takes priority. The preview text box is the fallback only when
            // that ID is null or empty and the box exists.
            string visResourceID = this.m_Data.VisualResourceID;

            if (string.IsNullOrEmpty(visResourceID) && this.m_PreviewResourceTextBox != null)
            {
                visResourceID = this.m_PreviewResourceTextBox.Text;
            }

            if (!string.IsNullOrEmpty(visResourceID))
            {
                // The Guid constructor throws FormatException for text that is not in a GUID
                // format. The only check here is for empty, so a non-empty VisualResourceID from
                // the data must already be a valid GUID string.
                Guid vrGuid = new Guid(visResourceID);
                Resource vRes = ResourceManager.Instance.GetResource(vrGuid);
                // If the resource is not a VisualResource, or is missing, the cast yields null and
                // SetVisual receives null.
                VisualResource visResource = vRes as VisualResource; // this dialog can't handle custom visuals! Only "real" ones.

                this.SetVisual(visResource);
            }
        }

        /// <summary>
        /// Closes only when CanClose allows it; the file access is disposed only on that path, so a
        /// refused close keeps the file open.
        /// </summary>
        public override void OnClose()
        {
            if (this.CanClose())
            {
                if (this.m_FileAccess != null)
                {
                    this.m_FileAccess.Dispose();
                }

                this.Close();
            }
        }

        /// <summary>
        /// Close callback.
        /// </summary>
        public override bool CanClose()
        {
            // Because of short-circuiting, DoCancelClose is called only when confirmation is
            // enabled; a true result from it vetoes the close.
            if (this.m_ConfirmCancel && DoCancelClose())
                return false;

            return true;
        }

        /// <summary>
        /// Saves the result.
        /// </summary>
        public unsafe void Save()
        {
            // Three cases. A non-editable set stores only its indices and then closes. An editable
            // set that cannot be saved returns at once and keeps the dialog open. An editable,
            // writable set is written back in full and then closes.
            if (!m_Data.VisualSet.CanEditResource)
            {
                this.m_Data.SaveVisualSetIndices();
            }
            else if (!this.m_FileAccess.CanSave)
            {
                return;
            }
            else
            {
                // The last-used preview ID is stored only when it passes IsValidVisualResourceID;
                // otherwise it is reset to empty.
                if (this.m_PreviewResourceTextBox != null)
                {
                    if (this.IsValidVisualResourceID(this.m_PreviewResourceTextBox.Text))
                    {
                        this.m_Data.Resource.LastUsedPreviewVisual = this.m_PreviewResourceTextBox.Text;
                    }
                    else
                    {
                        this.m_Data.Resource.LastUsedPreviewVisual = string.Empty;
                    }
                }
                
                // Writes the edited set and its indices into the raw native resource held by the
                // dialog's data.
                ls.VisualSetResource* resource = (ls.VisualSetResource*)this.m_Data.Resource.GetResource();
                VisualSet.InternalStructToRaw(resource, this.m_Data.InternalVisualSet);
                VisualSet.InternalStructToRawIndices(resource, this.m_Data.InternalVisualSetIndices);

                // now restore the edited resource in the external resource set, so that previews, etc. work without a reload.
                // don't manage the bank, since the resource manager doesn't know about it!
                ResourceManager.Instance.SwitchResourceBank(ls.EResourceBankType.BankEditor);
                // Looks up the copy that has the same GUID in the editor bank. The bank is
                // switched to the editor bank first and back to the shared bank afterwards, so
                // later lookups use the shared bank again.
                ls.VisualSetResource* externalResource = (ls.VisualSetResource*)ls.ResourceManager_Old.GetResourceFromGUID(ResourceManager.Instance.GetManager(), ls.EResourceType.RES_VISUALSET, ls.Globals.Resource_GetGUID((ls.Resource*)resource));

                // The editor-bank copy may be absent, and then only the primary resource is
                // updated.
                if (externalResource != null)
                {
                    VisualSet.InternalStructToRaw(externalResource, this.m_Data.InternalVisualSet);
                    VisualSet.InternalStructToRawIndices(externalResource, this.m_Data.InternalVisualSetIndices);
                }
                ResourceManager.Instance.SwitchResourceBank(ls.EResourceBankType.BankShared);

                // we want to save
                m_Data.Resource.Dirty = true;
                ResourceManager.Instance.Save();
            }

            // Clearing the flag makes any later CanClose check return true without calling
            // DoCancelClose.
            this.m_ConfirmCancel = false;
            this.Close();
        }

        /// <summary>
        /// Update callback for the visual preview.
        /// </summary>
        /// <param name="currentTime">The current (absolute) application time.</param>
        /// <param name="deltaTime">The time since the last update, in seconds.</param>
        public virtual void Update(System.Double currentTime, System.Single deltaTime)
        {
            // Only deltaTime is forwarded; with no preview panel the update does nothing.
            if (this.m_PreviewPanel != null)
            {
                this.m_PreviewPanel.ActualPanel.Update(deltaTime);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(System.Boolean disposing)
        {
            if (disposing)
            {
                // The finally block ensures base disposal runs even when ReleaseResources throws.
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path only the base class is disposed; the event subscription
                // and components are left alone.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Releases the event subscriptions and components of the dialog.
        /// </summary>
        private void ReleaseResources()
        {
            // Unsubscribe the "ModuleUnloaded" event.
            AlnoTix.ToolFramework.Instance.Game.ModuleUnloaded -= new System.EventHandler(this.OnModuleUnLoaded);
            // Removing a newly created delegate works because delegate equality compares target
            // and method. The components container may be null and is checked first.
            this.Destroy();
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        /// <summary>
        /// Gets the context (control bindings for operations on a visual index) for a type index.
        /// </summary>
        /// <param name="index">The type index to get.</param>
        /// <returns>The context for the type, if any.</returns>
        private System.Collections.Generic.List<System.Windows.Forms.Control> GetTypeContext(System.UInt32 index)
        {
            // Every control starts as null, so an index outside 0 to 8 yields a list of ten null
            // entries instead of failing.
            System.Windows.Forms.Button buttonAddToList = null;
            System.Windows.Forms.Button buttonUsedSelected = null;
            System.Windows.Forms.Button buttonReplace = null;
            System.Windows.Forms.Button buttonRemove = null;
            System.Windows.Forms.Button buttonDice = null;
            System.Windows.Forms.Button buttonNextValue = null;
            System.Windows.Forms.Button buttonPrevValue = null;
            System.Windows.Forms.Button buttonRandom = null;

            System.Windows.Forms.ListBox listBox = null;
            System.Windows.Forms.TextBox selectedValueOutput = null;

            // Each branch fills the same ten roles for one visual slot. For example, index 4
            // selects the Visual5 add, use, replace and remove buttons, the clear-random,
            // previous, next and random buttons, the list box and the output text box.
            if (index == 0)
            {
                buttonAddToList      = this.m_BtnAddVisual1List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual1;
                buttonReplace        = this.m_BtnReplaceVisual1;
                buttonRemove         = this.m_BtnRemoveVisual1List;
                buttonDice           = this.m_BtnClearVisual1Random;
                buttonPrevValue      = this.m_BtnPrevVisual1;
                buttonNextValue      = this.m_BtnNextVisual1;
                buttonRandom         = this.m_BtnRandomVisual1;
                listBox              = this.m_ListBoxVisual1List;
                selectedValueOutput  = this.m_SelectedVisual1;
            }
            else if (index == 1)
            {
                buttonAddToList      = this.m_BtnAddVisual2List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual2;
                buttonReplace        = this.m_BtnReplaceVisual2;
                buttonRemove         = this.m_BtnRemoveVisual2List;
                buttonDice           = this.m_BtnClearVisual2Random;
                buttonPrevValue      = this.m_BtnPrevVisual2;
                buttonNextValue      = this.m_BtnNextVisual2;
                buttonRandom         = this.m_BtnRandomVisual2;
                listBox              = this.m_ListBoxVisual2List;
                selectedValueOutput  = this.m_SelectedVisual2;
            }
            else if (index == 2)
            {
                buttonAddToList      = this.m_BtnAddVisual3List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual3;
                buttonReplace        = this.m_BtnReplaceVisual3;
                buttonRemove         = this.m_BtnRemoveVisual3List;
                buttonDice           = this.m_BtnClearVisual3Random;
                buttonPrevValue      = this.m_BtnPrevVisual3;
                buttonNextValue      = this.m_BtnNextVisual3;
                buttonRandom         = this.m_BtnRandomVisual3;
                listBox              = this.m_ListBoxVisual3List;
                selectedValueOutput  = this.m_SelectedVisual3;
            }
            else if (index == 3)
            {
                buttonAddToList      = this.m_BtnAddVisual4List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual4;
                buttonReplace        = this.m_BtnReplaceVisual4;
                buttonRemove         = this.m_BtnRemoveVisual4List;
                buttonDice           = this.m_BtnClearVisual4Random;
                buttonPrevValue      = this.m_BtnPrevVisual4;
                buttonNextValue      = this.m_BtnNextVisual4;
                buttonRandom         = this.m_BtnRandomVisual4;
                listBox              = this.m_ListBoxVisual4List;
                selectedValueOutput  = this.m_SelectedVisual4;
            }
            else if (index == 4)
            {
                buttonAddToList      = this.m_BtnAddVisual5List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual5;
                buttonReplace        = this.m_BtnReplaceVisual5;
                buttonRemove         = this.m_BtnRemoveVisual5List;
                buttonDice           = this.m_BtnClearVisual5Random;
                buttonPrevValue      = this.m_BtnPrevVisual5;
                buttonNextValue      = this.m_BtnNextVisual5;
                buttonRandom         = this.m_BtnRandomVisual5;
                listBox              = this.m_ListBoxVisual5List;
                selectedValueOutput  = this.m_SelectedVisual5;
            }
            else if (index == 5)
            {
                buttonAddToList      = this.m_BtnAddVisual6List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual6;
                buttonReplace        = this.m_BtnReplaceVisual6;
                buttonRemove         = this.m_BtnRemoveVisual6List;
                buttonDice           = this.m_BtnClearVisual6Random;
                buttonPrevValue      = this.m_BtnPrevVisual6;
                buttonNextValue      = this.m_BtnNextVisual6;
                buttonRandom         = this.m_BtnRandomVisual6;
                listBox              = this.m_ListBoxVisual6List;
                selectedValueOutput  = this.m_SelectedVisual6;
            }
            else if (index == 6)
            {
                buttonAddToList      = this.m_BtnAddVisual7List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual7;
                buttonReplace        = this.m_BtnReplaceVisual7;
                buttonRemove         = this.m_BtnRemoveVisual7List;
                buttonDice           = this.m_BtnClearVisual7Random;
                buttonPrevValue      = this.m_BtnPrevVisual7;
                buttonNextValue      = this.m_BtnNextVisual7;
                buttonRandom         = this.m_BtnRandomVisual7;
                listBox              = this.m_ListBoxVisual7List;
                selectedValueOutput  = this.m_SelectedVisual7;
            }
            else if (index == 7)
            {
                buttonAddToList      = this.m_BtnAddVisual8List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual8;
                buttonReplace        = this.m_BtnReplaceVisual8;
                buttonRemove         = this.m_BtnRemoveVisual8List;
                buttonDice           = this.m_BtnClearVisual8Random;
                buttonPrevValue      = this.m_BtnPrevVisual8;
                buttonNextValue      = this.m_BtnNextVisual8;
                buttonRandom         = this.m_BtnRandomVisual8;
                listBox              = this.m_ListBoxVisual8List;
                selectedValueOutput  = this.m_SelectedVisual8;
            }
            else if (index == 8)
            {
                buttonAddToList      = this.m_BtnAddVisual9List;
                buttonUsedSelected   = this.m_BtnUseSelectedVisual9;
                buttonReplace        = this.m_BtnReplaceVisual9;
                buttonRemove         = this.m_BtnRemoveVisual9List;
                buttonDice           = this.m_BtnClearVisual9Random;
                buttonPrevValue      = this.m_BtnPrevVisual9;
                buttonNextValue      = this.m_BtnNextVisual9;
                buttonRandom         = this.m_BtnRandomVisual9;
                listBox              = this.m_ListBoxVisual9List;
                selectedValueOutput  = this.m_SelectedVisual9;
            }
            
            // The order is fixed: add, use selected, replace, remove, clear random, previous,
            // next, random, list box, output box. Callers that read the entries by position depend
            // on this order.
            return new List<System.Windows.Forms.Control>{
                buttonAddToList, 
                buttonUsedSelected, 
                buttonReplace, 
                buttonRemove, 
                buttonDice, 
                buttonPrevValue, 
                buttonNextValue,
                buttonRandom, 
                listBox, 
                selectedValueOutput,
            };
        }

        /// <summary>
        /// Gets the context (control bindings for operations on a color index) for a color index.
        /// </summary>
        /// <param name="index">The type index to get.</param>
        /// <returns>The context for the color, if any.</returns>
        private System.Collections.Generic.List<System.Windows.Forms.Control> GetColorContext(System.UInt32 index)
        {
            // Every control starts as null, so an index outside 0 to 4 yields ten null entries.
            System.Windows.Forms.Button buttonAddToList = null;
            System.Windows.Forms.Button buttonUsedSelected = null;
            System.Windows.Forms.Button buttonReplace = null;
            System.Windows.Forms.Button buttonRemove = null;
            System.Windows.Forms.Button buttonDice = null;
            System.Windows.Forms.Button buttonNextValue = null;
            System.Windows.Forms.Button buttonPrevValue = null;
            System.Windows.Forms.Button buttonRandom = null;

            System.Windows.Forms.DataGridView gridView = null;
            System.Windows.Forms.TextBox selectedValueOutput = null;

            if (index == 0)
            {
                buttonAddToList      = this.m_BtnAddColor1;
                buttonUsedSelected   = this.m_BtnUseSelectedColor1;
                buttonReplace        = this.m_BtnReplaceColor1;
                buttonRemove         = this.m_BtnRemoveColor1;
                buttonDice           = this.m_BtnClearColor1Random;
                buttonPrevValue      = this.m_BtnPrevColor1;
                buttonNextValue      = this.m_BtnNextColor1;
                buttonRandom         = this.m_BtnRandomColor1;
                gridView             = this.m_DataGridViewColor1List;
                selectedValueOutput  = this.m_SelectedColor1;
            }
            else if (index == 1)
            {
                buttonAddToList      = this.m_BtnAddColor2;
                buttonUsedSelected   = this.m_BtnUseSelectedColor2;
                buttonReplace        = this.m_BtnReplaceColor2;
                buttonRemove         = this.m_BtnRemoveColor2;
                buttonDice           = this.m_BtnClearColor2Random;
                buttonPrevValue      = this.m_BtnPrevColor2;
                buttonNextValue      = this.m_BtnNextColor2;
                buttonRandom         = this.m_BtnRandomColor2;
                gridView             = this.m_DataGridViewColor2List;
                selectedValueOutput  = this.m_SelectedColor2;
            }
            else if (index == 2)
            {
                buttonAddToList      = this.m_BtnAddColor3;
                buttonUsedSelected   = this.m_BtnUseSelectedColor3;
                buttonReplace        = this.m_BtnReplaceColor3;
                buttonRemove         = this.m_BtnRemoveColor3;
                buttonDice           = this.m_BtnClearColor3Random;
                buttonPrevValue      = this.m_BtnPrevColor3;
                buttonNextValue      = this.m_BtnNextColor3;
                buttonRandom         = this.m_BtnRandomColor3;
                gridView             = this.m_DataGridViewColor3List;
                selectedValueOutput  = this.m_SelectedColor3;
            }
            else if (index == 3)
            {
                // Colors 4 and 5 set only the step, random and clear-random buttons, the grid and
                // the output box; their add, use, replace and remove entries stay null.
                buttonDice           = this.m_BtnClearColor4Random;
                buttonPrevValue      = this.m_BtnPrevColor4;
                buttonNextValue      = this.m_BtnNextColor4;
                buttonRandom         = this.m_BtnRandomColor4;
                gridView             = this.m_DataGridViewColor3List;
                selectedValueOutput  = this.m_SelectedColor4;
            }
            else if (index == 4)
            {
                buttonDice           = this.m_BtnClearColor5Random;
                buttonPrevValue      = this.m_BtnPrevColor5;
                buttonNextValue      = this.m_BtnNextColor5;
                buttonRandom         = this.m_BtnRandomColor5;
                gridView             = this.m_DataGridViewColor3List;
                selectedValueOutput  = this.m_SelectedColor5;
            }
            
            // The list has the same ten positions as GetTypeContext, with a DataGridView in place
            // of the list box.
            return new List<System.Windows.Forms.Control>{
                buttonAddToList, 
                buttonUsedSelected, 
                buttonReplace, 
                buttonRemove, 
                buttonDice, 
                buttonPrevValue, 
                buttonNextValue,
                buttonRandom, 
                gridView, 
                selectedValueOutput,
            };
        }
    }
}
