/*
 * A borderless window shows one script parameter (scope, name, value, type) of the object
 * identified by a 64-bit handle, re-read from the script debugger's data on every update. The
 * owner calls UpdateAndCheckClose each tick with the elapsed time and closes the form itself when
 * it returns true. The mouse handlers and UpdateAndCheckClose share m_IsInFocus and
 * m_TimeTillClose: while the pointer is over the form the countdown cannot close it, and leaving
 * resets the countdown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class ScriptParameterHoverForm
        : Form
    {
        /// <summary>
        /// Starts at zero, so unless the caller sets TimeTillClose, the first update closes an
        /// unhovered form.
        /// </summary>
        private float m_TimeTillClose = 0.0f;
        /// <summary>
        /// Becomes false only when the pointer is outside the whole client area, not when it merely
        /// crosses onto a child control.
        /// </summary>
        private bool m_IsInFocus = false;
        /// <summary>
        /// These three values are the lookup key; UpdateData needs both the name and the scope to
        /// match exactly.
        /// </summary>
        private UInt64 m_ObjectHandle;
        private string m_ParameterName;
        private string m_ParameterScope;

        private Label m_ScopeLabel;
        private Label m_NameLabel;
        private Label m_ValueLabel;
        private Label m_TypeLabel;
        private TextBox m_ScopeTextBox;
        private TextBox m_ValueTextBox;
        private TextBox m_TypeTextBox;
        private TextBox m_NameTextBox;
        private System.ComponentModel.Container components;

        public ScriptParameterHoverForm(UInt64 objectHandle, string parameterName, string parameterScope)
        {
            m_ObjectHandle = objectHandle;
            m_ParameterName = parameterName;
            m_ParameterScope = parameterScope;

            try
            {
                InitializeComponent();

                // Focus is undesirably set in InitializeComponent, so we move it here.
                m_ScopeLabel.Select();
            }
            catch
            {
                // Releases the partly built form before rethrowing.
                Dispose();
                throw;
            }
        }

        public float TimeTillClose
        {
            get { return m_TimeTillClose; }
            set { m_TimeTillClose = value; }
        }

        public bool IsInFocus
        {
            get { return m_IsInFocus; }
        }

        public bool UpdateAndCheckClose(float elapsedTime)
        {
            // The countdown keeps running while hovered, so it may already be negative and the
            // form closes as soon as the pointer leaves.
            m_TimeTillClose -= elapsedTime;
            // The test is strictly less than zero. For example, starting at 0.1 with 0.04-second
            // ticks, the countdown goes 0.06, then 0.02, then -0.02, and only that third tick
            // closes an unhovered form.
            bool shouldClose = !m_IsInFocus && m_TimeTillClose < 0.0f;

            if (!shouldClose)
            {
                // Data is refreshed only while the form stays open; a false result closes it even
                // while hovered.
                shouldClose = !UpdateData();
            }

            return shouldClose;
        }

        /// <summary>
        /// Shows the parameter's scope, name, value and type as the game last reported them for
        /// the object; false when it has no such parameter.
        /// </summary>
        private unsafe bool UpdateData()
        {
            ls.ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(m_ObjectHandle);
            // A null debug record ends the loop at once, so UpdateData returns false. The first
            // matching parameter wins, and any later duplicates are ignored.
            for (int i = 0; debugData != null && i < debugData->ParamCount; ++i)
            {
                ls.ScriptDebugParam* param = &debugData->Params[i];
                if (new string(param->Name.mData) == m_ParameterName && new string(param->Scope.mData) == m_ParameterScope)
                {
                    m_ScopeTextBox.Text = m_ParameterScope;
                    m_NameTextBox.Text = m_ParameterName;
                    // Value and type are copied on every successful update, so the boxes follow
                    // changes the game reports.
                    m_ValueTextBox.Text = new string(param->Value.mData);
                    m_TypeTextBox.Text = new string(param->Type.mData);
                    return true;
                }
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds four label and read-only text box rows, 25 pixels apart. MouseEnter is hooked on
        /// the form only, while MouseLeave is hooked on the form and on every child.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ScopeLabel = new Label();
            this.m_NameLabel = new Label();
            this.m_ValueLabel = new Label();
            this.m_TypeLabel = new Label();
            this.m_ScopeTextBox = new TextBox();
            this.m_ValueTextBox = new TextBox();
            this.m_TypeTextBox = new TextBox();
            this.m_NameTextBox = new TextBox();
            this.SuspendLayout();
            //
            // m_ScopeLabel
            //
            this.m_ScopeLabel.AutoSize = true;
            this.m_ScopeLabel.Location = new Point(12, 9);
            this.m_ScopeLabel.Name = "m_ScopeLabel";
            this.m_ScopeLabel.Size = new Size(38, 13);
            this.m_ScopeLabel.TabIndex = 0;
            this.m_ScopeLabel.Text = "Scope";
            //
            // m_NameLabel
            //
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.Location = new Point(12, 34);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new Size(35, 13);
            this.m_NameLabel.TabIndex = 1;
            this.m_NameLabel.Text = "Name";
            //
            // m_ValueLabel
            //
            this.m_ValueLabel.AutoSize = true;
            this.m_ValueLabel.Location = new Point(12, 59);
            this.m_ValueLabel.Name = "m_ValueLabel";
            this.m_ValueLabel.Size = new Size(34, 13);
            this.m_ValueLabel.TabIndex = 2;
            this.m_ValueLabel.Text = "Value";
            //
            // m_TypeLabel
            //
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.Location = new Point(12, 84);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new Size(31, 13);
            this.m_TypeLabel.TabIndex = 3;
            this.m_TypeLabel.Text = "Type";
            //
            // m_ScopeTextBox
            //
            this.m_ScopeTextBox.Location = new Point(57, 6);
            this.m_ScopeTextBox.Name = "m_ScopeTextBox";
            this.m_ScopeTextBox.ReadOnly = true;
            this.m_ScopeTextBox.Size = new Size(256, 20);
            this.m_ScopeTextBox.TabIndex = 4;
            //
            // m_ValueTextBox
            //
            this.m_ValueTextBox.Location = new Point(57, 56);
            this.m_ValueTextBox.Name = "m_ValueTextBox";
            this.m_ValueTextBox.ReadOnly = true;
            this.m_ValueTextBox.Size = new Size(256, 20);
            this.m_ValueTextBox.TabIndex = 5;
            //
            // m_TypeTextBox
            //
            this.m_TypeTextBox.Location = new Point(57, 81);
            this.m_TypeTextBox.Name = "m_TypeTextBox";
            this.m_TypeTextBox.ReadOnly = true;
            this.m_TypeTextBox.Size = new Size(256, 20);
            this.m_TypeTextBox.TabIndex = 6;
            //
            // m_NameTextBox
            //
            this.m_NameTextBox.Location = new Point(57, 31);
            this.m_NameTextBox.Name = "m_NameTextBox";
            this.m_NameTextBox.ReadOnly = true;
            this.m_NameTextBox.Size = new Size(256, 20);
            this.m_NameTextBox.TabIndex = 7;
            //
            // ScriptParameterHoverForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(325, 106);
            this.Controls.Add(this.m_NameTextBox);
            this.Controls.Add(this.m_TypeTextBox);
            this.Controls.Add(this.m_ValueTextBox);
            this.Controls.Add(this.m_ScopeTextBox);
            this.Controls.Add(this.m_TypeLabel);
            this.Controls.Add(this.m_ValueLabel);
            this.Controls.Add(this.m_NameLabel);
            this.Controls.Add(this.m_ScopeLabel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ScriptParameterHoverForm";
            this.Text = "ScriptParameterHoverForm";
            this.MouseEnter += new EventHandler(this.OnMouseEnter);
            this.MouseLeave += new EventHandler(this.OnMouseLeave);
            foreach (Control control in this.Controls)
                control.MouseLeave += new EventHandler(this.OnMouseLeave);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            // Entering only raises the flag. The countdown keeps running underneath it.
            m_IsInFocus = true;
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the pointer moves onto a child label or text box, so
            // focus is only dropped once the pointer is really outside the form.
            Point mousePosition = PointToClient(Control.MousePosition);
            // PointToClient puts the pointer into the same client coordinates that ClientRectangle
            // uses.
            if (!ClientRectangle.Contains(mousePosition))
            {
                m_IsInFocus = false;
                // Leaving gives a 0.1 second grace period, however much of the earlier countdown
                // remained.
                m_TimeTillClose = 0.1f;
            }
        }
    }
}
