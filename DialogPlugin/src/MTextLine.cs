/*
 * Holds one line of tagged dialog text in two forms: MTaggedTextLine is a plain value object with
 * text, translation, stub flag and handle, exposed to a property grid. MTextLine is a user control
 * that edits one line in a rich text box. SetHTMLText stores the tagged input and shows it as RTF
 * through GlobalFunctions, and GetHTMLText converts the box's RTF back to tagged text. The box's
 * Enabled state doubles as the view flag: disabled means the read-only translation is on screen.
 * Focus entering takes an RTF snapshot; focus leaving compares against it, re-marks the line as
 * stub and raises TextUpdated.
 */
using System;
using System.ComponentModel;

namespace AlreRio
{
	using System.Windows.Forms;
	using System.Drawing;
	using VisualHint.SmartPropertyGrid;

    [TypeConverter(typeof(MDescriptConverter))]
	public class MTaggedTextLine
	{
        /// <summary>
        /// Copies all four fields; the strings are immutable, so the copy cannot be changed through
        /// the original.
        /// </summary>
        public MTaggedTextLine(MTaggedTextLine other)
        {
            m_Stub = other.m_Stub;
            m_Text = other.m_Text;
            m_TranslatedText = other.m_TranslatedText;
            m_StringHandle = other.m_StringHandle;
        }

        /// <summary>
        /// Starts every string empty rather than null, which Equals relies on when it calls Equals
        /// on each field.
        /// </summary>
        public MTaggedTextLine()
        {
            m_Text = "";
            m_TranslatedText = "";
            m_Stub = true;
            m_StringHandle = "";
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MTaggedTextLine tagTextLine = obj as MTaggedTextLine;
            if (tagTextLine == null)
                return false;

            // Two lines are equal only when all four fields match by value, with case-sensitive
            // ordinal string comparison.
            return (m_Stub.Equals(tagTextLine.m_Stub)
                    && m_Text.Equals(tagTextLine.m_Text)
                    && m_TranslatedText.Equals(tagTextLine.m_TranslatedText)
                    && m_StringHandle.Equals(tagTextLine.m_StringHandle));
        }

		[Description("The actual text.")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public String Text
		{
			get {return m_Text;}
			set {m_Text = value;}
		}

		[ReadOnly(true)]
		[Browsable(false)]
		public String TranslatedText
		{
			get { return m_TranslatedText; }
			set { m_TranslatedText = value; }
		}

		[Description("Whether or not this text is stub.")]
		[PropertyLook(typeof(PropertyCheckboxLook))]
		[PropertyFeel("checkbox")]
		public Boolean Stub
		{
			get {return m_Stub;}
			set {m_Stub = value;}
		}

		[Browsable(false)]
		public String StringHandle
		{
			get {return m_StringHandle;}
			set {m_StringHandle = value;}
		}

		private string m_Text;
		private string m_TranslatedText;
		private bool m_Stub;
		private string m_StringHandle;

	}

    public partial class MTextLine: UserControl
    {
        public event System.EventHandler OnSelected;
        public event System.EventHandler TextUpdated;
        public event System.EventHandler OnTextSelectionChanged;

        public RichTextBox RichTextBox
        {
            get { return this.m_Text; }
        }

        public bool Selected
        {
            get { return this.m_Selected; }
        }

        public bool CanBeDeleted
        {
            set {this.m_Remove.Enabled = value; }
        }

        /// <summary>
        /// WM_PARENTNOTIFY whose low word of wParam is WM_LBUTTONDOWN means a child control was
        /// clicked. Taking focus then fires Enter, so the line becomes selected even when the click
        /// lands on the checkbox or button. The message still goes to the base handler afterwards.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_PARENTNOTIFY = 0x0210;
            const int WM_LBUTTONDOWN = 0x0201;

