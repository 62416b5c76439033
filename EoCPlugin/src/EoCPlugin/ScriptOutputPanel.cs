/*
 * Shows timestamped script messages in a docked, read-only rich text box and copies each message
 * to a text file next to the executing assembly. The constructor builds the controls and deletes
 * any log file left from earlier. AddMessage moves calls from other threads onto the UI thread,
 * then appends the text, keeps the user's selection and writes to the file. The clear button
 * empties only the box, not the file. Showing and disposing the panel report to the parent debug
 * panel when one was given.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ls;
using BelraLor;
using AlnoTix;
using Path = BelraLor.Path;

namespace EoCPlugin
{
    public class ScriptOutputPanel : DockContent
    {
        private delegate void AddMessageCallback(string message);

        /// <summary>
        /// Static, so every instance shares one path, and each new panel deletes the file again.
        /// </summary>
        private static string s_LogFile = null;

        private ScriptDebugPanel m_ParentDebugPanel = null;

        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutPanel;
        private System.Windows.Forms.RichTextBox m_OutputRichTextBox;
        private System.Windows.Forms.Button m_ClearOutputButton;
        private System.Windows.Forms.ToolTip m_ClearLogToolTip;
        private System.ComponentModel.IContainer components;


        public ScriptOutputPanel(ScriptDebugPanel parentDebugPanel)
        {
            m_ParentDebugPanel = parentDebugPanel;

            // Load content
            //
            try
            {
                InitializeComponent();

                // Remove old log
                //
                s_LogFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "ScriptOutput.txt";
                if (BelraLor.IO.File.Exists((Path)s_LogFile))
                {
                    BelraLor.IO.File.Delete((Path)s_LogFile);
                }
            }
            catch
            {
                // Disposes the partly built controls before the original exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }


        public void AddMessage(string message)
        {
            if (!InvokeRequired && !m_OutputRichTextBox.InvokeRequired)
            {
                // Get stuff before update
                //
                int prevSelectionStart = m_OutputRichTextBox.SelectionStart;
                int prevSelectionLength = m_OutputRichTextBox.SelectionLength;
                // A caret at or next to the end, such as position 40 in 40 characters, counts as
                // no selection, so new output is followed instead of the caret being moved back.
                if ((prevSelectionStart + 1) >= m_OutputRichTextBox.Text.Length)
                {
                    prevSelectionLength = 0;
                    prevSelectionStart = 0;
                }

                // Append text
                //
                string logMessage = DateTime.Now.ToString("hh:mm:ss.fff") + ": " + message + Environment.NewLine;
                m_OutputRichTextBox.AppendText(logMessage);
                m_OutputRichTextBox.ScrollToCaret();
                // Only a real earlier selection is restored, after the scroll to the new end.
                if (prevSelectionStart != 0 ||
                    prevSelectionLength != 0)
                {
                    m_OutputRichTextBox.SelectionStart = prevSelectionStart;
                    m_OutputRichTextBox.SelectionLength = prevSelectionLength;
                }

                // Log to file
                //
                try
                {
                    BelraLor.IO.File.AppendAllText((Path)s_LogFile, logMessage);
                }
                catch (Exception ex)
                {
                    // A failed file write is reported and not thrown, so the message stays visible
                    // in the box.
                    ToolFramework.Instance.MessageService.PostErrorMessage("Cannot write to output file \"" + s_LogFile + "\". Reason: " + ex.Message);
                }
            }
            else
            {
                AddMessageCallback cb = new AddMessageCallback(AddMessage);
                Object[] args = new Object[] { message };
                // Queued without waiting, then AddMessage runs again on the UI thread, where the
                // first branch is taken.
                BeginInvoke(cb, args);
            }
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptOutputPanel));
            this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_OutputRichTextBox = new System.Windows.Forms.RichTextBox();
            this.m_ClearOutputButton = new System.Windows.Forms.Button();
            this.m_ClearLogToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_FlowLayoutPanel
            // 
            this.m_FlowLayoutPanel.Controls.Add(this.m_ClearOutputButton);
            this.m_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_FlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            this.m_FlowLayoutPanel.Size = new System.Drawing.Size(298, 32);
            this.m_FlowLayoutPanel.TabIndex = 0;
            // 
            // m_OutputRichTextBox
            // 
            this.m_OutputRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_OutputRichTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OutputRichTextBox.HideSelection = false;
            this.m_OutputRichTextBox.Location = new System.Drawing.Point(0, 32);
            this.m_OutputRichTextBox.Name = "m_OutputRichTextBox";
            this.m_OutputRichTextBox.ReadOnly = true;
            this.m_OutputRichTextBox.Size = new System.Drawing.Size(298, 243);
            this.m_OutputRichTextBox.TabIndex = 1;
            this.m_OutputRichTextBox.Text = "";
            this.m_OutputRichTextBox.WordWrap = false;
            // 
            // m_ClearOutputButton
            // 
            this.m_ClearOutputButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ClearOutputButton.BackgroundImage")));
            this.m_ClearOutputButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_ClearOutputButton.Location = new System.Drawing.Point(3, 3);
            this.m_ClearOutputButton.Name = "m_ClearOutputButton";
            this.m_ClearOutputButton.Size = new System.Drawing.Size(23, 22);
            this.m_ClearOutputButton.TabIndex = 0;
            this.m_ClearOutputButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_ClearLogToolTip.SetToolTip(this.m_ClearOutputButton, "Clear output");
            this.m_ClearOutputButton.UseVisualStyleBackColor = true;
            this.m_ClearOutputButton.Click += new System.EventHandler(this.OnClearOutputButtonClick);
            // 
            // ScriptOutputPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 275);
            this.Controls.Add(this.m_OutputRichTextBox);
            this.Controls.Add(this.m_FlowLayoutPanel);
            this.Name = "ScriptOutputPanel";
            this.Text = "Output";
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.m_FlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
            {
                if (m_ParentDebugPanel != null)
                {
                    // A panel that becomes visible makes itself the parent's current panel.
                    m_ParentDebugPanel.CurrentPanel = this;
                }

                // Always scroll to bottom
                m_OutputRichTextBox.ScrollToCaret();
            }
        }

        private void OnClearOutputButtonClick(object sender, EventArgs e)
        {
            m_OutputRichTextBox.Clear();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_ParentDebugPanel != null)
                {
                    // Removes the output panel entry from the parent when this panel is disposed.
                    m_ParentDebugPanel.RemovePanel(EDebugPanelType.DEBUG_PANEL_OUTPUT);
                }
            }
            base.Dispose(disposing);
        }
    }
}
