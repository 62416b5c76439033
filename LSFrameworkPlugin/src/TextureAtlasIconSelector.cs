using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace DortaLor
{
    /// <summary>
    /// Custom property editor for TextureAtlasIcon type property.
    /// To register this editor use [Editor(typeof(TextureAtlasIconSelector), typeof(UITypeEditor))] before desired property.
    /// </summary>
    public class TextureAtlasIconSelector : UITypeEditor
    {
        /// <summary>
        /// Overriden method for property editor.
        /// </summary>
        /// <param name="context">Current context</param>
        /// <returns>Modal dialog style</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid offer an edit button; None leaves the property with no
            // editor whenever there is no target instance or the property is read-only.
            if ((context != null && context.Instance != null) && (!context.PropertyDescriptor.IsReadOnly))
                return UITypeEditorEditStyle.Modal;
            else
                return UITypeEditorEditStyle.None;
        }
    } //TextureAtlasIconSelector


    /// <summary>
    /// User control which is used to visualize value of property that is binded to TextureAtlasIconSelector property editor.
    /// This control is used as a popup control in TextureAtlasIconSelector. It allows user to select texture atlas and icon.
    /// </summary>
    public partial class TextureAtlasIconSelectorUserControl : UserControl
    {
        /// <summary>
        /// List of UI elements.
        /// </summary>
        private System.Windows.Forms.ComboBox cbAtlas;
        private System.Windows.Forms.Label lblAtlas;
        private System.Windows.Forms.Label lblIcon;
        private System.Windows.Forms.GroupBox grpAvailableItems;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.Button btnClearFilter;
        private System.Windows.Forms.ListView lstSelectableItems;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary>
        /// Editor service.
        /// </summary>
        private IWindowsFormsEditorService m_Editor;

        /// <summary>
        /// Lists of icons divided by their parent texture atlas file.
        /// </summary>
        private Dictionary<string, ArrayList> m_IconLists;

        /// <summary>
        /// Currently selected item.
        /// </summary>
        private string m_Selected;

        /// <summary>
        /// Was control closed with new selected item.
        /// </summary>
        private bool m_NewSelected;

        /// <summary>
        /// Default container required for windows forms.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iconLists">List of icons divided by their parent texture atlas file.</param>
        /// <param name="editor">Editor service context.</param>
        public TextureAtlasIconSelectorUserControl(Dictionary<string, ArrayList> iconLists, IWindowsFormsEditorService editor)
        {
            m_Editor = editor;
            m_IconLists = iconLists;
            // Stays false unless Select is clicked, so Cancel or any other close reports no new
            // value.
            m_NewSelected = false;

            InitializeComponent();

            //Fill atlas dropdown list with texture atlases, which are listed in a Dictionary<string, ArrayList> object
            string firstAtlasName = null;
            // firstAtlasName is the first key in dictionary order here; below it becomes the first
            // entry after the combo box sorts.
            foreach (var atlasItemPair in m_IconLists)
            {
                cbAtlas.Items.Add(atlasItemPair.Key);
                if (firstAtlasName == null)
                {
                    firstAtlasName = atlasItemPair.Key;
                }
            }
            
            //Sort atlases and select the first one
            cbAtlas.Sorted = true;
            // iconLists must hold at least one atlas, since index 0 does not exist in an empty
            // list. Setting the index raises SelectedIndexChanged, which fills the icon list
            // before the loop below.
            cbAtlas.SelectedIndex = 0;

            //Add icons for selected atlas
            firstAtlasName = cbAtlas.SelectedItem.ToString();
            if (lstSelectableItems.Items.Count == 0)
                for (int i=0; i<m_IconLists[firstAtlasName].Count; ++i)
                    lstSelectableItems.Items.Add(m_IconLists[firstAtlasName][i].ToString(), m_IconLists[firstAtlasName][i].ToString(), -1);
        }


        #region Windows_Forms_Stuff
        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose( disposing );
                }
            }
            else
            {
                base.Dispose( disposing );
            }
        }

        /// <summary>
        /// Initializes the GUI.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbAtlas = new System.Windows.Forms.ComboBox();
            this.lblAtlas = new System.Windows.Forms.Label();
            this.lblIcon = new System.Windows.Forms.Label();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.grpAvailableItems = new System.Windows.Forms.GroupBox();
            this.lstSelectableItems = new System.Windows.Forms.ListView();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.btnClearFilter = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.grpAvailableItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbAtlas
            // 
            this.cbAtlas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAtlas.FormattingEnabled = true;
            this.cbAtlas.Location = new System.Drawing.Point(110, 4);
            this.cbAtlas.Name = "cbAtlas";
            this.cbAtlas.Size = new System.Drawing.Size(234, 21);
            this.cbAtlas.TabIndex = 0;
            this.cbAtlas.SelectedIndexChanged += new System.EventHandler(this.OnCbAtlasSelectedIndexChanged);
            // 
            // lblAtlas
            // 
            this.lblAtlas.AutoSize = true;
            this.lblAtlas.Location = new System.Drawing.Point(74, 7);
            this.lblAtlas.Name = "lblAtlas";
            this.lblAtlas.Size = new System.Drawing.Size(33, 13);
            this.lblAtlas.TabIndex = 1;
            this.lblAtlas.Text = "Atlas:";
            // 
            // lblIcon
            // 
            this.lblIcon.AutoSize = true;
            this.lblIcon.Location = new System.Drawing.Point(75, 34);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Size = new System.Drawing.Size(31, 13);
            this.lblIcon.TabIndex = 3;
            this.lblIcon.Text = "Icon:";
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(190, 55);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 4;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.OnBtnSelectClicked);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(271, 55);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(6, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // grpAvailableItems
            // 
            this.grpAvailableItems.Controls.Add(this.lstSelectableItems);
            this.grpAvailableItems.Location = new System.Drawing.Point(6, 79);
            this.grpAvailableItems.Name = "grpAvailableItems";
            this.grpAvailableItems.Size = new System.Drawing.Size(338, 225);
            this.grpAvailableItems.TabIndex = 7;
            this.grpAvailableItems.TabStop = false;
            // 
            // lstSelectableItems
            // 
            this.lstSelectableItems.Location = new System.Drawing.Point(7, 19);
            this.lstSelectableItems.MultiSelect = false;
            this.lstSelectableItems.Name = "lstSelectableItems";
            this.lstSelectableItems.Size = new System.Drawing.Size(325, 200);
            this.lstSelectableItems.TabIndex = 0;
            this.lstSelectableItems.UseCompatibleStateImageBehavior = false;
            this.lstSelectableItems.View = System.Windows.Forms.View.List;
            this.lstSelectableItems.SelectedIndexChanged += new System.EventHandler(this.OnLstItemsSelectedIndexChanged);
            // 
            // txtFilter
            // 
            this.txtFilter.Location = new System.Drawing.Point(110, 32);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(203, 20);
            this.txtFilter.TabIndex = 8;
            this.txtFilter.TextChanged += new System.EventHandler(this.OnTxtFilterChanged);
            // 
            // btnClearFilter
            // 
            this.btnClearFilter.Location = new System.Drawing.Point(320, 32);
            this.btnClearFilter.Name = "btnClearFilter";
            this.btnClearFilter.Size = new System.Drawing.Size(24, 23);
            this.btnClearFilter.TabIndex = 9;
            this.btnClearFilter.Text = "X";
            this.btnClearFilter.UseVisualStyleBackColor = true;
            this.btnClearFilter.Click += new System.EventHandler(this.OnBtnClearFilterClicked);
            // 
            // TextureAtlasIconSelectorUserControl
            // 
            this.Controls.Add(this.btnClearFilter);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.grpAvailableItems);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.lblIcon);
            this.Controls.Add(this.lblAtlas);
            this.Controls.Add(this.cbAtlas);
            this.Name = "TextureAtlasIconSelectorUserControl";
            this.Size = new System.Drawing.Size(350, 307);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.grpAvailableItems.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region Public_Interface
        /// <summary>
        /// Gets current icon selection as a string.
        /// </summary>
        /// <returns>Icon selection value.</returns>
        public string GetSelectedItem()
        {
            return m_Selected;
        }
        
        /// <summary>
        /// Selects atlas from a list.
        /// </summary>
        /// <param name="atlas">Icon atlas name.</param>
        public void SetSelectedAtlas(string atlas)
        {
            if (cbAtlas.Items.Contains(atlas))
            {
                cbAtlas.SelectedIndex = cbAtlas.Items.IndexOf(atlas);
                // The handler is called directly so the icon list is rebuilt for the requested
                // atlas, and its first icon selected, before the caller goes on.
                OnCbAtlasSelectedIndexChanged(null,null);
            }
        }

        /// <summary>
        /// Selects icon in a selected atlas.
        /// </summary>
        /// <param name="icon">Icon name.</param>
        public void SetSelectedIcon(string icon)
        {
            if (lstSelectableItems.Items.ContainsKey(icon))
            {
                lstSelectableItems.Items[lstSelectableItems.Items.IndexOfKey(icon)].Selected = true;
                OnLstItemsSelectedIndexChanged(null,null);
            }
        }

        /// <summary>
        /// Gets information if this control is closed with new selection value.
        /// </summary>
        /// <returns>True if new entry is selected.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool NewSelected()
        {
            // U1 makes the result marshal as a single byte for unmanaged callers.
            return m_NewSelected;
        }
        #endregion


        #region UI_Events
        /// <summary>
        /// Select button is clicked, hide control and save selected value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnBtnSelectClicked(object sender, EventArgs e)
        {
            // The caller reads NewSelected() and GetSelectedItem() after the drop-down closes;
            // only this path sets the flag.
            m_Editor.CloseDropDown();   //Close control
            m_NewSelected = true;       //Value is now selected
        }

        /// <summary>
        /// Another icon is selected, save icon value and show preview.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnLstItemsSelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change can raise this event while nothing is selected, so the guard
            // keeps m_Selected at the last real pick instead of clearing it.
            if (lstSelectableItems.SelectedItems.Count > 0)
            {
                m_Selected = lstSelectableItems.SelectedItems[0].Text;  //Save selected value
                UpdatePreviewIcon();                                    //Update icon preview
            }
        }

        /// <summary>
        /// Another texture atlas is selected. Function shows all icons in that atlas to user in a frame below atlas selection dropdown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCbAtlasSelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = cbAtlas.SelectedIndex;
            if (selectedIndex >= 0 && selectedIndex < cbAtlas.Items.Count)
            {
                //Fill up list of selectable icons
                ArrayList iconList = m_IconLists[cbAtlas.SelectedItem.ToString()];
                // An atlas with no icons leaves the list empty, and m_Selected and the preview
                // keep their previous values.
                lstSelectableItems.Items.Clear();
                if (iconList.Count > 0)
                {
                    for (int i =0; i < iconList.Count; ++i)
                        lstSelectableItems.Items.Add(iconList[i].ToString(), iconList[i].ToString(), -1);

                    // Selecting the item raises OnLstItemsSelectedIndexChanged, so m_Selected and
                    // the preview follow the first icon.
                    lstSelectableItems.Items[0].Selected = true; //First icon is always selected
                }
            }
        }

        /// <summary>
        /// Cancel button is clicked. Close control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnBtnCancelClicked(object sender, EventArgs e)
        {
            m_Editor.CloseDropDown();
        }

        /// <summary>
        /// Filter parameters changed, filter all icons. Function filters all icons, that contain all words that were set into edit box.
        /// The filtering is case insensitive and independent from order of entered words.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnTxtFilterChanged(object sender, EventArgs e)
        {
            //Parse string, so that it is valid regular expression
            string filterString = Regex.Escape(txtFilter.Text);
            // Escape turns each space into "\ ", which is then swapped for a lookahead join. For
            // "red fire" this gives "^(?=.*red)(?=.*fire).*$": each word must occur somewhere, in
            // any order. Empty text gives "^(?=.*).*$", which matches every icon, and a double
            // space only adds an empty lookahead that always matches.
            string words = "";
            if (!String.IsNullOrEmpty(filterString))
                words =  filterString.Replace("\\ ", ")(?=.*");
            
            //Case insensitive regular expression where ^ is start of string and $ is end of string
            Regex regex = new Regex  ("^(?=.*" + words + ").*$", RegexOptions.IgnoreCase);

            //Clear all elements from selectable item list and fill up desired elements
            lstSelectableItems.Clear();
            // Assumes an atlas is selected; the constructor always selects index 0.
            string itemListName = cbAtlas.SelectedItem.ToString();
            for (int i = 0; i < m_IconLists[itemListName].Count; ++i)
            {
                // Nothing is selected after filtering, so m_Selected keeps its value even if that
                // icon is filtered out.
                if (regex.IsMatch(m_IconLists[itemListName][i].ToString()))
                {
                    lstSelectableItems.Items.Add(m_IconLists[itemListName][i].ToString(), m_IconLists[itemListName][i].ToString(), -1);
                }
            }
        }

        /// <summary>
        /// Clear filter button is clicked. Just clear out the text box which will trigger refiltering.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnBtnClearFilterClicked(object sender, EventArgs e)
        {
            txtFilter.Text = "";
        }
        #endregion
    } //TextureAtlasIconSelectorUserControl
}
