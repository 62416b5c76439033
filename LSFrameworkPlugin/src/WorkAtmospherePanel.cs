/*
 * Lets the editor user pick one of three work atmosphere modes, off, an atmosphere or an
 * atmosphere trigger, through radio buttons and two drop-down lists, and keeps the chosen ids in
 * fields. The editor host takes its mode callbacks from the handler properties, and starting a
 * client editor refreshes the trigger list. GetOverrideDefault and GetWorkAtmosphereUUID report
 * the current choice, and SaveSettings writes it to a text file beside the plugin assembly. The
 * two Set methods keep the atmosphere id and the trigger id in step through MAtmosphereManager.
 */
using BelraLor;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using EditorFramework.Interfaces;
using BelraLor.Controls;
using BelraLor.IO;
using Path = BelraLor.Path;
using UiLibrary.Styles;

namespace DortaLor
{
    /** \brief Tool panel to select the work atmosphere that the editor uses. */
    public partial class WorkAtmospherePanel : DockContentControl, IToolPanel
    {
        /// <summary>
        /// Holds only the file name; SaveSettings joins it to the directory of the executing
        /// assembly.
        /// </summary>
        private static string s_PreferencesFile = "WorkingAtmosphere.txt";

        private enum EWorkAtmosphereMode
        {
            Off,
            Atmosphere,
            AtmosphereTrigger
        }

        /// <summary>
        /// Starts as Off, so GetOverrideDefault returns false and SaveSettings writes an empty file
        /// until another mode is chosen.
        /// </summary>
        private EWorkAtmosphereMode m_WorkAtmosphereMode = EWorkAtmosphereMode.Off;
        private Label m_LabelDescription;
        private RadioButton m_RadioButtonOff;
        private RadioButton m_RadioButtonAtmosphere;
        private RadioButton m_RadioButtonAtmosphereTrigger;
        private ComboBox m_ComboBoxAtmospheres;
        private ComboBox m_ComboBoxAtmosphereTriggers;
        private Button m_ButtonRefreshAtmospheres;
        private Button m_ButtonRefreshAtmosphereTriggers;
        private string m_WorkAtmosphereUUID = "";
        private string m_WorkAtmosphereTriggerUUID = "";
        private List<KeyValuePair<string, string>> m_Atmospheres = new List<KeyValuePair<string, string>>();
        private List<KeyValuePair<string, string>> m_AtmosphereTriggers = new List<KeyValuePair<string, string>>();

        private bool m_IsRefreshingAtmospheres = false;
        private bool m_IsRefreshingAtmosphereTriggers = false;

        private System.ComponentModel.Container components;

        /** \brief Constructor. Simple setup and initializing of the service window. */
        public WorkAtmospherePanel()
        {
            // This call is required by the designer.
            this.InitializeComponent();
        }

        public void OnEditorModeActivated(object sender, EventArgs e)
        {
            
        }

        public void OnEditorModeDeactivated(object sender, EventArgs e)
        {

        }

        public void OnClientEditorModeActivated(object sender, EventArgs e)
        {
            // Only the trigger list is refreshed when a client editor starts; the atmosphere list
            // is not refreshed here.
            RefreshAtmosphereTriggers();
        }

        public void OnClientEditorModeDeactivated(object sender, EventArgs e)
        {

        }

        public bool GetOverrideDefault()
        {
            // True for both Atmosphere and AtmosphereTrigger modes, so only Off leaves the default
            // atmosphere in place.
            return m_WorkAtmosphereMode == EWorkAtmosphereMode.Atmosphere || m_WorkAtmosphereMode == EWorkAtmosphereMode.AtmosphereTrigger;
        }

        public string GetWorkAtmosphereUUID()
        {
            return m_WorkAtmosphereUUID;
        }

        public virtual System.Drawing.Image ButtonImage
        {
            get
            {
                return null;
            }
        }

        public virtual EventHandler EditorStartedHandler
        {
            get
            {
                // Each get creates a new delegate, but removing one still works, because
                // EventHandler equality compares the target and the method.
                return new EventHandler(OnEditorModeActivated);
            }
        }

        public virtual EventHandler EditorStoppedHandler
        {
            get
            {
                return new EventHandler(OnEditorModeDeactivated);
            }
        }

        public virtual EventHandler ClientEditorStartedHandler
        {
            get
            {
                return new EventHandler(OnClientEditorModeActivated);
            }
        }

        public virtual EventHandler ClientEditorStoppedHandler
        {
            get
            {
                return new EventHandler(OnClientEditorModeDeactivated);
            }
        }

