using EditorFramework.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using WeifenLuo.WinFormsUI.Docking;
using AlnoTix;

namespace DortaLor {
    public partial class AtmospherePanel : AlnoTix.DockContent, IToolPanel {

        private void saveButton_Click(object b, EventArgs c) {
            m_AtmosphereManager.Save();
        }

        private void loadButton_Click(object b, EventArgs c) {
            m_AtmosphereManager.Load();
        }

        #region User Interaction
        /// <summary>
        /// Shared handler for the numeric boxes paired with trackbars; the box's value is truncated
        /// to an int to mirror it onto its trackbar, while the manager still gets the full decimal.
        /// </summary>
        private void NumericUpDownFloatValueChanged(object sender, EventArgs e) {
            int value = (int)((NumericUpDown)sender).Value;

            // The inequality checks stop an endless loop, because the trackbar handler writes back
            // into this same numeric box.
            if (sender == this.SunYawNumeric && this.SunYaw.Value != value) {
                this.SunYaw.Value = value;
                // The trackbar handler is called by hand because setting Value in code does not
                // pass mouse arguments; it receives null for them.
                this.TrackBarValueChanged(this.SunYaw, null);
            } else if (sender == this.SunPitchNumeric && this.SunPitch.Value != value) {
                this.SunPitch.Value = value;
                this.TrackBarValueChanged(this.SunPitch, null);
            } else if (sender == this.CShadowBiasNumeric && this.CShadowBias.Value != value) {
                this.CShadowBias.Value = value;
                this.TrackBarValueChanged(this.CShadowBias, null);
            }

            // While m_Updating is set, the panel is being filled from the manager, so controls are
            // synced without writing values back.
            if (!m_Updating) {
                decimal v = ((NumericUpDown)sender).Value;
                // The control's Name is used as the property key, so renaming a control in the
                // designer changes which setting it writes.
                m_AtmosphereManager.SetProperty(((NumericUpDown)sender).Name, (float)v);
            }
        }

        private void CheckBoxCheckChanged(object sender, EventArgs e) {
            if (!m_Updating) {
                m_AtmosphereManager.SetProperty(((CheckBox)sender).Name, ((CheckBox)sender).Checked);
            }
        }

        /// <summary>
        /// Mirror of the numeric handler: copies the trackbar position into its paired box,
        /// skipping when they already agree so the two handlers do not recurse.
        /// </summary>
        private void TrackBarValueChanged(object sender, MouseEventArgs e) {
            if (sender == SunYaw && SunYawNumeric.Value != SunYaw.Value) {
                decimal val = SunYaw.Value;
                SunYawNumeric.Value = val;
            } else if (sender == SunPitch && SunPitchNumeric.Value != SunPitch.Value) {
                decimal val = SunPitch.Value;
                SunPitchNumeric.Value = val;
            } else if (sender == CShadowBias && CShadowBiasNumeric.Value != CShadowBias.Value) {
                decimal val = CShadowBias.Value;
                CShadowBiasNumeric.Value = val;
            }

            if (!m_Updating) {
                // The trackbar's integer position is sent, so these settings move in whole steps
                // from here.
                m_AtmosphereManager.SetProperty(((TrackBar)sender).Name, (float)(((TrackBar)sender).Value));
            }
        }

        private void ColorButtonClick(object sender, EventArgs e) {
            if (!m_Updating)
                m_AtmosphereManager.SetColorProperty(((Button)sender).Name);
        } 

        /// <summary>
        /// Needs exactly one selected item that is a material; any other selection is ignored
        /// without feedback.
        /// </summary>
        private void SkyDomeMaterial_Click(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                MaterialResource lMaterialResource = lSelectionSet[0] as MaterialResource;
                
                if (lMaterialResource != null) {
                    System.Guid lGuid = lMaterialResource.GUID;
                    // The material is stored by GUID, and the label shows only its display name.
                    m_AtmosphereManager.SetProperty(((Button)sender).Name, lGuid);
                    SkyDomeLabel.Text = lMaterialResource.Name;
                }
            }
        }

        /// <summary>
        /// Opens the resource manager panel so a material, effect or sound can be selected for the
        /// buttons above.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            ResourceManagerPlugin resManager = (ResourceManagerPlugin)(((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(ResourceManagerPlugin)));
            if (resManager != null)
                resManager.CreatePanel(sender, e);
        }
        private void atmosphereSettingDropDown_SelectedIndexChanged(object b, EventArgs c) {
            // SelectedItem may be null or empty while the list is being rebuilt, so only a real
            // key switches the target setting.
            if (atmosphereSettingDropDown.Items.Count > 0) {
                string selectedKey = (string)atmosphereSettingDropDown.SelectedItem;
                if (!string.IsNullOrEmpty(selectedKey)) {
                    m_AtmosphereManager.SetTargetAtmosphere(selectedKey);
                }
            }
        }

        private void btn_Reset_Click(object b, EventArgs c) {
            m_AtmosphereManager.ResetFTM();
        }

        private void EnvironmentEffect_Click(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                EffectResource lEffectResource = lSelectionSet[0] as EffectResource;

                if (lEffectResource != null) {
                    // Unlike materials and sounds, the effect is stored by name rather than by
                    // GUID.
                    m_AtmosphereManager.SetProperty(((Button)sender).Name, lEffectResource.Name);
                    EnvironmentEffectLabel.Text = lEffectResource.Name;
                }
            }

        }
        #endregion

        private void btn_Add_Click(object b, EventArgs c) {
            CreateAtmospherePanel diag = new CreateAtmospherePanel();

            if (diag.ShowDialog() == DialogResult.OK) {
                string atmosphere = diag.GetAtmosphereName();

                m_AtmosphereManager.AddNewAtmosphere(atmosphere);
            }
        }
        private void OnSetMusicClick(object sender, EventArgs e) {
            SelectionSet lSelectionSet = SelectionManager.Instance.CurrentSelection;
            if (lSelectionSet.Count == 1) {
                SoundResource soundRes = lSelectionSet[0] as SoundResource;
                if (soundRes != null) {
                    Guid lGuid = soundRes.GUID;
                    // Sound buttons use their Tag as the property key rather than their Name, so
                    // Tag must hold "Music" or "AmbientSound" to match the clear handlers.
                    this.m_AtmosphereManager.SetProperty(
                        ((Button)sender).Tag.ToString(),
                        lGuid.ToString()
                        );

                    lblMusic.Text = soundRes.Name;
                }

            }
        }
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
            // An empty string marks no music; the label is not reset here.
            this.m_AtmosphereManager.SetProperty("Music", "");
        }
        private void OnClearAmbientSound(object sender, EventArgs e) {
            this.m_AtmosphereManager.SetProperty("AmbientSound", "");
        }

        /// <summary>
        /// The base class is still disposed when DisposeComponents throws.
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
