/*
 * Shows the sound events of the current editor selection in a dockable panel, with Play and Stop
 * buttons and static property labels. Selection changes rebuild the panel from the whole
 * selection. Each SoundResource is resolved to an engine event handle once and cached by event
 * name, and KillDead runs only after every still-selected wrapper has been marked alive again. The
 * played callback is moved to the main thread before stats are refreshed. Disposal raises
 * Disposed, which calls Destroy, and the disposing path also frees the designer components.
 */
namespace DortaLor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using AlnoTix;

	public partial class SoundControl : DockContent
	{
		/// <summary>
		/// A new wrapper starts alive, with no handle and not preloaded.
		/// </summary>
		class SoundEventWrapper
		{
			/// <summary>
			/// Engine event handle returned by FindSoundEvent; it is set when the wrapper is
			/// created and not changed in this file.
			/// </summary>
			public unsafe ls.SoundEvent* m_Handle;
			/// <summary>
			/// Set to true each time a rebuild finds this event in the selection, before KillDead
			/// is called.
			/// </summary>
			public bool m_Alive;
			/// <summary>
			/// True when the resource had Preload set and the event was left loaded; false when it
			/// was unloaded right after lookup.
			/// </summary>
			public bool m_Preloaded;

			public unsafe SoundEventWrapper()
			{
				m_Handle = null;
				m_Alive = true;
				m_Preloaded = false;
			}
		}

		private TableLayoutPanel tableLayoutPanel1;
		private Button btn_Play;
		private TextBox txt_SoundEvents;
		private Button btn_Stop;
		private FlowLayoutPanel flowLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel4;
		private Label lblLPFCone;
		private Label lblMaxDistance;
		private Label lblVolDryAtMaxDist;
		private Label lblVolAuxGameAtMaxDist;
		private Label lblVolAuxUserAtMaxDist;
		private Label lblLPFValueAtMaxDist;
		private FlowLayoutPanel flowLayoutPanel3;
		private Label lblDontCare8;
		private Label lblDontCare9;
		private Label lblDontCare10;
		private Label lblDontCare11;
		private Label lblDontCare12;
		private Label lblDontCare13;
		private Label lblDontCare1;
		private Label lblDontCare2;
		private Label lblDontCare3;
		private Label lblDontCare4;
		private Label lblDontCare5;
		private Label lblDontCare6;
		private Label lblDontCare7;
		private FlowLayoutPanel flowLayoutPanel2;
		private Label lblPannerType;
		private Label lblUseSpatialization;
		private Label lblUseAttenuation;
		private Label lblUseConeAttenuation;
		private Label lblInnerAngle;
		private Label lblOuterAngle;
		private Label lblConeMaxAttenuation;
		private Label lblDontCare14;
		private Label lblMaxAttenuation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private EventHandler<SelectionEventArgs> m_SelectEventHandler = null;
		private EventHandler<SelectionEventArgs> m_DeselectEventHandler = null;

		/// <summary>
		/// Cache keyed by SoundResource.EventName. Two selected resources with the same EventName
		/// share one wrapper and one engine lookup.
		/// </summary>
		private readonly Dictionary<string, SoundEventWrapper> m_LoadedEvents;

		private unsafe ls.SoundObject* m_SoundObject;
		private unsafe ls.SoundFunctionCallback* m_CallbackObject;
		private SoundPlayDelegate m_CallbackDelegate;

		public SoundControl()
		{
			this.m_LoadedEvents = new Dictionary<string, SoundEventWrapper>();

			bool initialized = false;

			// If InitializeComponent throws, the partly built controls are disposed. The exception
			// still propagates to the caller.
			try
			{
				InitializeComponent();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					Dispose(true);
				}
			}
		}

        /// <summary>
        /// Both selection handlers do the same full rebuild.
        /// </summary>
        public void SelectManagerObjectsDeselected(object sender, SelectionEventArgs e)
        {
            RebuildSoundSelection();
        }

        public void SelectManagerObjectsSelected(object sender, SelectionEventArgs e)
        {
            RebuildSoundSelection();
        }

		/// <summary>
		/// Disposes the designer container only if one was created; with components null it does
		/// nothing.
		/// </summary>
		void CleanupComponents()
		{
			System.ComponentModel.Container container = components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundControl));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblLPFCone = new System.Windows.Forms.Label();
			this.lblMaxDistance = new System.Windows.Forms.Label();
			this.lblVolDryAtMaxDist = new System.Windows.Forms.Label();
			this.lblVolAuxGameAtMaxDist = new System.Windows.Forms.Label();
			this.lblVolAuxUserAtMaxDist = new System.Windows.Forms.Label();
			this.lblLPFValueAtMaxDist = new System.Windows.Forms.Label();
			this.lblMaxAttenuation = new System.Windows.Forms.Label();
			this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblDontCare8 = new System.Windows.Forms.Label();
			this.lblDontCare9 = new System.Windows.Forms.Label();
			this.lblDontCare10 = new System.Windows.Forms.Label();
			this.lblDontCare11 = new System.Windows.Forms.Label();
			this.lblDontCare12 = new System.Windows.Forms.Label();
			this.lblDontCare13 = new System.Windows.Forms.Label();
			this.lblDontCare14 = new System.Windows.Forms.Label();
			this.btn_Play = new System.Windows.Forms.Button();
			this.txt_SoundEvents = new System.Windows.Forms.TextBox();
			this.btn_Stop = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblDontCare1 = new System.Windows.Forms.Label();
			this.lblDontCare2 = new System.Windows.Forms.Label();
			this.lblDontCare3 = new System.Windows.Forms.Label();
			this.lblDontCare4 = new System.Windows.Forms.Label();
			this.lblDontCare5 = new System.Windows.Forms.Label();
			this.lblDontCare6 = new System.Windows.Forms.Label();
			this.lblDontCare7 = new System.Windows.Forms.Label();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblPannerType = new System.Windows.Forms.Label();
			this.lblUseSpatialization = new System.Windows.Forms.Label();
			this.lblUseAttenuation = new System.Windows.Forms.Label();
			this.lblUseConeAttenuation = new System.Windows.Forms.Label();
			this.lblInnerAngle = new System.Windows.Forms.Label();
			this.lblOuterAngle = new System.Windows.Forms.Label();
			this.lblConeMaxAttenuation = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel4.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel4, 3, 2);
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.btn_Play, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.txt_SoundEvents, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.btn_Stop, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 1, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(482, 217);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// flowLayoutPanel4
			// 
			this.flowLayoutPanel4.Controls.Add(this.lblLPFCone);
			this.flowLayoutPanel4.Controls.Add(this.lblMaxDistance);
			this.flowLayoutPanel4.Controls.Add(this.lblVolDryAtMaxDist);
			this.flowLayoutPanel4.Controls.Add(this.lblVolAuxGameAtMaxDist);
			this.flowLayoutPanel4.Controls.Add(this.lblVolAuxUserAtMaxDist);
			this.flowLayoutPanel4.Controls.Add(this.lblLPFValueAtMaxDist);
			this.flowLayoutPanel4.Controls.Add(this.lblMaxAttenuation);
			this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel4.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel4.Location = new System.Drawing.Point(403, 75);
			this.flowLayoutPanel4.Name = "flowLayoutPanel4";
			this.flowLayoutPanel4.Size = new System.Drawing.Size(76, 139);
			this.flowLayoutPanel4.TabIndex = 6;
			this.flowLayoutPanel4.WrapContents = false;
			// 
			// lblLPFCone
			// 
			this.lblLPFCone.Location = new System.Drawing.Point(3, 3);
			this.lblLPFCone.Margin = new System.Windows.Forms.Padding(3);
			this.lblLPFCone.Name = "lblLPFCone";
			this.lblLPFCone.Size = new System.Drawing.Size(64, 13);
			this.lblLPFCone.TabIndex = 0;
			this.lblLPFCone.Text = "45";
			// 
			// lblMaxDistance
			// 
			this.lblMaxDistance.Location = new System.Drawing.Point(3, 22);
			this.lblMaxDistance.Margin = new System.Windows.Forms.Padding(3);
			this.lblMaxDistance.Name = "lblMaxDistance";
			this.lblMaxDistance.Size = new System.Drawing.Size(64, 13);
			this.lblMaxDistance.TabIndex = 1;
			this.lblMaxDistance.Text = "40";
			// 
			// lblVolDryAtMaxDist
			// 
			this.lblVolDryAtMaxDist.Location = new System.Drawing.Point(3, 41);
			this.lblVolDryAtMaxDist.Margin = new System.Windows.Forms.Padding(3);
			this.lblVolDryAtMaxDist.Name = "lblVolDryAtMaxDist";
			this.lblVolDryAtMaxDist.Size = new System.Drawing.Size(64, 13);
			this.lblVolDryAtMaxDist.TabIndex = 2;
			this.lblVolDryAtMaxDist.Text = "50";
			// 
			// lblVolAuxGameAtMaxDist
			// 
			this.lblVolAuxGameAtMaxDist.Location = new System.Drawing.Point(3, 60);
			this.lblVolAuxGameAtMaxDist.Margin = new System.Windows.Forms.Padding(3);
			this.lblVolAuxGameAtMaxDist.Name = "lblVolAuxGameAtMaxDist";
			this.lblVolAuxGameAtMaxDist.Size = new System.Drawing.Size(64, 13);
			this.lblVolAuxGameAtMaxDist.TabIndex = 3;
			this.lblVolAuxGameAtMaxDist.Text = "40";
			// 
			// lblVolAuxUserAtMaxDist
			// 
			this.lblVolAuxUserAtMaxDist.Location = new System.Drawing.Point(3, 79);
			this.lblVolAuxUserAtMaxDist.Margin = new System.Windows.Forms.Padding(3);
			this.lblVolAuxUserAtMaxDist.Name = "lblVolAuxUserAtMaxDist";
			this.lblVolAuxUserAtMaxDist.Size = new System.Drawing.Size(64, 13);
			this.lblVolAuxUserAtMaxDist.TabIndex = 4;
			this.lblVolAuxUserAtMaxDist.Text = "50";
			// 
			// lblLPFValueAtMaxDist
			// 
			this.lblLPFValueAtMaxDist.Location = new System.Drawing.Point(3, 98);
			this.lblLPFValueAtMaxDist.Margin = new System.Windows.Forms.Padding(3);
			this.lblLPFValueAtMaxDist.Name = "lblLPFValueAtMaxDist";
			this.lblLPFValueAtMaxDist.Size = new System.Drawing.Size(64, 13);
			this.lblLPFValueAtMaxDist.TabIndex = 5;
			this.lblLPFValueAtMaxDist.Text = "1.5";
			// 
			// lblMaxAttenuation
			// 
			this.lblMaxAttenuation.Location = new System.Drawing.Point(3, 117);
			this.lblMaxAttenuation.Margin = new System.Windows.Forms.Padding(3);
			this.lblMaxAttenuation.Name = "lblMaxAttenuation";
			this.lblMaxAttenuation.Size = new System.Drawing.Size(64, 13);
			this.lblMaxAttenuation.TabIndex = 5;
			this.lblMaxAttenuation.Text = "1.5";
			// 
			// flowLayoutPanel3
			// 
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare8);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare9);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare10);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare11);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare12);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare13);
			this.flowLayoutPanel3.Controls.Add(this.lblDontCare14);
			this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel3.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel3.Location = new System.Drawing.Point(243, 75);
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			this.flowLayoutPanel3.Size = new System.Drawing.Size(154, 139);
			this.flowLayoutPanel3.TabIndex = 5;
			this.flowLayoutPanel3.WrapContents = false;
			// 
			// lblDontCare8
			// 
			this.lblDontCare8.Location = new System.Drawing.Point(3, 3);
			this.lblDontCare8.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare8.Name = "lblDontCare8";
			this.lblDontCare8.Size = new System.Drawing.Size(57, 13);
			this.lblDontCare8.TabIndex = 0;
			this.lblDontCare8.Text = "LPF Cone:";
			// 
			// lblDontCare9
			// 
			this.lblDontCare9.Location = new System.Drawing.Point(3, 22);
			this.lblDontCare9.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare9.Name = "lblDontCare9";
			this.lblDontCare9.Size = new System.Drawing.Size(75, 13);
			this.lblDontCare9.TabIndex = 1;
			this.lblDontCare9.Text = "Max Distance:";
			// 
			// lblDontCare10
			// 
			this.lblDontCare10.Location = new System.Drawing.Point(3, 41);
			this.lblDontCare10.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare10.Name = "lblDontCare10";
			this.lblDontCare10.Size = new System.Drawing.Size(101, 13);
			this.lblDontCare10.TabIndex = 2;
			this.lblDontCare10.Text = "Vol Dry At Max Dist:";
			// 
			// lblDontCare11
			// 
			this.lblDontCare11.Location = new System.Drawing.Point(3, 60);
			this.lblDontCare11.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare11.Name = "lblDontCare11";
			this.lblDontCare11.Size = new System.Drawing.Size(131, 13);
			this.lblDontCare11.TabIndex = 3;
			this.lblDontCare11.Text = "Vol Aux Game At Max Dist";
			// 
			// lblDontCare12
			// 
			this.lblDontCare12.Location = new System.Drawing.Point(3, 79);
			this.lblDontCare12.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare12.Name = "lblDontCare12";
			this.lblDontCare12.Size = new System.Drawing.Size(125, 13);
			this.lblDontCare12.TabIndex = 4;
			this.lblDontCare12.Text = "Vol Aux User At Max Dist";
			// 
			// lblDontCare13
			// 
			this.lblDontCare13.Location = new System.Drawing.Point(3, 98);
			this.lblDontCare13.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare13.Name = "lblDontCare13";
			this.lblDontCare13.Size = new System.Drawing.Size(116, 13);
			this.lblDontCare13.TabIndex = 5;
			this.lblDontCare13.Text = "LPF Value At Max Dist:";
			// 
			// lblDontCare14
			// 
			this.lblDontCare14.Location = new System.Drawing.Point(3, 117);
			this.lblDontCare14.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare14.Name = "lblDontCare14";
			this.lblDontCare14.Size = new System.Drawing.Size(116, 13);
			this.lblDontCare14.TabIndex = 6;
			this.lblDontCare14.Text = "Max Attenuation";
			// 
			// btn_Play
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.btn_Play, 2);
			this.btn_Play.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btn_Play.Image = ((System.Drawing.Image)(resources.GetObject("btn_Play.Image")));
			this.btn_Play.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_Play.Location = new System.Drawing.Point(3, 27);
			this.btn_Play.Name = "btn_Play";
			this.btn_Play.Size = new System.Drawing.Size(234, 42);
			this.btn_Play.TabIndex = 2;
			this.btn_Play.Text = "Play";
			this.btn_Play.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_Play.UseVisualStyleBackColor = true;
			this.btn_Play.Click += new System.EventHandler(this.BtnPlayClick);
			// 
			// txt_SoundEvents
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.txt_SoundEvents, 4);
			this.txt_SoundEvents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txt_SoundEvents.Enabled = false;
			this.txt_SoundEvents.Location = new System.Drawing.Point(3, 3);
			this.txt_SoundEvents.Name = "txt_SoundEvents";
			this.txt_SoundEvents.Size = new System.Drawing.Size(476, 20);
			this.txt_SoundEvents.TabIndex = 0;
			// 
			// btn_Stop
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.btn_Stop, 2);
			this.btn_Stop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btn_Stop.Image = ((System.Drawing.Image)(resources.GetObject("btn_Stop.Image")));
			this.btn_Stop.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_Stop.Location = new System.Drawing.Point(243, 27);
			this.btn_Stop.Name = "btn_Stop";
			this.btn_Stop.Size = new System.Drawing.Size(236, 42);
			this.btn_Stop.TabIndex = 1;
			this.btn_Stop.Text = "Stop";
			this.btn_Stop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_Stop.UseVisualStyleBackColor = true;
			this.btn_Stop.Click += new System.EventHandler(this.BtnStopClick);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare1);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare2);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare3);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare4);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare5);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare6);
			this.flowLayoutPanel1.Controls.Add(this.lblDontCare7);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 75);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(154, 139);
			this.flowLayoutPanel1.TabIndex = 3;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// lblDontCare1
			// 
			this.lblDontCare1.Location = new System.Drawing.Point(3, 3);
			this.lblDontCare1.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare1.Name = "lblDontCare1";
			this.lblDontCare1.Size = new System.Drawing.Size(71, 13);
			this.lblDontCare1.TabIndex = 0;
			this.lblDontCare1.Text = "Panner Type:";
			// 
			// lblDontCare2
			// 
			this.lblDontCare2.Location = new System.Drawing.Point(3, 22);
			this.lblDontCare2.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare2.Name = "lblDontCare2";
			this.lblDontCare2.Size = new System.Drawing.Size(94, 13);
			this.lblDontCare2.TabIndex = 1;
			this.lblDontCare2.Text = "Use Spatialization:";
			// 
			// lblDontCare3
			// 
			this.lblDontCare3.Location = new System.Drawing.Point(3, 41);
			this.lblDontCare3.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare3.Name = "lblDontCare3";
			this.lblDontCare3.Size = new System.Drawing.Size(86, 13);
			this.lblDontCare3.TabIndex = 2;
			this.lblDontCare3.Text = "Use Attenuation:";
			// 
			// lblDontCare4
			// 
			this.lblDontCare4.Location = new System.Drawing.Point(3, 60);
			this.lblDontCare4.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare4.Name = "lblDontCare4";
			this.lblDontCare4.Size = new System.Drawing.Size(114, 13);
			this.lblDontCare4.TabIndex = 3;
			this.lblDontCare4.Text = "Use Cone Attenuation:";
			// 
			// lblDontCare5
			// 
			this.lblDontCare5.Location = new System.Drawing.Point(3, 79);
			this.lblDontCare5.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare5.Name = "lblDontCare5";
			this.lblDontCare5.Size = new System.Drawing.Size(64, 13);
			this.lblDontCare5.TabIndex = 4;
			this.lblDontCare5.Text = "Inner Angle:";
			// 
			// lblDontCare6
			// 
			this.lblDontCare6.Location = new System.Drawing.Point(3, 98);
			this.lblDontCare6.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare6.Name = "lblDontCare6";
			this.lblDontCare6.Size = new System.Drawing.Size(66, 13);
			this.lblDontCare6.TabIndex = 5;
			this.lblDontCare6.Text = "Outer Angle:";
			// 
			// lblDontCare7
			// 
			this.lblDontCare7.Location = new System.Drawing.Point(3, 117);
			this.lblDontCare7.Margin = new System.Windows.Forms.Padding(3);
			this.lblDontCare7.Name = "lblDontCare7";
			this.lblDontCare7.Size = new System.Drawing.Size(115, 13);
			this.lblDontCare7.TabIndex = 6;
			this.lblDontCare7.Text = "Cone Max Attenuation:";
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.Controls.Add(this.lblPannerType);
			this.flowLayoutPanel2.Controls.Add(this.lblUseSpatialization);
			this.flowLayoutPanel2.Controls.Add(this.lblUseAttenuation);
			this.flowLayoutPanel2.Controls.Add(this.lblUseConeAttenuation);
			this.flowLayoutPanel2.Controls.Add(this.lblInnerAngle);
			this.flowLayoutPanel2.Controls.Add(this.lblOuterAngle);
			this.flowLayoutPanel2.Controls.Add(this.lblConeMaxAttenuation);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(163, 75);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(74, 139);
			this.flowLayoutPanel2.TabIndex = 4;
			this.flowLayoutPanel2.WrapContents = false;
			// 
			// lblPannerType
			// 
			this.lblPannerType.Location = new System.Drawing.Point(3, 3);
			this.lblPannerType.Margin = new System.Windows.Forms.Padding(3);
			this.lblPannerType.Name = "lblPannerType";
			this.lblPannerType.Size = new System.Drawing.Size(64, 13);
			this.lblPannerType.TabIndex = 0;
			this.lblPannerType.Text = "3D";
			// 
			// lblUseSpatialization
			// 
			this.lblUseSpatialization.Location = new System.Drawing.Point(3, 22);
			this.lblUseSpatialization.Margin = new System.Windows.Forms.Padding(3);
			this.lblUseSpatialization.Name = "lblUseSpatialization";
			this.lblUseSpatialization.Size = new System.Drawing.Size(64, 13);
			this.lblUseSpatialization.TabIndex = 1;
			this.lblUseSpatialization.Text = "false";
			// 
			// lblUseAttenuation
			// 
			this.lblUseAttenuation.Location = new System.Drawing.Point(3, 41);
			this.lblUseAttenuation.Margin = new System.Windows.Forms.Padding(3);
			this.lblUseAttenuation.Name = "lblUseAttenuation";
			this.lblUseAttenuation.Size = new System.Drawing.Size(64, 13);
			this.lblUseAttenuation.TabIndex = 2;
			this.lblUseAttenuation.Text = "true";
			// 
			// lblUseConeAttenuation
			// 
			this.lblUseConeAttenuation.Location = new System.Drawing.Point(3, 60);
			this.lblUseConeAttenuation.Margin = new System.Windows.Forms.Padding(3);
			this.lblUseConeAttenuation.Name = "lblUseConeAttenuation";
			this.lblUseConeAttenuation.Size = new System.Drawing.Size(64, 13);
			this.lblUseConeAttenuation.TabIndex = 3;
			this.lblUseConeAttenuation.Text = "true";
			// 
			// lblInnerAngle
			// 
			this.lblInnerAngle.Location = new System.Drawing.Point(3, 79);
			this.lblInnerAngle.Margin = new System.Windows.Forms.Padding(3);
			this.lblInnerAngle.Name = "lblInnerAngle";
			this.lblInnerAngle.Size = new System.Drawing.Size(64, 13);
			this.lblInnerAngle.TabIndex = 4;
			this.lblInnerAngle.Text = "25";
			// 
			// lblOuterAngle
			// 
			this.lblOuterAngle.Location = new System.Drawing.Point(3, 98);
			this.lblOuterAngle.Margin = new System.Windows.Forms.Padding(3);
			this.lblOuterAngle.Name = "lblOuterAngle";
			this.lblOuterAngle.Size = new System.Drawing.Size(64, 13);
			this.lblOuterAngle.TabIndex = 5;
			this.lblOuterAngle.Text = "90";
			// 
			// lblConeMaxAttenuation
			// 
			this.lblConeMaxAttenuation.Location = new System.Drawing.Point(3, 117);
			this.lblConeMaxAttenuation.Margin = new System.Windows.Forms.Padding(3);
			this.lblConeMaxAttenuation.Name = "lblConeMaxAttenuation";
			this.lblConeMaxAttenuation.Size = new System.Drawing.Size(64, 13);
			this.lblConeMaxAttenuation.TabIndex = 6;
			this.lblConeMaxAttenuation.Text = "30";
			// 
			// SoundControl
			// 
			this.ClientSize = new System.Drawing.Size(482, 217);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SoundControl";
			this.Text = "Play Sound";
			this.Disposed += new System.EventHandler(this.SoundControlDisposing);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.flowLayoutPanel4.ResumeLayout(false);
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		unsafe void BtnStopClick(object sender, EventArgs e)
		{
			// Stop does nothing until a sound object exists.
			if (m_SoundObject != null)
			{
				Manager.StopSoundObject(m_SoundObject);
			}
		}

		void OnSoundPlayed()
		{
			// The callback may arrive on another thread. It re-posts itself to the main thread so
			// that RefreshStats touches controls only there.
			if (ToolFramework.Instance.InvokeMainThreadNeeded())
			{
				ToolFramework.Instance.InvokeMainThread(new VoidVoidDelegate(OnSoundPlayed), new object[] { });
				return;
			}

			RefreshStats();
		}

		/// <summary>
		/// Rebuilds the panel from the whole current selection, not from the event args, so
		/// selecting and deselecting both lead here. Items that are not SoundResource are skipped.
		/// </summary>
		unsafe void RebuildSoundSelection()
		{
			SoundEventWrapper wrapper = null;

			SelectionSet selectionSet = SelectionManager.Instance.CurrentSelection;

			// Builds a comma-separated list, e.g. selected resources A and B give "A, B".
			string names = "";

			// Both managers are fetched once per rebuild, before the loop, and reused for every
			// lookup and unload in it.
			ls.ResourceManager* resourceManager = Manager.GetResourceManager();
			ls.SoundManager* soundManager = Manager.GetSoundManager(resourceManager);

			foreach (ISelectable i in selectionSet)
			{
				SoundResource r = (i as SoundResource);
				if (r != null)
				{
					wrapper = null;

					// A cached wrapper is only marked alive again. This way each event name is
					// looked up in the engine just once while it stays cached.
					if (m_LoadedEvents.TryGetValue(r.EventName, out wrapper))
					{
						wrapper.m_Alive = true;
					}
					else
					{
						wrapper = new SoundEventWrapper();

						wrapper.m_Alive = true;
						// The resource hash is read from the native resource pointer advanced by 4
						// bytes, and the hash is looked up in the resource manager.
						wrapper.m_Handle = Manager.FindSoundEvent(resourceManager, Manager.GetResourceHash((ls.Resource*)((byte*)Manager.GetNativeResource(r.GetResource()) + 4)));

						// Events not flagged for preload are unloaded right after lookup. Only
						// preloaded ones stay resident.
						if (!r.Preload)
						{
							Manager.UnloadSoundEvent(soundManager, wrapper.m_Handle, 0);
							wrapper.m_Preloaded = false;
						}
						else
						{
							wrapper.m_Preloaded = true;
						}

						// The cache is keyed by EventName, while the text box lists r.Name.
						m_LoadedEvents[r.EventName] = wrapper;
					}

					// The separator goes only before the second and later names, so there is no
					// leading comma.
					if (names.Length != 0)
					{
						names += ", ";
					}

					names += r.Name;
				}
			}

			// This runs after the loop, so every sound still selected has already been marked
			// alive.
			KillDead();

			txt_SoundEvents.Text = names;
			// An empty selection leaves the text empty and disables Play.
			btn_Play.Enabled = names.Length != 0;
		}

		/// <summary>
		/// Wired to the Disposed event in InitializeComponent, so Destroy runs once the control has
		/// been disposed.
		/// </summary>
		void SoundControlDisposing(object sender, EventArgs e)
		{
			Destroy();
		}

		/// <summary>
		/// With disposing true, the designer components are released before base disposal. With
		/// false, only base disposal runs and managed components are left alone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally block makes base disposal run even when component cleanup throws.
				try
				{
					CleanupComponents();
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

		/// <summary>
		/// Parameterless delegate type of the stored played callback.
		/// </summary>
		public delegate void SoundPlayDelegate();
	}
}
