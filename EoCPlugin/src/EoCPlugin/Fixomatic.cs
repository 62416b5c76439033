/*
 * A tool window that runs batch queries and fixes over the editor's entities and current
 * selection, and toggles physics overlays for movable objects. The find, list and treasure buttons
 * each walk every registered entity, read a property by name through reflection, and turn list
 * values into strings joined with semicolons. They then write a text file under the editor data
 * path, post a message and show a dialog. These passes share one progress bar: each pass resets it
 * to zero and sets its maximum to the entity count. The two physics checkboxes attach
 * OnTransformChanged to entity transform events, and Update, through IUpdateable, turns the flags
 * that handler sets into rebuilds of the views.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
	public partial class Fixomatic : System.Windows.Forms.Form, IUpdateable
	{
		/// <summary>
		/// Holds the delegate attached to every entity's TransformChanged event; a new one is
		/// created by whichever checkbox is ticked first.
		/// </summary>
		private System.EventHandler m_EventHandler = null;
		/// <summary>
		/// Set by OnTransformChanged and cleared by Update after the collision view is rebuilt.
		/// </summary>
		private bool m_UpdateCollisions = false;
		/// <summary>
		/// Same flag pattern as the collision flag, used for the stacks view.
		/// </summary>
		private bool m_UpdateStacks = false;
		unsafe private GameObjects.PhysicsObject* m_PhysicsDebugObjects;
		unsafe private GameObjects.PhysicsObject* m_PhysicsDebugStackObjects;
		unsafe private GameObjects.DebugObject* m_DebugObjects;
		unsafe private GameObjects.DebugObject* m_DebugStackObjects;
		unsafe private GameObjects.PhysicsOverlay* m_PhysicsOverlays;
		unsafe private GameObjects.RenderObject* m_TempRendObjs;
		unsafe private GameObjects.DebugObject* m_TempHandles;
		unsafe private GameObjects.Position2* m_TempPos;
		unsafe private GameObjects.Rotation* m_TempRot;
		unsafe private GameObjects.GameObject* m_TempGameObj;

		private System.Windows.Forms.Button FixVisualSets;
		private System.Windows.Forms.Button MultiSpeakerDialogs;
		private System.Windows.Forms.ProgressBar m_ProgressBar;
		private System.Windows.Forms.Button btnFindObjects;
		private System.Windows.Forms.TextBox txtProperty;
		private System.Windows.Forms.Label lblProperty;
		private System.Windows.Forms.Label lblValue;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.Button btnListObjects;
		private System.Windows.Forms.TextBox txtListProperty;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button GenerateItemBounds;
		private System.Windows.Forms.Button LookupDestructibleItems;
		private System.Windows.Forms.Button btnHideCollision;
		private System.Windows.Forms.GroupBox gbMovables;
		private System.Windows.Forms.CheckBox cbShowCollisions;
		private System.Windows.Forms.CheckBox cbStacks;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btn_ListTreasure;
		private System.ComponentModel.Container components;
		
		public virtual void Update(double currentTime, float deltaTime)
		{
			// Transform events only set flags, and the redraw happens here on the update tick.
			// Many transform changes in one frame therefore cost one rebuild, and each flag is
			// cleared once it has been handled.
			if (m_UpdateCollisions)
			{
				ShowPhysicsCollisions();
				m_UpdateCollisions = false;
			}
			if (m_UpdateStacks)
			{
				ShowPhysicsStacks();
				m_UpdateStacks = false;
			}
		}

		/// <summary>
		/// The signature matches EventHandler so the method can be attached to TransformChanged;
		/// the sender and arguments are ignored.
		/// </summary>
		public void OnTransformChanged(object s, EventArgs e)
		{
			// Only views whose checkbox is ticked are marked dirty, so hidden views are never
			// rebuilt.
			if (cbShowCollisions.Checked)
			{
				m_UpdateCollisions = true;
			}
			if (cbStacks.Checked)
			{
				m_UpdateStacks = true;
			}
		}

		/// <summary>
		/// Setting Checked to false on a ticked box raises CheckedChanged, which already hides that
		/// view; the explicit hide calls also cover boxes that were already unticked, where no
		/// event fires.
		/// </summary>
		public void HidePhysicsVisuals()
		{
			// Unchecking first means later transform events no longer schedule a redraw for either
			// view.
			cbShowCollisions.Checked = false;
			cbStacks.Checked = false;
			HideCollisionVisuals();
			HidePhysicsStacks();
		}

		/// <summary>
		/// The property is write-only; outside code uses it to lock or unlock the movable physics
		/// group.
		/// </summary>
		public bool PhysicsReadOnly
		{
			set 
			{
				// While physics is read-only, none of the movable physics controls can be used.
				btnHideCollision.Enabled = !value;
				cbStacks.Enabled = !value;
				cbShowCollisions.Enabled = !value;
			}
		}

		/// <summary>
		/// Builds every control, places it with fixed pixel positions, and wires the button Click
		/// and checkbox CheckedChanged handlers; layout is suspended while the groups are filled
		/// and resumed at the end.
		/// </summary>
		void InitializeComponent()
		{
			this.MultiSpeakerDialogs = new System.Windows.Forms.Button();
			this.FixVisualSets = new System.Windows.Forms.Button();
			this.btnFindObjects = new System.Windows.Forms.Button();
			this.lblProperty = new System.Windows.Forms.Label();
			this.txtProperty = new System.Windows.Forms.TextBox();
			this.lblValue = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.btnListObjects = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtListProperty = new System.Windows.Forms.TextBox();
			this.GenerateItemBounds = new System.Windows.Forms.Button();
			this.LookupDestructibleItems = new System.Windows.Forms.Button();
			this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
			this.btnHideCollision = new System.Windows.Forms.Button();
			this.gbMovables = new System.Windows.Forms.GroupBox();
			this.cbStacks = new System.Windows.Forms.CheckBox();
			this.cbShowCollisions = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btn_ListTreasure = new System.Windows.Forms.Button();
			this.gbMovables.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// MultiSpeakerDialogs
			// 
			this.MultiSpeakerDialogs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.MultiSpeakerDialogs.Location = new System.Drawing.Point(10, 41);
			this.MultiSpeakerDialogs.Name = "MultiSpeakerDialogs";
			this.MultiSpeakerDialogs.Size = new System.Drawing.Size(258, 22);
			this.MultiSpeakerDialogs.TabIndex = 1;
			this.MultiSpeakerDialogs.Text = "Look up multispeaker dialogs";
			this.MultiSpeakerDialogs.UseVisualStyleBackColor = true;
			this.MultiSpeakerDialogs.Click += new System.EventHandler(this.MultiSpeakerDialogs_Click);
			// 
			// FixVisualSets
			// 
			this.FixVisualSets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.FixVisualSets.Location = new System.Drawing.Point(10, 12);
			this.FixVisualSets.Name = "FixVisualSets";
			this.FixVisualSets.Size = new System.Drawing.Size(258, 22);
			this.FixVisualSets.TabIndex = 0;
			this.FixVisualSets.Text = "Fix VisualSets for selection";
			this.FixVisualSets.UseVisualStyleBackColor = true;
			this.FixVisualSets.Click += new System.EventHandler(this.FixVisualSets_Click);
			// 
			// btnFindObjects
			// 
			this.btnFindObjects.Location = new System.Drawing.Point(2, 19);
			this.btnFindObjects.Name = "btnFindObjects";
			this.btnFindObjects.Size = new System.Drawing.Size(250, 22);
			this.btnFindObjects.TabIndex = 3;
			this.btnFindObjects.Text = "Find objects with property:";
			this.btnFindObjects.UseVisualStyleBackColor = true;
			this.btnFindObjects.Click += new System.EventHandler(this.OnbtnFindObjectsClick);
			// 
			// lblProperty
			// 
			this.lblProperty.AutoSize = true;
			this.lblProperty.Location = new System.Drawing.Point(3, 44);
			this.lblProperty.Name = "lblProperty";
			this.lblProperty.Size = new System.Drawing.Size(49, 13);
			this.lblProperty.TabIndex = 4;
			this.lblProperty.Text = "Property:";
			// 
			// txtProperty
			// 
			this.txtProperty.Location = new System.Drawing.Point(6, 64);
			this.txtProperty.Name = "txtProperty";
			this.txtProperty.Size = new System.Drawing.Size(246, 20);
			this.txtProperty.TabIndex = 4;
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(3, 90);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(37, 13);
			this.lblValue.TabIndex = 5;
			this.lblValue.Text = "Value:";
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(5, 109);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(247, 20);
			this.txtValue.TabIndex = 5;
			// 
			// btnListObjects
			// 
			this.btnListObjects.Location = new System.Drawing.Point(6, 19);
			this.btnListObjects.Name = "btnListObjects";
			this.btnListObjects.Size = new System.Drawing.Size(246, 23);
			this.btnListObjects.TabIndex = 6;
			this.btnListObjects.Text = "List property values:";
			this.btnListObjects.UseVisualStyleBackColor = true;
			this.btnListObjects.Click += new System.EventHandler(this.OnbtnListObjectsClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 45);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(49, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Property:";
			// 
			// txtListProperty
			// 
			this.txtListProperty.Location = new System.Drawing.Point(6, 61);
			this.txtListProperty.Name = "txtListProperty";
			this.txtListProperty.Size = new System.Drawing.Size(246, 20);
			this.txtListProperty.TabIndex = 7;
			// 
			// GenerateItemBounds
			// 
			this.GenerateItemBounds.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.GenerateItemBounds.Location = new System.Drawing.Point(10, 338);
			this.GenerateItemBounds.Name = "GenerateItemBounds";
			this.GenerateItemBounds.Size = new System.Drawing.Size(258, 22);
			this.GenerateItemBounds.TabIndex = 8;
			this.GenerateItemBounds.Text = "Generate item bounds";
			this.GenerateItemBounds.UseVisualStyleBackColor = true;
			this.GenerateItemBounds.Click += new System.EventHandler(this.GenerateItemBounds_Click);
			// 
			// LookupDestructibleItems
			// 
			this.LookupDestructibleItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.LookupDestructibleItems.Location = new System.Drawing.Point(10, 70);
			this.LookupDestructibleItems.Name = "LookupDestructibleItems";
			this.LookupDestructibleItems.Size = new System.Drawing.Size(258, 22);
			this.LookupDestructibleItems.TabIndex = 2;
			this.LookupDestructibleItems.Text = "Look up destructible items";
			this.LookupDestructibleItems.UseVisualStyleBackColor = true;
			this.LookupDestructibleItems.Click += new System.EventHandler(this.LookupDestructibleItems_Click);
			// 
			// m_ProgressBar
			// 
			this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ProgressBar.Location = new System.Drawing.Point(10, 366);
			this.m_ProgressBar.Name = "m_ProgressBar";
			this.m_ProgressBar.Size = new System.Drawing.Size(258, 23);
			this.m_ProgressBar.TabIndex = 1;
			// 
			// btnHideCollision
			// 
			this.btnHideCollision.Location = new System.Drawing.Point(6, 48);
			this.btnHideCollision.Name = "btnHideCollision";
			this.btnHideCollision.Size = new System.Drawing.Size(246, 23);
			this.btnHideCollision.TabIndex = 11;
			this.btnHideCollision.Text = "Hide";
			this.btnHideCollision.UseVisualStyleBackColor = true;
			this.btnHideCollision.Click += new System.EventHandler(this.OnBtnHideCollisionClick);
			// 
			// gbMovables
			// 
			this.gbMovables.Controls.Add(this.cbStacks);
			this.gbMovables.Controls.Add(this.cbShowCollisions);
			this.gbMovables.Controls.Add(this.btnHideCollision);
			this.gbMovables.Location = new System.Drawing.Point(10, 395);
			this.gbMovables.Name = "gbMovables";
			this.gbMovables.Size = new System.Drawing.Size(258, 78);
			this.gbMovables.TabIndex = 9;
			this.gbMovables.TabStop = false;
			this.gbMovables.Text = "Movable physics";
			// 
			// cbStacks
			// 
			this.cbStacks.AutoSize = true;
			this.cbStacks.Location = new System.Drawing.Point(154, 23);
			this.cbStacks.Name = "cbStacks";
			this.cbStacks.Size = new System.Drawing.Size(87, 17);
			this.cbStacks.TabIndex = 10;
			this.cbStacks.Text = "Show stacks";
			this.cbStacks.UseVisualStyleBackColor = true;
			this.cbStacks.CheckedChanged += new System.EventHandler(this.OnCbStacksCheckedChanged);
			// 
			// cbShowCollisions
			// 
			this.cbShowCollisions.AutoSize = true;
			this.cbShowCollisions.Location = new System.Drawing.Point(6, 23);
			this.cbShowCollisions.Name = "cbShowCollisions";
			this.cbShowCollisions.Size = new System.Drawing.Size(98, 17);
			this.cbShowCollisions.TabIndex = 9;
			this.cbShowCollisions.Text = "Show collisions";
			this.cbShowCollisions.UseVisualStyleBackColor = true;
			this.cbShowCollisions.CheckedChanged += new System.EventHandler(this.OnCbShowCollisionsCheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnFindObjects);
			this.groupBox1.Controls.Add(this.txtValue);
			this.groupBox1.Controls.Add(this.txtProperty);
			this.groupBox1.Controls.Add(this.lblValue);
			this.groupBox1.Controls.Add(this.lblProperty);
			this.groupBox1.Location = new System.Drawing.Point(10, 98);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(258, 138);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Find objects";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnListObjects);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.txtListProperty);
			this.groupBox2.Location = new System.Drawing.Point(10, 242);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(258, 88);
			this.groupBox2.TabIndex = 11;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "List objects";
			// 
			// btn_ListTreasure
			// 
			this.btn_ListTreasure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.btn_ListTreasure.Location = new System.Drawing.Point(12, 479);
			this.btn_ListTreasure.Name = "btn_ListTreasure";
			this.btn_ListTreasure.Size = new System.Drawing.Size(258, 22);
			this.btn_ListTreasure.TabIndex = 12;
			this.btn_ListTreasure.Text = "List treasure tables for characters and items";
			this.btn_ListTreasure.UseVisualStyleBackColor = true;
			this.btn_ListTreasure.Click += new System.EventHandler(this.btn_ListTreasure_Click);
			// 
			// Fixomatic
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(280, 508);
			this.Controls.Add(this.btn_ListTreasure);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbMovables);
			this.Controls.Add(this.MultiSpeakerDialogs);
			this.Controls.Add(this.m_ProgressBar);
			this.Controls.Add(this.FixVisualSets);
			this.Controls.Add(this.LookupDestructibleItems);
			this.Controls.Add(this.GenerateItemBounds);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Fixomatic";
			this.Text = "Fix-o-matic";
			this.gbMovables.ResumeLayout(false);
			this.gbMovables.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}

		void FixVisualSets_Click(object sender, EventArgs e)
		{
			// Characters are processed only if their file opens read-write; everything else in the
			// selection is skipped.
			SelectionSet selection = SelectionManager.Instance.CurrentSelection;
			// A null selection and an empty selection both lead to the same message.
			if ((selection != null) && (selection.Count > 0))
			{
				// The list lives only for this click, so a file that failed earlier is reported
				// again on the next click.
				List<string> failList = new List<string>();

				foreach (ISelectable selectable in selection)
				{
					MCharacter character = selectable as MCharacter;
					if (character != null)
					{
						// A character is edited only when the open call grants read-write rights;
						// any other result counts as a failure for its file.
						if (AlnoTix.FileAccess.Instance.OpenFile (character.FileName, true) == EFileRights.ReadWrite) 
						{
							// The dialog is shown and its save handler called directly, so each
							// character is regenerated and saved with no user input.
							CharacterVisualSetDialog dialog = new CharacterVisualSetDialog(character, false);
							// The main form is the owner of the dialog, and the dialog is shown
							// before its save handler is called.
							dialog.Show (ToolFramework.Instance.MainForm);
							dialog.Save_Click (null, null);
						} 
						else 
						{
							// Several selected characters can share one file, so each failing file
							// is reported only once.
							if (!failList.Contains(character.FileName))
							{
								failList.Add(character.FileName);
								MessageBox.Show("Failed to open " + character.FileName + " for edit!");
							}
						}
					}
				}
			}
			else
			{
				MessageBox.Show("No objects selected!");	
			}
		}

		void OnbtnFindObjectsClick(object sender, EventArgs e)
		{
			m_ProgressBar.Value = 0;
			// The path is built by plain string concatenation, so no separator is added between
			// the data path and the file name.
			string outputPath = ToolFramework.Instance.EditorDataPath + "FindOutput.txt";
			
			// This constructor overwrites any earlier output file instead of appending to it.
			StreamWriter writer = new StreamWriter(outputPath);
			
			// The bar's maximum equals the number of entities, and it advances by one per entity,
			// so it fills when the loop finishes.
			m_ProgressBar.Maximum = EntityRegistry.Instance.GetEntityCount();
			
			foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
			{
				FindEntity(writer, entity);

				m_ProgressBar.Increment(1);
			}
			writer.Close();

			var messageService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService;
			// The output path is posted to the message service, and the dialog then tells the user
			// that the pass is done.
			messageService.PostWarningMessage("[Fix-o-matic] Output written to " + outputPath);
			MessageBox.Show("Done!");
		}

		void OnbtnListObjectsClick(object sender, EventArgs e)
		{
			// The dictionary is used as a set of distinct values. The int stored is always 0.
			Dictionary<string, int> foundList = new Dictionary<string, int>();

			// The count is read once, before the loop, and used as the bar's maximum.
			int entityCount = EntityRegistry.Instance.GetEntityCount();
			
			m_ProgressBar.Value = 0;
			m_ProgressBar.Maximum = entityCount;
			
			foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
			{
				ListObject(foundList, entity);
				
				m_ProgressBar.Increment(1);
			}

			// The file is written only after all entities have been scanned, so it holds distinct
			// values and nothing about which entity had them.
			string outputPath = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
			StreamWriter writer = new StreamWriter(outputPath);

			// Lines come out in dictionary enumeration order, which is not sorted.
			foreach (KeyValuePair<string, int> kvp in foundList)
			{
				writer.WriteLine(kvp.Key);
			}

			writer.Close();

			var messageService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService;
			messageService.PostWarningMessage("[Fix-o-matic] Output written to " + outputPath);
			MessageBox.Show("Done!");
		}

		void OnBtnHideCollisionClick(object sender, EventArgs e)
		{
			HidePhysicsVisuals();
		}

		/// <summary>
		/// Rebuilds the stacks view directly, without touching the checkbox or the update flag.
		/// </summary>
		void OnBtnShowStacksClick(object sender, EventArgs e)
		{
			ShowPhysicsStacks(); 
		}

		/// <summary>
		/// CheckedChanged fires for changes made in code too, such as those in HidePhysicsVisuals,
		/// not only for clicks.
		/// </summary>
		void OnCbShowCollisionsCheckedChanged(object sender, EventArgs e)
		{
			if (cbShowCollisions.Checked)
			{
				// The view is drawn at once, so it shows before any transform change arrives.
				ShowPhysicsCollisions();
				// The transform handler is attached only when the other box is not already ticked,
				// so one subscription serves both the collision and the stack views.
				if (!cbStacks.Checked)
				{
					m_EventHandler = new EventHandler(OnTransformChanged);
					foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
					{
						entity.TransformChanged += m_EventHandler;
					}
				}
			}
			else
			{
				// Unticking hides the collision visuals straight away.
				HideCollisionVisuals();
			}
		}

		void OnCbStacksCheckedChanged(object sender, EventArgs e)
		{
			if (cbStacks.Checked)
			{
				ShowPhysicsStacks();
				// This is the mirror of the collision checkbox: the handler is attached only if
				// collisions are not already shown.
				if (!cbShowCollisions.Checked)
				{
					m_EventHandler = new EventHandler(OnTransformChanged);
					foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
					{
						entity.TransformChanged += m_EventHandler;
					}
				}
			}
			else
			{
				// Unticking hides the stack visuals straight away.
				HidePhysicsStacks();
			}
		}

		/// <summary>
		/// Reads the property name and search text from the text boxes on each call and writes one
		/// line for each matching entity.
		/// </summary>
		void FindEntity(StreamWriter pwriter, Entity entity)
		{
			Type entityType = entity.GetType();
			// The property is looked up by name on the entity's runtime type. Entities without
			// that property are skipped.
			PropertyInfo property = entityType.GetProperty(txtProperty.Text);
			if (null != property)
			{
				string value = "";
				object obj = property.GetValue(entity, null);
				// A null value becomes an empty string; with an empty Value box, Contains("") is
				// true, so every entity that has the property is written.
				if (obj == null) obj = "";
				// List values are joined with a trailing separator; for example, entries "a" and
				// "b" become "a;b;".
				if (obj.GetType() == typeof (MStringList))
				{
					foreach(string str in (obj as MStringList))
					{
						value += (str + ";");
					}
				}
				else if (obj.GetType() == typeof (MScriptList))
				{
					// Script lists are written as resource names. Entries whose resource does not
					// resolve are left out.
					foreach(MScript val in (obj as MScriptList))
					{
						var scriptResource = ResourceManager.Instance.GetResource(new Guid(val.ResourceID)) as ScriptResource;
						if (scriptResource != null)
						{
							value += (scriptResource.Name + ";");
						}
					}
				}
				else
				{
					value = obj.ToString();
				}
				// This is a substring match, so a value of "b" also matches "a;b;".
				if (value.Contains(txtValue.Text))
				{
					Guid uuid = entity.GUID;
					// Each match line holds the entity name, its GUID, the flattened value and the
					// entity's file name.
					pwriter.WriteLine("Object with name: " + entity.Name + " and UUID: " + uuid + " has requested property " + value + " (" + entity.FileName + ").");
				}
			}
		}

		/// <summary>
		/// Turns the value into a string the same way FindEntity does, but it reads txtListProperty
		/// and adds every value with no filter.
		/// </summary>
		void ListObject(Dictionary<string, int> foundList, Entity entity)
		{
			Type entityType = entity.GetType();
			PropertyInfo property = entityType.GetProperty(txtListProperty.Text);
			if (null != property)
			{
				string value = "";
				object obj = property.GetValue(entity, null);
				if (obj == null) obj = "";
				if (obj.GetType() == typeof (MStringList))
				{
					foreach(string str in (obj as MStringList))
					{
						value += (str + ";");
					}
				}
				else if (obj.GetType() == typeof (MScriptList))
				{
					foreach(MScript val in (obj as MScriptList))
					{
						var scriptResource = ResourceManager.Instance.GetResource(new Guid(val.ResourceID)) as ScriptResource;
						if (scriptResource != null)
						{
							value += (scriptResource.Name + ";");
						}
					}
				}
				else
				{
					value = obj.ToString();
				}
				// Each distinct value is kept once, and duplicates are ignored.
				if (!foundList.ContainsKey(value))
				{
					foundList.Add(value, 0);
				}
			}
		}

		/// <summary>
		/// Reports the fixed property named Treasure for every entity that has it, one line per
		/// entity, in registry order.
		/// </summary>
		void btn_ListTreasure_Click(object sender, EventArgs e)
		{
			List<string> outputList = new List<string>();

			int entityCount = EntityRegistry.Instance.GetEntityCount();

			m_ProgressBar.Value = 0;
			m_ProgressBar.Maximum = entityCount;
			
			foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
			{
				Type entityType = entity.GetType();
				// Entities without the property add no line, but the progress bar still moves past
				// them.
				PropertyInfo property = entityType.GetProperty("Treasure");
				if (null != property)
				{
					// Each report line starts with the entity name; for example, a chest with
					// entries "T1" and "T2" gives "Chest;T1;T2;".
					string output = entity.Name + ";";
					object obj = property.GetValue(entity, null);
					if (obj == null) obj = "";
					if (obj.GetType() == typeof (MStringList))
					{
						foreach(string str in (obj as MStringList))
						{
							output += (str + ";");
						}
					}
					else if (obj.GetType() == typeof (MScriptList))
					{
						foreach(MScript val in (obj as MScriptList))
						{
							var scriptResource = ResourceManager.Instance.GetResource(new Guid(val.ResourceID)) as ScriptResource;
							if (scriptResource != null)
							{
								output += (scriptResource.Name + ";");
							}
						}
					}
					else
					{
						// A non-list value is appended as it is, with no trailing separator.
						output += obj.ToString();
					}

					// Lines are kept in memory and written only after the whole scan.
					outputList.Add(output);
				}

				m_ProgressBar.Increment(1);
			}

			// This writes to the same file name as the property value list, so each report
			// replaces the other.
			string outputPath = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
			StreamWriter writer = new StreamWriter(outputPath);

			foreach (string value in outputList)
			{
				writer.WriteLine(value);
			}

			writer.Close();

			var messageService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService;
			messageService.PostWarningMessage("[Fix-o-matic] Output written to " + outputPath);
			MessageBox.Show("Done!");
		}

		/// <summary>
		/// When called with disposing set to false, only the base form is disposed and the
		/// component step is skipped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				try 
				{
					// Components are disposed before the base form, and the finally block makes
					// sure the base dispose still runs if that step throws.
					DisposeComponents();
				}
				finally 
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

	}
}
