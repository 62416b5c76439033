using System;
using System.Reflection;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class AtmospherePanel
    {
        /// <summary>
        /// Fills the controls from the manager: each control named after a setting shows its value
        /// (boxes and sliders the number, check boxes the flag, colour buttons the colour). With
        /// updateAtmosphereList the drop-down of atmospheres is rebuilt as well.
        /// </summary>
        public void UpdateProperties(bool updateAtmosphereList)
        {
            if (m_AtmosphereManager == null)
                return;
            m_Updating = true;
            try
            {
                if (updateAtmosphereList)
                {
                    atmosphereSettingDropDown.Items.Clear();
                    foreach (string name in m_AtmosphereManager.AtmosphereNames)
                        atmosphereSettingDropDown.Items.Add(name);
                }
                if (m_AtmosphereManager.CurrentAtmosphere != null)
                    atmosphereSettingDropDown.SelectedItem = m_AtmosphereManager.CurrentAtmosphere;
                UpdateControls(this);
                EnvironmentEffectLabel.Text = string.IsNullOrEmpty(m_AtmosphereManager.EnvironmentEffect) ? "[Please select effect]" : m_AtmosphereManager.EnvironmentEffect;
                lblMusic.Text = SoundName(m_AtmosphereManager.Music);
                lblAmbientSound.Text = SoundName(m_AtmosphereManager.AmbientSound);
            }
            finally
            {
                m_Updating = false;
            }
        }

        /// <summary>
        /// The name of the sound resource that the GUID names, the GUID where it names none, or the
        /// label's placeholder where there is none.
        /// </summary>
        private static string SoundName(string guid)
        {
            Guid id;
            SoundResource sound = Guid.TryParse(guid, out id) ? ResourceManager.Instance.GetResource(id) as SoundResource : null;
            return sound != null ? sound.Name : string.IsNullOrEmpty(guid) ? "[Please select sound]" : guid;
        }

        private void UpdateControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                string name = control.Name;
                if (name.EndsWith("Numeric"))
                    name = name.Substring(0, name.Length - "Numeric".Length);
                PropertyInfo property = string.IsNullOrEmpty(name) ? null : typeof(MAtmosphereManager).GetProperty(name);
                object value = property != null && property.CanRead && property.GetIndexParameters().Length == 0 ? property.GetValue(m_AtmosphereManager, null) : null;
                if (value != null)
                {
                    NumericUpDown number = control as NumericUpDown;
                    TrackBar slider = control as TrackBar;
                    CheckBox check = control as CheckBox;
                    if (number != null && value is float)
                        number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, (decimal)(float)value));
                    else if (slider != null && value is float)
                        slider.Value = Math.Max(slider.Minimum, Math.Min(slider.Maximum, (int)(float)value));
                    else if (check != null && value is bool)
                        check.Checked = (bool)value;
                    else if (control is Button && value is System.Drawing.Color)
                        control.BackColor = (System.Drawing.Color)value;
                }
                UpdateControls(control);
            }
        }

        private void DisposeComponents()
        {
            ReleaseResources();
        }

        private void CShadowVisualize_CheckedChanged(object sender, EventArgs e)
        {
            m_AtmosphereManager.CShadowVisualize = CShadowVisualize.Checked;
        }

        private void OnStopAmbient(object sender, EventArgs e)
        {
            m_AtmosphereManager.StopAmbientSound();
        }

        private void OnStopMusic(object sender, EventArgs e)
        {
            m_AtmosphereManager.StopMusic();
        }

        /// <summary>
        /// Hands a setting changed in one of the panel's editors to the manager, as one undoable
        /// step; ignored while the panel fills its controls.
        /// </summary>
        public void SetProperty(string propertyName, object value)
        {
            if (!m_Updating && m_AtmosphereManager != null)
                m_AtmosphereManager.SetProperty(propertyName, value);
        }
    }
}