            if (m.Msg == WM_PARENTNOTIFY && ((int)m.WParam & 0xffff) == WM_LBUTTONDOWN)
            {
                //Force focus if a child control is clicked (like the checkbox).
                this.Focus(); 
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Only selecting raises OnSelected; deselecting just clears the border. Refresh redraws
        /// the border change at once.
        /// </summary>
        public void Select(bool b)
        {
            this.m_Selected = b;
            if(b)
            {
                this.BorderStyle = BorderStyle.FixedSingle;
                // Raise the new selected stuff so the Parent can deselect anything else
                if (this.OnSelected != null)
                    this.OnSelected(this,new System.EventArgs());
            }
            else
            {
                this.BorderStyle = BorderStyle.None;
            }
            this.Refresh();
        }

        public MMultilineTextEditPanel ParentEditor
        {
            get { return this.m_ParentEditor; }
            set { this.m_ParentEditor = value; }
        }

        public Color SelectionColor
        {
            get { return this.m_Text.SelectionColor; }
        }
        /// <summary>
        /// The input is kept in m_InputText so it can be restored after the translated view is
        /// closed.
        /// </summary>
        public void SetHTMLText(string str)
        {
            m_InputText = str;
            ShowHTMLText(str);
        }

        /// <summary>
        /// While the translation is shown, the box holds translated text, so the stored input is
        /// returned instead of converting the box's RTF.
        /// </summary>
        public string GetHTMLText()
        {
            if (IsShowingTranslatedText())
                return m_InputText;
            return GlobalFunctions.RtfToTaggedText(this.m_Text.Rtf, m_AddColorTags);
        }

        public void SetTranslatedText(string str)
        {
            m_TranslatedText = str;
            // The view toggle is usable only when a translation exists and differs from the input,
            // e.g. a null, empty or identical translation disables it.
            this.m_View.Enabled = !(string.IsNullOrEmpty(str) || str == m_InputText);
        }

        public bool Stub
        {
            get { return this.m_Stub.Checked; }
            set { this.m_Stub.Checked = value; }
        }

        public void AddColorTags(bool add)
        {
            m_AddColorTags = add;
        }

        private System.Windows.Forms.RichTextBox m_Text;
        private System.Windows.Forms.Button m_Remove;
        private System.Windows.Forms.CheckBox m_View;
        private System.Windows.Forms.ToolTip m_ViewToolTip;

        private bool m_Selected;

        private MMultilineTextEditPanel m_ParentEditor;
        private System.Windows.Forms.CheckBox m_Stub;

        private string m_OldRTFText;

        private string m_InputText;

        private string m_TranslatedText;

        private bool m_AddColorTags;

        private void MTextLine_Enter(object sender, System.EventArgs e)
        {
            // The snapshot is taken only on first entry, so re-entering an already selected line
            // keeps the earlier baseline for the comparison in m_Text_Leave.
            if (!this.m_Selected)
                m_OldRTFText = (string)this.m_Text.Rtf.Clone();
            this.Select(true);
        }

        private void m_Remove_Click(object sender, System.EventArgs e)
        {
            if (this.m_ParentEditor != null)
                this.m_ParentEditor.RemoveTextLine(this);
        }

        private void OnViewCheckedChanged(object sender, System.EventArgs e)
        {
            bool checkResult = this.m_View.Checked;
            ToggleShowTranslatedText(checkResult);
        }

        private void m_Text_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void m_Stub_CheckedChanged(object sender, System.EventArgs e)
        {
            // A manual stub toggle counts as an update on its own, with no RTF comparison.
            if (this.TextUpdated != null)
                this.TextUpdated(this, new System.EventArgs());
        }

        private void m_Text_Leave(object sender, System.EventArgs e)
        {
            // Any edit since the snapshot marks the line as stub again. If the box was unchecked,
            // setting Checked fires m_Stub_CheckedChanged, so TextUpdated is raised twice.
            if(this.m_Text.Rtf != this.m_OldRTFText)
            {
                this.m_OldRTFText = (string)this.m_Text.Rtf;
        		m_Stub.Checked = true;
                if (this.TextUpdated != null)
                    this.TextUpdated(this, new System.EventArgs());

            }
        }
        private void m_Text_SelectionChanged(object sender, System.EventArgs e)
        {
            // The rich text box, not this control, is passed as the sender.
            if (this.OnTextSelectionChanged != null)
                this.OnTextSelectionChanged(m_Text, e);
        }

        private void ShowHTMLText(string str)
        {
            string strTmp = " ";
            // Null or empty input is shown as a single space.
            if (!string.IsNullOrEmpty(str))
                strTmp = str;

            string result = GlobalFunctions.TaggedTextToRtf(strTmp, m_AddColorTags);
            this.m_Text.Rtf = result;
            // The caret position is taken from the RTF string's length, not the plain text's.
            this.m_Text.Select(result.Length-1, 0);
        }

        private bool IsShowingTranslatedText()
        {
            return !m_Text.Enabled;
        }

        private void ToggleShowTranslatedText(bool showTranslatedText)
        {
            // Acting only on a real change keeps a repeated request from overwriting m_InputText
            // with the translation.
            if (IsShowingTranslatedText() != showTranslatedText)
            {
                if (showTranslatedText)
                {
                    // This runs while the box is still enabled, so GetHTMLText converts the user's
                    // current edits instead of returning the old m_InputText.
                    m_InputText = GetHTMLText();
                    ShowHTMLText(m_TranslatedText);
                }
                else
                {
                    ShowHTMLText(m_InputText);
                }
                // The state flag is set last because the GetHTMLText call above must still see the
                // box as enabled.
                this.m_Text.Enabled = !showTranslatedText;
            }
        }
    }
}
