/*
 * Shows the resources known to ResourceManager.Instance in a multi-select list and returns the
 * ones the user picks; a text box and optional FilterOut handlers narrow the list. SelectResources
 * is the entry point: it wires the handlers, fills the list, runs the dialog modally and hands
 * back m_Result, which OnButtonOkClick fills from the selection. Each change to the filter text
 * refills the list from scratch through Repopulate, which asks ShouldFilterOut about each
 * resource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	/// <summary>
	/// Carries one resource to the FilterOut handlers. The dialog creates one per resource that
	/// passed the text filter, starts ShouldFilterOut at false and reads it back after every
	/// handler has run. All handlers share the object, so a later handler sees an earlier one's
	/// verdict and can overwrite it.
	/// </summary>
	public class RSDFilterOutEventArgs
	{
		private Resource m_Resource;
		private bool m_ShouldFilterOut;
		
		public RSDFilterOutEventArgs(Resource resource, bool initialShouldFilterOut)
		{
			m_Resource = resource;
			m_ShouldFilterOut = initialShouldFilterOut;
		}
		
		public Resource Resource
		{
			get
			{
				return m_Resource;
			}
		}
		
		public bool ShouldFilterOut
		{
			get
			{
				return m_ShouldFilterOut;
			}
			
			set
			{
				m_ShouldFilterOut = value;
			}
		}
		
	}

	/// <summary>
	/// Dialog which shows a list of resources available in the resource
	/// manager and allows the user to select one or several resources.
	/// </summary>
	
	public class ResourceSelectorDialog : Form
	{
		private System.Collections.Generic.List<Resource> m_Result = new System.Collections.Generic.List<Resource>();
		private TextFilter m_TextFilter = new TextFilter();
		public event RSDFilterOutEventHandler FilterOut;
		
		private System.Windows.Forms.TextBox m_FilterTextBox;
		private System.Windows.Forms.ListBox m_ResourceListBox;
		private System.Windows.Forms.Button m_ButtonCancel;
		private System.Windows.Forms.Button m_ButtonOk;
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// The handlers are removed again once the dialog closes, and an explicit null array skips
		/// the wiring. The returned list is empty unless OK was pressed.
		/// </summary>
		public static List<Resource> SelectResources(params RSDFilterOutEventHandler[] filterHandlers)
		{
			ResourceSelectorDialog dialog = new ResourceSelectorDialog();
			
			if (filterHandlers != null) 
			{
				for (int i = 0; i < filterHandlers.Length; i++) 
				{
					dialog.FilterOut += filterHandlers[i];
				}
			}
				
			// The handlers must be subscribed before this first fill, or they would not take part
			// in it.
			dialog.Repopulate();
			dialog.ShowDialog();
			
			if (filterHandlers != null) {
				for (int i = 0; i < filterHandlers.Length; i++) {
					dialog.FilterOut -= filterHandlers[i];
				}
			}
		
			return dialog.Result;
		}
		
		protected ResourceSelectorDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		protected List<Resource> Result
		{
			get
			{
				return m_Result;
			}
		}
		
		/// <summary>
		/// Repopulate the resource list with the resources
		/// which aren't filtered out.
		/// </summary>
		protected void Repopulate()
		{
			// Clearing the items drops the current selection, so typing in the filter box resets
			// whatever the user had selected.
			m_ResourceListBox.Items.Clear();
			
			foreach (Resource res in ResourceManager.Instance.GetResources().Values) 
			{
				if (!ShouldFilterOut(res)) 
				{
					m_ResourceListBox.Items.Add(res);
				}	
			}
		}
		
		/// <summary>
		/// This method is called from the constructor to initialize the
		/// visual components of this control.
		/// </summary>
		private void InitializeComponent()
		{
			m_FilterTextBox = new System.Windows.Forms.TextBox();
			m_ResourceListBox = new System.Windows.Forms.ListBox();
			m_ButtonCancel = new System.Windows.Forms.Button();
			m_ButtonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// filterTextBox
			// 
			this.m_FilterTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.m_FilterTextBox.Location = new System.Drawing.Point(13, 13);
			this.m_FilterTextBox.Name = "m_FilterTextBox";
			this.m_FilterTextBox.Size = new System.Drawing.Size(259, 20);
			this.m_FilterTextBox.TabIndex = 0;
			this.m_FilterTextBox.TextChanged += new System.EventHandler(this.OnFilterBoxTextChanged);
			// 
			// resourceListBox
			// 
			this.m_ResourceListBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.m_ResourceListBox.DisplayMember = "Name";
			this.m_ResourceListBox.FormattingEnabled = true;
			this.m_ResourceListBox.Location = new System.Drawing.Point(13, 40);
			this.m_ResourceListBox.Name = "m_ResourceListBox";
			this.m_ResourceListBox.SelectionMode = SelectionMode.MultiExtended;
			this.m_ResourceListBox.Size = new System.Drawing.Size(259, 186);
			this.m_ResourceListBox.TabIndex = 1;
			// 
			// buttonCancel
			// 
			this.m_ButtonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_ButtonCancel.Location = new System.Drawing.Point(197, 232);
			this.m_ButtonCancel.Name = "m_ButtonCancel";
			this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
			this.m_ButtonCancel.TabIndex = 2;
			this.m_ButtonCancel.Text = "Cancel";
			this.m_ButtonCancel.UseVisualStyleBackColor = true;
			this.m_ButtonCancel.Click += new System.EventHandler(this.OnButtonCancelClick);
			// 
			// buttonOk
			// 
			this.m_ButtonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_ButtonOk.Location = new System.Drawing.Point(116, 232);
			this.m_ButtonOk.Name = "m_ButtonOk";
			this.m_ButtonOk.Size = new System.Drawing.Size(75, 23);
			this.m_ButtonOk.TabIndex = 3;
			this.m_ButtonOk.Text = "Ok";
			this.m_ButtonOk.UseVisualStyleBackColor = true;
			this.m_ButtonOk.Click += new System.EventHandler(this.OnButtonOkClick);
			// 
			// ResourceSelectorDialog
			// 
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Controls.Add(this.m_ButtonOk);
			this.Controls.Add(this.m_ButtonCancel);
			this.Controls.Add(this.m_ResourceListBox);
			this.Controls.Add(this.m_FilterTextBox);
			this.Name = "ResourceSelectorDialog";
			this.Text = "Select Resource(s)";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try 
			{
				if(disposing)
				{
					if(components != null)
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
		
		private void OnButtonOkClick(object sender, EventArgs e)
		{
			// The selected items are the Resource objects themselves; the list only shows them by
			// their Name through DisplayMember.
			foreach (Resource resource in m_ResourceListBox.SelectedItems) 
			{
				m_Result.Add(resource);
			}
			
			DialogResult = DialogResult.OK;
			Close();			
		}
		
		private void OnButtonCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		
		private void OnFilterBoxTextChanged(object sender, EventArgs e)
		{
			m_TextFilter.FilterText = m_FilterTextBox.Text;
			Repopulate();
		}
		
		private bool ShouldFilterOut(Resource resource)
		{
			// The text filter runs first, so a resource whose name fails it never reaches the
			// FilterOut handlers.
			if (!m_TextFilter.Filter(resource.Name)) {
				return true;
			}
				
			RSDFilterOutEventArgs eventArgs = new RSDFilterOutEventArgs(resource, false);
			InvokeFilterOut(eventArgs);
			
			return eventArgs.ShouldFilterOut;
		}
		
		private void InvokeFilterOut(RSDFilterOutEventArgs eventArgs)
		{
			if (FilterOut != null) {
				FilterOut(this, eventArgs);
			}
		}
		
	}

}
