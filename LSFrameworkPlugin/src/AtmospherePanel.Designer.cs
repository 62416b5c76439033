using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using AlnoTix;

namespace DortaLor
{
    public partial class AtmospherePanel : DockContent, EditorFramework.Interfaces.IToolPanel
    {
        
        public void InitializeComponent()
        {
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AtmospherePanel));
            this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.AtmosphereTabs = new System.Windows.Forms.TabControl();
            this.tabPostProcessing = new System.Windows.Forms.TabPage();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.LensFlareChromaticDistortion = new System.Windows.Forms.TrackBar();
            this.LensFlareChromaticDistortionLabel = new System.Windows.Forms.Label();
            this.label44 = new System.Windows.Forms.Label();
            this.LensFlareHaloWidth = new System.Windows.Forms.TrackBar();
            this.LensFlareHaloWidthLabel = new System.Windows.Forms.Label();
            this.label43 = new System.Windows.Forms.Label();
            this.LensFlareGhostDispersal = new System.Windows.Forms.TrackBar();
            this.LensFlareGhostDispersalLabel = new System.Windows.Forms.Label();
            this.label42 = new System.Windows.Forms.Label();
            this.LensFlareIntensityLabel = new System.Windows.Forms.Label();
            this.label41 = new System.Windows.Forms.Label();
            this.LensFlareIntensity = new System.Windows.Forms.TrackBar();
            this.LensFlareTresholdLabel = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.LensFlareTreshold = new System.Windows.Forms.TrackBar();
            this.LensFlareEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.VignettePowerLabel = new System.Windows.Forms.Label();
            this.VignetteIntensityLabel = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.VignettePower = new System.Windows.Forms.TrackBar();
            this.label37 = new System.Windows.Forms.Label();
            this.VignetteIntensity = new System.Windows.Forms.TrackBar();
            this.VignetteEnabled = new System.Windows.Forms.CheckBox();
            this.VignetteColor = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label30 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.SSAORadius = new System.Windows.Forms.NumericUpDown();
            this.SSAOEnabled = new System.Windows.Forms.CheckBox();
            this.SSAOContrast = new System.Windows.Forms.TrackBar();
            this.SSAOAmbientInfluence = new System.Windows.Forms.TrackBar();
            this.SSAODiffuseInfluence = new System.Windows.Forms.TrackBar();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.BloomAmount = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.BloomThreshold = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.BloomEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ToneMappingMax = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.ToneMappingMin = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.ToneMappingEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageColor = new System.Windows.Forms.TabPage();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.TargetColor = new System.Windows.Forms.Button();
            this.SourceColor = new System.Windows.Forms.Button();
            this.label36 = new System.Windows.Forms.Label();
            this.Saturation = new System.Windows.Forms.TrackBar();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.btn_Reset = new System.Windows.Forms.Button();
            this.label33 = new System.Windows.Forms.Label();
            this.FTMToeStrength = new System.Windows.Forms.TrackBar();
            this.label31 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.FTMLinearStrength = new System.Windows.Forms.TrackBar();
            this.FTMShoulderStrength = new System.Windows.Forms.TrackBar();
            this.tabFog = new System.Windows.Forms.TabPage();
            this.heightFogGroup = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.HeightFogIntensity = new System.Windows.Forms.NumericUpDown();
            this.HeightFogEnabled = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.HeightFogFade = new System.Windows.Forms.NumericUpDown();
            this.HeightFogHeight = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.HeightFogFar = new System.Windows.Forms.NumericUpDown();
            this.HeightFogNear = new System.Windows.Forms.NumericUpDown();
            this.HeightFogColor = new System.Windows.Forms.Button();
            this.distanceFogGroup = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.DistanceFogIntensity = new System.Windows.Forms.NumericUpDown();
            this.DistanceFogEnabled = new System.Windows.Forms.CheckBox();
            this.distanceFogFarLabel = new System.Windows.Forms.Label();
            this.distanceFogNearLabel = new System.Windows.Forms.Label();
            this.DistanceFogFar = new System.Windows.Forms.NumericUpDown();
            this.DistanceFogNear = new System.Windows.Forms.NumericUpDown();
            this.DistanceFogColor = new System.Windows.Forms.Button();
            this.tabSun = new System.Windows.Forms.TabPage();
            this.SunPitchNumeric = new System.Windows.Forms.NumericUpDown();
            this.SunYawNumeric = new System.Windows.Forms.NumericUpDown();
            this.AmbientBox = new System.Windows.Forms.GroupBox();
            this.label39 = new System.Windows.Forms.Label();
            this.SunAmbientGroundIntensity = new System.Windows.Forms.NumericUpDown();
            this.SunAmbientGround = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.SunAmbientIntensity = new System.Windows.Forms.NumericUpDown();
            this.SunAmbient = new System.Windows.Forms.Button();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.GodRaysThreshold = new System.Windows.Forms.NumericUpDown();
            this.label29 = new System.Windows.Forms.Label();
            this.GodRaysPower = new System.Windows.Forms.NumericUpDown();
            this.label28 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.GodRaysRayIntensity = new System.Windows.Forms.NumericUpDown();
            this.GodRaysEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CShadowBiasNumeric = new System.Windows.Forms.NumericUpDown();
            this.CShadowLightSize = new System.Windows.Forms.NumericUpDown();
            this.label26 = new System.Windows.Forms.Label();
            this.CShadowLightDistance = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.CShadowNearPlane = new System.Windows.Forms.NumericUpDown();
            this.CShadowVisualize = new System.Windows.Forms.CheckBox();
            this.CShadowCascadeCount = new System.Windows.Forms.NumericUpDown();
            this.label23 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.CShadowCascadeSpread = new System.Windows.Forms.TrackBar();
            this.label21 = new System.Windows.Forms.Label();
            this.CShadowBias = new System.Windows.Forms.TrackBar();
            this.CShadowFade = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.CShadowFarPlane = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.CShadowEnabled = new System.Windows.Forms.CheckBox();
            this.SunSpecular = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.SunDiffuseIntensity = new System.Windows.Forms.NumericUpDown();
            this.SunDiffuse = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.SunPitch = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.SunYaw = new System.Windows.Forms.TrackBar();
            this.tabPageCamera = new System.Windows.Forms.TabPage();
            this.groupBox17 = new System.Windows.Forms.GroupBox();
            this.LocalLightSourceOverrideSettings = new System.Windows.Forms.CheckBox();
            this.label18 = new System.Windows.Forms.Label();
            this.LocalLightSourceIntensity = new System.Windows.Forms.NumericUpDown();
            this.LocalLightSourceColor = new System.Windows.Forms.Button();
            this.LocalLightSourceEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.DOFNearOnly = new System.Windows.Forms.CheckBox();
            this.DOFEnabled = new System.Windows.Forms.CheckBox();
            this.DOFAperatureLabel = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.DOFAperature = new System.Windows.Forms.TrackBar();
            this.DOFDistance = new System.Windows.Forms.NumericUpDown();
            this.label45 = new System.Windows.Forms.Label();
            this.gbSound = new System.Windows.Forms.GroupBox();
            this.btnStopAmbient = new System.Windows.Forms.Button();
            this.btnStopMusic = new System.Windows.Forms.Button();
            this.label50 = new System.Windows.Forms.Label();
            this.label48 = new System.Windows.Forms.Label();
            this.button6 = new System.Windows.Forms.Button();
            this.lblMusic = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.btnSetMusic = new System.Windows.Forms.Button();
            this.lblAmbientSound = new System.Windows.Forms.Label();
            this.btnSetAmbientSound = new System.Windows.Forms.Button();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.EnvironmentEffectEnabled = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.EnvironmentEffectLabel = new System.Windows.Forms.Label();
            this.EnvironmentEffect = new System.Windows.Forms.Button();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.WindSpeed = new System.Windows.Forms.NumericUpDown();
            this.label35 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.WindDirection = new System.Windows.Forms.TrackBar();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SkyDomeLabel = new System.Windows.Forms.Label();
            this.SkyDomeMaterial = new System.Windows.Forms.Button();
            this.SkyDomeEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.CameraFarPlane = new System.Windows.Forms.NumericUpDown();
            this.NearPlaneLabel = new System.Windows.Forms.Label();
            this.cameraFarPlaneLabel = new System.Windows.Forms.Label();
            this.CameraNearPlane = new System.Windows.Forms.NumericUpDown();
            this.toolStrip2 = new AlnoTix.GuiToolStrip();
            this.btn_Save = new System.Windows.Forms.ToolStripButton();
            this.btn_Load = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.atmosphereSettingDropDown = new System.Windows.Forms.ToolStripComboBox();
            this.btn_Add = new System.Windows.Forms.ToolStripButton();
            this.AtmosphereTabs.SuspendLayout();
            this.tabPostProcessing.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareChromaticDistortion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareHaloWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareGhostDispersal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareTreshold)).BeginInit();
            this.groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VignettePower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VignetteIntensity)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SSAORadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAOContrast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAOAmbientInfluence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAODiffuseInfluence)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BloomAmount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BloomThreshold)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToneMappingMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToneMappingMin)).BeginInit();
            this.tabPageColor.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Saturation)).BeginInit();
            this.groupBox9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FTMToeStrength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FTMLinearStrength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FTMShoulderStrength)).BeginInit();
            this.tabFog.SuspendLayout();
            this.heightFogGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogFade)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogFar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogNear)).BeginInit();
            this.distanceFogGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogFar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogNear)).BeginInit();
            this.tabSun.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SunPitchNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunYawNumeric)).BeginInit();
            this.AmbientBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SunAmbientGroundIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunAmbientIntensity)).BeginInit();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysPower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysRayIntensity)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowBiasNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowLightSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowLightDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowNearPlane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowCascadeCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowCascadeSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowBias)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowFade)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowFarPlane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunDiffuseIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunPitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunYaw)).BeginInit();
            this.tabPageCamera.SuspendLayout();
            this.groupBox17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocalLightSourceIntensity)).BeginInit();
            this.groupBox16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DOFAperature)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DOFDistance)).BeginInit();
            this.gbSound.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WindSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindDirection)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CameraFarPlane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CameraNearPlane)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockPanel1
            // 
            this.dockPanel1.ActiveAutoHideContent = null;
            this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanel1.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanel1.Location = new System.Drawing.Point(0, 25);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Size = new System.Drawing.Size(260, 1017);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.InactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.InactiveCaptionText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanel1.Theme = new WeifenLuo.WinFormsUI.Docking.VS2015LightTheme();
            this.dockPanel1.TabIndex = 4;

            // 
            // AtmosphereTabs
            // 
            this.AtmosphereTabs.Controls.Add(this.tabPostProcessing);
            this.AtmosphereTabs.Controls.Add(this.tabPageColor);
            this.AtmosphereTabs.Controls.Add(this.tabFog);
            this.AtmosphereTabs.Controls.Add(this.tabSun);
            this.AtmosphereTabs.Controls.Add(this.tabPageCamera);
            this.AtmosphereTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AtmosphereTabs.Location = new System.Drawing.Point(0, 25);
            this.AtmosphereTabs.Name = "AtmosphereTabs";
            this.AtmosphereTabs.SelectedIndex = 0;
            this.AtmosphereTabs.Size = new System.Drawing.Size(260, 1017);
            this.AtmosphereTabs.TabIndex = 6;
            // 
            // tabPostProcessing
            // 
            this.tabPostProcessing.AutoScroll = true;
            this.tabPostProcessing.Controls.Add(this.groupBox15);
            this.tabPostProcessing.Controls.Add(this.groupBox13);
            this.tabPostProcessing.Controls.Add(this.groupBox4);
            this.tabPostProcessing.Controls.Add(this.groupBox3);
            this.tabPostProcessing.Controls.Add(this.groupBox2);
            this.tabPostProcessing.Location = new System.Drawing.Point(4, 22);
            this.tabPostProcessing.Name = "tabPostProcessing";
            this.tabPostProcessing.Padding = new System.Windows.Forms.Padding(3);
            this.tabPostProcessing.Size = new System.Drawing.Size(252, 991);
            this.tabPostProcessing.TabIndex = 0;
            this.tabPostProcessing.Text = "Post Processing";
            this.tabPostProcessing.UseVisualStyleBackColor = true;
            // 
            // groupBox15
            // 
            this.groupBox15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox15.Controls.Add(LensFlareChromaticDistortion);
            this.groupBox15.Controls.Add(LensFlareChromaticDistortionLabel);
            this.groupBox15.Controls.Add(label44);
            this.groupBox15.Controls.Add(LensFlareHaloWidth);
            this.groupBox15.Controls.Add(LensFlareHaloWidthLabel);
            this.groupBox15.Controls.Add(label43);
            this.groupBox15.Controls.Add(LensFlareGhostDispersal);
            this.groupBox15.Controls.Add(LensFlareGhostDispersalLabel);
            this.groupBox15.Controls.Add(label42);
            this.groupBox15.Controls.Add(LensFlareIntensityLabel);
            this.groupBox15.Controls.Add(label41);
            this.groupBox15.Controls.Add(LensFlareIntensity);
            this.groupBox15.Controls.Add(LensFlareTresholdLabel);
            this.groupBox15.Controls.Add(label40);
            this.groupBox15.Controls.Add(LensFlareTreshold);
            this.groupBox15.Controls.Add(LensFlareEnabled);
            this.groupBox15.Location = new System.Drawing.Point(8, 653);
            this.groupBox15.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new System.Drawing.Size(217, 309);
            this.groupBox15.TabIndex = 19;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Lens Flares";
            // 
            // LensFlareChromaticDistortion
            // 
            this.LensFlareChromaticDistortion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareChromaticDistortion.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.LensFlareChromaticDistortion.LargeChange = 10;
            this.LensFlareChromaticDistortion.Location = new System.Drawing.Point(6, 259);
            this.LensFlareChromaticDistortion.Maximum = 500;
            this.LensFlareChromaticDistortion.MinimumSize = new System.Drawing.Size(180, 0);
            this.LensFlareChromaticDistortion.Name = "LensFlareChromaticDistortion";
            this.LensFlareChromaticDistortion.Size = new System.Drawing.Size(202, 45);
            this.LensFlareChromaticDistortion.TabIndex = 46;
            this.LensFlareChromaticDistortion.TickFrequency = 50;
            this.LensFlareChromaticDistortion.Value = 150;
            this.LensFlareChromaticDistortion.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // LensFlareChromaticDistortionLabel
            // 
            this.LensFlareChromaticDistortionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareChromaticDistortionLabel.AutoSize = true;
            this.LensFlareChromaticDistortionLabel.Location = new System.Drawing.Point(183, 240);
            this.LensFlareChromaticDistortionLabel.Name = "LensFlareChromaticDistortionLabel";
            this.LensFlareChromaticDistortionLabel.Size = new System.Drawing.Size(28, 13);
            this.LensFlareChromaticDistortionLabel.TabIndex = 45;
            this.LensFlareChromaticDistortionLabel.Text = "0.00";
            this.LensFlareChromaticDistortionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(6, 240);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(101, 13);
            this.label44.TabIndex = 44;
            this.label44.Text = "Chromatic Distortion";
            // 
            // LensFlareHaloWidth
            // 
            this.LensFlareHaloWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareHaloWidth.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.LensFlareHaloWidth.LargeChange = 10;
            this.LensFlareHaloWidth.Location = new System.Drawing.Point(6, 208);
            this.LensFlareHaloWidth.Maximum = 100;
            this.LensFlareHaloWidth.MinimumSize = new System.Drawing.Size(180, 0);
            this.LensFlareHaloWidth.Name = "LensFlareHaloWidth";
            this.LensFlareHaloWidth.Size = new System.Drawing.Size(202, 45);
            this.LensFlareHaloWidth.TabIndex = 43;
            this.LensFlareHaloWidth.TickFrequency = 10;
            this.LensFlareHaloWidth.Value = 55;
            this.LensFlareHaloWidth.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // LensFlareHaloWidthLabel
            // 
            this.LensFlareHaloWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareHaloWidthLabel.AutoSize = true;
            this.LensFlareHaloWidthLabel.Location = new System.Drawing.Point(183, 189);
            this.LensFlareHaloWidthLabel.Name = "LensFlareHaloWidthLabel";
            this.LensFlareHaloWidthLabel.Size = new System.Drawing.Size(28, 13);
            this.LensFlareHaloWidthLabel.TabIndex = 42;
            this.LensFlareHaloWidthLabel.Text = "0.00";
            this.LensFlareHaloWidthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(6, 189);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(60, 13);
            this.label43.TabIndex = 41;
            this.label43.Text = "Halo Width";
            // 
            // LensFlareGhostDispersal
            // 
            this.LensFlareGhostDispersal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareGhostDispersal.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.LensFlareGhostDispersal.LargeChange = 10;
            this.LensFlareGhostDispersal.Location = new System.Drawing.Point(6, 157);
            this.LensFlareGhostDispersal.Maximum = 100;
            this.LensFlareGhostDispersal.MinimumSize = new System.Drawing.Size(180, 0);
            this.LensFlareGhostDispersal.Name = "LensFlareGhostDispersal";
            this.LensFlareGhostDispersal.Size = new System.Drawing.Size(202, 45);
            this.LensFlareGhostDispersal.TabIndex = 40;
            this.LensFlareGhostDispersal.TickFrequency = 10;
            this.LensFlareGhostDispersal.Value = 44;
            this.LensFlareGhostDispersal.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // LensFlareGhostDispersalLabel
            // 
            this.LensFlareGhostDispersalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareGhostDispersalLabel.AutoSize = true;
            this.LensFlareGhostDispersalLabel.Location = new System.Drawing.Point(183, 138);
            this.LensFlareGhostDispersalLabel.Name = "LensFlareGhostDispersalLabel";
            this.LensFlareGhostDispersalLabel.Size = new System.Drawing.Size(28, 13);
            this.LensFlareGhostDispersalLabel.TabIndex = 39;
            this.LensFlareGhostDispersalLabel.Text = "0.00";
            this.LensFlareGhostDispersalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(6, 138);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(81, 13);
            this.label42.TabIndex = 38;
            this.label42.Text = "Ghost Dispersal";
            // 
            // LensFlareIntensityLabel
            // 
            this.LensFlareIntensityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareIntensityLabel.AutoSize = true;
            this.LensFlareIntensityLabel.Location = new System.Drawing.Point(183, 90);
            this.LensFlareIntensityLabel.Name = "LensFlareIntensityLabel";
            this.LensFlareIntensityLabel.Size = new System.Drawing.Size(28, 13);
            this.LensFlareIntensityLabel.TabIndex = 37;
            this.LensFlareIntensityLabel.Text = "0.00";
            this.LensFlareIntensityLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(6, 87);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(46, 13);
            this.label41.TabIndex = 36;
            this.label41.Text = "Intensity";
            // 
            // LensFlareIntensity
            // 
            this.LensFlareIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareIntensity.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.LensFlareIntensity.LargeChange = 10;
            this.LensFlareIntensity.Location = new System.Drawing.Point(6, 106);
            this.LensFlareIntensity.Maximum = 100;
            this.LensFlareIntensity.MinimumSize = new System.Drawing.Size(180, 0);
            this.LensFlareIntensity.Name = "LensFlareIntensity";
            this.LensFlareIntensity.Size = new System.Drawing.Size(202, 45);
            this.LensFlareIntensity.TabIndex = 35;
            this.LensFlareIntensity.TickFrequency = 10;
            this.LensFlareIntensity.Value = 15;
            this.LensFlareIntensity.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // LensFlareTresholdLabel
            // 
            this.LensFlareTresholdLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareTresholdLabel.AutoSize = true;
            this.LensFlareTresholdLabel.Location = new System.Drawing.Point(183, 39);
            this.LensFlareTresholdLabel.Name = "LensFlareTresholdLabel";
            this.LensFlareTresholdLabel.Size = new System.Drawing.Size(28, 13);
            this.LensFlareTresholdLabel.TabIndex = 34;
            this.LensFlareTresholdLabel.Text = "0.00";
            this.LensFlareTresholdLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(6, 39);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(48, 13);
            this.label40.TabIndex = 34;
            this.label40.Text = "Treshold";
            // 
            // LensFlareTreshold
            // 
            this.LensFlareTreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LensFlareTreshold.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.LensFlareTreshold.LargeChange = 100;
            this.LensFlareTreshold.Location = new System.Drawing.Point(6, 55);
            this.LensFlareTreshold.Maximum = 1000;
            this.LensFlareTreshold.MinimumSize = new System.Drawing.Size(180, 0);
            this.LensFlareTreshold.Name = "LensFlareTreshold";
            this.LensFlareTreshold.Size = new System.Drawing.Size(203, 45);
            this.LensFlareTreshold.TabIndex = 34;
            this.LensFlareTreshold.TickFrequency = 100;
            this.LensFlareTreshold.Value = 290;
            this.LensFlareTreshold.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // LensFlareEnabled
            // 
            this.LensFlareEnabled.AutoSize = true;
            this.LensFlareEnabled.Location = new System.Drawing.Point(6, 19);
            this.LensFlareEnabled.Name = "LensFlareEnabled";
            this.LensFlareEnabled.Size = new System.Drawing.Size(59, 17);
            this.LensFlareEnabled.TabIndex = 0;
            this.LensFlareEnabled.Text = "Enable";
            this.LensFlareEnabled.UseVisualStyleBackColor = true;
            this.LensFlareEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // groupBox13
            // 
            this.groupBox13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox13.Controls.Add(this.VignettePowerLabel);
            this.groupBox13.Controls.Add(this.VignetteIntensityLabel);
            this.groupBox13.Controls.Add(this.label38);
            this.groupBox13.Controls.Add(this.VignettePower);
            this.groupBox13.Controls.Add(this.label37);
            this.groupBox13.Controls.Add(this.VignetteIntensity);
            this.groupBox13.Controls.Add(this.VignetteEnabled);
            this.groupBox13.Controls.Add(this.VignetteColor);
            this.groupBox13.Location = new System.Drawing.Point(8, 461);
            this.groupBox13.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(217, 186);
            this.groupBox13.TabIndex = 19;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Vignette";
            // 
            // VignettePowerLabel
            // 
            this.VignettePowerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.VignettePowerLabel.AutoSize = true;
            this.VignettePowerLabel.Location = new System.Drawing.Point(183, 121);
            this.VignettePowerLabel.Name = "VignettePowerLabel";
            this.VignettePowerLabel.Size = new System.Drawing.Size(28, 13);
            this.VignettePowerLabel.TabIndex = 33;
            this.VignettePowerLabel.Text = "0.00";
            this.VignettePowerLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // VignetteIntensityLabel
            // 
            this.VignetteIntensityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.VignetteIntensityLabel.AutoSize = true;
            this.VignetteIntensityLabel.Location = new System.Drawing.Point(183, 70);
            this.VignetteIntensityLabel.Name = "VignetteIntensityLabel";
            this.VignetteIntensityLabel.Size = new System.Drawing.Size(28, 13);
            this.VignetteIntensityLabel.TabIndex = 32;
            this.VignetteIntensityLabel.Text = "0.00";
            this.VignetteIntensityLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(6, 121);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(37, 13);
            this.label38.TabIndex = 31;
            this.label38.Text = "Power";
            // 
            // VignettePower
            // 
            this.VignettePower.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.VignettePower.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.VignettePower.LargeChange = 100;
            this.VignettePower.Location = new System.Drawing.Point(6, 137);
            this.VignettePower.Maximum = 1000;
            this.VignettePower.MinimumSize = new System.Drawing.Size(180, 0);
            this.VignettePower.Name = "VignettePower";
            this.VignettePower.Size = new System.Drawing.Size(203, 45);
            this.VignettePower.TabIndex = 30;
            this.VignettePower.TickFrequency = 100;
            this.VignettePower.Value = 700;
            this.VignettePower.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(6, 70);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(46, 13);
            this.label37.TabIndex = 29;
            this.label37.Text = "Intensity";
            // 
            // VignetteIntensity
            // 
            this.VignetteIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.VignetteIntensity.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.VignetteIntensity.LargeChange = 10;
            this.VignetteIntensity.Location = new System.Drawing.Point(6, 86);
            this.VignetteIntensity.Maximum = 100;
            this.VignetteIntensity.MinimumSize = new System.Drawing.Size(180, 0);
            this.VignetteIntensity.Name = "VignetteIntensity";
            this.VignetteIntensity.Size = new System.Drawing.Size(202, 45);
            this.VignetteIntensity.TabIndex = 28;
            this.VignetteIntensity.TickFrequency = 10;
            this.VignetteIntensity.Value = 50;
            this.VignetteIntensity.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // VignetteEnabled
            // 
            this.VignetteEnabled.AutoSize = true;
            this.VignetteEnabled.Location = new System.Drawing.Point(6, 19);
            this.VignetteEnabled.Name = "VignetteEnabled";
            this.VignetteEnabled.Size = new System.Drawing.Size(59, 17);
            this.VignetteEnabled.TabIndex = 1;
            this.VignetteEnabled.Text = "Enable";
            this.VignetteEnabled.UseVisualStyleBackColor = true;
            this.VignetteEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // VignetteColor
            // 
            this.VignetteColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.VignetteColor.BackColor = System.Drawing.Color.Transparent;
            this.VignetteColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.VignetteColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.VignetteColor.Location = new System.Drawing.Point(6, 42);
            this.VignetteColor.MinimumSize = new System.Drawing.Size(180, 25);
            this.VignetteColor.Name = "VignetteColor";
            this.VignetteColor.Size = new System.Drawing.Size(202, 25);
            this.VignetteColor.TabIndex = 27;
            this.VignetteColor.Text = "Color";
            this.VignetteColor.UseVisualStyleBackColor = false;
            this.VignetteColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.label30);
            this.groupBox4.Controls.Add(this.label20);
            this.groupBox4.Controls.Add(this.label19);
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Controls.Add(this.SSAORadius);
            this.groupBox4.Controls.Add(this.SSAOEnabled);
            this.groupBox4.Controls.Add(this.SSAOContrast);
            this.groupBox4.Controls.Add(this.SSAOAmbientInfluence);
            this.groupBox4.Controls.Add(this.SSAODiffuseInfluence);
            this.groupBox4.Location = new System.Drawing.Point(8, 221);
            this.groupBox4.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(217, 232);
            this.groupBox4.TabIndex = 16;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "SSAO";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(9, 76);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(46, 13);
            this.label30.TabIndex = 21;
            this.label30.Text = "Contrast";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(9, 172);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(92, 13);
            this.label20.TabIndex = 19;
            this.label20.Text = "Ambient Influence";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(9, 124);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(87, 13);
            this.label19.TabIndex = 18;
            this.label19.Text = "Diffuse Influence";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 48);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(40, 13);
            this.label17.TabIndex = 14;
            this.label17.Text = "Radius";
            // 
            // SSAORadius
            // 
            this.SSAORadius.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SSAORadius.DecimalPlaces = 2;
            this.SSAORadius.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.SSAORadius.Location = new System.Drawing.Point(148, 46);
            this.SSAORadius.MaximumSize = new System.Drawing.Size(60, 0);
            this.SSAORadius.MinimumSize = new System.Drawing.Size(60, 0);
            this.SSAORadius.Name = "SSAORadius";
            this.SSAORadius.Size = new System.Drawing.Size(60, 20);
            this.SSAORadius.TabIndex = 13;
            this.SSAORadius.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SSAORadius.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // SSAOEnabled
            // 
            this.SSAOEnabled.AutoSize = true;
            this.SSAOEnabled.Location = new System.Drawing.Point(15, 19);
            this.SSAOEnabled.Name = "SSAOEnabled";
            this.SSAOEnabled.Size = new System.Drawing.Size(65, 17);
            this.SSAOEnabled.TabIndex = 0;
            this.SSAOEnabled.Text = "Enabled";
            this.SSAOEnabled.UseVisualStyleBackColor = true;
            this.SSAOEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // SSAOContrast
            // 
            this.SSAOContrast.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SSAOContrast.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.SSAOContrast.LargeChange = 10;
            this.SSAOContrast.Location = new System.Drawing.Point(12, 92);
            this.SSAOContrast.Maximum = 1000;
            this.SSAOContrast.Minimum = 1;
            this.SSAOContrast.MinimumSize = new System.Drawing.Size(180, 0);
            this.SSAOContrast.Name = "SSAOContrast";
            this.SSAOContrast.Size = new System.Drawing.Size(197, 45);
            this.SSAOContrast.TabIndex = 20;
            this.SSAOContrast.TickFrequency = 100;
            this.SSAOContrast.Value = 200;
            this.SSAOContrast.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // SSAOAmbientInfluence
            // 
            this.SSAOAmbientInfluence.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SSAOAmbientInfluence.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.SSAOAmbientInfluence.LargeChange = 10;
            this.SSAOAmbientInfluence.Location = new System.Drawing.Point(12, 189);
            this.SSAOAmbientInfluence.Maximum = 100;
            this.SSAOAmbientInfluence.MinimumSize = new System.Drawing.Size(180, 0);
            this.SSAOAmbientInfluence.Name = "SSAOAmbientInfluence";
            this.SSAOAmbientInfluence.Size = new System.Drawing.Size(197, 45);
            this.SSAOAmbientInfluence.TabIndex = 17;
            this.SSAOAmbientInfluence.TickFrequency = 10;
            this.SSAOAmbientInfluence.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // SSAODiffuseInfluence
            // 
            this.SSAODiffuseInfluence.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SSAODiffuseInfluence.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.SSAODiffuseInfluence.LargeChange = 10;
            this.SSAODiffuseInfluence.Location = new System.Drawing.Point(12, 140);
            this.SSAODiffuseInfluence.Maximum = 100;
            this.SSAODiffuseInfluence.MinimumSize = new System.Drawing.Size(180, 0);
            this.SSAODiffuseInfluence.Name = "SSAODiffuseInfluence";
            this.SSAODiffuseInfluence.Size = new System.Drawing.Size(197, 45);
            this.SSAODiffuseInfluence.TabIndex = 16;
            this.SSAODiffuseInfluence.TickFrequency = 10;
            this.SSAODiffuseInfluence.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.BloomAmount);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.BloomThreshold);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.BloomEnabled);
            this.groupBox3.Location = new System.Drawing.Point(8, 115);
            this.groupBox3.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(217, 100);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Bloom";
            // 
            // BloomAmount
            // 
            this.BloomAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BloomAmount.DecimalPlaces = 2;
            this.BloomAmount.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.BloomAmount.Location = new System.Drawing.Point(148, 74);
            this.BloomAmount.MaximumSize = new System.Drawing.Size(60, 0);
            this.BloomAmount.MinimumSize = new System.Drawing.Size(60, 0);
            this.BloomAmount.Name = "BloomAmount";
            this.BloomAmount.Size = new System.Drawing.Size(60, 20);
            this.BloomAmount.TabIndex = 15;
            this.BloomAmount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.BloomAmount.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(9, 48);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(54, 13);
            this.label15.TabIndex = 14;
            this.label15.Text = "Threshold";
            // 
            // BloomThreshold
            // 
            this.BloomThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BloomThreshold.DecimalPlaces = 2;
            this.BloomThreshold.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.BloomThreshold.Location = new System.Drawing.Point(148, 46);
            this.BloomThreshold.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.BloomThreshold.MaximumSize = new System.Drawing.Size(60, 0);
            this.BloomThreshold.MinimumSize = new System.Drawing.Size(60, 0);
            this.BloomThreshold.Name = "BloomThreshold";
            this.BloomThreshold.Size = new System.Drawing.Size(60, 20);
            this.BloomThreshold.TabIndex = 13;
            this.BloomThreshold.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.BloomThreshold.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(12, 74);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(43, 13);
            this.label16.TabIndex = 12;
            this.label16.Text = "Amount";
            // 
            // BloomEnabled
            // 
            this.BloomEnabled.AutoSize = true;
            this.BloomEnabled.Location = new System.Drawing.Point(15, 19);
            this.BloomEnabled.Name = "BloomEnabled";
            this.BloomEnabled.Size = new System.Drawing.Size(65, 17);
            this.BloomEnabled.TabIndex = 0;
            this.BloomEnabled.Text = "Enabled";
            this.BloomEnabled.UseVisualStyleBackColor = true;
            this.BloomEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.ToneMappingMax);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.ToneMappingMin);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.ToneMappingEnabled);
            this.groupBox2.Location = new System.Drawing.Point(5, 6);
            this.groupBox2.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(217, 103);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "HDR";
            // 
            // ToneMappingMax
            // 
            this.ToneMappingMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToneMappingMax.DecimalPlaces = 2;
            this.ToneMappingMax.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.ToneMappingMax.Location = new System.Drawing.Point(151, 75);
            this.ToneMappingMax.MaximumSize = new System.Drawing.Size(60, 0);
            this.ToneMappingMax.MinimumSize = new System.Drawing.Size(60, 0);
            this.ToneMappingMax.Name = "ToneMappingMax";
            this.ToneMappingMax.Size = new System.Drawing.Size(60, 20);
            this.ToneMappingMax.TabIndex = 11;
            this.ToneMappingMax.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ToneMappingMax.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(12, 49);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(95, 13);
            this.label12.TabIndex = 10;
            this.label12.Text = "Minimum Exposure";
            // 
            // ToneMappingMin
            // 
            this.ToneMappingMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToneMappingMin.DecimalPlaces = 2;
            this.ToneMappingMin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.ToneMappingMin.Location = new System.Drawing.Point(151, 47);
            this.ToneMappingMin.MaximumSize = new System.Drawing.Size(60, 0);
            this.ToneMappingMin.MinimumSize = new System.Drawing.Size(60, 0);
            this.ToneMappingMin.Name = "ToneMappingMin";
            this.ToneMappingMin.Size = new System.Drawing.Size(60, 20);
            this.ToneMappingMin.TabIndex = 8;
            this.ToneMappingMin.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ToneMappingMin.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(12, 75);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(98, 13);
            this.label14.TabIndex = 7;
            this.label14.Text = "Maximum Exposure";
            // 
            // ToneMappingEnabled
            // 
            this.ToneMappingEnabled.AutoSize = true;
            this.ToneMappingEnabled.Location = new System.Drawing.Point(15, 19);
            this.ToneMappingEnabled.Name = "ToneMappingEnabled";
            this.ToneMappingEnabled.Size = new System.Drawing.Size(65, 17);
            this.ToneMappingEnabled.TabIndex = 0;
            this.ToneMappingEnabled.Text = "Enabled";
            this.ToneMappingEnabled.UseVisualStyleBackColor = true;
            this.ToneMappingEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // tabPageColor
            // 
            this.tabPageColor.AutoScroll = true;
            this.tabPageColor.Controls.Add(this.groupBox11);
            this.tabPageColor.Controls.Add(this.groupBox9);
            this.tabPageColor.Location = new System.Drawing.Point(4, 22);
            this.tabPageColor.Name = "tabPageColor";
            this.tabPageColor.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageColor.Size = new System.Drawing.Size(252, 991);
            this.tabPageColor.TabIndex = 4;
            this.tabPageColor.Text = "Color";
            this.tabPageColor.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            this.groupBox11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox11.Controls.Add(this.TargetColor);
            this.groupBox11.Controls.Add(this.SourceColor);
            this.groupBox11.Controls.Add(this.label36);
            this.groupBox11.Controls.Add(this.Saturation);
            this.groupBox11.Location = new System.Drawing.Point(6, 208);
            this.groupBox11.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(238, 157);
            this.groupBox11.TabIndex = 19;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Color Correction";
            // 
            // TargetColor
            // 
            this.TargetColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TargetColor.BackColor = System.Drawing.Color.Transparent;
            this.TargetColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TargetColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.TargetColor.Location = new System.Drawing.Point(6, 119);
            this.TargetColor.MinimumSize = new System.Drawing.Size(191, 25);
            this.TargetColor.Name = "TargetColor";
            this.TargetColor.Size = new System.Drawing.Size(229, 25);
            this.TargetColor.TabIndex = 27;
            this.TargetColor.Text = "Target Color";
            this.TargetColor.UseVisualStyleBackColor = false;
            this.TargetColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // SourceColor
            // 
            this.SourceColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SourceColor.BackColor = System.Drawing.Color.Transparent;
            this.SourceColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SourceColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SourceColor.Location = new System.Drawing.Point(6, 88);
            this.SourceColor.MinimumSize = new System.Drawing.Size(191, 25);
            this.SourceColor.Name = "SourceColor";
            this.SourceColor.Size = new System.Drawing.Size(229, 25);
            this.SourceColor.TabIndex = 26;
            this.SourceColor.Text = "Source Color";
            this.SourceColor.UseVisualStyleBackColor = false;
            this.SourceColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(9, 27);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(55, 13);
            this.label36.TabIndex = 25;
            this.label36.Text = "Saturation";
            // 
            // Saturation
            // 
            this.Saturation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Saturation.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Saturation.LargeChange = 10;
            this.Saturation.Location = new System.Drawing.Point(12, 43);
            this.Saturation.Maximum = 200;
            this.Saturation.MinimumSize = new System.Drawing.Size(180, 0);
            this.Saturation.Name = "Saturation";
            this.Saturation.Size = new System.Drawing.Size(218, 45);
            this.Saturation.TabIndex = 24;
            this.Saturation.TickFrequency = 20;
            this.Saturation.Value = 100;
            this.Saturation.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // groupBox9
            // 
            this.groupBox9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox9.Controls.Add(this.btn_Reset);
            this.groupBox9.Controls.Add(this.label33);
            this.groupBox9.Controls.Add(this.FTMToeStrength);
            this.groupBox9.Controls.Add(this.label31);
            this.groupBox9.Controls.Add(this.label32);
            this.groupBox9.Controls.Add(this.FTMLinearStrength);
            this.groupBox9.Controls.Add(this.FTMShoulderStrength);
            this.groupBox9.Location = new System.Drawing.Point(6, 6);
            this.groupBox9.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(238, 196);
            this.groupBox9.TabIndex = 18;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Filmic Tone Mapping";
            // 
            // btn_Reset
            // 
            this.btn_Reset.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_Reset.Location = new System.Drawing.Point(12, 167);
            this.btn_Reset.Name = "btn_Reset";
            this.btn_Reset.Size = new System.Drawing.Size(62, 23);
            this.btn_Reset.TabIndex = 28;
            this.btn_Reset.Text = "Reset";
            this.btn_Reset.UseVisualStyleBackColor = true;
            this.btn_Reset.Click += new System.EventHandler(btn_Reset_Click);
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(9, 115);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(69, 13);
            this.label33.TabIndex = 27;
            this.label33.Text = "Toe Strength";
            // 
            // FTMToeStrength
            // 
            this.FTMToeStrength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FTMToeStrength.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.FTMToeStrength.LargeChange = 10;
            this.FTMToeStrength.Location = new System.Drawing.Point(12, 131);
            this.FTMToeStrength.Maximum = 100;
            this.FTMToeStrength.Minimum = 1;
            this.FTMToeStrength.MinimumSize = new System.Drawing.Size(180, 0);
            this.FTMToeStrength.Name = "FTMToeStrength";
            this.FTMToeStrength.Size = new System.Drawing.Size(218, 45);
            this.FTMToeStrength.TabIndex = 26;
            this.FTMToeStrength.TickFrequency = 10;
            this.FTMToeStrength.Value = 100;
            this.FTMToeStrength.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(9, 19);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(92, 13);
            this.label31.TabIndex = 23;
            this.label31.Text = "Shoulder Strength";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(9, 67);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(79, 13);
            this.label32.TabIndex = 25;
            this.label32.Text = "Linear Strength";
            // 
            // FTMLinearStrength
            // 
            this.FTMLinearStrength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FTMLinearStrength.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.FTMLinearStrength.LargeChange = 10;
            this.FTMLinearStrength.Location = new System.Drawing.Point(12, 83);
            this.FTMLinearStrength.Maximum = 100;
            this.FTMLinearStrength.Minimum = 1;
            this.FTMLinearStrength.MinimumSize = new System.Drawing.Size(180, 0);
            this.FTMLinearStrength.Name = "FTMLinearStrength";
            this.FTMLinearStrength.Size = new System.Drawing.Size(218, 45);
            this.FTMLinearStrength.TabIndex = 24;
            this.FTMLinearStrength.TickFrequency = 10;
            this.FTMLinearStrength.Value = 100;
            this.FTMLinearStrength.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // FTMShoulderStrength
            // 
            this.FTMShoulderStrength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FTMShoulderStrength.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.FTMShoulderStrength.LargeChange = 10;
            this.FTMShoulderStrength.Location = new System.Drawing.Point(12, 35);
            this.FTMShoulderStrength.Maximum = 100;
            this.FTMShoulderStrength.MinimumSize = new System.Drawing.Size(180, 0);
            this.FTMShoulderStrength.Name = "FTMShoulderStrength";
            this.FTMShoulderStrength.Size = new System.Drawing.Size(218, 45);
            this.FTMShoulderStrength.TabIndex = 22;
            this.FTMShoulderStrength.TickFrequency = 10;
            this.FTMShoulderStrength.Value = 100;
            this.FTMShoulderStrength.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // tabFog
            // 
            this.tabFog.AutoScroll = true;
            this.tabFog.Controls.Add(this.heightFogGroup);
            this.tabFog.Controls.Add(this.distanceFogGroup);
            this.tabFog.Location = new System.Drawing.Point(4, 22);
            this.tabFog.Name = "tabFog";
            this.tabFog.Padding = new System.Windows.Forms.Padding(3);
            this.tabFog.Size = new System.Drawing.Size(252, 991);
            this.tabFog.TabIndex = 1;
            this.tabFog.Text = "Fog";
            this.tabFog.UseVisualStyleBackColor = true;
            // 
            // heightFogGroup
            // 
            this.heightFogGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.heightFogGroup.Controls.Add(this.label6);
            this.heightFogGroup.Controls.Add(this.HeightFogIntensity);
            this.heightFogGroup.Controls.Add(this.HeightFogEnabled);
            this.heightFogGroup.Controls.Add(this.label4);
            this.heightFogGroup.Controls.Add(this.label3);
            this.heightFogGroup.Controls.Add(this.HeightFogFade);
            this.heightFogGroup.Controls.Add(this.HeightFogHeight);
            this.heightFogGroup.Controls.Add(this.label1);
            this.heightFogGroup.Controls.Add(this.label2);
            this.heightFogGroup.Controls.Add(this.HeightFogFar);
            this.heightFogGroup.Controls.Add(this.HeightFogNear);
            this.heightFogGroup.Controls.Add(this.HeightFogColor);
            this.heightFogGroup.Location = new System.Drawing.Point(8, 180);
            this.heightFogGroup.MinimumSize = new System.Drawing.Size(200, 0);
            this.heightFogGroup.Name = "heightFogGroup";
            this.heightFogGroup.Size = new System.Drawing.Size(236, 221);
            this.heightFogGroup.TabIndex = 2;
            this.heightFogGroup.TabStop = false;
            this.heightFogGroup.Text = "Height Fog";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 89);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Intensity";
            // 
            // HeightFogIntensity
            // 
            this.HeightFogIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogIntensity.DecimalPlaces = 2;
            this.HeightFogIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HeightFogIntensity.Location = new System.Drawing.Point(159, 87);
            this.HeightFogIntensity.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HeightFogIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.HeightFogIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.HeightFogIntensity.Name = "HeightFogIntensity";
            this.HeightFogIntensity.Size = new System.Drawing.Size(60, 20);
            this.HeightFogIntensity.TabIndex = 7;
            this.HeightFogIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HeightFogIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // HeightFogEnabled
            // 
            this.HeightFogEnabled.AutoSize = true;
            this.HeightFogEnabled.Location = new System.Drawing.Point(14, 19);
            this.HeightFogEnabled.Name = "HeightFogEnabled";
            this.HeightFogEnabled.Size = new System.Drawing.Size(65, 17);
            this.HeightFogEnabled.TabIndex = 5;
            this.HeightFogEnabled.Text = "Enabled";
            this.HeightFogEnabled.UseVisualStyleBackColor = true;
            this.HeightFogEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 193);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Fade";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 167);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Height";
            // 
            // HeightFogFade
            // 
            this.HeightFogFade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogFade.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HeightFogFade.Location = new System.Drawing.Point(159, 191);
            this.HeightFogFade.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.HeightFogFade.MaximumSize = new System.Drawing.Size(60, 0);
            this.HeightFogFade.MinimumSize = new System.Drawing.Size(60, 0);
            this.HeightFogFade.Name = "HeightFogFade";
            this.HeightFogFade.Size = new System.Drawing.Size(60, 20);
            this.HeightFogFade.TabIndex = 11;
            this.HeightFogFade.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.HeightFogFade.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // HeightFogHeight
            // 
            this.HeightFogHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogHeight.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HeightFogHeight.Location = new System.Drawing.Point(159, 165);
            this.HeightFogHeight.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.HeightFogHeight.MaximumSize = new System.Drawing.Size(60, 0);
            this.HeightFogHeight.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.HeightFogHeight.MinimumSize = new System.Drawing.Size(60, 0);
            this.HeightFogHeight.Name = "HeightFogHeight";
            this.HeightFogHeight.Size = new System.Drawing.Size(60, 20);
            this.HeightFogHeight.TabIndex = 10;
            this.HeightFogHeight.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Far Distance";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Near Distance";
            // 
            // HeightFogFar
            // 
            this.HeightFogFar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogFar.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HeightFogFar.Location = new System.Drawing.Point(159, 139);
            this.HeightFogFar.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.HeightFogFar.MaximumSize = new System.Drawing.Size(60, 0);
            this.HeightFogFar.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HeightFogFar.MinimumSize = new System.Drawing.Size(60, 0);
            this.HeightFogFar.Name = "HeightFogFar";
            this.HeightFogFar.Size = new System.Drawing.Size(60, 20);
            this.HeightFogFar.TabIndex = 9;
            this.HeightFogFar.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.HeightFogFar.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // HeightFogNear
            // 
            this.HeightFogNear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogNear.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HeightFogNear.Location = new System.Drawing.Point(159, 113);
            this.HeightFogNear.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.HeightFogNear.MaximumSize = new System.Drawing.Size(60, 0);
            this.HeightFogNear.MinimumSize = new System.Drawing.Size(60, 0);
            this.HeightFogNear.Name = "HeightFogNear";
            this.HeightFogNear.Size = new System.Drawing.Size(60, 20);
            this.HeightFogNear.TabIndex = 8;
            this.HeightFogNear.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.HeightFogNear.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // HeightFogColor
            // 
            this.HeightFogColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HeightFogColor.BackColor = System.Drawing.Color.Transparent;
            this.HeightFogColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.HeightFogColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HeightFogColor.Location = new System.Drawing.Point(14, 48);
            this.HeightFogColor.MinimumSize = new System.Drawing.Size(170, 25);
            this.HeightFogColor.Name = "HeightFogColor";
            this.HeightFogColor.Size = new System.Drawing.Size(206, 25);
            this.HeightFogColor.TabIndex = 6;
            this.HeightFogColor.Text = "Color";
            this.HeightFogColor.UseVisualStyleBackColor = false;
            this.HeightFogColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // distanceFogGroup
            // 
            this.distanceFogGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.distanceFogGroup.Controls.Add(this.label5);
            this.distanceFogGroup.Controls.Add(this.DistanceFogIntensity);
            this.distanceFogGroup.Controls.Add(this.DistanceFogEnabled);
            this.distanceFogGroup.Controls.Add(this.distanceFogFarLabel);
            this.distanceFogGroup.Controls.Add(this.distanceFogNearLabel);
            this.distanceFogGroup.Controls.Add(this.DistanceFogFar);
            this.distanceFogGroup.Controls.Add(this.DistanceFogNear);
            this.distanceFogGroup.Controls.Add(this.DistanceFogColor);
            this.distanceFogGroup.Location = new System.Drawing.Point(6, 6);
            this.distanceFogGroup.MinimumSize = new System.Drawing.Size(200, 0);
            this.distanceFogGroup.Name = "distanceFogGroup";
            this.distanceFogGroup.Size = new System.Drawing.Size(238, 168);
            this.distanceFogGroup.TabIndex = 1;
            this.distanceFogGroup.TabStop = false;
            this.distanceFogGroup.Text = "Distance Fog";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 83);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Intensity";
            // 
            // DistanceFogIntensity
            // 
            this.DistanceFogIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DistanceFogIntensity.DecimalPlaces = 2;
            this.DistanceFogIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.DistanceFogIntensity.Location = new System.Drawing.Point(163, 81);
            this.DistanceFogIntensity.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DistanceFogIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogIntensity.Name = "DistanceFogIntensity";
            this.DistanceFogIntensity.Size = new System.Drawing.Size(60, 20);
            this.DistanceFogIntensity.TabIndex = 2;
            this.DistanceFogIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DistanceFogIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // DistanceFogEnabled
            // 
            this.DistanceFogEnabled.AutoSize = true;
            this.DistanceFogEnabled.Location = new System.Drawing.Point(15, 19);
            this.DistanceFogEnabled.Name = "DistanceFogEnabled";
            this.DistanceFogEnabled.Size = new System.Drawing.Size(65, 17);
            this.DistanceFogEnabled.TabIndex = 0;
            this.DistanceFogEnabled.Text = "Enabled";
            this.DistanceFogEnabled.UseVisualStyleBackColor = true;
            this.DistanceFogEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // distanceFogFarLabel
            // 
            this.distanceFogFarLabel.AutoSize = true;
            this.distanceFogFarLabel.Location = new System.Drawing.Point(13, 135);
            this.distanceFogFarLabel.Name = "distanceFogFarLabel";
            this.distanceFogFarLabel.Size = new System.Drawing.Size(67, 13);
            this.distanceFogFarLabel.TabIndex = 3;
            this.distanceFogFarLabel.Text = "Far Distance";
            // 
            // distanceFogNearLabel
            // 
            this.distanceFogNearLabel.AutoSize = true;
            this.distanceFogNearLabel.Location = new System.Drawing.Point(13, 109);
            this.distanceFogNearLabel.Name = "distanceFogNearLabel";
            this.distanceFogNearLabel.Size = new System.Drawing.Size(75, 13);
            this.distanceFogNearLabel.TabIndex = 2;
            this.distanceFogNearLabel.Text = "Near Distance";
            // 
            // DistanceFogFar
            // 
            this.DistanceFogFar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DistanceFogFar.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DistanceFogFar.Location = new System.Drawing.Point(163, 133);
            this.DistanceFogFar.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.DistanceFogFar.MaximumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogFar.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DistanceFogFar.MinimumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogFar.Name = "DistanceFogFar";
            this.DistanceFogFar.Size = new System.Drawing.Size(60, 20);
            this.DistanceFogFar.TabIndex = 4;
            this.DistanceFogFar.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.DistanceFogFar.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // DistanceFogNear
            // 
            this.DistanceFogNear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DistanceFogNear.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DistanceFogNear.Location = new System.Drawing.Point(163, 107);
            this.DistanceFogNear.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.DistanceFogNear.MaximumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogNear.MinimumSize = new System.Drawing.Size(60, 0);
            this.DistanceFogNear.Name = "DistanceFogNear";
            this.DistanceFogNear.Size = new System.Drawing.Size(60, 20);
            this.DistanceFogNear.TabIndex = 3;
            this.DistanceFogNear.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DistanceFogNear.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // DistanceFogColor
            // 
            this.DistanceFogColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DistanceFogColor.BackColor = System.Drawing.Color.Transparent;
            this.DistanceFogColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.DistanceFogColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DistanceFogColor.Location = new System.Drawing.Point(15, 47);
            this.DistanceFogColor.MinimumSize = new System.Drawing.Size(170, 25);
            this.DistanceFogColor.Name = "DistanceFogColor";
            this.DistanceFogColor.Size = new System.Drawing.Size(208, 25);
            this.DistanceFogColor.TabIndex = 1;
            this.DistanceFogColor.Text = "Color";
            this.DistanceFogColor.UseVisualStyleBackColor = false;
            this.DistanceFogColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // tabSun
            // 
            this.tabSun.AutoScroll = true;
            this.tabSun.Controls.Add(this.SunPitchNumeric);
            this.tabSun.Controls.Add(this.SunYawNumeric);
            this.tabSun.Controls.Add(this.AmbientBox);
            this.tabSun.Controls.Add(this.groupBox8);
            this.tabSun.Controls.Add(this.groupBox1);
            this.tabSun.Controls.Add(this.SunSpecular);
            this.tabSun.Controls.Add(this.label9);
            this.tabSun.Controls.Add(this.SunDiffuseIntensity);
            this.tabSun.Controls.Add(this.SunDiffuse);
            this.tabSun.Controls.Add(this.label8);
            this.tabSun.Controls.Add(this.SunPitch);
            this.tabSun.Controls.Add(this.label7);
            this.tabSun.Controls.Add(this.SunYaw);
            this.tabSun.Location = new System.Drawing.Point(4, 22);
            this.tabSun.Name = "tabSun";
            this.tabSun.Padding = new System.Windows.Forms.Padding(3);
            this.tabSun.Size = new System.Drawing.Size(252, 991);
            this.tabSun.TabIndex = 2;
            this.tabSun.Text = "Sun";
            this.tabSun.UseVisualStyleBackColor = true;
            // 
            // SunPitchNumeric
            // 
            this.SunPitchNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunPitchNumeric.Location = new System.Drawing.Point(40, 57);
            this.SunPitchNumeric.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.SunPitchNumeric.MaximumSize = new System.Drawing.Size(60, 0);
            this.SunPitchNumeric.MinimumSize = new System.Drawing.Size(60, 0);
            this.SunPitchNumeric.Name = "SunPitchNumeric";
            this.SunPitchNumeric.Size = new System.Drawing.Size(60, 20);
            this.SunPitchNumeric.TabIndex = 16;
            this.SunPitchNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SunPitchNumeric.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // SunYawNumeric
            // 
            this.SunYawNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunYawNumeric.Location = new System.Drawing.Point(40, 17);
            this.SunYawNumeric.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.SunYawNumeric.MaximumSize = new System.Drawing.Size(60, 0);
            this.SunYawNumeric.MinimumSize = new System.Drawing.Size(60, 0);
            this.SunYawNumeric.Name = "SunYawNumeric";
            this.SunYawNumeric.Size = new System.Drawing.Size(60, 20);
            this.SunYawNumeric.TabIndex = 15;
            this.SunYawNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SunYawNumeric.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // AmbientBox
            // 
            this.AmbientBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AmbientBox.Controls.Add(this.label39);
            this.AmbientBox.Controls.Add(this.SunAmbientGroundIntensity);
            this.AmbientBox.Controls.Add(this.SunAmbientGround);
            this.AmbientBox.Controls.Add(this.label10);
            this.AmbientBox.Controls.Add(this.SunAmbientIntensity);
            this.AmbientBox.Controls.Add(this.SunAmbient);
            this.AmbientBox.Location = new System.Drawing.Point(5, 184);
            this.AmbientBox.Name = "AmbientBox";
            this.AmbientBox.Size = new System.Drawing.Size(239, 88);
            this.AmbientBox.TabIndex = 14;
            this.AmbientBox.TabStop = false;
            this.AmbientBox.Text = "Ambient";
            // 
            // label39
            // 
            this.label39.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(122, 52);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(46, 13);
            this.label39.TabIndex = 28;
            this.label39.Text = "Intensity";
            // 
            // SunAmbientGroundIntensity
            // 
            this.SunAmbientGroundIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunAmbientGroundIntensity.DecimalPlaces = 2;
            this.SunAmbientGroundIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.SunAmbientGroundIntensity.Location = new System.Drawing.Point(172, 52);
            this.SunAmbientGroundIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.SunAmbientGroundIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.SunAmbientGroundIntensity.Name = "SunAmbientGroundIntensity";
            this.SunAmbientGroundIntensity.Size = new System.Drawing.Size(60, 20);
            this.SunAmbientGroundIntensity.TabIndex = 27;
            this.SunAmbientGroundIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SunAmbientGroundIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // SunAmbientGround
            // 
            this.SunAmbientGround.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunAmbientGround.BackColor = System.Drawing.Color.Transparent;
            this.SunAmbientGround.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SunAmbientGround.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SunAmbientGround.Location = new System.Drawing.Point(125, 19);
            this.SunAmbientGround.MinimumSize = new System.Drawing.Size(100, 25);
            this.SunAmbientGround.Name = "SunAmbientGround";
            this.SunAmbientGround.Size = new System.Drawing.Size(108, 25);
            this.SunAmbientGround.TabIndex = 26;
            this.SunAmbientGround.Text = "Ground Color";
            this.SunAmbientGround.UseVisualStyleBackColor = false;
            this.SunAmbientGround.Click += new System.EventHandler(ColorButtonClick);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 52);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(46, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "Intensity";
            // 
            // SunAmbientIntensity
            // 
            this.SunAmbientIntensity.DecimalPlaces = 2;
            this.SunAmbientIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.SunAmbientIntensity.Location = new System.Drawing.Point(53, 52);
            this.SunAmbientIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.SunAmbientIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.SunAmbientIntensity.Name = "SunAmbientIntensity";
            this.SunAmbientIntensity.Size = new System.Drawing.Size(60, 20);
            this.SunAmbientIntensity.TabIndex = 24;
            this.SunAmbientIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SunAmbientIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // SunAmbient
            // 
            this.SunAmbient.BackColor = System.Drawing.Color.Transparent;
            this.SunAmbient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SunAmbient.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SunAmbient.Location = new System.Drawing.Point(6, 19);
            this.SunAmbient.MinimumSize = new System.Drawing.Size(100, 25);
            this.SunAmbient.Name = "SunAmbient";
            this.SunAmbient.Size = new System.Drawing.Size(108, 25);
            this.SunAmbient.TabIndex = 23;
            this.SunAmbient.Text = "Sky Color";
            this.SunAmbient.UseVisualStyleBackColor = false;
            this.SunAmbient.Click += new System.EventHandler(ColorButtonClick);
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox8.Controls.Add(this.GodRaysThreshold);
            this.groupBox8.Controls.Add(this.label29);
            this.groupBox8.Controls.Add(this.GodRaysPower);
            this.groupBox8.Controls.Add(this.label28);
            this.groupBox8.Controls.Add(this.label27);
            this.groupBox8.Controls.Add(this.GodRaysRayIntensity);
            this.groupBox8.Controls.Add(this.GodRaysEnabled);
            this.groupBox8.Location = new System.Drawing.Point(5, 617);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(239, 123);
            this.groupBox8.TabIndex = 13;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Light Shafts";
            // 
            // GodRaysThreshold
            // 
            this.GodRaysThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GodRaysThreshold.DecimalPlaces = 2;
            this.GodRaysThreshold.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.GodRaysThreshold.Location = new System.Drawing.Point(161, 95);
            this.GodRaysThreshold.MaximumSize = new System.Drawing.Size(70, 0);
            this.GodRaysThreshold.MinimumSize = new System.Drawing.Size(60, 0);
            this.GodRaysThreshold.Name = "GodRaysThreshold";
            this.GodRaysThreshold.Size = new System.Drawing.Size(70, 20);
            this.GodRaysThreshold.TabIndex = 30;
            this.GodRaysThreshold.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.GodRaysThreshold.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(12, 97);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(54, 13);
            this.label29.TabIndex = 29;
            this.label29.Text = "Threshold";
            // 
            // GodRaysPower
            // 
            this.GodRaysPower.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GodRaysPower.DecimalPlaces = 2;
            this.GodRaysPower.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.GodRaysPower.Location = new System.Drawing.Point(161, 68);
            this.GodRaysPower.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.GodRaysPower.MaximumSize = new System.Drawing.Size(70, 0);
            this.GodRaysPower.MinimumSize = new System.Drawing.Size(60, 0);
            this.GodRaysPower.Name = "GodRaysPower";
            this.GodRaysPower.Size = new System.Drawing.Size(70, 20);
            this.GodRaysPower.TabIndex = 28;
            this.GodRaysPower.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.GodRaysPower.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(12, 70);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(37, 13);
            this.label28.TabIndex = 27;
            this.label28.Text = "Power";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(12, 44);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(68, 13);
            this.label27.TabIndex = 26;
            this.label27.Text = "Ray Intensity";
            // 
            // GodRaysRayIntensity
            // 
            this.GodRaysRayIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GodRaysRayIntensity.DecimalPlaces = 2;
            this.GodRaysRayIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.GodRaysRayIntensity.Location = new System.Drawing.Point(161, 42);
            this.GodRaysRayIntensity.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.GodRaysRayIntensity.MaximumSize = new System.Drawing.Size(70, 0);
            this.GodRaysRayIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.GodRaysRayIntensity.Name = "GodRaysRayIntensity";
            this.GodRaysRayIntensity.Size = new System.Drawing.Size(70, 20);
            this.GodRaysRayIntensity.TabIndex = 25;
            this.GodRaysRayIntensity.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.GodRaysRayIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // GodRaysEnabled
            // 
            this.GodRaysEnabled.AutoSize = true;
            this.GodRaysEnabled.Location = new System.Drawing.Point(14, 19);
            this.GodRaysEnabled.Name = "GodRaysEnabled";
            this.GodRaysEnabled.Size = new System.Drawing.Size(65, 17);
            this.GodRaysEnabled.TabIndex = 25;
            this.GodRaysEnabled.Text = "Enabled";
            this.GodRaysEnabled.UseVisualStyleBackColor = true;
            this.GodRaysEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.CShadowBiasNumeric);
            this.groupBox1.Controls.Add(this.CShadowLightSize);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.CShadowLightDistance);
            this.groupBox1.Controls.Add(this.label25);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.CShadowNearPlane);
            this.groupBox1.Controls.Add(this.CShadowVisualize);
            this.groupBox1.Controls.Add(this.CShadowCascadeCount);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label22);
            this.groupBox1.Controls.Add(this.CShadowCascadeSpread);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.CShadowBias);
            this.groupBox1.Controls.Add(this.CShadowFade);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.CShadowFarPlane);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.CShadowEnabled);
            this.groupBox1.Location = new System.Drawing.Point(5, 278);
            this.groupBox1.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(239, 333);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Shadows";
            // 
            // CShadowBiasNumeric
            // 
            this.CShadowBiasNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowBiasNumeric.Location = new System.Drawing.Point(171, 193);
            this.CShadowBiasNumeric.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CShadowBiasNumeric.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowBiasNumeric.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowBiasNumeric.Name = "CShadowBiasNumeric";
            this.CShadowBiasNumeric.Size = new System.Drawing.Size(60, 20);
            this.CShadowBiasNumeric.TabIndex = 17;
            this.CShadowBiasNumeric.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.CShadowBiasNumeric.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // CShadowLightSize
            // 
            this.CShadowLightSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowLightSize.DecimalPlaces = 2;
            this.CShadowLightSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.CShadowLightSize.Location = new System.Drawing.Point(172, 125);
            this.CShadowLightSize.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.CShadowLightSize.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowLightSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.CShadowLightSize.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowLightSize.Name = "CShadowLightSize";
            this.CShadowLightSize.Size = new System.Drawing.Size(60, 20);
            this.CShadowLightSize.TabIndex = 24;
            this.CShadowLightSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.CShadowLightSize.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(9, 125);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(53, 13);
            this.label26.TabIndex = 23;
            this.label26.Text = "Light Size";
            // 
            // CShadowLightDistance
            // 
            this.CShadowLightDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowLightDistance.Location = new System.Drawing.Point(172, 151);
            this.CShadowLightDistance.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CShadowLightDistance.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowLightDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.CShadowLightDistance.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowLightDistance.Name = "CShadowLightDistance";
            this.CShadowLightDistance.Size = new System.Drawing.Size(60, 20);
            this.CShadowLightDistance.TabIndex = 22;
            this.CShadowLightDistance.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.CShadowLightDistance.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(9, 151);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(75, 13);
            this.label25.TabIndex = 21;
            this.label25.Text = "Light Distance";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(10, 75);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(60, 13);
            this.label24.TabIndex = 20;
            this.label24.Text = "Near Plane";
            // 
            // CShadowNearPlane
            // 
            this.CShadowNearPlane.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowNearPlane.Location = new System.Drawing.Point(173, 73);
            this.CShadowNearPlane.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.CShadowNearPlane.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowNearPlane.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowNearPlane.Name = "CShadowNearPlane";
            this.CShadowNearPlane.Size = new System.Drawing.Size(60, 20);
            this.CShadowNearPlane.TabIndex = 19;
            this.CShadowNearPlane.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.CShadowNearPlane.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // CShadowVisualize
            // 
            this.CShadowVisualize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowVisualize.AutoSize = true;
            this.CShadowVisualize.Location = new System.Drawing.Point(114, 19);
            this.CShadowVisualize.Name = "CShadowVisualize";
            this.CShadowVisualize.Size = new System.Drawing.Size(117, 17);
            this.CShadowVisualize.TabIndex = 18;
            this.CShadowVisualize.Text = "Visualize Cascades";
            this.CShadowVisualize.UseVisualStyleBackColor = true;
            this.CShadowVisualize.CheckedChanged += new System.EventHandler(CShadowVisualize_CheckedChanged);
            // 
            // CShadowCascadeCount
            // 
            this.CShadowCascadeCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowCascadeCount.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.CShadowCascadeCount.Location = new System.Drawing.Point(172, 241);
            this.CShadowCascadeCount.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.CShadowCascadeCount.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowCascadeCount.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.CShadowCascadeCount.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowCascadeCount.Name = "CShadowCascadeCount";
            this.CShadowCascadeCount.Size = new System.Drawing.Size(60, 20);
            this.CShadowCascadeCount.TabIndex = 17;
            this.CShadowCascadeCount.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.CShadowCascadeCount.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(9, 241);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(80, 13);
            this.label23.TabIndex = 16;
            this.label23.Text = "Cascade Count";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(9, 267);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(86, 13);
            this.label22.TabIndex = 15;
            this.label22.Text = "Cascade Spread";
            // 
            // CShadowCascadeSpread
            // 
            this.CShadowCascadeSpread.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowCascadeSpread.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.CShadowCascadeSpread.Location = new System.Drawing.Point(12, 283);
            this.CShadowCascadeSpread.Maximum = 100;
            this.CShadowCascadeSpread.MinimumSize = new System.Drawing.Size(180, 45);
            this.CShadowCascadeSpread.Name = "CShadowCascadeSpread";
            this.CShadowCascadeSpread.Size = new System.Drawing.Size(219, 45);
            this.CShadowCascadeSpread.TabIndex = 14;
            this.CShadowCascadeSpread.TickFrequency = 10;
            this.CShadowCascadeSpread.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.CShadowCascadeSpread.Value = 50;
            this.CShadowCascadeSpread.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(9, 176);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(27, 13);
            this.label21.TabIndex = 13;
            this.label21.Text = "Bias";
            // 
            // CShadowBias
            // 
            this.CShadowBias.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowBias.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.CShadowBias.Location = new System.Drawing.Point(12, 193);
            this.CShadowBias.Maximum = 1000;
            this.CShadowBias.MinimumSize = new System.Drawing.Size(148, 45);
            this.CShadowBias.Name = "CShadowBias";
            this.CShadowBias.Size = new System.Drawing.Size(156, 45);
            this.CShadowBias.TabIndex = 12;
            this.CShadowBias.TickFrequency = 100;
            this.CShadowBias.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.CShadowBias.Value = 5;
            this.CShadowBias.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // CShadowFade
            // 
            this.CShadowFade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowFade.DecimalPlaces = 2;
            this.CShadowFade.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.CShadowFade.Location = new System.Drawing.Point(173, 99);
            this.CShadowFade.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.CShadowFade.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowFade.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowFade.Name = "CShadowFade";
            this.CShadowFade.Size = new System.Drawing.Size(60, 20);
            this.CShadowFade.TabIndex = 11;
            this.CShadowFade.Value = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.CShadowFade.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 49);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(52, 13);
            this.label11.TabIndex = 10;
            this.label11.Text = "Far Plane";
            // 
            // CShadowFarPlane
            // 
            this.CShadowFarPlane.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CShadowFarPlane.Location = new System.Drawing.Point(173, 47);
            this.CShadowFarPlane.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.CShadowFarPlane.MaximumSize = new System.Drawing.Size(60, 0);
            this.CShadowFarPlane.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.CShadowFarPlane.MinimumSize = new System.Drawing.Size(60, 0);
            this.CShadowFarPlane.Name = "CShadowFarPlane";
            this.CShadowFarPlane.Size = new System.Drawing.Size(60, 20);
            this.CShadowFarPlane.TabIndex = 8;
            this.CShadowFarPlane.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.CShadowFarPlane.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(10, 99);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(67, 13);
            this.label13.TabIndex = 7;
            this.label13.Text = "Fade Length";
            // 
            // CShadowEnabled
            // 
            this.CShadowEnabled.AutoSize = true;
            this.CShadowEnabled.Location = new System.Drawing.Point(13, 19);
            this.CShadowEnabled.Name = "CShadowEnabled";
            this.CShadowEnabled.Size = new System.Drawing.Size(65, 17);
            this.CShadowEnabled.TabIndex = 0;
            this.CShadowEnabled.Text = "Enabled";
            this.CShadowEnabled.UseVisualStyleBackColor = true;
            this.CShadowEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // SunSpecular
            // 
            this.SunSpecular.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SunSpecular.BackColor = System.Drawing.Color.Transparent;
            this.SunSpecular.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SunSpecular.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SunSpecular.Location = new System.Drawing.Point(11, 123);
            this.SunSpecular.MinimumSize = new System.Drawing.Size(191, 25);
            this.SunSpecular.Name = "SunSpecular";
            this.SunSpecular.Size = new System.Drawing.Size(233, 25);
            this.SunSpecular.TabIndex = 11;
            this.SunSpecular.Text = "Specular Color";
            this.SunSpecular.UseVisualStyleBackColor = false;
            this.SunSpecular.Click += new System.EventHandler(ColorButtonClick);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 160);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(46, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Intensity";
            // 
            // SunDiffuseIntensity
            // 
            this.SunDiffuseIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunDiffuseIntensity.DecimalPlaces = 2;
            this.SunDiffuseIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.SunDiffuseIntensity.Location = new System.Drawing.Point(184, 158);
            this.SunDiffuseIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.SunDiffuseIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.SunDiffuseIntensity.Name = "SunDiffuseIntensity";
            this.SunDiffuseIntensity.Size = new System.Drawing.Size(60, 20);
            this.SunDiffuseIntensity.TabIndex = 7;
            this.SunDiffuseIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SunDiffuseIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // SunDiffuse
            // 
            this.SunDiffuse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SunDiffuse.BackColor = System.Drawing.Color.Transparent;
            this.SunDiffuse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SunDiffuse.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SunDiffuse.Location = new System.Drawing.Point(11, 92);
            this.SunDiffuse.MinimumSize = new System.Drawing.Size(191, 25);
            this.SunDiffuse.Name = "SunDiffuse";
            this.SunDiffuse.Size = new System.Drawing.Size(233, 25);
            this.SunDiffuse.TabIndex = 5;
            this.SunDiffuse.Text = "Diffuse Color";
            this.SunDiffuse.UseVisualStyleBackColor = false;
            this.SunDiffuse.Click += new System.EventHandler(ColorButtonClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 59);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(31, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "Pitch";
            // 
            // SunPitch
            // 
            this.SunPitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunPitch.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.SunPitch.Location = new System.Drawing.Point(96, 50);
            this.SunPitch.Maximum = 360;
            this.SunPitch.MinimumSize = new System.Drawing.Size(120, 45);
            this.SunPitch.Name = "SunPitch";
            this.SunPitch.Size = new System.Drawing.Size(148, 45);
            this.SunPitch.TabIndex = 2;
            this.SunPitch.TickFrequency = 45;
            this.SunPitch.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.SunPitch.Value = 180;
            this.SunPitch.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 19);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(28, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Yaw";
            // 
            // SunYaw
            // 
            this.SunYaw.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SunYaw.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.SunYaw.Location = new System.Drawing.Point(96, 10);
            this.SunYaw.Maximum = 360;
            this.SunYaw.MinimumSize = new System.Drawing.Size(120, 45);
            this.SunYaw.Name = "SunYaw";
            this.SunYaw.Size = new System.Drawing.Size(148, 45);
            this.SunYaw.TabIndex = 0;
            this.SunYaw.TickFrequency = 45;
            this.SunYaw.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.SunYaw.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // tabPageCamera
            // 
            this.tabPageCamera.AutoScroll = true;
            this.tabPageCamera.Controls.Add(this.groupBox17);
            this.tabPageCamera.Controls.Add(this.groupBox16);
            this.tabPageCamera.Controls.Add(this.gbSound);
            this.tabPageCamera.Controls.Add(this.groupBox14);
            this.tabPageCamera.Controls.Add(this.groupBox12);
            this.tabPageCamera.Controls.Add(this.groupBox6);
            this.tabPageCamera.Controls.Add(this.groupBox5);
            this.tabPageCamera.Location = new System.Drawing.Point(4, 22);
            this.tabPageCamera.Name = "tabPageCamera";
            this.tabPageCamera.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCamera.Size = new System.Drawing.Size(252, 991);
            this.tabPageCamera.TabIndex = 3;
            this.tabPageCamera.Text = "Varia";
            this.tabPageCamera.UseVisualStyleBackColor = true;
            // 
            // groupBox17
            // 
            this.groupBox17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox17.Controls.Add(this.LocalLightSourceOverrideSettings);
            this.groupBox17.Controls.Add(this.label18);
            this.groupBox17.Controls.Add(this.LocalLightSourceIntensity);
            this.groupBox17.Controls.Add(this.LocalLightSourceColor);
            this.groupBox17.Controls.Add(this.LocalLightSourceEnabled);
            this.groupBox17.Location = new System.Drawing.Point(5, 655);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Size = new System.Drawing.Size(239, 123);
            this.groupBox17.TabIndex = 25;
            this.groupBox17.TabStop = false;
            this.groupBox17.Text = "Local Light Source";
            // 
            // LocalLightSourceOverrideSettings
            // 
            this.LocalLightSourceOverrideSettings.AutoSize = true;
            this.LocalLightSourceOverrideSettings.Location = new System.Drawing.Point(15, 42);
            this.LocalLightSourceOverrideSettings.Name = "LocalLightSourceOverrideSettings";
            this.LocalLightSourceOverrideSettings.Size = new System.Drawing.Size(104, 17);
            this.LocalLightSourceOverrideSettings.TabIndex = 14;
            this.LocalLightSourceOverrideSettings.Text = "OverrideSettings";
            this.LocalLightSourceOverrideSettings.UseVisualStyleBackColor = true;
            this.LocalLightSourceOverrideSettings.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(39, 98);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(46, 13);
            this.label18.TabIndex = 13;
            this.label18.Text = "Intensity";
            // 
            // LocalLightSourceIntensity
            // 
            this.LocalLightSourceIntensity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LocalLightSourceIntensity.DecimalPlaces = 2;
            this.LocalLightSourceIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LocalLightSourceIntensity.Location = new System.Drawing.Point(173, 96);
            this.LocalLightSourceIntensity.MaximumSize = new System.Drawing.Size(60, 0);
            this.LocalLightSourceIntensity.MinimumSize = new System.Drawing.Size(60, 0);
            this.LocalLightSourceIntensity.Name = "LocalLightSourceIntensity";
            this.LocalLightSourceIntensity.Size = new System.Drawing.Size(60, 20);
            this.LocalLightSourceIntensity.TabIndex = 12;
            this.LocalLightSourceIntensity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.LocalLightSourceIntensity.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // LocalLightSourceColor
            // 
            this.LocalLightSourceColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LocalLightSourceColor.BackColor = System.Drawing.Color.Transparent;
            this.LocalLightSourceColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LocalLightSourceColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LocalLightSourceColor.Location = new System.Drawing.Point(42, 65);
            this.LocalLightSourceColor.MinimumSize = new System.Drawing.Size(191, 25);
            this.LocalLightSourceColor.Name = "LocalLightSourceColor";
            this.LocalLightSourceColor.Size = new System.Drawing.Size(191, 25);
            this.LocalLightSourceColor.TabIndex = 11;
            this.LocalLightSourceColor.Text = "Light Color";
            this.LocalLightSourceColor.UseVisualStyleBackColor = false;
            this.LocalLightSourceColor.Click += new System.EventHandler(ColorButtonClick);
            // 
            // LocalLightSourceEnabled
            // 
            this.LocalLightSourceEnabled.AutoSize = true;
            this.LocalLightSourceEnabled.Location = new System.Drawing.Point(15, 19);
            this.LocalLightSourceEnabled.Name = "LocalLightSourceEnabled";
            this.LocalLightSourceEnabled.Size = new System.Drawing.Size(65, 17);
            this.LocalLightSourceEnabled.TabIndex = 10;
            this.LocalLightSourceEnabled.Text = "Enabled";
            this.LocalLightSourceEnabled.UseVisualStyleBackColor = true;
            this.LocalLightSourceEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // groupBox16
            // 
            this.groupBox16.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox16.Controls.Add(this.DOFNearOnly);
            this.groupBox16.Controls.Add(this.DOFEnabled);
            this.groupBox16.Controls.Add(this.DOFAperatureLabel);
            this.groupBox16.Controls.Add(this.label47);
            this.groupBox16.Controls.Add(this.DOFAperature);
            this.groupBox16.Controls.Add(this.DOFDistance);
            this.groupBox16.Controls.Add(this.label45);
            this.groupBox16.Location = new System.Drawing.Point(5, 92);
            this.groupBox16.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new System.Drawing.Size(239, 147);
            this.groupBox16.TabIndex = 24;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "Depth Of Field";
            // 
            // DOFNearOnly
            // 
            this.DOFNearOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DOFNearOnly.AutoSize = true;
            this.DOFNearOnly.Location = new System.Drawing.Point(155, 19);
            this.DOFNearOnly.Name = "DOFNearOnly";
            this.DOFNearOnly.Size = new System.Drawing.Size(73, 17);
            this.DOFNearOnly.TabIndex = 44;
            this.DOFNearOnly.Text = "Near Only";
            this.DOFNearOnly.UseVisualStyleBackColor = true;
            this.DOFNearOnly.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // DOFEnabled
            // 
            this.DOFEnabled.AutoSize = true;
            this.DOFEnabled.Location = new System.Drawing.Point(15, 19);
            this.DOFEnabled.Name = "DOFEnabled";
            this.DOFEnabled.Size = new System.Drawing.Size(65, 17);
            this.DOFEnabled.TabIndex = 43;
            this.DOFEnabled.Text = "Enabled";
            this.DOFEnabled.UseVisualStyleBackColor = true;
            this.DOFEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // DOFAperatureLabel
            // 
            this.DOFAperatureLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DOFAperatureLabel.AutoSize = true;
            this.DOFAperatureLabel.Location = new System.Drawing.Point(202, 80);
            this.DOFAperatureLabel.Name = "DOFAperatureLabel";
            this.DOFAperatureLabel.Size = new System.Drawing.Size(28, 13);
            this.DOFAperatureLabel.TabIndex = 42;
            this.DOFAperatureLabel.Text = "0.00";
            this.DOFAperatureLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(12, 80);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(53, 13);
            this.label47.TabIndex = 41;
            this.label47.Text = "Aperature";
            // 
            // DOFAperature
            // 
            this.DOFAperature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DOFAperature.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.DOFAperature.LargeChange = 100;
            this.DOFAperature.Location = new System.Drawing.Point(6, 96);
            this.DOFAperature.Maximum = 2200;
            this.DOFAperature.Minimum = 75;
            this.DOFAperature.MinimumSize = new System.Drawing.Size(180, 0);
            this.DOFAperature.Name = "DOFAperature";
            this.DOFAperature.Size = new System.Drawing.Size(224, 45);
            this.DOFAperature.TabIndex = 40;
            this.DOFAperature.TickFrequency = 220;
            this.DOFAperature.Value = 290;
            this.DOFAperature.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // DOFDistance
            // 
            this.DOFDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DOFDistance.DecimalPlaces = 2;
            this.DOFDistance.Location = new System.Drawing.Point(155, 46);
            this.DOFDistance.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.DOFDistance.MaximumSize = new System.Drawing.Size(75, 0);
            this.DOFDistance.MinimumSize = new System.Drawing.Size(75, 0);
            this.DOFDistance.Name = "DOFDistance";
            this.DOFDistance.Size = new System.Drawing.Size(75, 20);
            this.DOFDistance.TabIndex = 39;
            this.DOFDistance.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.DOFDistance.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(12, 48);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(78, 13);
            this.label45.TabIndex = 38;
            this.label45.Text = "Focal Distance";
            // 
            // gbSound
            // 
            this.gbSound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSound.Controls.Add(this.btnStopAmbient);
            this.gbSound.Controls.Add(this.btnStopMusic);
            this.gbSound.Controls.Add(this.label50);
            this.gbSound.Controls.Add(this.label48);
            this.gbSound.Controls.Add(this.button6);
            this.gbSound.Controls.Add(this.lblMusic);
            this.gbSound.Controls.Add(this.button3);
            this.gbSound.Controls.Add(this.btnSetMusic);
            this.gbSound.Controls.Add(this.lblAmbientSound);
            this.gbSound.Controls.Add(this.btnSetAmbientSound);
            this.gbSound.Location = new System.Drawing.Point(5, 526);
            this.gbSound.Name = "gbSound";
            this.gbSound.Size = new System.Drawing.Size(239, 123);
            this.gbSound.TabIndex = 23;
            this.gbSound.TabStop = false;
            this.gbSound.Text = "Sound";
            // 
            // btnStopAmbient
            // 
            this.btnStopAmbient.Location = new System.Drawing.Point(137, 94);
            this.btnStopAmbient.Name = "btnStopAmbient";
            this.btnStopAmbient.Size = new System.Drawing.Size(96, 23);
            this.btnStopAmbient.TabIndex = 11;
            this.btnStopAmbient.Text = "Stop Ambient!";
            this.btnStopAmbient.UseVisualStyleBackColor = true;
            this.btnStopAmbient.Click += new EventHandler(OnStopAmbient);
            // 
            // btnStopMusic
            // 
            this.btnStopMusic.Location = new System.Drawing.Point(13, 94);
            this.btnStopMusic.Name = "btnStopMusic";
            this.btnStopMusic.Size = new System.Drawing.Size(94, 23);
            this.btnStopMusic.TabIndex = 11;
            this.btnStopMusic.Text = "Stop Music!";
            this.btnStopMusic.UseVisualStyleBackColor = true;
            this.btnStopMusic.Click += new EventHandler(OnStopMusic);
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(9, 58);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(35, 13);
            this.label50.TabIndex = 10;
            this.label50.Text = "Music";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(9, 20);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(79, 13);
            this.label48.TabIndex = 10;
            this.label48.Text = "Ambient Sound";
            // 
            // button6
            // 
            this.button6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button6.Image = ((System.Drawing.Image)(resources.GetObject("button6.Image")));
            this.button6.Location = new System.Drawing.Point(209, 66);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(24, 23);
            this.button6.TabIndex = 9;
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(OnClearMusic);
            // 
            // lblMusic
            // 
            this.lblMusic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMusic.AutoEllipsis = true;
            this.lblMusic.Location = new System.Drawing.Point(9, 71);
            this.lblMusic.MinimumSize = new System.Drawing.Size(120, 15);
            this.lblMusic.Name = "lblMusic";
            this.lblMusic.Size = new System.Drawing.Size(167, 15);
            this.lblMusic.TabIndex = 8;
            this.lblMusic.Text = "[Please select sound]";
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.button3.Location = new System.Drawing.Point(209, 28);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(24, 23);
            this.button3.TabIndex = 9;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(OnClearAmbientSound);
            // 
            // btnSetMusic
            // 
            this.btnSetMusic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetMusic.BackgroundImage = (Image)resources.GetObject("btnSetMusic.BackgroundImage");
            this.btnSetMusic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSetMusic.Location = new System.Drawing.Point(182, 66);
            this.btnSetMusic.Name = "btnSetMusic";
            this.btnSetMusic.Size = new System.Drawing.Size(24, 23);
            this.btnSetMusic.TabIndex = 7;
            this.btnSetMusic.Tag = "Music";
            this.btnSetMusic.UseVisualStyleBackColor = true;
            this.btnSetMusic.Click += new EventHandler(OnSetMusicClick);
            // 
            // lblAmbientSound
            // 
            this.lblAmbientSound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAmbientSound.AutoEllipsis = true;
            this.lblAmbientSound.Location = new System.Drawing.Point(9, 33);
            this.lblAmbientSound.MinimumSize = new System.Drawing.Size(120, 15);
            this.lblAmbientSound.Name = "lblAmbientSound";
            this.lblAmbientSound.Size = new System.Drawing.Size(167, 15);
            this.lblAmbientSound.TabIndex = 8;
            this.lblAmbientSound.Text = "[Please select sound]";
            // 
            // btnSetAmbientSound
            // 
            this.btnSetAmbientSound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetAmbientSound.BackgroundImage = (Image)resources.GetObject("btnSetAmbientSound.BackgroundImage");
            this.btnSetAmbientSound.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSetAmbientSound.Location = new System.Drawing.Point(182, 28);
            this.btnSetAmbientSound.Name = "btnSetAmbientSound";
            this.btnSetAmbientSound.Size = new System.Drawing.Size(24, 23);
            this.btnSetAmbientSound.TabIndex = 7;
            this.btnSetAmbientSound.Tag = "AmbientSound";
            this.btnSetAmbientSound.UseVisualStyleBackColor = true;
            this.btnSetAmbientSound.Click += new EventHandler(OnSetAmbientSoundClick);
            // 
            // groupBox14
            // 
            this.groupBox14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox14.Controls.Add(this.EnvironmentEffectEnabled);
            this.groupBox14.Controls.Add(this.button2);
            this.groupBox14.Controls.Add(this.EnvironmentEffectLabel);
            this.groupBox14.Controls.Add(this.EnvironmentEffect);
            this.groupBox14.Location = new System.Drawing.Point(5, 449);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(239, 71);
            this.groupBox14.TabIndex = 23;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Environment Effect";
            // 
            // EnvironmentEffectEnabled
            // 
            this.EnvironmentEffectEnabled.AutoSize = true;
            this.EnvironmentEffectEnabled.Location = new System.Drawing.Point(15, 19);
            this.EnvironmentEffectEnabled.Name = "EnvironmentEffectEnabled";
            this.EnvironmentEffectEnabled.Size = new System.Drawing.Size(65, 17);
            this.EnvironmentEffectEnabled.TabIndex = 10;
            this.EnvironmentEffectEnabled.Text = "Enabled";
            this.EnvironmentEffectEnabled.UseVisualStyleBackColor = true;
            this.EnvironmentEffectEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.BackgroundImage = (System.Drawing.Image)resources.GetObject("button2.BackgroundImage");
            this.button2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button2.Location = new System.Drawing.Point(211, 38);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(24, 23);
            this.button2.TabIndex = 9;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(button1_Click);
            // 
            // EnvironmentEffectLabel
            // 
            this.EnvironmentEffectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.EnvironmentEffectLabel.AutoEllipsis = true;
            this.EnvironmentEffectLabel.Location = new System.Drawing.Point(6, 43);
            this.EnvironmentEffectLabel.MinimumSize = new System.Drawing.Size(120, 15);
            this.EnvironmentEffectLabel.Name = "EnvironmentEffectLabel";
            this.EnvironmentEffectLabel.Size = new System.Drawing.Size(167, 15);
            this.EnvironmentEffectLabel.TabIndex = 8;
            this.EnvironmentEffectLabel.Text = "[Please select effect]";
            // 
            // EnvironmentEffect
            // 
            this.EnvironmentEffect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EnvironmentEffect.BackgroundImage = (System.Drawing.Image)resources.GetObject("EnvironmentEffect.BackgroundImage");
            this.EnvironmentEffect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.EnvironmentEffect.Location = new System.Drawing.Point(184, 38);
            this.EnvironmentEffect.Name = "EnvironmentEffect";
            this.EnvironmentEffect.Size = new System.Drawing.Size(24, 23);
            this.EnvironmentEffect.TabIndex = 7;
            this.EnvironmentEffect.UseVisualStyleBackColor = true;
            this.EnvironmentEffect.Click += new System.EventHandler(EnvironmentEffect_Click);
            // 
            // groupBox12
            // 
            this.groupBox12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox12.Controls.Add(this.WindSpeed);
            this.groupBox12.Controls.Add(this.label35);
            this.groupBox12.Controls.Add(this.label34);
            this.groupBox12.Controls.Add(this.WindDirection);
            this.groupBox12.Location = new System.Drawing.Point(5, 334);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(239, 109);
            this.groupBox12.TabIndex = 22;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Wind";
            // 
            // WindSpeed
            // 
            this.WindSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.WindSpeed.DecimalPlaces = 2;
            this.WindSpeed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.WindSpeed.Location = new System.Drawing.Point(170, 78);
            this.WindSpeed.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.WindSpeed.MaximumSize = new System.Drawing.Size(60, 0);
            this.WindSpeed.MinimumSize = new System.Drawing.Size(60, 0);
            this.WindSpeed.Name = "WindSpeed";
            this.WindSpeed.Size = new System.Drawing.Size(60, 20);
            this.WindSpeed.TabIndex = 20;
            this.WindSpeed.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(12, 80);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(38, 13);
            this.label35.TabIndex = 2;
            this.label35.Text = "Speed";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(12, 16);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(49, 13);
            this.label34.TabIndex = 1;
            this.label34.Text = "Direction";
            // 
            // WindDirection
            // 
            this.WindDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.WindDirection.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.WindDirection.Location = new System.Drawing.Point(6, 32);
            this.WindDirection.Maximum = 360;
            this.WindDirection.Name = "WindDirection";
            this.WindDirection.Size = new System.Drawing.Size(227, 45);
            this.WindDirection.TabIndex = 0;
            this.WindDirection.TickFrequency = 45;
            this.WindDirection.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.WindDirection.MouseUp += new MouseEventHandler(TrackBarValueChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.Controls.Add(this.groupBox7);
            this.groupBox6.Controls.Add(this.SkyDomeEnabled);
            this.groupBox6.Location = new System.Drawing.Point(5, 245);
            this.groupBox6.MinimumSize = new System.Drawing.Size(200, 0);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(239, 88);
            this.groupBox6.TabIndex = 21;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "SkyDome";
            // 
            // groupBox7
            // 
            this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox7.Controls.Add(this.button1);
            this.groupBox7.Controls.Add(this.SkyDomeLabel);
            this.groupBox7.Controls.Add(this.SkyDomeMaterial);
            this.groupBox7.Location = new System.Drawing.Point(6, 38);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(227, 44);
            this.groupBox7.TabIndex = 6;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Material";
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.BackgroundImage = (System.Drawing.Image)resources.GetObject("button1.BackgroundImage");
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button1.Location = new System.Drawing.Point(200, 14);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(24, 23);
            this.button1.TabIndex = 6;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(button1_Click);
            // 
            // SkyDomeLabel
            // 
            this.SkyDomeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SkyDomeLabel.AutoEllipsis = true;
            this.SkyDomeLabel.Location = new System.Drawing.Point(6, 19);
            this.SkyDomeLabel.MinimumSize = new System.Drawing.Size(120, 15);
            this.SkyDomeLabel.Name = "SkyDomeLabel";
            this.SkyDomeLabel.Size = new System.Drawing.Size(159, 15);
            this.SkyDomeLabel.TabIndex = 5;
            this.SkyDomeLabel.Text = "[Please select material]";
            // 
            // SkyDomeMaterial
            // 
            this.SkyDomeMaterial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SkyDomeMaterial.BackgroundImage = (System.Drawing.Image)resources.GetObject("SkyDomeMaterial.BackgroundImage");
            this.SkyDomeMaterial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.SkyDomeMaterial.Location = new System.Drawing.Point(173, 14);
            this.SkyDomeMaterial.Name = "SkyDomeMaterial";
            this.SkyDomeMaterial.Size = new System.Drawing.Size(24, 23);
            this.SkyDomeMaterial.TabIndex = 1;
            this.SkyDomeMaterial.UseVisualStyleBackColor = true;
            this.SkyDomeMaterial.Click += new System.EventHandler(SkyDomeMaterial_Click);
            // 
            // SkyDomeEnabled
            // 
            this.SkyDomeEnabled.AutoSize = true;
            this.SkyDomeEnabled.Location = new System.Drawing.Point(15, 19);
            this.SkyDomeEnabled.Name = "SkyDomeEnabled";
            this.SkyDomeEnabled.Size = new System.Drawing.Size(65, 17);
            this.SkyDomeEnabled.TabIndex = 0;
            this.SkyDomeEnabled.Text = "Enabled";
            this.SkyDomeEnabled.UseVisualStyleBackColor = true;
            this.SkyDomeEnabled.CheckedChanged += new EventHandler(CheckBoxCheckChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.CameraFarPlane);
            this.groupBox5.Controls.Add(this.NearPlaneLabel);
            this.groupBox5.Controls.Add(this.cameraFarPlaneLabel);
            this.groupBox5.Controls.Add(this.CameraNearPlane);
            this.groupBox5.Location = new System.Drawing.Point(5, 6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(239, 80);
            this.groupBox5.TabIndex = 20;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Camera";
            // 
            // CameraFarPlane
            // 
            this.CameraFarPlane.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CameraFarPlane.Location = new System.Drawing.Point(170, 48);
            this.CameraFarPlane.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.CameraFarPlane.MaximumSize = new System.Drawing.Size(60, 0);
            this.CameraFarPlane.MinimumSize = new System.Drawing.Size(60, 0);
            this.CameraFarPlane.Name = "CameraFarPlane";
            this.CameraFarPlane.Size = new System.Drawing.Size(60, 20);
            this.CameraFarPlane.TabIndex = 19;
            this.CameraFarPlane.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.CameraFarPlane.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // NearPlaneLabel
            // 
            this.NearPlaneLabel.AutoSize = true;
            this.NearPlaneLabel.Location = new System.Drawing.Point(12, 22);
            this.NearPlaneLabel.Name = "NearPlaneLabel";
            this.NearPlaneLabel.Size = new System.Drawing.Size(60, 13);
            this.NearPlaneLabel.TabIndex = 16;
            this.NearPlaneLabel.Text = "Near Plane";
            // 
            // cameraFarPlaneLabel
            // 
            this.cameraFarPlaneLabel.AutoSize = true;
            this.cameraFarPlaneLabel.Location = new System.Drawing.Point(12, 50);
            this.cameraFarPlaneLabel.Name = "cameraFarPlaneLabel";
            this.cameraFarPlaneLabel.Size = new System.Drawing.Size(52, 13);
            this.cameraFarPlaneLabel.TabIndex = 18;
            this.cameraFarPlaneLabel.Text = "Far Plane";
            // 
            // CameraNearPlane
            // 
            this.CameraNearPlane.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CameraNearPlane.DecimalPlaces = 2;
            this.CameraNearPlane.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.CameraNearPlane.Location = new System.Drawing.Point(170, 20);
            this.CameraNearPlane.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.CameraNearPlane.MaximumSize = new System.Drawing.Size(60, 0);
            this.CameraNearPlane.MinimumSize = new System.Drawing.Size(60, 0);
            this.CameraNearPlane.Name = "CameraNearPlane";
            this.CameraNearPlane.Size = new System.Drawing.Size(60, 20);
            this.CameraNearPlane.TabIndex = 17;
            this.CameraNearPlane.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.CameraNearPlane.ValueChanged += new System.EventHandler(NumericUpDownFloatValueChanged);
            // 
            // toolStrip2
            // 
            this.toolStrip2.ClickThrough = true;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_Save,
            this.btn_Load,
            this.toolStripSeparator1,
            this.atmosphereSettingDropDown,
            this.btn_Add});
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(260, 25);
            this.toolStrip2.TabIndex = 7;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // btn_Save
            // 
            this.btn_Save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Save.Image = ((System.Drawing.Image)(resources.GetObject("btn_Save.Image")));
            this.btn_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(23, 22);
            this.btn_Save.Text = "&Save";
            this.btn_Save.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // btn_Load
            // 
            this.btn_Load.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Load.Image = ((System.Drawing.Image)(resources.GetObject("btn_Load.Image")));
            this.btn_Load.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Load.Name = "btn_Load";
            this.btn_Load.Size = new System.Drawing.Size(23, 22);
            this.btn_Load.Text = "&Load";
            this.btn_Load.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // atmosphereSettingDropDown
            // 
            this.atmosphereSettingDropDown.Name = "atmosphereSettingDropDown";
            this.atmosphereSettingDropDown.Size = new System.Drawing.Size(121, 25);
            this.atmosphereSettingDropDown.Sorted = true;
            this.atmosphereSettingDropDown.SelectedIndexChanged += new System.EventHandler(this.atmosphereSettingDropDown_SelectedIndexChanged);
            // 
            // btn_Add
            // 
            this.btn_Add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Add.Image = ((System.Drawing.Image)(resources.GetObject("btn_Add.Image")));
            this.btn_Add.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Add.Name = "btn_Add";
            this.btn_Add.Size = new System.Drawing.Size(23, 22);
            this.btn_Add.Text = "&Add";
            this.btn_Add.Click += new System.EventHandler(this.btn_Add_Click);
            // 
            // AtmospherePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(260, 1042);
            this.Controls.Add(this.AtmosphereTabs);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.toolStrip2);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(225, 24);
            this.Name = "AtmospherePanel";
            this.Text = "AtmospherePanel";
            this.Closed += new System.EventHandler(this.AtmospherePanel_Closed);
            this.AtmosphereTabs.ResumeLayout(false);
            this.tabPostProcessing.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareChromaticDistortion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareHaloWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareGhostDispersal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LensFlareTreshold)).EndInit();
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VignettePower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VignetteIntensity)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SSAORadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAOContrast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAOAmbientInfluence)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SSAODiffuseInfluence)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BloomAmount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BloomThreshold)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToneMappingMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToneMappingMin)).EndInit();
            this.tabPageColor.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Saturation)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FTMToeStrength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FTMLinearStrength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FTMShoulderStrength)).EndInit();
            this.tabFog.ResumeLayout(false);
            this.heightFogGroup.ResumeLayout(false);
            this.heightFogGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogFade)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogFar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeightFogNear)).EndInit();
            this.distanceFogGroup.ResumeLayout(false);
            this.distanceFogGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogFar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DistanceFogNear)).EndInit();
            this.tabSun.ResumeLayout(false);
            this.tabSun.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SunPitchNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunYawNumeric)).EndInit();
            this.AmbientBox.ResumeLayout(false);
            this.AmbientBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SunAmbientGroundIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunAmbientIntensity)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysPower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GodRaysRayIntensity)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowBiasNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowLightSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowLightDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowNearPlane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowCascadeCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowCascadeSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowBias)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowFade)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CShadowFarPlane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunDiffuseIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunPitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SunYaw)).EndInit();
            this.tabPageCamera.ResumeLayout(false);
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocalLightSourceIntensity)).EndInit();
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DOFAperature)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DOFDistance)).EndInit();
            this.gbSound.ResumeLayout(false);
            this.gbSound.PerformLayout();
            this.groupBox14.ResumeLayout(false);
            this.groupBox14.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WindSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindDirection)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CameraFarPlane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CameraNearPlane)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

}
