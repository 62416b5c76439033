/*
 * Lists root templates in a docking panel built on EntityPanel. It adds a toolbar button that
 * docks the preview and side-bar panels to the right, type-filter buttons that narrow the list,
 * and right-click items to clone a template, find references to it and list its dependencies. The
 * constructor builds the toolbar and the menu, while filters arrive later through AddFilter and
 * their events lead back to ApplyFilters or to unchecking the other type filters. The menu
 * handlers use only the first selected palette item, look up its Guid Tag in Controller.Objects
 * and report through the MessageService.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using AlnoTix;

namespace DortaLor
{
    public partial class RootTemplatePanel : EntityPanel
    {

        private System.ComponentModel.Container components = null;

        #region Construction
		public RootTemplatePanel(EntityController controller, Image buttonImage)
			: base(controller, buttonImage)
		{
	        // If any step throws, the partly built panel is disposed and the exception rethrown,
	        // so the caller never receives a half-made control.
	        try
	        {
				this.Hide();
				InitializeComponent();

				//Register Panel Name and Flags

                Name = "RootTemplatePanel";
				
				// With the DockPanel Suite, closing the panel then hides it rather than disposing
				// it, so it can be shown again with its state kept.
				HideOnClose = true; 
                DisplayPalettes = true;
				m_ConfirmDelete = true;
		
				//create Dock preview buttons
                ToolStripButton btn_DockPreview = new ToolStripButton();
                btn_DockPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;

                // The icon comes from the "DortaLor.Icons" resources of this assembly under the
                // key "DockPreview", and the cast means that entry must be an Image.
                Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Resources.ResourceManager res_man;
                res_man = new System.Resources.ResourceManager("DortaLor.Icons", assembly);
                btn_DockPreview.Image = (Image)res_man.GetObject("DockPreview");

                // Magenta pixels in the icon are drawn as transparent.
                btn_DockPreview.ImageTransparentColor = Color.Magenta;
                btn_DockPreview.Size = new System.Drawing.Size(23, 22);
                btn_DockPreview.Click += new System.EventHandler(btn_DockPreviewClicked);
                toolStripActions.Items.Add(btn_DockPreview);
               
				//Create right click menus
				CreateRightClickMenu();
	        }
	        catch
	        {
		        Dispose();
		        throw;
	        }
		}
		/// <summary>
		/// Each service is looked up on its own and skipped if it isn't registered, so the side bar
		/// still docks when there is no preview service; both go to the right of the main dock
		/// panel, preview first.
		/// </summary>
		public void btn_DockPreviewClicked(Object sender, System.EventArgs e)
		{
			// dock the preview panel
			PreviewService Preview = (PreviewService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PreviewService));
			if (Preview != null)
			{
				Preview.DockPanel(ToolFramework.Instance.MainDockPanel, DockState.DockRight);
			}		
			
			SideBarService SideBar = (SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
			if (SideBar != null)
			{
				SideBar.DockPanel(ToolFramework.Instance.MainDockPanel, DockState.DockRight);
			}		
		}
		#endregion

		#region Actions
		public void BtnTypeFilter_CheckedChanged(object sender, System.EventArgs args)
		{
			base.ApplyFilters();
		}
		/// <summary>
		/// The sender is compared by reference with each filter, so the event must be raised with
		/// the filter object itself as sender, or every type filter is unchecked.
		/// </summary>
		public void BtnTypeFilter_ClearAllButSender(object sender, EventArgs args)
		{
			foreach (EditableObjectFilter filter in m_Filters)
			{
				// Only type filters are unchecked; other filters in m_Filters are left as they are.
				if (filter is TypeFilterBase)
				{
					if (filter != sender)
					{
						((TypeFilterBase)filter).Button.Checked = false;
					}
				}
			}			
		}
		
		/// <summary>
		/// A new delegate is built on each read, but delegates for the same method and target
		/// compare equal, so one read can subscribe and a later read unsubscribe.
		/// </summary>
		public override EventHandler EditorStartedHandler
		{
			get
			{
				return new EventHandler(OnEditorModeActivated);
			}
		}
	
		public override EventHandler EditorStoppedHandler
		{
			get
			{
				return new EventHandler(OnEditorModeDeactivated);
			}
		}
		public void OnEditorModeActivated(object sender, System.EventArgs args)
		{
			Enabled = true;
		}
		
		public void OnEditorModeDeactivated(object sender, System.EventArgs args)
		{
		}
		#endregion
		
		#region Protected access
		/// <summary>
		/// Both filter events are wired before the filter joins m_Filters, so a clear-all from it
		/// already sees itself in the list it walks.
		/// </summary>
		public void AddFilter(TypeFilterBase filter)
		{
			filter.FilterClearAllButSender += new EventHandler(BtnTypeFilter_ClearAllButSender);
			filter.FilterStateChanged += new EventHandler(BtnTypeFilter_CheckedChanged);
			// The filter's Enabled is the inverse of its button state: a checked button gives a
			// disabled filter, an unchecked one an enabled filter.
			filter.Enabled = (filter.Button.Checked ? false : true);
			m_Filters.Add(filter);		
			toolStripFilters.Items.Add(filter.Button);
		}
		#endregion
				
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300, 300);
			this.Text = "Root templates";
			this.Padding = new System.Windows.Forms.Padding(0);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			
        }
        #endregion
        /// <summary>
        /// The finally block makes base.Dispose run even if disposing the components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }		
		
		#region Right click menu
		/// <summary>
		/// Creates the right click menu.
		/// </summary>
		protected void CreateRightClickMenu()
		{
			// Separators go before the clone item and between it and the reference and dependency
			// items; the order of the Add calls is the order in the menu.
			AddRightClickMenuSeperator();
			ToolStripMenuItem createFromExisting = new ToolStripMenuItem();
			createFromExisting.Name = "clone";
			createFromExisting.Text = "Create new from selected...";
			createFromExisting.Click += new EventHandler(this.createFromExisting_Click);
			AddRightClickMenuItem(createFromExisting);

			AddRightClickMenuSeperator();

			ToolStripMenuItem references = new ToolStripMenuItem();
			references.Name = "references";
			references.Text = "Find references to this template";
			references.Click += new EventHandler(this.findReferences_Click);
			ToolStripMenuItem dependencies = new ToolStripMenuItem();
			dependencies.Name = "dependencies";
			dependencies.Text = "List dependencies of this template";
			dependencies.Click += new EventHandler(this.listDependencies_Click);

			AddRightClickMenuItem(references);
			AddRightClickMenuItem(dependencies);
		}
		
		protected void createFromExisting_Click(object sender, EventArgs e)
		{
			// Nothing happens unless a palette item is selected; its Tag must hold a Guid and only the
			// first selected item is used.
			if (m_lstPalettes.SelectedIndices.Count == 0) return;
			// The Tag is unboxed straight to Guid, so a Tag of another type throws here; the
			// wizard opens modeless, owned by the main form.
			CreateObjectWizard obj = new CreateObjectWizard((Guid)m_lstPalettes.Items[m_lstPalettes.SelectedIndices[0]].Tag);
			obj.Show(ToolFramework.Instance.MainForm);
		}

		protected void listDependencies_Click(object sender, EventArgs e)
		{
			if (m_lstPalettes.SelectedIndices.Count > 0)
			{
				ListViewItem selectedItem = m_lstPalettes.Items[m_lstPalettes.SelectedIndices[0]];
				// The "as" cast gives null for an entity that isn't an MGameObjectTemplate, and
				// then nothing is posted at all.
				MGameObjectTemplate templateObj = Controller.Objects[(Guid)selectedItem.Tag] as MGameObjectTemplate;
				if (templateObj != null) {
					List<string> dependencies = new List<string>();
					// The template fills the list passed in; it starts empty, so a count of zero
					// means nothing was added.
					templateObj.ListDependencies(dependencies);
					
					if (dependencies.Count > 0) {
						// For two dependencies this posts three messages: one warning header, then
						// one info line for each dependency.
						MessageService message = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
					    
						message.PostWarningMessage("The template " + templateObj.Name + " has the following dependencies:");
					
						foreach(string dependency in dependencies)	{
							message.PostInfoMessage(dependency);
						}
					}
					else	{
						((MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService))).PostWarningMessage("The template " + templateObj.Name + " has no dependencies!");
					}							
				}
			}
		}

		#endregion

        /// <summary>
        /// The list shows the objects of the level once it is loaded, and empties when it unloads.
        /// </summary>
        public void Engine_OnLoaded(object sender, EventArgs e)
        {
            // Re-running the filters lets the list pick up the objects of the newly loaded level.
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            // The same call after unloading empties the list again.
            ApplyFilters();
        }

		/// <summary>
		/// Asks every plugin for the objects made from the selected template and lists them in
		/// the messages.
		/// </summary>
		protected void findReferences_Click(object sender, EventArgs e)
		{
			if (m_lstPalettes.SelectedIndices.Count == 0)
				return;
			ListViewItem selectedItem = m_lstPalettes.Items[m_lstPalettes.SelectedIndices[0]];
			// Any entity is accepted here, not only MGameObjectTemplate, unlike the dependency
			// listing.
			Entity template = Controller.Objects[(Guid)selectedItem.Tag];
			if (template == null)
				return;

			List<TemplateReference> references = new List<TemplateReference>();
			// The list is passed by ref and starts empty, so after the call a count of zero means
			// no plugin reported a reference.
			ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().FindTemplateReferences(template, ref references);

			// The message service is taken from the framework property here rather than looked up
			// in the service manager.
			MessageService message = ToolFramework.Instance.MessageService;
			if (references.Count == 0)
			{
				message.PostWarningMessage("The template " + template.Name + " is not referenced.");
				return;
			}
			message.PostWarningMessage("The template " + template.Name + " is referenced by:");
			foreach (TemplateReference reference in references)
				message.PostInfoMessage(reference.ToString(template));
		}
    }
}
