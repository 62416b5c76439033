/*
 * Hosts a docked editor panel that edits a level's atmosphere settings (fog, sun, shadows,
 * post-processing, camera, sky dome, environment effect and sound). Each control change is
 * forwarded to the shared MAtmosphereManager singleton. The generic handlers use the sending
 * control's Name as the property key, and the sound buttons use their Tag, so those strings must
 * match what the manager expects. The m_Updating flag stops handlers from writing back to the
 * manager while the panel is being refreshed from outside. The sun yaw, sun pitch and shadow bias
 * settings each have a trackbar and a numeric box that the handlers keep equal.
 */
using EditorFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Resources;

using WeifenLuo.WinFormsUI.Docking;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Allows management of a levels atmosphere settings
    /// </summary>
    public partial class AtmospherePanel : AlnoTix.DockContent, IToolPanel
    {
        /// <summary>
        /// Assigned the singleton in the constructor and set to null by ReleaseResources. Every
        /// handler calls it without a null check, so the handlers depend on it being set.
        /// </summary>
        protected MAtmosphereManager m_AtmosphereManager = null;

        // Only used when the Atmosphere Manager is responding to External Changes from the
        // Editor. This serves a two-fold purpose
        // 1) Stops the Editor from needlessly updating its own state
        // 2) Stops the Editor from trying to update the data structures as it changes the values
        //    in the data structures when updating.
        protected bool m_Updating = false;

        /// <summary>
        /// For any control wired to the generic handlers below, renaming the control changes which
        /// manager property it writes, because its Name is sent as the key.
        /// </summary>
        protected WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel1;
        protected TabControl AtmosphereTabs;
        protected TabPage tabPostProcessing;
        protected TabPage tabFog;
        protected TabPage tabSun;
        protected Button DistanceFogColor;
        protected GroupBox distanceFogGroup;
        protected NumericUpDown DistanceFogNear;
        protected NumericUpDown DistanceFogFar;
        protected Label distanceFogFarLabel;
        protected Label distanceFogNearLabel;
        protected GroupBox heightFogGroup;
        protected Label label1;
        protected Label label2;
        protected NumericUpDown HeightFogFar;
        protected NumericUpDown HeightFogNear;
        protected Button HeightFogColor;
        protected Label label4;
        protected Label label3;
        protected NumericUpDown HeightFogFade;
        protected NumericUpDown HeightFogHeight;
        protected CheckBox DistanceFogEnabled;
        protected CheckBox HeightFogEnabled;
        protected Label label5;
        protected NumericUpDown DistanceFogIntensity;
        protected Label label6;
        protected NumericUpDown HeightFogIntensity;
        protected Label label7;
        protected TrackBar SunYaw;
        protected Label label8;
        protected TrackBar SunPitch;
        protected Button SunDiffuse;
        protected Label label9;
        protected NumericUpDown SunDiffuseIntensity;
        protected Button SunSpecular;
        protected GroupBox groupBox2;
        protected CheckBox ToneMappingEnabled;
        protected GroupBox groupBox3;
        protected CheckBox BloomEnabled;
        protected Label label12;
        protected NumericUpDown ToneMappingMin;
        protected Label label14;
        protected NumericUpDown ToneMappingMax;
        protected NumericUpDown BloomAmount;
        protected Label label15;
        protected NumericUpDown BloomThreshold;
        protected Label label16;
        protected GroupBox groupBox4;
        protected Label label17;
        protected NumericUpDown SSAORadius;
        protected CheckBox SSAOEnabled;
        protected TrackBar SSAODiffuseInfluence;
        protected Label label19;
        protected TrackBar SSAOAmbientInfluence;
        protected Label label20;
        protected GroupBox groupBox1;
        protected NumericUpDown CShadowFade;
        protected Label label11;
        protected NumericUpDown CShadowFarPlane;
        protected Label label13;
        protected CheckBox CShadowEnabled;
        protected Label label21;
        protected TrackBar CShadowBias;
        protected Label label22;
        protected TrackBar CShadowCascadeSpread;
        protected NumericUpDown CShadowCascadeCount;
        protected Label label23;
        protected CheckBox CShadowVisualize;
        protected Label label24;
        protected NumericUpDown CShadowNearPlane;
        protected NumericUpDown CShadowLightDistance;
        protected Label label25;
        protected NumericUpDown CShadowLightSize;
        protected Label label26;
        protected TabPage tabPageCamera;
        protected NumericUpDown CameraFarPlane;
        protected Label cameraFarPlaneLabel;
        protected NumericUpDown CameraNearPlane;
        protected Label NearPlaneLabel;
        protected GroupBox groupBox5;
        protected GroupBox groupBox6;
        protected Button SkyDomeMaterial;
        protected CheckBox SkyDomeEnabled;
        protected Label SkyDomeLabel;
        protected GroupBox groupBox7;
        protected Button button1;
        protected GroupBox groupBox8;
        protected NumericUpDown GodRaysPower;
        protected Label label28;
        protected Label label27;
        protected NumericUpDown GodRaysRayIntensity;
        protected CheckBox GodRaysEnabled;
        protected NumericUpDown GodRaysThreshold;
        protected Label label29;
        protected Label label30;
        protected TrackBar SSAOContrast;
        protected TabPage tabPageColor;
        protected GroupBox groupBox11;
        protected Label label36;
        protected TrackBar Saturation;
        protected GroupBox groupBox9;
        protected Button btn_Reset;
        protected Label label33;
        protected TrackBar FTMToeStrength;
        protected Label label31;
        protected Label label32;
        protected TrackBar FTMLinearStrength;
        protected TrackBar FTMShoulderStrength;
        protected Button TargetColor;
        protected Button SourceColor;
        protected GroupBox groupBox12;
        protected TrackBar WindDirection;
        protected Label label35;
        protected Label label34;
        protected NumericUpDown WindSpeed;
        protected GroupBox groupBox13;
        protected Button VignetteColor;
        protected CheckBox VignetteEnabled;
        protected Label label38;
        protected TrackBar VignettePower;
        protected Label label37;
        protected TrackBar VignetteIntensity;
        protected Label VignettePowerLabel;
        protected Label VignetteIntensityLabel;
        protected GroupBox groupBox14;
        protected Button button2;
        protected Label EnvironmentEffectLabel;
        protected Button EnvironmentEffect;
        protected GuiToolStrip toolStrip2;
        protected ToolStripButton btn_Save;
        protected ToolStripButton btn_Load;
        protected ToolStripButton openToolStripButton;
        protected ToolStripSeparator toolStripSeparator1;
        protected ToolStripComboBox atmosphereSettingDropDown;
        protected ToolStripButton btn_Add;
        protected CheckBox EnvironmentEffectEnabled;
        protected GroupBox AmbientBox;
        protected Label label39;
        protected NumericUpDown SunAmbientGroundIntensity;
        protected Button SunAmbientGround;
        protected Label label10;
        protected NumericUpDown SunAmbientIntensity;
        protected Button SunAmbient;
        protected GroupBox groupBox15;
        protected CheckBox LensFlareEnabled;
        protected Label LensFlareTresholdLabel;
        protected Label label40;
        protected TrackBar LensFlareTreshold;
        protected Label LensFlareIntensityLabel;
        protected Label label41;
        protected TrackBar LensFlareIntensity;
        protected Label label42;
        protected TrackBar LensFlareGhostDispersal;
        protected Label LensFlareGhostDispersalLabel;
        protected TrackBar LensFlareChromaticDistortion;
        protected Label LensFlareChromaticDistortionLabel;
        protected Label label44;
        protected TrackBar LensFlareHaloWidth;
        protected Label LensFlareHaloWidthLabel;
        protected Label label43;
        protected TrackBar trackBar1;
        protected GroupBox groupBox16;
        protected Label DOFAperatureLabel;
        protected Label label47;
        protected TrackBar DOFAperature;
        protected Label label45;
        protected CheckBox DOFEnabled;
        protected NumericUpDown DOFDistance;
        protected CheckBox DOFNearOnly;
        protected GroupBox gbSound;
        protected Button button3;
        protected Label lblAmbientSound;
        protected Button btnSetAmbientSound;
        protected Label label50;
        protected Label label48;
        protected Button button6;
        protected Label lblMusic;
        protected Button btnSetMusic;
        protected Button btnStopAmbient;
        protected Button btnStopMusic;
        /// <summary>
        /// These three numeric boxes are twins of the SunPitch, SunYaw and CShadowBias trackbars.
        /// NumericUpDownFloatValueChanged and TrackBarValueChanged copy each value to its partner.
        /// </summary>
        protected NumericUpDown SunPitchNumeric;
        protected NumericUpDown SunYawNumeric;
        protected NumericUpDown CShadowBiasNumeric;
        protected GroupBox groupBox17;
        protected CheckBox LocalLightSourceEnabled;
        protected Label label18;
        protected NumericUpDown LocalLightSourceIntensity;
        protected Button LocalLightSourceColor;
        protected CheckBox LocalLightSourceOverrideSettings;
        /// <summary>
        /// Disposed by ReleaseResources when it is not null.
        /// </summary>
        protected System.ComponentModel.Container components;

        public AtmospherePanel()
        {
            m_Updating = false;

            // Stays false unless every step below completes, which lets the finally block detect a
            // constructor that threw.
            bool success = false;

            try
            {
                Hide();

                InitializeComponent();

                HideOnClose = true;

                m_AtmosphereManager = MAtmosphereManager.Instance;

                // Runs only after m_AtmosphereManager is assigned on the previous line.
                UpdateProperties(true);

                success = true;
            }
            finally
            {
                // If any earlier step threw, the partly built form is disposed through
                // base.Dispose(true) before the exception propagates. This skips the class's own
                // Dispose override and its DisposeComponents call.
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Returns no image for the tool button.
        /// </summary>
        public virtual Image ButtonImage
        {
            get { return null; }
        }

        public virtual EventHandler EditorStartedHandler
        {
            // Each get returns a new delegate. Delegates bound to the same instance and method
            // compare equal, so a handler subscribed with one can be unsubscribed with another.
            get { return new EventHandler(OnEditorModeActivated); }
        }

        public virtual EventHandler EditorStoppedHandler
        {
            get { return new EventHandler(OnEditorModeDeactivated); }
        }

        /// <summary>
        /// Re-enables the panel and pushes the drop-down's current choice to the manager as the
        /// target atmosphere.
        /// </summary>
        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            this.Enabled = true;

            // When the editor is first started, ensure that we establish which
            // Atmosphere Setting is active.
            string currentAtmosphereSetting = (string)atmosphereSettingDropDown.SelectedItem;

            // The cast yields null when nothing is selected. A null or empty name leaves the
            // manager's target unchanged.
            if (string.IsNullOrEmpty(currentAtmosphereSetting) == false)
            {
                m_AtmosphereManager.SetTargetAtmosphere(currentAtmosphereSetting);
            }
        }

        /// <summary>
        /// Deliberately does nothing, so the panel stays enabled after the editor stops.
        /// </summary>
        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resets the atmosphere list. Should only be called when performing operations which modify the UI, and should be undone once this is complete
        /// </summary>
        public void ClearAtmosphereList()
        {
            // An empty list makes atmosphereSettingDropDown_SelectedIndexChanged skip setting a
            // target, because it checks Items.Count first.
            atmosphereSettingDropDown.Items.Clear();
        }

        private void ReleaseResources()
        {
            // The manager reference is dropped first, so any handler that runs afterwards will
            // dereference null.
            m_AtmosphereManager = null;

            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Tells the panel service to remove the entry keyed "AtmospherePanel". The as cast yields
        /// null when the service is absent, and in that case nothing is removed.
        /// </summary>
        protected void AtmospherePanel_Closed(Object sender, EventArgs e)
        {
            // Lets ensure that the owner docking window knows we are closing
            PanelService ps = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)) as PanelService;

            if (ps != null)
            {
                ps.RemovePanel(@"AtmospherePanel");
            }
        }



        /// <summary>
        /// Saving and loading are delegated entirely to the manager. The panel passes no path and
        /// no data.
        /// </summary>
        private void saveButton_Click(object b, EventArgs c) {
            m_AtmosphereManager.Save();
        }

        private void loadButton_Click(object b, EventArgs c) {
            m_AtmosphereManager.Load();
        }

        #region User Interaction
        /// <summary>
        /// For the three paired boxes, the decimal is truncated to int, so 12.7 becomes 12. If the
        /// trackbar differs, the trackbar is moved and TrackBarValueChanged is called directly with
        /// null arguments. For example, typing 45 into SunYawNumeric while SunYaw is 30 sets SunYaw
        /// to 45. The trackbar handler then finds the box already equal and only sends the
        /// trackbar's property. Finally this method sends the untruncated value under the box's own
        /// Name. One edit therefore causes two SetProperty calls under two names.
        /// </summary>
        private void NumericUpDownFloatValueChanged(object sender, EventArgs e) {
            int value = (int)((NumericUpDown)sender).Value;

            if (sender == this.SunYawNumeric && this.SunYaw.Value != value) {
                // The TrackBar.Value setter throws ArgumentOutOfRangeException outside
                // Minimum..Maximum, so the box's range must fit within the trackbar's range.
                this.SunYaw.Value = value;
                this.TrackBarValueChanged(this.SunYaw, null);
            } else if (sender == this.SunPitchNumeric && this.SunPitch.Value != value) {
                this.SunPitch.Value = value;
                this.TrackBarValueChanged(this.SunPitch, null);
            } else if (sender == this.CShadowBiasNumeric && this.CShadowBias.Value != value) {
                this.CShadowBias.Value = value;
                this.TrackBarValueChanged(this.CShadowBias, null);
            }

            // The mirroring above still happens during an external refresh. Only the write to the
            // manager is suppressed.
            if (!m_Updating) {
                decimal v = ((NumericUpDown)sender).Value;
                m_AtmosphereManager.SetProperty(((NumericUpDown)sender).Name, (float)v);
            }
        }

        /// <summary>
        /// Sends the Checked state as a bool, keyed by the checkbox's Name.
        /// </summary>
        private void CheckBoxCheckChanged(object sender, EventArgs e) {
            if (!m_Updating) {
                m_AtmosphereManager.SetProperty(((CheckBox)sender).Name, ((CheckBox)sender).Checked);
            }
        }

        /// <summary>
        /// The mouse arguments are never read, which lets NumericUpDownFloatValueChanged call this
        /// with null. The equality checks stop the two handlers from copying values back and forth
        /// endlessly, since a copy happens only when the partner differs.
        /// </summary>
        private void TrackBarValueChanged(object sender, MouseEventArgs e) {
            if (sender == SunYaw && SunYawNumeric.Value != SunYaw.Value) {
                decimal val = SunYaw.Value;
                // The NumericUpDown.Value setter throws outside Minimum..Maximum, so each box must
                // cover its trackbar's full range.
                SunYawNumeric.Value = val;
            } else if (sender == SunPitch && SunPitchNumeric.Value != SunPitch.Value) {
                decimal val = SunPitch.Value;
                SunPitchNumeric.Value = val;
            } else if (sender == CShadowBias && CShadowBiasNumeric.Value != CShadowBias.Value) {
                decimal val = CShadowBias.Value;
                CShadowBiasNumeric.Value = val;
            }

            if (!m_Updating) {
                // The integer trackbar position is sent as a float, so 30 becomes 30.0f.
                m_AtmosphereManager.SetProperty(((TrackBar)sender).Name, (float)(((TrackBar)sender).Value));
            }
        }

        /// <summary>
        /// Only the button's Name reaches the manager. The panel itself supplies no colour value.
        /// </summary>
        private void ColorButtonClick(object sender, EventArgs e) {
            if (!m_Updating)
                m_AtmosphereManager.SetColorProperty(((Button)sender).Name);
        } 

        /// <summary>
        /// Acts only when exactly one item is selected and that item is a MaterialResource. Any
        /// other selection does nothing and shows no message.
        /// </summary>
        private void SkyDomeMaterial_Click(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                MaterialResource lMaterialResource = lSelectionSet[0] as MaterialResource;
                
                if (lMaterialResource != null) {
                    System.Guid lGuid = lMaterialResource.GUID;
                    // Sends the material's GUID as a Guid value, unlike the sound handlers, which
                    // send a string. The label changes only after the property is set.
                    m_AtmosphereManager.SetProperty(((Button)sender).Name, lGuid);
                    SkyDomeLabel.Text = lMaterialResource.Name;
                }
            }
        }

        private void button1_Click(object sender, EventArgs e) {
            // The service lookup uses direct casts, so only a null plugin result is tolerated
            // here. The click is forwarded unchanged to the resource manager's CreatePanel.
            ResourceManagerPlugin resManager = (ResourceManagerPlugin)(((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(ResourceManagerPlugin)));
            if (resManager != null)
                resManager.CreatePanel(sender, e);
        }
        private void atmosphereSettingDropDown_SelectedIndexChanged(object b, EventArgs c) {
            // Guards against an empty list and a null or empty selection. In those cases the
            // manager's target is left as it was.
            if (atmosphereSettingDropDown.Items.Count > 0) {
                string selectedKey = (string)atmosphereSettingDropDown.SelectedItem;
                if (!string.IsNullOrEmpty(selectedKey)) {
                    m_AtmosphereManager.SetTargetAtmosphere(selectedKey);
                }
            }
        }

        private void btn_Reset_Click(object b, EventArgs c) {
            // The reset is performed entirely by the manager's ResetFTM. The panel changes no
            // controls itself.
            m_AtmosphereManager.ResetFTM();
        }

        /// <summary>
        /// Uses the same single-selection rule as the sky dome button, but stores the effect's Name
        /// rather than a GUID.
        /// </summary>
        private void EnvironmentEffect_Click(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                EffectResource lEffectResource = lSelectionSet[0] as EffectResource;

                if (lEffectResource != null) {
                    m_AtmosphereManager.SetProperty(((Button)sender).Name, lEffectResource.Name);
                    EnvironmentEffectLabel.Text = lEffectResource.Name;
                }
            }

        }
        #endregion

        private void btn_Add_Click(object b, EventArgs c) {
            CreateAtmospherePanel diag = new CreateAtmospherePanel();

            // Only an OK result adds an atmosphere. The name is passed as returned, and the panel
            // checks it for neither emptiness nor duplicates.
            if (diag.ShowDialog() == DialogResult.OK) {
                string atmosphere = diag.GetAtmosphereName();

                // The drop-down is not updated here.
                m_AtmosphereManager.AddNewAtmosphere(atmosphere);
            }
        }
        /// <summary>
        /// The property key comes from the button's Tag rather than its Name, so Tag must be
        /// non-null. The GUID is sent as its string form, and the label shows the resource name.
        /// </summary>
        private void OnSetMusicClick(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                SoundResource soundRes = lSelectionSet[0] as SoundResource;
                if (soundRes != null) {
                    Guid lGuid = soundRes.GUID;
                    this.m_AtmosphereManager.SetProperty(
                        ((Button)sender).Tag.ToString(),
                        lGuid.ToString()
                        );

                    lblMusic.Text = soundRes.Name;
                }

            }
        }
        /// <summary>
        /// Follows the same pattern as OnSetMusicClick: one selected SoundResource, Tag as the key,
        /// and the GUID as a string.
        /// </summary>
        private void OnSetAmbientSoundClick(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                SoundResource soundRes = lSelectionSet[0] as SoundResource;
                if (soundRes != null) {
                    Guid lGuid = soundRes.GUID;
                    this.m_AtmosphereManager.SetProperty(
                        ((Button)sender).Tag.ToString(),
                        lGuid.ToString());

                    lblAmbientSound.Text = soundRes.Name;
                }

            }
        }
        private void OnClearMusic(object sender, EventArgs e) {
            // An empty string marks no music; the manager's refresh shows the placeholder.
            this.m_AtmosphereManager.SetProperty("Music", "");
        }
        /// <summary>
        /// Clears ambient sound with an empty string under the literal key "AmbientSound". Unlike
        /// the setter, this does not read a button Tag.
        /// </summary>
        private void OnClearAmbientSound(object sender, EventArgs e) {
            this.m_AtmosphereManager.SetProperty("AmbientSound", "");
        }

        /// <summary>
        /// When disposing, base.Dispose runs in a finally block, so the base form is released even
        /// if DisposeComponents throws. The finalizer path calls only base.Dispose(false) and
        /// leaves managed components alone.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                try {
                    DisposeComponents();
                } finally {
                    base.Dispose(true);
                }
            } else {
                base.Dispose(false);
            }
        }
    }
}
