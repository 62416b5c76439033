/*
 * Confirmation dialog that selects every registered entity exposing the property held by the
 * PropertyEnumerator. When Select is clicked, each entity is checked by reflection for a public
 * property of that name and, if the checkbox is ticked, for a value equal to the enumerator's
 * current value. The progress bar advances once per entity. The resulting set is passed by ref to
 * the SideBarService, which may change it, and it then replaces the current selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using VisualHint.SmartPropertyGrid;

namespace AlnoTix
{
    public class SideBarEntityWithPropertySelectForm : Form
    {
        PropertyEnumerator m_PropertyEnum;

        public SideBarEntityWithPropertySelectForm(PropertyEnumerator propEnum)
        {
            m_PropertyEnum = propEnum;

            // Stays false if InitializeComponent or the Select call throws, so the finally block
            // disposes the half-built form before the exception propagates.
            bool needsFix = false;

            try
            {
                this.InitializeComponent();

                // A zero-length selection at position 0 leaves the read-only message
                // unhighlighted.
                this.textBox2.Select(0, 0);

                needsFix = true;
            }
            finally
            {
                if (!needsFix)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.cbSameValue = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(281, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClicked);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(215, 98);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 25);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.OnBtnSelectClicked);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(13, 99);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(196, 23);
            this.progressBar1.TabIndex = 3;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(12, 12);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(329, 58);
            this.textBox2.TabIndex = 0;
            this.textBox2.Text = "Are you sure you want to select all entities with this property? This needs to i" +
                "terate over every entity in the scene and can take a while.";
            // 
            // cbSameValue
            // 
            this.cbSameValue.AutoSize = true;
            this.cbSameValue.Checked = true;
            this.cbSameValue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSameValue.Location = new System.Drawing.Point(13, 76);
            this.cbSameValue.Name = "cbSameValue";
            this.cbSameValue.Size = new System.Drawing.Size(143, 17);
            this.cbSameValue.TabIndex = 4;
            this.cbSameValue.Text = "Only select if same value";
            this.cbSameValue.UseVisualStyleBackColor = true;
            // 
            // SideBarEntityWithPropertySelectForm
            // 
            this.ClientSize = new System.Drawing.Size(353, 133);
            this.Controls.Add(this.cbSameValue);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.textBox2);
            this.Name = "SideBarEntityWithPropertySelectForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Compare

        /// <summary>
        /// Checks if both values are equal. 
        /// </summary>
        /// <param name="valueA"></param>
        /// <param name="valueB"></param>
        /// <returns>true if they are equal.</returns>
        public static bool AreValuesEqual(object valueA, object valueB)
        {
            // Nulls: both null reaches Object.Equals(null, null) and gives true, while exactly one
            // null gives false. Comparable values must have the same runtime type, so int 1 and
            // long 1 give false even though they are numerically equal. They must also compare as
            // 0 and pass Object.Equals. Values that are not IComparable are judged by
            // Object.Equals alone.
            bool retVal = false;

            IComparable cA = valueA as IComparable;
            IComparable cB = valueB as IComparable;

            // In debug builds this fires whenever either value is null or not IComparable,
            // including when both are null.
            System.Diagnostics.Debug.Assert(cA != null && cB != null,
                "Couldn't compare property values!");

            if (valueA == null && valueB != null ||
                valueA != null && valueB == null)
                retVal = false;
            else if (cA != null && (valueA.GetType() != valueB.GetType() || cA.CompareTo(cB) != 0))
                retVal = false;
            else if (!Object.Equals(valueA, valueB))
                retVal = false;
            else
                retVal = true;

            return retVal;
        }
        #endregion

        private void OnBtnSelectClicked(object sender, EventArgs e)
        {
            IEnumerable<Entity> entities = EntityRegistry.Instance.RegisteredObjects;
            SelectionManager sel = SelectionManager.Instance;
            SelectionSet ss = new SelectionSet();

            progressBar1.Value = 0;
            progressBar1.Step = 1;
            progressBar1.Minimum = 0;
            // The maximum comes from the registry count, while each enumerated entity steps the
            // bar once.
            progressBar1.Maximum = EntityRegistry.Instance.GetEntityCount();

            foreach (Entity e2 in entities)
            {
                bool add = false;
                // The lookup is made on each entity's runtime type by name only, so unrelated
                // entity types that have a property with the same name also match.
                PropertyInfo pi = e2.GetType().GetProperty(m_PropertyEnum.Property.Name);

                if (cbSameValue.Checked)
                {
                    if (pi != null)
                    {
                        // Compared against the value currently shown for the property, re-read for
                        // every entity.
                        object val = pi.GetValue(e2, null);
                        if (AreValuesEqual(val, m_PropertyEnum.Property.Value.GetValue()))
                        {
                            add = true;
                        }
                    }
                }
                else
                {
                    if (pi != null)
                        add = true;
                }

                if (add)
                    ss.Add(e2);

                progressBar1.PerformStep();
            }

            SideBarService sideBarService = null;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                sideBarService = (SideBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SideBarService));
            // The set is passed by ref, so the service may add to it, remove from it or replace it
            // before the selection is applied.
            sideBarService.CallSelectObjectsWithProperty(this, m_PropertyEnum.Property.Name, m_PropertyEnum.Property.Value.GetValue(),
                cbSameValue.Checked, ref ss);

            // Clearing first makes the found set replace the existing selection instead of adding
            // to it.
            sel.DeselectAll(this, false);
            sel.Select(ss, true);
        }

        private void OnBtnCancelClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The try/finally makes sure base.Dispose still runs if disposing the component
                // container throws.
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.CheckBox cbSameValue;

    }
}
