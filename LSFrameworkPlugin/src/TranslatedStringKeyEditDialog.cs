/*
 * Modal editor for one string entry: a multiline box holds the text, and a read-only speaker box
 * beneath it opens a speaker picker when clicked. The caller first passes the available speakers
 * and the current speaker text to SetSpeakers, then shows the dialog, then reads back GetText and
 * GetSpeakers. The nested box keeps two lists: the full set offered to the picker, and the chosen
 * subset, whose ToString form is what the box displays and what GetSpeakers returns.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace DortaLor
{
	/// <summary>
	/// Dialog for editing a translated string and its speakers.
	/// </summary>
	public class TranslatedStringKeyEditDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Speaker list control
        /// </summary>
        public class EditSpeakerListTextBox : TextBox
        {
            private MSpeakerList m_SpeakerList;//Shows all Speakers
            private MSpeakerList m_CurrentSpeakerList;//Shows only all speakers being used

            public EditSpeakerListTextBox()
			{
				// Starts with an empty available list, so a click before SetAvailableSpeakers
				// still has a list to hand to the picker; the current list stays null until one of
				// the setters runs.
				m_SpeakerList = new MSpeakerList();
            }

			/// <summary>
			/// Current speakers
			/// </summary>
			public MSpeakerList CurrentSpeakers
			{
                get
                {
					return m_CurrentSpeakerList;
                }
                set
                {
					// Stores a list built from value rather than value itself, and refreshes the
					// displayed text from it.
					m_CurrentSpeakerList = new MSpeakerList(value);
					Text = value.ToString();
                }
            }

			public void SetCurrentSpeakers(String text)
            {
				// Goes through the property setter, so the displayed text is rebuilt from the
				// parsed list rather than shown exactly as passed in.
				CurrentSpeakers = new MSpeakerList(text);
			}


			public void SetAvailableSpeakers(MSpeakerList speakers)
			{
				m_SpeakerList = new MSpeakerList(speakers);
			}


			protected override void OnClick(EventArgs e)
			{
				SpeakerListEditorDialog Editor = new SpeakerListEditorDialog();

				Editor.SetData("Speakers", m_SpeakerList, m_CurrentSpeakerList);
                // The picker's result replaces the current list only on OK; on any other close the
                // previous list stays. The text is refreshed either way.
                if (Editor.ShowDialog() == DialogResult.OK)
                {
					m_CurrentSpeakerList = Editor.GetData();
                }

				Text = m_CurrentSpeakerList.ToString();
				
				base.OnClick(e);
            }

			

        }

        private System.Windows.Forms.TextBox tbEdit;

        //Speakers
        private System.Windows.Forms.Label lblSpeaker;
		private EditSpeakerListTextBox txtSpeaker;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TranslatedStringKeyEditDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public void SetText(string text)
        {
            tbEdit.Text = text;
            // Puts the caret after the last character, so typing continues at the end of the
            // existing text.
            tbEdit.SelectionStart = tbEdit.Text.Length;
        }

        public string GetText()
        {
            return (tbEdit.Text);
        }


		/// <summary>
		/// Builds the available list from the plain strings, then sets the current speakers from
		/// their text form; each call replaces both lists.
		/// </summary>
		public void SetSpeakers(List<string> list, String currentSpeaker)
		{
			MSpeakerList speakers = new MSpeakerList();

			foreach(string speaker in list)
			{
				speakers.Add(speaker);
			}

			//Add all Speakers
			txtSpeaker.SetAvailableSpeakers(speakers);

			//Set current speaker
			txtSpeaker.SetCurrentSpeakers(currentSpeaker);			
		}

		public String GetSpeakers()
		{
			// Returns the displayed text, which after a picker OK is the ToString form of the
			// chosen list.
			return txtSpeaker.Text;
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tbEdit = new System.Windows.Forms.TextBox();
            this.lblSpeaker = new System.Windows.Forms.Label();
            this.txtSpeaker = new TranslatedStringKeyEditDialog.EditSpeakerListTextBox();
            this.SuspendLayout();
            // 
            // tbEdit
            // 
            this.tbEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbEdit.Location = new System.Drawing.Point(0, 0);
            this.tbEdit.Multiline = true;
            this.tbEdit.Name = "tbEdit";
            this.tbEdit.Size = new System.Drawing.Size(483, 283);
            this.tbEdit.TabIndex = 0;
            // 
            // lblSpeaker
            // 
            this.lblSpeaker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSpeaker.AutoSize = true;
            this.lblSpeaker.Location = new System.Drawing.Point(8, 291);
            this.lblSpeaker.Name = "lblSpeaker";
            this.lblSpeaker.Size = new System.Drawing.Size(50, 13);
            this.lblSpeaker.TabIndex = 1;
            this.lblSpeaker.Text = "Speaker:";
            // 
            // txtSpeaker
            // 
            this.txtSpeaker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSpeaker.Location = new System.Drawing.Point(64, 288);
            this.txtSpeaker.Name = "txtSpeaker";
            this.txtSpeaker.ReadOnly = true;
            this.txtSpeaker.Size = new System.Drawing.Size(408, 20);
            this.txtSpeaker.TabIndex = 2;
            // 
            // TranslatedStringKeyEditDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 312);
            this.Controls.Add(this.txtSpeaker);
            this.Controls.Add(this.lblSpeaker);
            this.Controls.Add(this.tbEdit);
            this.MinimizeBox = false;
            this.Name = "TranslatedStringKeyEditDialog";
            this.ShowIcon = false;
            this.Text = "Edit";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
