/*
 * Edits one animation set resource in a dockable panel by hosting an AnimationSetEditor above Ok,
 * Apply and Cancel buttons. The hosted editor raises DirtyChanged, which is mirrored into this
 * control's dirty flag and the Apply button's enabled state. Ok and Apply push edits through the
 * editor's Apply, mark the resource dirty and save through the ResourceManager. Ok and Cancel then
 * remove the panel through the PanelService.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BelraLor.Controls;
using AlnoTix;

namespace DortaLor
{
	public class AnimationSetResourceEditor : BelraLor.Controls.DockContentControl
	{
		private TextBox m_TxtResourceID;
		private System.Windows.Forms.Panel m_AnimationSetDockPanel;
		private Button m_BtnOK;
		private Button m_BtnApply;
		private Button m_BtnCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The animation set resource being edited
		/// </summary>
		private AnimationSetResource m_Resource;

		/// <summary>
		/// The animation set editor
		/// </summary>
		private AnimationSetEditor m_AnimationEditor;

		private bool m_Dirty;

		#region Public methods


		/// <summary>
		/// The id goes to the base, and Close uses whether Id is blank to choose between unique and
		/// non-unique panel removal.
		/// </summary>
		public AnimationSetResourceEditor(AnimationSetResource resource, VisualResource visualResource, string id)
			: base(id)
		{
			m_Resource = resource;
			try
			{
				InitializeComponent();
				m_TxtResourceID.Text = resource.Name + "<" + resource.GUID.ToString() + ">";
				m_AnimationEditor = new AnimationSetEditor();
				m_AnimationEditor.SuspendLayout();
				m_AnimationEditor.Dock = DockStyle.Fill;
				m_AnimationSetDockPanel.Controls.Add(m_AnimationEditor);
				m_AnimationEditor.Init(m_Resource.GetAnimationSet(), FrameworkPlugin.TemplateManager, visualResource);
				m_AnimationEditor.SetIsCustom(false);
				m_AnimationEditor.DirtyChanged += OnDirtyChanged;
				m_AnimationEditor.ResumeLayout();
				// Reset after Init so Apply starts disabled, even if Init raised DirtyChanged.
				SetDirty(false);
			}
			catch
			{
				// On any failure the half-built control is disposed before the exception is
				// rethrown, so no instance reaches the caller.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Same steps as the other constructor, but no id is passed to the base.
		/// </summary>
		public AnimationSetResourceEditor(AnimationSetResource resource, VisualResource visualResource)
		{
			m_Resource = resource;
			try
			{
				InitializeComponent();
				m_TxtResourceID.Text = resource.Name + "<" + resource.GUID.ToString() + ">";
				m_AnimationEditor = new AnimationSetEditor();
				m_AnimationEditor.SuspendLayout();
				m_AnimationEditor.Dock = DockStyle.Fill;
				m_AnimationSetDockPanel.Controls.Add(m_AnimationEditor);
				m_AnimationEditor.Init(m_Resource.GetAnimationSet(), FrameworkPlugin.TemplateManager, visualResource);
				m_AnimationEditor.SetIsCustom(false);
				m_AnimationEditor.DirtyChanged += OnDirtyChanged;
				m_AnimationEditor.ResumeLayout();
				SetDirty(false);
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		public void SetDirty(bool dirty)
		{
			m_Dirty = dirty;
			m_BtnApply.Enabled = dirty;
		}

		/// <summary>
		/// Runs the Ok path, so the panel also closes when nothing is left dirty.
		/// </summary>
		public void SaveChanges()
		{
			OnOkClick(this, EventArgs.Empty);
		}

		#endregion

		#region DockContentControl implementation

		/// <summary>
		/// Does nothing if no PanelService is registered.
		/// </summary>
		public void Close()
		{
			PanelService ps = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
			if (ps != null)
			{
				if (string.IsNullOrWhiteSpace(Id))
					ps.RemovePanel(this);
				else
					ps.RemoveNonUniquePanel(this);
			}
		}

		public override void OnClose()
		{
			if (CanClose())
				Close();
		}

		public override bool CanClose()
		{
			return true;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_TxtResourceID = new System.Windows.Forms.TextBox();
			this.m_AnimationSetDockPanel = new System.Windows.Forms.Panel();
			this.m_BtnOK = new System.Windows.Forms.Button();
			this.m_BtnApply = new System.Windows.Forms.Button();
			this.m_BtnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_TxtResourceID
			// 
			this.m_TxtResourceID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TxtResourceID.Enabled = false;
			this.m_TxtResourceID.Location = new System.Drawing.Point(1, 1);
			this.m_TxtResourceID.Name = "m_TxtResourceID";
			this.m_TxtResourceID.Size = new System.Drawing.Size(693, 22);
			this.m_TxtResourceID.TabIndex = 0;
			// 
			// m_AnimationSetDockPanel
			// 
			this.m_AnimationSetDockPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_AnimationSetDockPanel.Location = new System.Drawing.Point(7, 29);
			this.m_AnimationSetDockPanel.Name = "m_AnimationSetDockPanel";
			this.m_AnimationSetDockPanel.Size = new System.Drawing.Size(681, 783);
			this.m_AnimationSetDockPanel.TabIndex = 1;
			// 
			// m_BtnOK
			// 
			this.m_BtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnOK.Location = new System.Drawing.Point(451, 818);
			this.m_BtnOK.Name = "m_BtnOK";
			this.m_BtnOK.Size = new System.Drawing.Size(75, 27);
			this.m_BtnOK.TabIndex = 2;
			this.m_BtnOK.Text = "Ok";
			this.m_BtnOK.UseVisualStyleBackColor = true;
			this.m_BtnOK.Click += new System.EventHandler(this.OnOkClick);
			// 
			// m_BtnApply
			// 
			this.m_BtnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnApply.Location = new System.Drawing.Point(532, 818);
			this.m_BtnApply.Name = "m_BtnApply";
			this.m_BtnApply.Size = new System.Drawing.Size(75, 27);
			this.m_BtnApply.TabIndex = 2;
			this.m_BtnApply.Text = "Apply";
			this.m_BtnApply.UseVisualStyleBackColor = true;
			this.m_BtnApply.Click += new System.EventHandler(this.OnApplyClick);
			// 
			// m_BtnCancel
			// 
			this.m_BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnCancel.Location = new System.Drawing.Point(613, 818);
			this.m_BtnCancel.Name = "m_BtnCancel";
			this.m_BtnCancel.Size = new System.Drawing.Size(75, 27);
			this.m_BtnCancel.TabIndex = 2;
			this.m_BtnCancel.Text = "Cancel";
			this.m_BtnCancel.UseVisualStyleBackColor = true;
			this.m_BtnCancel.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// AnimationSetResourceEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Thistle;
			this.ClientSize = new System.Drawing.Size(695, 850);
			this.Controls.Add(this.m_BtnCancel);
			this.Controls.Add(this.m_BtnApply);
			this.Controls.Add(this.m_BtnOK);
			this.Controls.Add(this.m_AnimationSetDockPanel);
			this.Controls.Add(this.m_TxtResourceID);
			this.Name = "AnimationSetResourceEditor";
			this.Text = "AnimationSetResourceEditor";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		#region Events

		private void OnOkClick(object sender, EventArgs e)
		{
			if (m_AnimationEditor.Apply())
			{
				m_Resource.Dirty = true;
				ResourceManager.Instance.Save();
				SetDirty(false);
			}
			// If Apply returned false, m_Dirty keeps its value. With pending edits the panel stays
			// open, and with none it closes.
			if (!m_Dirty)
			{
				Close();
			}
		}

		private void OnApplyClick(object sender, EventArgs e)
		{
			// With nothing dirty the hosted editor is not applied and nothing is saved.
			if (m_Dirty && m_AnimationEditor.Apply())
			{
				m_Resource.Dirty = true;
				ResourceManager.Instance.Save();
				SetDirty(false);
			}
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnDirtyChanged(object sender, EventArgs e)
		{
			// The editor is queried rather than the flag toggled, so both always agree.
			SetDirty(m_AnimationEditor.IsDirty());
		}
		#endregion
	}
}
