/*
 * Mirrors the settings of the shared MInstanceManager in a dockable Windows Forms panel and turns
 * user edits back into calls on that manager. UpdatePanel copies manager values into the controls
 * while m_Updating is raised. The change handlers then send each later edit back through
 * SetProperty, using the control's Name as the property key. The list buttons call manager actions
 * and then refresh the list, and the manager's selection-based actions read CurrentResources,
 * which ListSelectedIndexChanged rebuilds from the selected rows. Showing and hiding the panel
 * registers and unregisters its three interaction modes with the framework's interaction mode
 * service, and Destroy releases the paint and align modes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;

namespace DortaLor
{
	public partial class InstancePanel : AlnoTix.DockContent
	{
		/// <summary>
		/// Needs ToolFramework.Instance to exist already, because the render form is read here.
		/// Nothing in the constructor calls UpdatePanel, so the controls show their designer
		/// defaults until a caller does.
		/// </summary>
		public InstancePanel ()
		{
			// The panel starts hidden, because HideOnClose keeps the instance alive across close
			// and reopen. Visibility changes drive mode registration in
			// InstancePanelVisibleChanged.
			Hide();

			// Hide above ran before this call wires VisibleChanged, so that first hide never
			// reaches InstancePanelVisibleChanged. Inside, each control's Value is assigned before
			// its change handler is attached, so no handler runs while m_InstanceManager is still
			// null.
			InitializeComponent();

			// The modes (paint, align and batch checkout) share the framework's render form and are
			// registered and unregistered together as one list.
			m_IModes = new List<AlnoTix.IInteractionMode>();
			// Read once here. All three modes are bound to this same form, so the framework's
			// render form must exist before any InstancePanel is built.
			System.Windows.Forms.Form renderForm = ToolFramework.Instance.RenderForm;
			// Kept in its own field, unlike the checkout mode, so that Destroy can reach it later.
			m_PaintInteractionMode = new InstancePaintInteractionMode(renderForm);
			m_AlignInteractionMode = new InstanceAlignInteractionMode(renderForm);
			// List order is paint, align, checkout. The same list object is handed to both
			// Register and Unregister, so the service sees an identical set each time.
			m_IModes.Add(m_PaintInteractionMode);
			m_IModes.Add(m_AlignInteractionMode);
			// The checkout mode lives only in m_IModes, so it is registered and unregistered with
			// the others, but Destroy does not touch it.
			m_IModes.Add(new InstanceCheckoutInteractionMode(renderForm));

			// Closing only hides the panel, so the interaction modes and manager reference persist
			// until Destroy is called.
			this.HideOnClose = true;

			// A Width of -2 autosizes each column to its header text. This is set after
			// InitializeComponent, because the columns do not exist before it.
			m_VisualResourceList.Columns[0].Width=-2;//-2 = autofit to control width
			// Indices 1 and 2 are the Destroyed Visual and Burn Effect columns added in
			// InitializeComponent. There are exactly three columns, so indices 0 to 2 are all
			// valid.
			m_VisualResourceList.Columns[1].Width=-2;
			m_VisualResourceList.Columns[2].Width=-2;

			// The panel holds the shared manager singleton rather than creating its own, so every
			// settings change affects global painting state.
			m_InstanceManager = MInstanceManager.Instance;
		}

		/// <summary>
		/// Copies every brush setting from the instance manager into the controls and refreshes the
		/// statistics. The manager is the source of truth and the panel only mirrors it.
		/// </summary>
		public void UpdatePanel()
		{
			// m_Updating suppresses the change handlers while controls are loaded from the
			// manager. Without it, each assignment below would fire CheckedChanged or ValueChanged
			// and write the same value straight back through SetProperty.
			m_Updating = true;
			// The manager stores floats, and the casts truncate them to fit the controls. A flow
			// of 37.9 shows as 37. Any value outside a control's Minimum..Maximum makes the
			// assignment throw, for example a radius of 0 when Radius.Minimum is 1.
			Flow.Value				= (int)m_InstanceManager.Flow;
			// Radius spans 1 to 300 and Flow spans 0 to 100. A manager radius of 120.6 shows as
			// 120, and 300.9 truncates to 300, which still fits.
			Radius.Value			= (int)m_InstanceManager.Radius;

			// Check boxes have no range, so these assignments cannot fail. With m_Updating set,
			// each CheckedChanged they raise returns without writing back.
			PaintTerrain.Checked	= m_InstanceManager.PaintTerrain;
			RandomRotX.Checked		= m_InstanceManager.RandomRotX;
			RandomRotY.Checked		= m_InstanceManager.RandomRotY;
			RandomRotZ.Checked		= m_InstanceManager.RandomRotZ;
			AlignNormal.Checked		= m_InstanceManager.AlignNormal;
			RandomScale.Checked		= m_InstanceManager.RandomScale;
			// ScaleMin and ScaleMax set no Minimum or Maximum in the designer, so they keep the
			// NumericUpDown defaults of 0 to 100. A manager scale of 120 would not fit.
			ScaleMin.Value			= (decimal)m_InstanceManager.ScaleMin;
			ScaleMax.Value			= (decimal)m_InstanceManager.ScaleMax;
			// The float is truncated to int and then widened to decimal. GridSize accepts 1 to
			// 65535, so a stored 64.8 shows as 64.
			GridSize.Value			= (int)m_InstanceManager.GridSize;
			// VisualizeGrid is read from the type, not the instance, so this one setting is shared
			// across every manager.
			VisualizeGrid.Checked	= MInstanceManager.VisualizeGrid;
			// MinDistance starts at 0.1, so a stored distance of 0.05 lies below its Minimum.
			MinDistance.Value		= (decimal)m_InstanceManager.MinDistance;

			// The statistics are refreshed in the same pass, so one call brings the whole panel in
			// line with the manager.
			UpdateStats();
			// Labels are refreshed explicitly because, with handlers active, TrackBar.ValueChanged
			// only fires when the value actually differs.
			UpdateLabelValues();

			// Cleared only at the end, after the labels are written, so every handler raised above
			// was suppressed. Edits from here on go to the manager.
			m_Updating = false;
		}

		/// <summary>
		/// Writes the three counters as text using each value's default ToString. UpdatePanel calls
		/// this, and none of the button handlers in this panel do.
		/// </summary>
		public void UpdateStats()
		{
            BatchCount.Text = m_InstanceManager.BatchCount.ToString();
            InstanceCount.Text = m_InstanceManager.InstanceCount.ToString();
            InstanceAverage.Text = m_InstanceManager.InstanceAverage.ToString();
		}

		/// <summary>
		/// Releases the two interaction modes. Nulling them makes a second call a no-op. The modes
		/// stay in m_IModes, so this should not run while they are still registered.
		/// </summary>
		public void Destroy()
		{	
			if(m_PaintInteractionMode != null)
			{
				m_PaintInteractionMode.Destroy();
				m_PaintInteractionMode = null;
			}

			if(m_AlignInteractionMode != null)
			{
				m_AlignInteractionMode.Destroy();
				m_AlignInteractionMode = null;
			}
		}

		/// <summary>
		/// Returns the MInstanceManager.Instance captured in the constructor, not a fresh read of
		/// the singleton.
		/// </summary>
		public MInstanceManager GetInstanceManger()
		{
			return m_InstanceManager;
		}

		/// <summary>
		/// Disposes only the designer component container, which holds SmallIconList and ToolTip.
		/// The interaction modes are released by Destroy, not here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// With disposing false, managed components are left alone and only the base class
			// cleanup runs.
			if (disposing)
			{
				// components is created at the start of InitializeComponent, so it is null only if
				// construction stopped before that.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Method

		/// <summary>
		/// Refreshes one list row from its resource's settings: the state icon shows visibility,
		/// the small icon shows shadow casting, and the two trailing sub-items hold the destroyed
		/// visual and burn effect names.
		/// </summary>
		private void UpdateListItem(ListViewItem item, InstanceProperties instanceProperties)
		{
			// StateImageIndex and ImageIndex both index SmallIconList. Slots 0/1 are the
			// visible/invisible icons and 2/3 are the shadows/no-shadows icons, so the order of
			// SetKeyName in InitializeComponent must not change.
			if(m_InstanceManager.GetVisible(instanceProperties.m_Visual) == true)
				item.StateImageIndex = 0;
			else
				item.StateImageIndex = 1;

			// For example, a visual that is visible but casts no shadow gets state image 0 and
			// image 3, both taken from SmallIconList.
			if(m_InstanceManager.GetCastShadow(instanceProperties.m_Visual) == true)
				item.ImageIndex = 2;
			else
				item.ImageIndex = 3;

			// Important not to delete the first sub item!
			if(item.SubItems.Count > 1)
			{
				// Strip every sub-item after the first so that exactly two are re-added below.
				// This keeps the column order the hit-test handlers depend on, with index 1 the
				// destroyed visual and index 2 the burn effect. Sub-item 0 is the item's own text
				// and cannot be removed without losing the visual name.
				while(item.SubItems.Count > 1)
					item.SubItems.RemoveAt(1);
			}

			// An empty string still adds a sub-item, so each row ends with exactly three
			// sub-items. The column indices stay fixed even when nothing is assigned.
			VisualResource vr = instanceProperties.m_DestroyVisual;
			if(vr != null)
				item.SubItems.Add(vr.Name);
			else
				item.SubItems.Add("");

			// Handled the same way as the destroyed visual: a null burn effect gives an empty Burn
			// Effect cell rather than a missing one.
			EffectResource er = instanceProperties.m_BurnEffect;
			if(er != null)
				item.SubItems.Add(er.Name);
			else
				item.SubItems.Add("");
		}

		/// <summary>
		/// Reads the track bars, not the manager, so while dragging, the labels show the slider
		/// position before MouseUp has sent it on. A Radius at 42 shows as 42.
		/// </summary>
		private void UpdateLabelValues()
		{
			this.FlowValue.Text = this.Flow.Value.ToString();
			this.RadiusValue.Text = this.Radius.Value.ToString();
		}
		#endregion

		#region MousePaint Panel
		/// <summary>
		/// Designer layout. Creates each control, loads images from the class's resources, sets
		/// positions and wires events to the handlers below, all with layout suspended until the
		/// end.
		/// </summary>
		private void InitializeComponent ()
		{
			// This container owns SmallIconList and ToolTip, which is how Dispose reaches them.
			this.components = new System.ComponentModel.Container();
			// Images are fetched by key string from the resources tied to InstancePanel, so each
			// key, such as m_BtnSave.Image, must exist there.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstancePanel));
			this.m_BtnSave = new System.Windows.Forms.ToolStripButton();
			this.m_BtnLoad = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1 = new AlnoTix.GuiToolStrip();
			this.SmallIconList = new System.Windows.Forms.ImageList(this.components);
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.m_BtnSetBurnEffect = new System.Windows.Forms.Button();
			this.m_BtnSetDestroyVisuals = new System.Windows.Forms.Button();
			this.m_VisualResourceList = new System.Windows.Forms.ListView();
			// The constructor argument is a header image index into SmallIconList. Visual gets 0,
			// Destroyed Visual 4 and Burn Effect 5, matching the slots keyed InstancesDestroy.png
			// and InstancesBurn.png.
			this.ColumnVisual = new System.Windows.Forms.ColumnHeader(0);
			this.ColumnDestroy = new System.Windows.Forms.ColumnHeader(4);
			this.ColumnBurn = new System.Windows.Forms.ColumnHeader(5);
			this.m_BtnToggleShadow = new System.Windows.Forms.Button();
			this.m_BtnToggleVisible = new System.Windows.Forms.Button();
			this.m_BtnSwapResource = new System.Windows.Forms.Button();
			this.m_BtnRemoveResource = new System.Windows.Forms.Button();
			this.m_BtnAddResource = new System.Windows.Forms.Button();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.m_BtnReAlignAll = new System.Windows.Forms.Button();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.InstanceAverage = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.InstanceCount = new System.Windows.Forms.Label();
			this.BatchCount = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.PaintTerrain = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.MinDistance = new System.Windows.Forms.NumericUpDown();
			this.m_BtnRemoveDuplicates = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.VisualizeGrid = new System.Windows.Forms.CheckBox();
			this.GridSize = new System.Windows.Forms.NumericUpDown();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.m_BtnReScaleAll = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.ScaleMax = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.ScaleMin = new System.Windows.Forms.NumericUpDown();
			this.RandomScale = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.AlignNormal = new System.Windows.Forms.CheckBox();
			this.m_BtnRotateAll = new System.Windows.Forms.Button();
			this.RandomRotZ = new System.Windows.Forms.CheckBox();
			this.RandomRotY = new System.Windows.Forms.CheckBox();
			this.RandomRotX = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Radius = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.Flow = new System.Windows.Forms.TrackBar();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.FlowValue = new System.Windows.Forms.Label();
			this.RadiusValue = new System.Windows.Forms.Label();
			// Each SuspendLayout and BeginInit here is matched by a ResumeLayout or EndInit at the
			// end of the method, so the property changes in between are not laid out or validated
			// one at a time.
			this.toolStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MinDistance)).BeginInit();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GridSize)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ScaleMax)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ScaleMin)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Radius)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Flow)).BeginInit();
			this.SuspendLayout();
			// 
			// m_BtnSave
			// 
			this.m_BtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_BtnSave.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnSave.Image")));
			this.m_BtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_BtnSave.Name = "m_BtnSave";
			this.m_BtnSave.Size = new System.Drawing.Size(23, 22);
			this.m_BtnSave.Text = "Save";
			// Save and Load show only an image. The Text set on each is what the tool strip uses
			// as its hover text.
			this.m_BtnSave.Click += new System.EventHandler(this.SaveClick);
			// 
			// m_BtnLoad
			// 
			this.m_BtnLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_BtnLoad.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnLoad.Image")));
			this.m_BtnLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_BtnLoad.Name = "m_BtnLoad";
			this.m_BtnLoad.Size = new System.Drawing.Size(23, 22);
			this.m_BtnLoad.Text = "Load";
			this.m_BtnLoad.Click += new System.EventHandler(this.LoadClick);
			// 
			// toolStrip1
			// 
			this.toolStrip1.ClickThrough = true;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_BtnSave,
            this.m_BtnLoad});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(239, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// SmallIconList
			// 
			this.SmallIconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("SmallIconList.ImageStream")));
			this.SmallIconList.TransparentColor = System.Drawing.Color.Transparent;
			this.SmallIconList.Images.SetKeyName(0, "InstancesVisible.png");
			this.SmallIconList.Images.SetKeyName(1, "InstancesInVisible.png");
			this.SmallIconList.Images.SetKeyName(2, "InstancesShadows.png");
			this.SmallIconList.Images.SetKeyName(3, "InstancesNoShadows.png");
			// Slots 4 and 5 are not row icons. They are the header images given to ColumnDestroy
			// and ColumnBurn through their constructor indices.
			this.SmallIconList.Images.SetKeyName(4, "InstancesDestroy.png");
			this.SmallIconList.Images.SetKeyName(5, "InstancesBurn.png");
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 25);
			this.splitContainer1.Name = "splitContainer1";
			// Horizontal orientation puts Panel1, the resource list and its buttons, above Panel2,
			// the brush settings.
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnSetBurnEffect);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnSetDestroyVisuals);
			this.splitContainer1.Panel1.Controls.Add(this.m_VisualResourceList);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnToggleShadow);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnToggleVisible);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnSwapResource);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnRemoveResource);
			this.splitContainer1.Panel1.Controls.Add(this.m_BtnAddResource);
			// This equals the SplitterDistance set below, so the list area starts at its 220-pixel
			// minimum and the splitter can only be dragged down from there.
			this.splitContainer1.Panel1MinSize = 220;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.RadiusValue);
			this.splitContainer1.Panel2.Controls.Add(this.FlowValue);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox7);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox6);
			this.splitContainer1.Panel2.Controls.Add(this.PaintTerrain);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox5);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox4);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel2.Controls.Add(this.label2);
			this.splitContainer1.Panel2.Controls.Add(this.Radius);
			this.splitContainer1.Panel2.Controls.Add(this.label1);
			this.splitContainer1.Panel2.Controls.Add(this.Flow);
			// The container's 662-pixel height plus the 25-pixel tool strip gives the 687-pixel
			// client height set on the panel.
			this.splitContainer1.Size = new System.Drawing.Size(239, 662);
			this.splitContainer1.SplitterDistance = 220;
			this.splitContainer1.TabIndex = 20;
			// 
			// m_BtnSetBurnEffect
			// 
			this.m_BtnSetBurnEffect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnSetBurnEffect.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnSetBurnEffect.Image")));
			this.m_BtnSetBurnEffect.Location = new System.Drawing.Point(205, 187);
			this.m_BtnSetBurnEffect.Name = "m_BtnSetBurnEffect";
			this.m_BtnSetBurnEffect.Size = new System.Drawing.Size(25, 25);
			this.m_BtnSetBurnEffect.TabIndex = 27;
			// Tooltip text is the only description these image buttons carry.
			this.ToolTip.SetToolTip(this.m_BtnSetBurnEffect, "Set the burn effect for the selected items");
			this.m_BtnSetBurnEffect.UseVisualStyleBackColor = true;
			this.m_BtnSetBurnEffect.Click += new System.EventHandler(this.SetBurnEffectClick);
			// 
			// m_BtnSetDestroyVisuals
			// 
			this.m_BtnSetDestroyVisuals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnSetDestroyVisuals.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnSetDestroyVisuals.Image")));
			this.m_BtnSetDestroyVisuals.Location = new System.Drawing.Point(205, 156);
			this.m_BtnSetDestroyVisuals.Name = "m_BtnSetDestroyVisuals";
			this.m_BtnSetDestroyVisuals.Size = new System.Drawing.Size(25, 25);
			this.m_BtnSetDestroyVisuals.TabIndex = 26;
			this.ToolTip.SetToolTip(this.m_BtnSetDestroyVisuals, "Set the destroy visual for the selected items");
			this.m_BtnSetDestroyVisuals.UseVisualStyleBackColor = true;
			this.m_BtnSetDestroyVisuals.Click += new System.EventHandler(this.SetDestroyVisualClick);
			// 
			// m_VisualResourceList
			// 
			this.m_VisualResourceList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// Column order must stay Visual, Destroyed Visual, Burn Effect. UpdateListItem fills
			// sub-items in that order, and the click handlers act on indices 1 and 2.
			this.m_VisualResourceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnVisual,
            this.ColumnDestroy,
            this.ColumnBurn});
			// With full-row select, clicking a Destroyed Visual or Burn Effect cell still selects
			// the whole row and raises SelectedIndexChanged.
			this.m_VisualResourceList.FullRowSelect = true;
			this.m_VisualResourceList.GridLines = true;
			this.m_VisualResourceList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			// Keeping the selection drawn when focus moves to a side button shows which rows that
			// button will act on.
			this.m_VisualResourceList.HideSelection = false;
			this.m_VisualResourceList.LabelWrap = false;
			this.m_VisualResourceList.Location = new System.Drawing.Point(11, 3);
			this.m_VisualResourceList.MinimumSize = new System.Drawing.Size(186, 178);
			this.m_VisualResourceList.Name = "m_VisualResourceList";
			this.m_VisualResourceList.Size = new System.Drawing.Size(188, 209);
			// The same ImageList serves as SmallImageList and StateImageList. Row icons, state
			// icons and header images therefore all index one set of six slots.
			this.m_VisualResourceList.SmallImageList = this.SmallIconList;
			// Ascending sorting reorders rows by their text, so row position never maps to
			// insertion order. Rows are matched by Name instead.
			this.m_VisualResourceList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_VisualResourceList.StateImageList = this.SmallIconList;
			this.m_VisualResourceList.TabIndex = 20;
			this.m_VisualResourceList.UseCompatibleStateImageBehavior = false;
			// Details view is what makes the column headers and sub-items visible. Other views
			// show only the first column's text.
			this.m_VisualResourceList.View = System.Windows.Forms.View.Details;
			// Right-click is handled through MouseClick and double-click through DoubleClick. Both
			// handlers find the clicked cell by hit-testing the cursor position.
			this.m_VisualResourceList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ClickColumn);
			// MultiSelect keeps its default of true, so several rows can feed CurrentResources at
			// once. Each selection change rebuilds that list from scratch.
			this.m_VisualResourceList.SelectedIndexChanged += new System.EventHandler(this.ListSelectedIndexChanged);
			this.m_VisualResourceList.DoubleClick += new System.EventHandler(this.DoubleClickColumn);
			// 
			// ColumnVisual
			// 
			this.ColumnVisual.Text = "Visual";
			// 
			// ColumnDestroy
			// 
			this.ColumnDestroy.Text = "Destroyed Visual";
			// 
			// ColumnBurn
			// 
			this.ColumnBurn.Text = "Burn Effect";
			// 
			// m_BtnToggleShadow
			// 
			this.m_BtnToggleShadow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnToggleShadow.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnToggleShadow.Image")));
			this.m_BtnToggleShadow.Location = new System.Drawing.Point(205, 125);
			this.m_BtnToggleShadow.Name = "m_BtnToggleShadow";
			this.m_BtnToggleShadow.Size = new System.Drawing.Size(25, 25);
			this.m_BtnToggleShadow.TabIndex = 25;
			this.ToolTip.SetToolTip(this.m_BtnToggleShadow, "Toggle shadows on / off for selected items");
			this.m_BtnToggleShadow.UseVisualStyleBackColor = true;
			this.m_BtnToggleShadow.Click += new System.EventHandler(this.ToggleCastShadowClick);
			// 
			// m_BtnToggleVisible
			// 
			this.m_BtnToggleVisible.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnToggleVisible.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnToggleVisible.Image")));
			this.m_BtnToggleVisible.Location = new System.Drawing.Point(205, 94);
			this.m_BtnToggleVisible.Name = "m_BtnToggleVisible";
			this.m_BtnToggleVisible.Size = new System.Drawing.Size(25, 25);
			this.m_BtnToggleVisible.TabIndex = 24;
			this.ToolTip.SetToolTip(this.m_BtnToggleVisible, "Toggle visibility on / off for selected items");
			this.m_BtnToggleVisible.UseVisualStyleBackColor = true;
			this.m_BtnToggleVisible.Click += new System.EventHandler(this.ToggleVisibleClick);
			// 
			// m_BtnSwapResource
			// 
			this.m_BtnSwapResource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnSwapResource.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnSwapResource.Image")));
			this.m_BtnSwapResource.Location = new System.Drawing.Point(205, 34);
			this.m_BtnSwapResource.Name = "m_BtnSwapResource";
			this.m_BtnSwapResource.Size = new System.Drawing.Size(25, 25);
			this.m_BtnSwapResource.TabIndex = 23;
			this.ToolTip.SetToolTip(this.m_BtnSwapResource, "Swap selected item with another visual");
			this.m_BtnSwapResource.UseVisualStyleBackColor = true;
			this.m_BtnSwapResource.Click += new System.EventHandler(this.SwapResourceClick);
			// 
			// m_BtnRemoveResource
			// 
			this.m_BtnRemoveResource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnRemoveResource.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnRemoveResource.Image")));
			this.m_BtnRemoveResource.Location = new System.Drawing.Point(205, 65);
			this.m_BtnRemoveResource.Name = "m_BtnRemoveResource";
			this.m_BtnRemoveResource.Size = new System.Drawing.Size(25, 25);
			this.m_BtnRemoveResource.TabIndex = 22;
			this.ToolTip.SetToolTip(this.m_BtnRemoveResource, "Delete selected items");
			this.m_BtnRemoveResource.UseVisualStyleBackColor = true;
			this.m_BtnRemoveResource.Click += new System.EventHandler(this.RemoveResourceClick);
			// 
			// m_BtnAddResource
			// 
			this.m_BtnAddResource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BtnAddResource.Image = ((System.Drawing.Image)(resources.GetObject("m_BtnAddResource.Image")));
			// The list buttons share x 205. From the top they are Add 3, Swap 34, Remove 65,
			// Toggle Visible 94, Toggle Shadow 125, Destroy Visual 156 and Burn Effect 187, while
			// tab order runs Add, Remove, Swap.
			this.m_BtnAddResource.Location = new System.Drawing.Point(205, 3);
			this.m_BtnAddResource.Name = "m_BtnAddResource";
			this.m_BtnAddResource.Size = new System.Drawing.Size(25, 25);
			this.m_BtnAddResource.TabIndex = 21;
			this.ToolTip.SetToolTip(this.m_BtnAddResource, "Add new item using selected visual resource");
			this.m_BtnAddResource.UseVisualStyleBackColor = true;
			this.m_BtnAddResource.Click += new System.EventHandler(this.AddResourceClick);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.m_BtnReAlignAll);
			// groupBox7 sits on the same row as the PaintTerrain check box, at y 85, in the
			// right-hand column at x 138.
			this.groupBox7.Location = new System.Drawing.Point(138, 85);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(87, 55);
			this.groupBox7.TabIndex = 31;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "ReAlign";
			// 
			// m_BtnReAlignAll
			// 
			this.m_BtnReAlignAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_BtnReAlignAll.Location = new System.Drawing.Point(10, 19);
			this.m_BtnReAlignAll.Name = "m_BtnReAlignAll";
			this.m_BtnReAlignAll.Size = new System.Drawing.Size(63, 23);
			this.m_BtnReAlignAll.TabIndex = 16;
			this.m_BtnReAlignAll.Text = "All";
			this.ToolTip.SetToolTip(this.m_BtnReAlignAll, "Snap the instances of all the selected items to the surface");
			this.m_BtnReAlignAll.UseVisualStyleBackColor = true;
			this.m_BtnReAlignAll.Click += new System.EventHandler(this.ReAlignAllClick);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.InstanceAverage);
			this.groupBox6.Controls.Add(this.label9);
			this.groupBox6.Controls.Add(this.InstanceCount);
			this.groupBox6.Controls.Add(this.BatchCount);
			this.groupBox6.Controls.Add(this.label7);
			this.groupBox6.Controls.Add(this.label6);
			// The left column ends at groupBox3's bottom (217 plus 127 is 344), and the right
			// column ends at groupBox4's (271 plus 73 is also 344). Statistics therefore starts
			// just below both, at 350.
			this.groupBox6.Location = new System.Drawing.Point(12, 350);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(215, 76);
			this.groupBox6.TabIndex = 30;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Statistics";
			// 
			// InstanceAverage
			// 
			this.InstanceAverage.AutoSize = true;
			// Each value label sits just right of its caption. label7 spans x 6 to 132 and
			// InstanceAverage starts at 133; label9 ends at 116 and InstanceCount starts at 118.
			this.InstanceAverage.Location = new System.Drawing.Point(133, 53);
			this.InstanceAverage.Name = "InstanceAverage";
			this.InstanceAverage.Size = new System.Drawing.Size(13, 13);
			this.InstanceAverage.TabIndex = 5;
			// Shows 0 until UpdateStats overwrites all three counters.
			this.InstanceAverage.Text = "0";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 35);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(110, 13);
			this.label9.TabIndex = 4;
			this.label9.Text = "Total instance count: ";
			// 
			// InstanceCount
			// 
			this.InstanceCount.AutoSize = true;
			this.InstanceCount.Location = new System.Drawing.Point(118, 35);
			this.InstanceCount.Name = "InstanceCount";
			this.InstanceCount.Size = new System.Drawing.Size(13, 13);
			this.InstanceCount.TabIndex = 3;
			this.InstanceCount.Text = "0";
			// 
			// BatchCount
			// 
			this.BatchCount.AutoSize = true;
			this.BatchCount.Location = new System.Drawing.Point(76, 17);
			this.BatchCount.Name = "BatchCount";
			this.BatchCount.Size = new System.Drawing.Size(13, 13);
			this.BatchCount.TabIndex = 2;
			this.BatchCount.Text = "0";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 53);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(126, 13);
			this.label7.TabIndex = 1;
			this.label7.Text = "Average instance count: ";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 17);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(71, 13);
			this.label6.TabIndex = 0;
			this.label6.Text = "Batch count: ";
			// 
			// PaintTerrain
			// 
			this.PaintTerrain.AutoSize = true;
			this.PaintTerrain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.PaintTerrain.Location = new System.Drawing.Point(16, 85);
			this.PaintTerrain.Name = "PaintTerrain";
			this.PaintTerrain.Size = new System.Drawing.Size(124, 17);
			this.PaintTerrain.TabIndex = 29;
			this.PaintTerrain.Text = "Paint On Terrain Only";
			this.PaintTerrain.UseVisualStyleBackColor = true;
			// The control's Name, PaintTerrain, is the key CheckBoxCheckChanged passes to
			// SetProperty, so renaming the control changes the property it sets.
			this.PaintTerrain.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label5);
			this.groupBox5.Controls.Add(this.MinDistance);
			this.groupBox5.Controls.Add(this.m_BtnRemoveDuplicates);
			this.groupBox5.Location = new System.Drawing.Point(138, 146);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(89, 119);
			this.groupBox5.TabIndex = 28;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Duplicates";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 36);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(49, 13);
			this.label5.TabIndex = 18;
			this.label5.Text = "Distance";
			// 
			// MinDistance
			// 
			this.MinDistance.DecimalPlaces = 2;
			// Decimal bits {1,0,0,65536} set scale 1, which is 0.1. Likewise {5,...,65536} is 0.5
			// and {15,...,65536} is 1.5.
			this.MinDistance.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.MinDistance.Location = new System.Drawing.Point(9, 52);
			// Minimum is 0.1 and, with no Maximum set, the upper bound is the default 100. Values
			// step by 0.1 and show two decimal places.
			this.MinDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.MinDistance.Name = "MinDistance";
			this.MinDistance.Size = new System.Drawing.Size(66, 20);
			this.MinDistance.TabIndex = 17;
			// The default of 0.5 is assigned before ValueChanged is wired below, so it is not sent
			// to the manager.
			this.MinDistance.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.MinDistance.ValueChanged += new System.EventHandler(this.NumericUpDownFloatValueChanged);
			// 
			// m_BtnRemoveDuplicates
			// 
			this.m_BtnRemoveDuplicates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_BtnRemoveDuplicates.Location = new System.Drawing.Point(9, 84);
			this.m_BtnRemoveDuplicates.Name = "m_BtnRemoveDuplicates";
			this.m_BtnRemoveDuplicates.Size = new System.Drawing.Size(63, 23);
			this.m_BtnRemoveDuplicates.TabIndex = 16;
			this.m_BtnRemoveDuplicates.Text = "Remove";
			this.ToolTip.SetToolTip(this.m_BtnRemoveDuplicates, "Remove instances that are to close to each other");
			this.m_BtnRemoveDuplicates.UseVisualStyleBackColor = true;
			this.m_BtnRemoveDuplicates.Click += new System.EventHandler(this.RemoveDuplicatesClick);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.VisualizeGrid);
			this.groupBox4.Controls.Add(this.GridSize);
			this.groupBox4.Location = new System.Drawing.Point(138, 271);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(88, 73);
			this.groupBox4.TabIndex = 27;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Grid Size";
			// 
			// VisualizeGrid
			// 
			this.VisualizeGrid.AutoSize = true;
			this.VisualizeGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.VisualizeGrid.Location = new System.Drawing.Point(12, 46);
			this.VisualizeGrid.Name = "VisualizeGrid";
			this.VisualizeGrid.Size = new System.Drawing.Size(64, 17);
			this.VisualizeGrid.TabIndex = 12;
			this.VisualizeGrid.Text = "Visualize";
			this.VisualizeGrid.UseVisualStyleBackColor = true;
			this.VisualizeGrid.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// GridSize
			// 
			this.GridSize.Location = new System.Drawing.Point(13, 19);
			// GridSize ranges 1 to 65535 in whole steps, so the manager never receives a grid size
			// of zero from this control.
			this.GridSize.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			// With Minimum 1 and the default increment of 1, GridSize moves in whole steps from 1
			// upward.
			this.GridSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.GridSize.Name = "GridSize";
			this.GridSize.Size = new System.Drawing.Size(69, 20);
			this.GridSize.TabIndex = 11;
			// Starts at 1, set before its handler is attached, so like the other defaults it stays
			// local until UpdatePanel overwrites it.
			this.GridSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// Though whole-numbered, GridSize shares the float handler, so a value of 12 reaches
			// the manager as 12f under the key GridSize.
			this.GridSize.ValueChanged += new System.EventHandler(this.NumericUpDownFloatValueChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.m_BtnReScaleAll);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.ScaleMax);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.ScaleMin);
			this.groupBox3.Controls.Add(this.RandomScale);
			this.groupBox3.Location = new System.Drawing.Point(13, 217);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(120, 127);
			this.groupBox3.TabIndex = 26;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Random Scale";
			// 
			// m_BtnReScaleAll
			// 
			this.m_BtnReScaleAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_BtnReScaleAll.Location = new System.Drawing.Point(10, 95);
			this.m_BtnReScaleAll.Name = "m_BtnReScaleAll";
			this.m_BtnReScaleAll.Size = new System.Drawing.Size(102, 23);
			this.m_BtnReScaleAll.TabIndex = 17;
			this.m_BtnReScaleAll.Text = "Randomize All";
			this.ToolTip.SetToolTip(this.m_BtnReScaleAll, "Randomize the scale off all selected items within the defined min / max values");
			this.m_BtnReScaleAll.UseVisualStyleBackColor = true;
			this.m_BtnReScaleAll.Click += new System.EventHandler(this.ReScaleAllClick);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 71);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(27, 13);
			this.label4.TabIndex = 4;
			this.label4.Text = "Max";
			// 
			// ScaleMax
			// 
			this.ScaleMax.DecimalPlaces = 2;
			// ScaleMax and ScaleMin are separate controls, and each sends only its own value to
			// the manager when it changes.
			this.ScaleMax.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.ScaleMax.Location = new System.Drawing.Point(46, 69);
			this.ScaleMax.Name = "ScaleMax";
			this.ScaleMax.Size = new System.Drawing.Size(66, 20);
			this.ScaleMax.TabIndex = 3;
			// The default maximum scale is 1.5 and, below, the default minimum is 0.5, giving a
			// starting range of 0.5 to 1.5.
			this.ScaleMax.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
			this.ScaleMax.ValueChanged += new System.EventHandler(this.NumericUpDownFloatValueChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 45);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(24, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Min";
			// 
			// ScaleMin
			// 
			this.ScaleMin.DecimalPlaces = 2;
			this.ScaleMin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.ScaleMin.Location = new System.Drawing.Point(46, 43);
			this.ScaleMin.Name = "ScaleMin";
			this.ScaleMin.Size = new System.Drawing.Size(66, 20);
			this.ScaleMin.TabIndex = 1;
			this.ScaleMin.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this.ScaleMin.ValueChanged += new System.EventHandler(this.NumericUpDownFloatValueChanged);
			// 
			// RandomScale
			// 
			this.RandomScale.AutoSize = true;
			this.RandomScale.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RandomScale.Location = new System.Drawing.Point(10, 19);
			this.RandomScale.Name = "RandomScale";
			this.RandomScale.Size = new System.Drawing.Size(62, 17);
			this.RandomScale.TabIndex = 0;
			this.RandomScale.Text = "Enabled";
			this.RandomScale.UseVisualStyleBackColor = true;
			this.RandomScale.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.AlignNormal);
			this.groupBox1.Controls.Add(this.m_BtnRotateAll);
			this.groupBox1.Controls.Add(this.RandomRotZ);
			this.groupBox1.Controls.Add(this.RandomRotY);
			this.groupBox1.Controls.Add(this.RandomRotX);
			this.groupBox1.Location = new System.Drawing.Point(12, 112);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(120, 99);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Random Rotation";
			// 
			// AlignNormal
			// 
			this.AlignNormal.AutoSize = true;
			this.AlignNormal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.AlignNormal.Location = new System.Drawing.Point(10, 42);
			this.AlignNormal.Name = "AlignNormal";
			this.AlignNormal.Size = new System.Drawing.Size(94, 17);
			this.AlignNormal.TabIndex = 3;
			this.AlignNormal.Text = "Align to Normal";
			this.ToolTip.SetToolTip(this.AlignNormal, "Rotate istances according to the normal of the surface they are painted on");
			this.AlignNormal.UseVisualStyleBackColor = true;
			this.AlignNormal.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// m_BtnRotateAll
			// 
			this.m_BtnRotateAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_BtnRotateAll.Location = new System.Drawing.Point(9, 65);
			this.m_BtnRotateAll.Name = "m_BtnRotateAll";
			this.m_BtnRotateAll.Size = new System.Drawing.Size(102, 23);
			this.m_BtnRotateAll.TabIndex = 18;
			this.m_BtnRotateAll.Text = "Randomize All";
			this.ToolTip.SetToolTip(this.m_BtnRotateAll, "Randomize the rotation off all selected items along the axes selected");
			this.m_BtnRotateAll.UseVisualStyleBackColor = true;
			this.m_BtnRotateAll.Click += new System.EventHandler(this.RotateAllClick);
			// 
			// RandomRotZ
			// 
			this.RandomRotZ.AutoSize = true;
			this.RandomRotZ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			// The three axis boxes sit 36 pixels apart, at x 10, 46 and 82. Their Names double as
			// the manager's property keys.
			this.RandomRotZ.Location = new System.Drawing.Point(82, 19);
			this.RandomRotZ.Name = "RandomRotZ";
			this.RandomRotZ.Size = new System.Drawing.Size(30, 17);
			this.RandomRotZ.TabIndex = 2;
			this.RandomRotZ.Text = "Z";
			this.RandomRotZ.UseVisualStyleBackColor = true;
			this.RandomRotZ.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// RandomRotY
			// 
			this.RandomRotY.AutoSize = true;
			this.RandomRotY.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RandomRotY.Location = new System.Drawing.Point(46, 19);
			this.RandomRotY.Name = "RandomRotY";
			this.RandomRotY.Size = new System.Drawing.Size(30, 17);
			this.RandomRotY.TabIndex = 1;
			this.RandomRotY.Text = "Y";
			this.RandomRotY.UseVisualStyleBackColor = true;
			this.RandomRotY.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// RandomRotX
			// 
			this.RandomRotX.AutoSize = true;
			this.RandomRotX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RandomRotX.Location = new System.Drawing.Point(10, 19);
			this.RandomRotX.Name = "RandomRotX";
			this.RandomRotX.Size = new System.Drawing.Size(30, 17);
			this.RandomRotX.TabIndex = 0;
			this.RandomRotX.Text = "X";
			this.RandomRotX.UseVisualStyleBackColor = true;
			this.RandomRotX.CheckedChanged += new System.EventHandler(this.CheckBoxCheckChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(13, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(43, 13);
			this.label2.TabIndex = 23;
			this.label2.Text = "Radius:";
			// 
			// Radius
			// 
			this.Radius.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// Page Up, Page Down and clicks on the track move Radius in steps of 10 within its 1
			// to 300 range.
			this.Radius.LargeChange = 10;
			this.Radius.Location = new System.Drawing.Point(88, 47);
			this.Radius.Maximum = 300;
			// The radius minimum of 1 keeps the brush from collapsing to zero, while flow can
			// reach 0.
			this.Radius.Minimum = 1;
			this.Radius.MinimumSize = new System.Drawing.Size(140, 0);
			this.Radius.Name = "Radius";
			this.Radius.Size = new System.Drawing.Size(140, 45);
			this.Radius.TabIndex = 22;
			// A tick every 15 units gives about twenty intervals across the range.
			this.Radius.TickFrequency = 15;
			// Value is set to the Minimum before the handlers are attached, so no label update or
			// write happens here.
			this.Radius.Value = 1;
			// MouseUp goes to TrackBarValueChanged, which writes to the manager, and ValueChanged
			// goes to TrackBarValueChanging, which only redraws labels. The handler names do not
			// follow the event names.
			this.Radius.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackBarValueChanged);
			this.Radius.ValueChanged += new System.EventHandler(this.TrackBarValueChanging);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 13);
			this.label1.TabIndex = 21;
			this.label1.Text = "Flow:";
			// 
			// Flow
			// 
			this.Flow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Flow.LargeChange = 10;
			this.Flow.Location = new System.Drawing.Point(88, 10);
			// Flow keeps the default Minimum and Value of 0 and tops out at 100, with a tick every
			// 5, which makes twenty intervals.
			this.Flow.Maximum = 100;
			this.Flow.MinimumSize = new System.Drawing.Size(140, 0);
			this.Flow.Name = "Flow";
			this.Flow.Size = new System.Drawing.Size(140, 45);
			this.Flow.TabIndex = 20;
			this.Flow.TickFrequency = 5;
			// Wired the same way as Radius. Both sliders share the two handlers and are told apart
			// by Name.
			this.Flow.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackBarValueChanged);
			this.Flow.ValueChanged += new System.EventHandler(this.TrackBarValueChanging);
			// 
			// FlowValue
			// 
			this.FlowValue.AutoSize = true;
			this.FlowValue.Location = new System.Drawing.Point(55, 15);
			this.FlowValue.Name = "FlowValue";
			this.FlowValue.Size = new System.Drawing.Size(21, 13);
			this.FlowValue.TabIndex = 32;
			// The placeholder val stays until UpdateLabelValues runs from UpdatePanel or from a
			// slider change.
			this.FlowValue.Text = "val";
			// 
			// RadiusValue
			// 
			this.RadiusValue.AutoSize = true;
			this.RadiusValue.Location = new System.Drawing.Point(55, 49);
			this.RadiusValue.Name = "RadiusValue";
			this.RadiusValue.Size = new System.Drawing.Size(21, 13);
			this.RadiusValue.TabIndex = 33;
			this.RadiusValue.Text = "val";
			// 
			// InstancePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			// Lets the panel scroll when it is docked smaller than its content.
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(239, 687);
			this.Controls.Add(this.splitContainer1);
			// The tool strip is added after the fill-docked container, so it docks first and takes
			// the top 25 pixels before the container fills the rest.
			this.Controls.Add(this.toolStrip1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			// MinimumSize applies to the outer size, which includes borders and caption, while
			// ClientSize above excludes them.
			this.MinimumSize = new System.Drawing.Size(255, 725);
			this.Name = "InstancePanel";
			this.Text = "Instance Painter";
			// Wired last, after each control exists, so InstancePanelVisibleChanged runs only once
			// the panel is fully built.
			this.VisibleChanged += new System.EventHandler(this.InstancePanelVisibleChanged);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MinDistance)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GridSize)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ScaleMax)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ScaleMin)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.Radius)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Flow)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		/// <summary>
		/// Only the manager saves. The controls already mirror its settings, so nothing here is
		/// refreshed.
		/// </summary>
		private void SaveClick(object sender, System.EventArgs e)
		{
			m_InstanceManager.Save();
		}

		private void LoadClick(object sender, System.EventArgs e)
		{
			// This handler refreshes neither the settings controls nor the list, so both keep
			// their previous content until UpdatePanel and UpdateList run.
			m_InstanceManager.Load();
		}

		private void AddResourceClick(object sender, System.EventArgs e)
		{
			// The add, remove and swap actions change the set of resources, so the whole list is
			// rebuilt. The visibility, shadow, destroy and burn actions only refresh row images.
			m_InstanceManager.AddVisualResource();
			UpdateList();
		}

		private void RemoveResourceClick(object sender, System.EventArgs e)
		{
			// Removal works on CurrentResources, so the rows selected when the button is pressed
			// are the ones removed. The list is then rebuilt.
			m_InstanceManager.RemoveVisualResources();
			UpdateList();
		}

		private void SwapResourceClick(object sender, System.EventArgs e)
		{
			m_InstanceManager.SwapVisualResources();
			UpdateList();
		}

		private void ToggleVisibleClick(object sender, System.EventArgs e)
		{
			// Visibility is flipped in the manager first, and the rows are then redrawn from the
			// new state.
			m_InstanceManager.ToggleVisibleVisualResources();
			UpdateListImages();
		}

		private void ToggleCastShadowClick(object sender, System.EventArgs e)
		{
			m_InstanceManager.ToggleCastShadowVisualResources();
			UpdateListImages();
		}
		
		private void RemoveDuplicatesClick(object sender, System.EventArgs e)
		{
			// These actions change instances but not the list, so the list is not refreshed. The
			// statistics labels are also left as they were.
			m_InstanceManager.RemoveDuplicates();
		}

		private void ReAlignAllClick(object sender, System.EventArgs e)
		{
			// Runs with no refresh of the list or the statistics, the same as the duplicate
			// removal above.
			m_InstanceManager.ReAlignAllInstances();
		}

		/// <summary>
		/// Sender is Flow or Radius, the only controls wired to this handler. Releasing Radius at
		/// 42, for example, sends SetProperty("Radius", 42f).
		/// </summary>
		private void TrackBarValueChanged(object sender, MouseEventArgs e)
		{
			// This runs on MouseUp, not ValueChanged, so dragging a slider sends a single
			// SetProperty when the button is released. Keyboard or wheel changes that never raise
			// MouseUp do not reach the manager.
			if(m_Updating == false)
				m_InstanceManager.SetProperty(((TrackBar)sender).Name, (float)((TrackBar)sender).Value);
		}

		/// <summary>
		/// Fires on every tick while dragging, but only updates the numeric labels. The manager is
		/// not touched until TrackBarValueChanged.
		/// </summary>
		private void TrackBarValueChanging(object sender, EventArgs e)
		{
			UpdateLabelValues();
		}

		/// <summary>
		/// Shared by every settings check box. Each control's Name (PaintTerrain, RandomRotX,
		/// VisualizeGrid and so on) is the property key sent to the manager, so the designer names
		/// must match the manager's property names.
		/// </summary>
		private void CheckBoxCheckChanged(object sender, System.EventArgs e)
		{
			// Ticking RandomRotY, for example, sends SetProperty("RandomRotY", true), and
			// unticking sends false. VisualizeGrid goes through this same call, although
			// UpdatePanel reads it from the type.
			if(m_Updating == false)
				m_InstanceManager.SetProperty(((CheckBox)sender).Name, ((CheckBox)sender).Checked);
		}

		/// <summary>
		/// Shared by MinDistance, GridSize, ScaleMin and ScaleMax. The decimal value is narrowed to
		/// float, for example 0.5 becomes 0.5f. As with the other handlers, the control's Name is
		/// the property key.
		/// </summary>
		private void NumericUpDownFloatValueChanged(object sender, System.EventArgs e)
		{
			if(m_Updating == false)
			{
				// Read once from the sender. The float cast keeps about seven significant digits,
				// enough for two-decimal values such as 1.25.
				decimal value = ((NumericUpDown)sender).Value;
				m_InstanceManager.SetProperty(((NumericUpDown)sender).Name, (float)value);
			}
		}

		/// <summary>
		/// Registers the paint and align interaction modes while the panel is shown and unregisters
		/// them when it is hidden.
		/// </summary>
		void InstancePanelVisibleChanged (object sender, System.EventArgs e)
		{
			// Nothing changes while the panel service is stopping, so a shutdown that hides panels
			// does not unregister modes as it tears down.
			if(!((PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))).Stopping)
			{
				// Services are looked up by type on every visibility change rather than cached.
				InteractionModeService imodeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
				// Showing registers the list under the Tools group with the toolbar service.
				// Hiding, including the hide that HideOnClose performs in place of closing,
				// unregisters it.
				if (this.Visible == true)
				{
					ToolBarService toolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
					imodeService.Register(m_IModes, "Tools", toolBarService);
				}
				else
				{
					imodeService.Unregister(m_IModes);
				}
			}
		}

		/// <summary>
		/// Rebuilds the manager's CurrentResources in place from the list selection. The manager's
		/// selection-based actions (remove, swap, toggle, rescale and so on) act on this list.
		/// </summary>
		private void ListSelectedIndexChanged(object sender, EventArgs e)
		{
			// im, resources and currentResources are plain aliases. currentResources is the
			// manager's own list, so the clear below empties what the manager sees.
			MInstanceManager im = m_InstanceManager;
			Dictionary<string, InstanceProperties> resources = im.Resources;
			// When no row is selected, the loop adds nothing and CurrentResources stays empty, so
			// the selection-based manager actions receive an empty list.
			List<InstanceProperties> currentResources = im.CurrentResources;
			// The list is cleared and refilled rather than replaced, because the manager owns this
			// list instance.
			currentResources.Clear();

			// Fill CurrentResources
			foreach(ListViewItem item in m_VisualResourceList.SelectedItems)
			{
				// Rows are visited in SelectedItems order, which follows the sorted display order,
				// so CurrentResources runs top to bottom. Name, not the displayed Text, is the
				// lookup key.
				string name = item.Name;
				// Item.Name must equal the Resources dictionary key. Selected rows with no
				// matching key are skipped silently rather than throwing.
				if(resources.ContainsKey(name))
					currentResources.Add(resources[name]);
			}
		}

		private void ReScaleAllClick(object sender, EventArgs e)
		{
			// Takes no arguments, so it relies on the ScaleMin and ScaleMax values the manager
			// already holds, which were pushed as each edit happened.
			m_InstanceManager.ReScaleAllInstances();
		}

		private void RotateAllClick(object sender, EventArgs e)
		{
			// Like the rescale, this takes no arguments. The axis settings reach the manager
			// through the check box handler, not here.
			m_InstanceManager.RotateAllInstances();
		}

		private void SetDestroyVisualClick(object sender, EventArgs e)
		{
			m_InstanceManager.SetDestroyVisual();
			// The destroyed visual and burn effect are shown as sub-item text, so this refresh has
			// to rewrite sub-items as well as icons for the change to appear.
			UpdateListImages();
		}

		private void SetBurnEffectClick(object sender, EventArgs e)
		{
			// Follows SetDestroyVisualClick, but for the Burn Effect column.
			m_InstanceManager.SetBurnEffect();
			UpdateListImages();
		}

		void DoubleClickColumn(object sender, EventArgs e)
		{
			// Control.MousePosition is in screen coordinates, so it is converted to the list's
			// client coordinates before hit-testing.
			Point mousePosition = System.Windows.Forms.Control.MousePosition;
			Point clientPosition = m_VisualResourceList.PointToClient(mousePosition);
			ListViewHitTestInfo hit = m_VisualResourceList.HitTest(clientPosition);
			// Double-click and right-click hit-test the current cursor position, because neither
			// handler receives the click location. A click on empty list space leaves hit.Item
			// null, and such a click is ignored.
			if(hit.Item == null)
				return;
			// IndexOf gives the clicked cell's column. It is -1 when the hit has no sub-item, and
			// neither -1 nor 0, the visual name, triggers anything.
			int index = hit.Item.SubItems.IndexOf(hit.SubItem);

			// Sub-item index 2 is the "Burn Effect" column, because UpdateListItem always rebuilds
			// the sub-items as visual, destroyed visual, burn effect. Double-clicking there opens
			// the burn properties rather than changing the assignment.
			if(index == 2)
			{
				m_InstanceManager.SetBurnProperties();
			}
		}

		void ClickColumn (object sender, MouseEventArgs e)
		{
			// Other buttons fall through with no action. Left clicks change the selection only
			// through the ListView itself.
			if(e.Button == MouseButtons.Right)
			{
				Point mousePosition = System.Windows.Forms.Control.MousePosition;
				Point clientPosition = m_VisualResourceList.PointToClient(mousePosition);
				ListViewHitTestInfo hit = m_VisualResourceList.HitTest(clientPosition);
				// The same hit-test as the double-click handler, so the column indices mean the
				// same thing here. Index 0, the visual name itself, has no right-click action.
				if(hit.Item == null)
					return;
				int index = hit.Item.SubItems.IndexOf(hit.SubItem);

				// Right-clicking the "Destroyed Visual" cell clears that assignment and
				// right-clicking the "Burn Effect" cell clears the burn effect. The list text is
				// not refreshed here.
				if(index == 1)
					m_InstanceManager.ClearDestroyVisual();
				else if(index == 2)
					m_InstanceManager.ClearBurnEffect();
			}
		}
		#endregion

		// Variables
		List<AlnoTix.IInteractionMode> m_IModes;
		/// <summary>
		/// Set in the constructor and nulled by Destroy. While it is non-null, it is also the first
		/// entry of m_IModes.
		/// </summary>
		InstancePaintInteractionMode m_PaintInteractionMode;
		/// <summary>
		/// The second entry of m_IModes, handled the same way as the paint mode.
		/// </summary>
		InstanceAlignInteractionMode m_AlignInteractionMode;
		/// <summary>
		/// Assigned once in the constructor from MInstanceManager.Instance. Each handler that
		/// changes settings or runs actions goes through this reference.
		/// </summary>
		MInstanceManager m_InstanceManager;
		/// <summary>
		/// False by default and true only inside UpdatePanel. Each handler that writes settings to
		/// the manager checks it before calling SetProperty.
		/// </summary>
		bool m_Updating;
		private GuiToolStrip toolStrip1;
		private ToolStripButton m_BtnSave;
		private ToolStripButton m_BtnLoad;
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose, taking SmallIconList and ToolTip
		/// with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Button m_BtnSetDestroyVisuals;
		/// <summary>
		/// Rows are matched to manager resources by Name. Sorting is ascending and there are three
		/// fixed columns.
		/// </summary>
		private System.Windows.Forms.ListView m_VisualResourceList;
		private System.Windows.Forms.ColumnHeader ColumnVisual;
		private System.Windows.Forms.Button m_BtnToggleShadow;
		private System.Windows.Forms.Button m_BtnToggleVisible;
		private System.Windows.Forms.Button m_BtnSwapResource;
		private System.Windows.Forms.Button m_BtnRemoveResource;
		private System.Windows.Forms.Button m_BtnAddResource;

		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Button m_BtnReAlignAll;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label InstanceAverage;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label InstanceCount;
		private System.Windows.Forms.Label BatchCount;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox PaintTerrain;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown MinDistance;
		private System.Windows.Forms.Button m_BtnRemoveDuplicates;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox VisualizeGrid;
		private System.Windows.Forms.NumericUpDown GridSize;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button m_BtnReScaleAll;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown ScaleMax;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown ScaleMin;
		private System.Windows.Forms.CheckBox RandomScale;
		private System.Windows.Forms.CheckBox AlignNormal;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox RandomRotZ;
		private System.Windows.Forms.CheckBox RandomRotY;
		private System.Windows.Forms.CheckBox RandomRotX;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TrackBar Radius;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TrackBar Flow;

		private System.Windows.Forms.ColumnHeader ColumnDestroy;

		/// <summary>
		/// One ToolTip provider supplies the hover text for each button given a tip in
		/// InitializeComponent.
		/// </summary>
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.ColumnHeader ColumnBurn;
		private System.Windows.Forms.Button m_BtnSetBurnEffect;
		private System.Windows.Forms.Button m_BtnRotateAll;
		/// <summary>
		/// The value labels for Radius and Flow are written only by UpdateLabelValues.
		/// </summary>
		private System.Windows.Forms.Label RadiusValue;
		private System.Windows.Forms.Label FlowValue;
		/// <summary>
		/// Six images keyed visible, invisible, shadows, no shadows, destroy and burn, in that slot
		/// order.
		/// </summary>
		private System.Windows.Forms.ImageList SmallIconList;
	}
}