        /** \brief Initializing the service window. */
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkAtmospherePanel));
            this.m_ComboBoxAtmospheres = new System.Windows.Forms.ComboBox();
            this.m_ButtonRefreshAtmospheres = new System.Windows.Forms.Button();
            this.m_LabelDescription = new System.Windows.Forms.Label();
            this.m_ComboBoxAtmosphereTriggers = new System.Windows.Forms.ComboBox();
            this.m_ButtonRefreshAtmosphereTriggers = new System.Windows.Forms.Button();
            this.m_RadioButtonOff = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonAtmosphere = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonAtmosphereTrigger = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // m_ComboBoxAtmospheres
            // 
            this.m_ComboBoxAtmospheres.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxAtmospheres.FormattingEnabled = true;
            this.m_ComboBoxAtmospheres.Location = new System.Drawing.Point(30, 95);
            this.m_ComboBoxAtmospheres.Name = "m_ComboBoxAtmospheres";
            this.m_ComboBoxAtmospheres.Size = new System.Drawing.Size(314, 21);
            this.m_ComboBoxAtmospheres.TabIndex = 0;
            this.m_ComboBoxAtmospheres.DropDown += new System.EventHandler(this.OnComboBoxDropDown);
            this.m_ComboBoxAtmospheres.SelectedIndexChanged += new System.EventHandler(this.OnWorkAtmosphereChanged);
            // 
            // m_ButtonRefreshAtmospheres
            // 
            this.m_ButtonRefreshAtmospheres.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonRefreshAtmospheres.Image = ((System.Drawing.Image)(resources.GetObject("m_ButtonRefreshAtmospheres.Image")));
            this.m_ButtonRefreshAtmospheres.Location = new System.Drawing.Point(350, 94);
            this.m_ButtonRefreshAtmospheres.Name = "m_ButtonRefreshAtmospheres";
            this.m_ButtonRefreshAtmospheres.Size = new System.Drawing.Size(23, 23);
            this.m_ButtonRefreshAtmospheres.TabIndex = 3;
            this.m_ButtonRefreshAtmospheres.UseVisualStyleBackColor = true;
            this.m_ButtonRefreshAtmospheres.Click += new System.EventHandler(this.OnButtonRefreshAtmospheres);
            // 
            // m_LabelDescription
            // 
            this.m_LabelDescription.AutoSize = true;
            this.m_LabelDescription.Location = new System.Drawing.Point(12, 9);
            this.m_LabelDescription.Name = "m_LabelDescription";
            this.m_LabelDescription.Size = new System.Drawing.Size(209, 13);
            this.m_LabelDescription.TabIndex = 4;
            this.m_LabelDescription.Text = "Select your work atmosphere for the editor:";
            this.m_LabelDescription.ForeColor = System.Drawing.Color.White;
            // 
            // m_ComboBoxAtmosphereTriggers
            // 
            this.m_ComboBoxAtmosphereTriggers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxAtmosphereTriggers.FormattingEnabled = true;
            this.m_ComboBoxAtmosphereTriggers.Location = new System.Drawing.Point(30, 145);
            this.m_ComboBoxAtmosphereTriggers.Name = "m_ComboBoxAtmosphereTriggers";
            this.m_ComboBoxAtmosphereTriggers.Size = new System.Drawing.Size(314, 21);
            this.m_ComboBoxAtmosphereTriggers.TabIndex = 5;
            this.m_ComboBoxAtmosphereTriggers.DropDown += new System.EventHandler(this.OnComboBoxDropDown);
            this.m_ComboBoxAtmosphereTriggers.SelectedIndexChanged += new System.EventHandler(this.OnWorkAtmosphereTriggerChanged);
            // 
            // m_ButtonRefreshAtmosphereTriggers
            // 
            this.m_ButtonRefreshAtmosphereTriggers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonRefreshAtmosphereTriggers.Image = ((System.Drawing.Image)(resources.GetObject("m_ButtonRefreshAtmosphereTriggers.Image")));
            this.m_ButtonRefreshAtmosphereTriggers.Location = new System.Drawing.Point(350, 144);
            this.m_ButtonRefreshAtmosphereTriggers.Name = "m_ButtonRefreshAtmosphereTriggers";
            this.m_ButtonRefreshAtmosphereTriggers.Size = new System.Drawing.Size(23, 23);
            this.m_ButtonRefreshAtmosphereTriggers.TabIndex = 7;
            this.m_ButtonRefreshAtmosphereTriggers.UseVisualStyleBackColor = true;
            this.m_ButtonRefreshAtmosphereTriggers.Click += new System.EventHandler(this.OnButtonRefreshAtmosphereTriggers);
            // 
            // m_RadioButtonOff
            // 
            this.m_RadioButtonOff.AutoSize = true;
            this.m_RadioButtonOff.Location = new System.Drawing.Point(12, 36);
            this.m_RadioButtonOff.Name = "m_RadioButtonOff";
            this.m_RadioButtonOff.Size = new System.Drawing.Size(200, 17);
            this.m_RadioButtonOff.TabIndex = 10;
            this.m_RadioButtonOff.TabStop = true;
            this.m_RadioButtonOff.Text = "Off (Uses the LevelData atmosphere)";
            this.m_RadioButtonOff.ForeColor = System.Drawing.Color.White;
            this.m_RadioButtonOff.UseVisualStyleBackColor = true;
            this.m_RadioButtonOff.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
            // 
            // m_RadioButtonAtmosphere
            // 
            this.m_RadioButtonAtmosphere.AutoSize = true;
            this.m_RadioButtonAtmosphere.Location = new System.Drawing.Point(12, 59);
            this.m_RadioButtonAtmosphere.Name = "m_RadioButtonAtmosphere";
            this.m_RadioButtonAtmosphere.Size = new System.Drawing.Size(363, 30);
            this.m_RadioButtonAtmosphere.TabIndex = 11;
            this.m_RadioButtonAtmosphere.Text = "Atmosphere (Sets a random trigger that matches this atmosphere active.\nShadows can" +
    " be black if no trigger exists with this atmosphere.)";
            this.m_RadioButtonAtmosphere.ForeColor = System.Drawing.Color.White;
            this.m_RadioButtonAtmosphere.UseVisualStyleBackColor = true;
            this.m_RadioButtonAtmosphere.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
            // 
            // m_RadioButtonAtmosphereTrigger
            // 
            this.m_RadioButtonAtmosphereTrigger.AutoSize = true;
            this.m_RadioButtonAtmosphereTrigger.Location = new System.Drawing.Point(12, 122);
            this.m_RadioButtonAtmosphereTrigger.Name = "m_RadioButtonAtmosphereTrigger";
            this.m_RadioButtonAtmosphereTrigger.Size = new System.Drawing.Size(324, 17);
            this.m_RadioButtonAtmosphereTrigger.TabIndex = 12;
            this.m_RadioButtonAtmosphereTrigger.Text = "Atmosphere Trigger (Sets this trigger and it\'s atmosphere active)";
            this.m_RadioButtonAtmosphereTrigger.ForeColor = System.Drawing.Color.White;
            this.m_RadioButtonAtmosphereTrigger.UseVisualStyleBackColor = true;
            this.m_RadioButtonAtmosphereTrigger.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
            // 
            // WorkAtmospherePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 181);
            this.Controls.Add(this.m_RadioButtonAtmosphereTrigger);
            this.Controls.Add(this.m_RadioButtonAtmosphere);
            this.Controls.Add(this.m_RadioButtonOff);
            this.Controls.Add(this.m_ButtonRefreshAtmosphereTriggers);
            this.Controls.Add(this.m_ComboBoxAtmosphereTriggers);
            this.Controls.Add(this.m_LabelDescription);
            this.Controls.Add(this.m_ButtonRefreshAtmospheres);
            this.Controls.Add(this.m_ComboBoxAtmospheres);
            this.Name = "WorkAtmospherePanel";
            this.Text = "Work Atmosphere Panel";
            this.BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /** \brief Save work atmosphere settings next to the plugin assembly as a permanent file. */
        private void SaveSettings()
        {
            // Builds the path by joining the assembly's folder and the file name with a backslash.
            string strFilePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + s_PreferencesFile;

            string strBuffer = "";
            // Off falls to the default case and writes an empty string, which still overwrites any
            // earlier saved choice.
            switch (m_WorkAtmosphereMode)
            {
                case EWorkAtmosphereMode.AtmosphereTrigger:
                    {
                        // Trigger mode saves both ids separated by a semicolon; for example,
                        // atmosphere id A and trigger id T give "A;T".
                        strBuffer += m_WorkAtmosphereUUID + ";" + m_WorkAtmosphereTriggerUUID;
                        break;
                    }
                case EWorkAtmosphereMode.Atmosphere:
                    {
                        // Atmosphere mode saves only the atmosphere id, with no semicolon.
                        strBuffer += m_WorkAtmosphereUUID;
                        break;
                    }
                default:
                    break;
            }

            File.WriteAllText((Path)strFilePath, strBuffer);
        }

        private void SetAtmosphereUUIDFromTrigger()
        {
            // Derives the atmosphere id from the chosen trigger, so this must run after
            // m_WorkAtmosphereTriggerUUID has been set.
            m_WorkAtmosphereUUID = MAtmosphereManager.GeAtmUUIDFromAtmTriggerUUID(m_WorkAtmosphereTriggerUUID);
        }

        private void SetTriggerUUIDFromAtmosphere()
        {
            // Works in the opposite direction, picking the trigger id that matches the chosen
            // atmosphere, so m_WorkAtmosphereUUID must be set first.
            m_WorkAtmosphereTriggerUUID = MAtmosphereManager.GetMatchingAtmTriggerUUIDFromAtmUUID(m_WorkAtmosphereUUID);
        }

        private void OnButtonRefreshAtmospheres(System.Object sender, System.EventArgs e)
        {
            RefreshAtmospheres();
        }

        private void OnButtonRefreshAtmosphereTriggers(System.Object sender, System.EventArgs e)
        {
            RefreshAtmosphereTriggers();
        }

        /** \brief Clean up any resources being used. */
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    components?.Dispose();
                }
                finally
                {
                    // Placed in finally so the base control is still disposed if disposing the
                    // components throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
