using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using VisualHint.SmartPropertyGrid;
using VisualHint.SmartPropertyGrid.InplaceCtrls;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

namespace AlreRio
{
    /// <summary>
    /// TextBox for flag parameters in the SPG.  
    /// </summary>
    public class MFlagParamTextBox : TextBox, IInPlaceControl
    {

        /// <summary>
        /// Class constructor that initializes an instance with a copy of the specified flag.
        /// </summary>
        /// <param name="info"> The flag info the flag belongs to. </param>
        /// <param name="val"> The flag whose parameter is edited. </param>
        public MFlagParamTextBox(IFlagInfo info, IFlag val)
        {
            m_Info = info;
            _currentValueValidationResult = PropertyValue.ValueValidationResult.PreviousValueRestored;
            m_ParentOwnerPropertyEnum = null;

            // Stays false if cloning or a property set throws, so the half-built control is
            // disposed before the exception leaves the constructor.
            bool constructed = false;

            try
            {
                // A clone, so edits to this copy do not reach the caller's flag until they are
                // committed through the grid.
                m_Val = (IFlag)val.Clone();
                AutoSize = false;
                TabStop = false;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Dispose(true);
            }
        }

        /// <summary>
        /// The invalid property that the TextBox encountered during its last attempt to set the value.
        /// This value is not nescessarily the same as <see cref="OwnerPropertyEnumerator"/> because the property
        /// that actually triggered the error can be a child of the owner enumerator.
        /// </summary>
        public PropertyEnumerator CurrentInvalidPropertyEnum
        { 
            get
            {
                return _currentInvalidPropertyEnum;
            }
        }

        #region Abstract Method IInPlaceControl.OwnerPropertyEnumerator

        /// <summary>
        /// Field that is required by interface <see cref="IInPlaceControl"/> and which always must
        /// be set to the <b>PropertyEnumerator</b> for which this <b>IInPlaceControl</b> control
        /// is shown.
        /// </summary>
        public virtual PropertyEnumerator OwnerPropertyEnumerator
        {
            set
            {
                // The enumerator is cloned because the grid may move the one it passes in after
                // this call.
                m_ParentOwnerPropertyEnum = (PropertyEnumerator)value.Clone();

                // During a refresh of the grid's properties, the text, read-only state and
                // suggestions are left as they are.
                if (!m_ParentOwnerPropertyEnum.Property.ParentGrid.IsInsideRefreshProperties)
                {
                    RightToLeft = m_ParentOwnerPropertyEnum.Property.ParentGrid.RightToLeft;
                    // A hidden box starts a new edit, so a stale error result from an earlier edit
                    // is dropped.
                    if (!Visible)
                        _currentValueValidationResult = PropertyValue.ValueValidationResult.PreviousValueRestored;

                    MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));

                    string visStr = m_Val.GetParamDisplayString(dialogContext);
                    // Text is only assigned when it differs, which avoids a TextChanged pass and
                    // keeps the caret in place.
                    if (Text != visStr)
                        Text = visStr;
                    if (m_ParentOwnerPropertyEnum.Property.Value.IsReadOnly(m_ParentOwnerPropertyEnum) && m_ParentOwnerPropertyEnum.Property.ParentGrid.ReadOnlyVisual == PropertyGrid.ReadOnlyVisuals.ReadOnlyTextbox ||
                        m_ParentOwnerPropertyEnum.Property.Value.ReadOnlyByTypeConverter)
                        ReadOnly = true;
                    else
                        ReadOnly = false;

                    //flag params are free text fields that accept numeric and non-numeric values. Therefore
                    //we're using the AutoCompleteCustomSource or AutoCompleteStringCollection to make suggestions to the user.
                    if (m_Info.TypeConverter != null && m_Info.TypeConverter.GetStandardValuesSupported(dialogContext))
                    {
                        System.Collections.ICollection items = m_Info.TypeConverter.GetStandardValues(dialogContext);

                        // With no standard values, the autocomplete settings are left as they
                        // were.
                        if (items.Count > 0)
                        {
                            AutoCompleteStringCollection autoCompleteCollection = new AutoCompleteStringCollection();
                            string[] autoCompleteItems = new string[items.Count];
                            int i = 0;

                            foreach (object item in items)
                            {
                                autoCompleteItems[i] = item.ToString();
                                ++i;
                            }

                            autoCompleteCollection.AddRange(autoCompleteItems);
                            this.AutoCompleteCustomSource = autoCompleteCollection;
                            this.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
                            this.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
                            // Setting Font re-sends the edit margins through the Font override,
                            // since changing the autocomplete settings can reset them.
                            Font = Font; // need to force re-calculation of the margins
                        }
                    }
                    else 
                    {
                        if (this.AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.None)
                        {
                            this.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
                            Font = Font; // need to force re-calculation of the margins
                        }
                    }
                }
            }
            get
            {
                return m_ParentOwnerPropertyEnum;
            }
        }
        #endregion Abstract Method IInPlaceControl.OwnerPropertyEnumerator

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                int marginLeft;
                // A margin of -1 on the value means none was set, so the grid-wide text margin
                // applies.
                if (m_ParentOwnerPropertyEnum.Property.Value.EditboxLeftMargin != -1)
                    marginLeft = m_ParentOwnerPropertyEnum.Property.Value.EditboxLeftMargin;
                else
                    marginLeft = m_ParentOwnerPropertyEnum.Property.ParentGrid.GlobalTextMargin;
                IntPtr lParam;
                // In right-to-left layout the margin goes on the right side, because MakeLong puts
                // the left margin in the low word.
                if (RightToLeft == RightToLeft.Yes)
                    lParam = (IntPtr)Win32Calls.MakeLong(0, marginLeft);
                else
                    lParam = (IntPtr)Win32Calls.MakeLong(marginLeft, 0);

                IntPtr wParam = (IntPtr)(EC_LEFTMARGIN | EC_RIGHTMARGIN);
                Win32Calls.SendMessage(this.Handle, EM_SETMARGINS, wParam, lParam);
            }
        }

        #region Abstract Method IInPlaceControl.OnF4

        /// <summary>
        /// Is raised by the grid when the F4 key is pressed while the property to which this control corresponds is selected.
        /// Focuses the TextBox and selects its whole content.
        /// </summary>
        public virtual void OnF4()
        {
            Focus();
            SelectAll();

        }
        #endregion Abstract Method IInPlaceControl.OnF4

        #region Abstract Method IInPlaceControl.OnParentKeyDown

        /// <summary>
        /// Is raised by the grid when it receives, but does not itself process, a key event.
        /// </summary>
        /// <returns><b>true</b> if the key event actually was processed; otherwise <b>false</b>.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool OnParentKeyDown(KeyEventArgs e)
        {
            //bubble the delete and back key up to the TextBox and clear it's content if 'ReadOnly' is set to false.
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                if (!this.ReadOnly)
                {
                    this.Clear();
                    this.Focus();
                    return true;
                }
            }
            return false;
        }
        #endregion Abstract Method IInPlaceControl.OnParentKeyDown

        #region Abstract Method IInPlaceControl.RealtimeChange

        /// <summary>
        /// Always <b>true</b>; setting it has no effect.
        /// </summary>
        /// <returns><b>true</b> if the TextBox allows realtime changes; otherwise <b>false</b>.</returns>
        /// <remarks>
        /// If <b>true</b> is returned then your control is responsible for commiting 
        /// all changes - even those until on losefocus.
        /// </remarks>
        public virtual bool RealtimeChange
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return true; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { }
        }
        #endregion Abstract Method IInPlaceControl.RealtimeChange

        #region Abstract Method IInPlaceControl.RepositionWindow

        /// <summary>
        /// Does nothing; the TextBox has no child controls.
        /// </summary>
        public virtual void RepositionChildren()
        {
        }
        #endregion Abstract Method IInPlaceControl.RepositionWindow

        #region Abstract Method IInPlaceControl.GoToNextPropertyOnTab

        /// <summary>
        /// Always returns true. This method is used internally by the grid to handle tab navigation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GoToNextPropertyOnTab([MarshalAs(UnmanagedType.U1)] bool forward)
        {
            return true;
        }
        #endregion Abstract Method IInPlaceControl.GoToNextPropertyOnTab

        #region Abstract Method IInPlaceControl.ScrollValueOnDoubleClick

        /// <summary>
        /// Is raised when the owner grid detects a double click inside the entry in the value column of a property 
        /// to which this <b>IInPlaceControl</b> belongs.
        /// </summary>
        /// <param name="forward">True or False depending on whether the scroll direction is forward or backward.</param>
        /// <param name="source">Indicates how the scroll action was initiated.</param>
        /// <returns>Always <see langword="false"/>, so that the grid handles the scrolling itself.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ScrollValueOnDoubleClick([MarshalAs(UnmanagedType.U1)] bool forward, ScrollValueOnDoubleClickSource source)
        {
            return false;
        }
        #endregion Abstract Method IInPlaceControl.ScrollValueOnDoubleClick

        public virtual TextBox TextBox
        {
            get { return this; }
        }

        public virtual Control GetDropDownContainer()
        {
            return null;
        }

        public virtual PropertyValue.ValueValidationResult CommitChanges([MarshalAs(UnmanagedType.U1)] bool final)
        {
            PropertyValue.ValueValidationResult valueValidationResult = PropertyValue.ValueValidationResult.PreviousValueRestored;
            MFlagSet flagSet;
            object newStrFlagVal;
            string currentFlagVal;
            PropertyEnumerator invalidProperty = null;

            // A read-only box never writes and never raises commit notifications.
            if (ReadOnly)
            { 
                return PropertyValue.ValueValidationResult.PreviousValueRestored;
            }

            newStrFlagVal = null;
            flagSet = null;
            
            try
            {

                MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));
                // The begin notification carries the raw text, while the end notification carries
                // the resulting flag set.
                m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyBeginCommitChanges(new CommitChangesEventArgs(m_ParentOwnerPropertyEnum, Text, true));

                bool canConvertFlagVal = false;
                if (m_Info.TypeConverter != null)
                    canConvertFlagVal = m_Info.TypeConverter.CanConvertFrom(dialogContext, typeof(string));

                bool flagValueChanged = false;
                string currentFlagValAsStr = m_Val.GetParamDisplayString(dialogContext);

                if (canConvertFlagVal)
                {
                   flagValueChanged = !currentFlagValAsStr.Equals(Text);
                }

                currentFlagVal = null;
                bool hasMultipleValues = m_ParentOwnerPropertyEnum.Property.Value.HasMultipleValues;
                // If the converter cannot read strings, the texts are never compared here, so the
                // null checks below alone decide whether a write happens.
                if (!canConvertFlagVal || flagValueChanged)
                {
                    // A multi-selection has no single current value, so currentFlagVal stays null
                    // and any non-empty text counts as a change.
                    if (hasMultipleValues == false)
                        currentFlagVal = (string)currentFlagValAsStr.Clone();

                    if (!hasMultipleValues || Text.Length != 0)
                        newStrFlagVal = Text.Clone();
                }

                // The write path runs when a multi-selection's non-empty text differs from the shown value,
                // or when exactly one of old and new text is null, or both are set and differ.
                // With several selected objects an empty box leaves newStrFlagVal null, so no
                // change is written.
                if ((hasMultipleValues && flagValueChanged && newStrFlagVal != null) ||
                    (!(newStrFlagVal == null && currentFlagVal == null) &&
                     !(newStrFlagVal != null && currentFlagVal != null && newStrFlagVal.Equals(currentFlagVal))))
                {
                    m_ParentOwnerPropertyEnum.Property.ParentGrid.BeginUpdate();


                    invalidProperty = null;
                    //attempt to convert the string to a flag. If failes, reset the value.
                    bool isValid;
                    try
                    {
                        isValid = m_Info.TypeConverter == null || m_Info.TypeConverter.IsValid(dialogContext, m_Info.TypeConverter.ConvertFrom(dialogContext, null, newStrFlagVal));
                    }
                    catch (Exception)
                    {
                        isValid = false;
                    }
                    if (!isValid)
                    {
                        invalidProperty = m_ParentOwnerPropertyEnum;
                        valueValidationResult = PropertyValue.ValueValidationResult.ValueConvertError;
                    }
                    else
                    {
                        //get the current flagset and set the parameter for the specified flag.
                        //then write the updated flagset back to the dialog.
                        MFlagSet currentFlagSet = (MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue();
                        // PreviousValue takes its own clone, separate from the one edited below,
                        // so the grid can restore the old set after a failed set.
                        m_ParentOwnerPropertyEnum.Property.Value.PreviousValue = ((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag)).Clone(currentFlagSet);

                        //first get the updated flagset, then update this one with the new value of the textbox.
                        flagSet = ((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag)).Clone(currentFlagSet);
                        SetFlagParamValue(flagSet, m_Val.Name, newStrFlagVal.ToString());
                        valueValidationResult = m_ParentOwnerPropertyEnum.Property.Value.SetValueFromInPlaceCtrl(flagSet, out invalidProperty, null);
                    }

                    if (PropertyValue.IsErrorCode(valueValidationResult))
                    {
                        _currentInvalidPropertyEnum = invalidProperty;
                        if (valueValidationResult == PropertyValue.ValueValidationResult.ValueConvertError)
                        {
                            OwnerPropertyEnumerator.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(OwnerPropertyEnumerator, invalidProperty, flagSet, PropertyValue.ValueValidationResult.ValueConvertError));
                        }
                        else
                        {
                            OwnerPropertyEnumerator.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(OwnerPropertyEnumerator, _currentInvalidPropertyEnum, flagSet, valueValidationResult, m_ParentOwnerPropertyEnum.Property.Value.LastExceptionByClient));
                        }
                    }
                    // After a revert or a valid set, the box text and the cached flag are reloaded
                    // from the grid's value, so m_Val tracks what was actually stored. In
                    // RemainInEditMode with an error the user's text is kept for correction.
                    if (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode == PropertyGrid.ValueNotValidBehaviorModes.RevertToPreviousValue ||
                        valueValidationResult == PropertyValue.ValueValidationResult.Valid)
                    {
                        Text = GetParamDisplayString(m_Val.Name);
                        m_Val = GetFlag((MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue(), m_Val.Name);
                    }
                    // In revert mode an error is reported first as its own result, then as
                    // PreviousValueRestored, and the caller only ever gets PreviousValueRestored.
                    if ((m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode == PropertyGrid.ValueNotValidBehaviorModes.RevertToPreviousValue) &&
                        PropertyValue.IsErrorCode(valueValidationResult))
                    {
                        valueValidationResult = PropertyValue.ValueValidationResult.PreviousValueRestored;
                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(OwnerPropertyEnumerator, _currentInvalidPropertyEnum, m_ParentOwnerPropertyEnum.Property.Value.GetValue(), PropertyValue.ValueValidationResult.PreviousValueRestored));
                    }
                    else if (valueValidationResult == PropertyValue.ValueValidationResult.Valid)
                    {
                        // A Valid notice is sent only when the previous commit failed, so
                        // listeners can clear an error they showed earlier.
                        if (PropertyValue.IsErrorCode(_currentValueValidationResult))
                        {
                            m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(OwnerPropertyEnumerator, _currentInvalidPropertyEnum, flagSet, PropertyValue.ValueValidationResult.Valid));
                        }
                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyPropertyChanged(new PropertyChangedEventArgs(m_ParentOwnerPropertyEnum));
                    }
                    // Remembered so the next commit or an unchanged commit knows whether an
                    // earlier error is still pending.
                    _currentValueValidationResult = valueValidationResult;
                    m_ParentOwnerPropertyEnum.Property.ParentGrid.EndUpdate();
                }
                else
                {
                    // Nothing changed: the text is reset to the stored value, and a pending error
                    // is cleared by reporting PreviousValueRestored once.
                    Text = GetParamDisplayString(m_Val.Name);
                    if (PropertyValue.IsErrorCode(_currentValueValidationResult))
                    {
                        _currentValueValidationResult = PropertyValue.ValueValidationResult.PreviousValueRestored;
                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(OwnerPropertyEnumerator, _currentInvalidPropertyEnum, m_ParentOwnerPropertyEnum.Property.Value.GetValue(), PropertyValue.ValueValidationResult.PreviousValueRestored));
                    }
                }
            }
            finally
            {
                // Runs even if conversion or setting throws, so every NotifyBeginCommitChanges is
                // matched by an end notification. flagSet is null here when nothing was written.
                m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyEndCommitChanges(new CommitChangesEventArgs(m_ParentOwnerPropertyEnum, flagSet, false));
            }
            return valueValidationResult;
        }

        #region Overrides

        protected override void OnTextChanged(EventArgs e)
        {
            // A case-insensitive match with a suggestion replaces the text with the suggestion's
            // exact casing. The repeated TextChanged then finds an exact match and stops.
            if( AutoCompleteCustomSource != null  && AutoCompleteCustomSource.Count > 0)
            {
                foreach (string autoCompleteVal in AutoCompleteCustomSource)
                {
                    if (String.Compare(autoCompleteVal, Text, true, OwnerPropertyEnumerator.Property.Value.CultureInfo) == 0)
                    {
                        Text = autoCompleteVal;
                        break;
                    }
                }
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Overrides <b>Control.CreateParams</b>. Removes the client edge from the
        /// creation parameters when the control handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                // Removing the sunken border lets the box fit flush inside the grid's value cell.
                cp.ExStyle &= ~WS_EX_CLIENTEDGE;
                return cp;
            }
        }

        /// <summary>
        /// Overrides <b>Control.OnGotFocus</b> to set the cursor and to refresh the grid
        /// when the focus comes from outside of it.
        /// </summary>
        /// <param name="e">Contains data associated with the event.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            Cursor = Cursors.IBeam;
            // A focus origin outside the grid, or an unknown one, repaints the whole grid so the
            // selection shows as active.
            Control tmpWMFocusMissingArg = _wmFocusMissingArg;
            if (tmpWMFocusMissingArg == null || !m_ParentOwnerPropertyEnum.Property.ParentGrid.Contains(tmpWMFocusMissingArg))
                m_ParentOwnerPropertyEnum.Property.ParentGrid.Invalidate(true);

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Overrides <b>Control.OnLostFocus</b> to perform editor
        /// specific actions to commit data.
        /// </summary>
        /// <param name="e">Contains data associated with the event.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            // The caret goes to the start so a long value shows its beginning after focus leaves.
            Select(0, 0);
            ScrollToCaret();

            if (RealtimeChange)
                CommitChanges(false);
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Handles control-specific dialog keys, including handling the ENTER and TAB keys by committing
        /// the value and the ESCAPE key by restoring it.
        /// </summary>
        /// <param name="keyData">Contains data associated with the event.</param>
        /// <returns>true if the control processed the key otherwise false.</returns>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = (keyData & Keys.KeyCode);
            if (this.Multiline)
            {
                // In a multiline box, Ctrl+Enter goes to the text box instead of committing.
                if (key == Keys.Return && ((keyData & Keys.Modifiers) == Keys.Control))
                    return false;
            }

            if (key == Keys.Return)
            {

                if (!Multiline || keyData == Keys.Return)
                {
                    // When hosted inside another in-place control, that parent commits instead.
                    if (!(Parent is IInPlaceControl))
                    {
                        if (PropertyValue.IsErrorCode(CommitChanges(true)))
                        {
                            // In RemainInEditMode an invalid value keeps focus here and the text
                            // is selected for correction. In the other modes the key passes on so
                            // the grid can leave the cell.
                            if (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode == PropertyGrid.ValueNotValidBehaviorModes.RemainInEditMode)
                            {
                                SelectAll();
                                return true;
                            }
                        }
                    }
                }
            }

            //the tab key leaves edit mode. We simply take care of triggering CommitChanges, we cannot perform SelectNextVisible
            //ourselves but must rather pipe it trough ProcessDialogKey
            if (key == Keys.Tab)
            {
                if (!(Parent is IInPlaceControl))
                {
                    if (PropertyValue.IsErrorCode(CommitChanges(true)))
                    {
                        if (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode == PropertyGrid.ValueNotValidBehaviorModes.RemainInEditMode)
                        {
                            SelectAll();
                            return true;
                        }
                    }
                }
            }

            if (key == Keys.Escape)
            {
                MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));
                // Escape restores the text of the flag as it was last loaded or committed, then
                // commits that text so any pending error is cleared.
                this.Text = m_Val.GetParamDisplayString(dialogContext);
                if (!(Parent is IInPlaceControl))
                    CommitChanges(true);
            }

            // If a commit moved focus away, the key counts as handled so it is not processed a
            // second time.
            if (Focused)
            {
                return base.ProcessDialogKey(keyData);
            }
            else
            {
                return true;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys key = (keyData & Keys.KeyCode);
            switch (key)
            {
                case Keys.A:
                    // Only Ctrl+A with no Shift or Alt selects all. Plain Ctrl+X/C/V are left to
                    // the text box rather than grid shortcuts.
                    if ((keyData & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Control)
                    {
                        SelectAll();
                        return true;
                    }
                    break;
                case Keys.X:
                case Keys.C:
                case Keys.V:
                    if ((keyData & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Control)
                        return false;
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!OwnerPropertyEnumerator.Property.Value.ReadOnly)
            {
                int index = -1;

                MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));
                
                string cmpText = this.m_Val.GetParamDisplayString(dialogContext);


                string[] strValues = null;
                if (m_Info.TypeConverter != null && m_Info.TypeConverter.GetStandardValuesSupported(dialogContext))
                {
                    System.Collections.ICollection items = m_Info.TypeConverter.GetStandardValues(dialogContext);
                    int i = 0;
                    strValues = new string[items.Count];
                    
                    foreach (object item in items)
                    {
                        string strItem = item.ToString();
                        if (strItem.Equals(cmpText))
                            index = i;
                        strValues[i] = strItem;
                        i++;
                    }  
                }

                // Incremental find over the standard values only applies while the box is
                // read-only, where typed keys cannot edit the text.
                if (ReadOnly && (strValues != null))
                {
                    string diff = OwnerPropertyEnumerator.Property.Value.IncrementalFind(e.KeyChar, strValues, ref index);

                    Debug.Print("STR= " + diff + "; OLd= " + Text + "; Index= " + index);
                    // An index of -1 means no standard value matched, so the text is kept.
                    if (index != -1 && Text != diff)
                    {
                        Text = diff;
                        this.SelectAll();
                    }
                }
            }
            base.OnKeyPress(e);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_SETFOCUS:
                    // The window handle in WParam is the other control in the focus change.
                    // OnGotFocus reads it to tell focus coming from inside the grid from focus
                    // coming from outside.
                    _wmFocusMissingArg  = Control.FromHandle(m.WParam);
                    break;
                case WM_KILLFOCUS:
                    _wmFocusMissingArg = Control.FromHandle(m.WParam);
                    break;
                case WM_ERASEBKGND:
                    // A multiline box skips background erase and fills the update area itself in
                    // WM_PAINT.
                    if (Multiline)
                        return;
                    break;
                case WM_PAINT:
                    if (Multiline)
                    {
                        Graphics gr = CreateGraphics();
                        Win32Calls.RECT rect = new Win32Calls.RECT();
                        Win32Calls.GetUpdateRect(Handle, out rect, false);
                        Brush brush = new SolidBrush(BackColor);
                        Rectangle rectangle = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                        gr.FillRectangle(brush, rectangle);
                    }
                    break;
                case WM_MOUSEACTIVATE:
                    // While a type editor's drop-down form is active, a click takes focus into the
                    // box explicitly.
                    if(!this.Focused && Form.ActiveForm != null && Form.ActiveForm.GetType() == typeof(PropInPlaceUITypeEditor.DropDownForm))
                        this.Focus();
                    break;
                case WM_LBUTTONDBLCLK:
                    // The double click is handled normally first, then forwarded to a hosting
                    // in-place control. Shift scrolls backward.
                    base.WndProc(ref m);
                    if (Parent is IInPlaceControl)
                    {
                        byte forward = ModifierKeys == Keys.Shift ? (byte)0 : (byte)1;
                        ((IInPlaceControl)Parent).ScrollValueOnDoubleClick(forward != 0, ScrollValueOnDoubleClickSource.DoubleClick);
                    }
                    return;
                default:
                    break;
            }
            base.WndProc(ref m);
        }
        #endregion Overrides

        #region helper functions
        /// <summary>
        /// local function that changes the parameter of the flag with the given name in the given flag set.
        /// Does nothing if the flag set holds no such flag.
        /// </summary>
        /// <param name="flagSet"></param>
        /// <param name="flagName"></param>
        /// <param name="newFlagStringVal"></param>
        private void SetFlagParamValue(MFlagSet flagSet, string flagName, string newFlagStringVal)
        {
            // A set without an entry for m_Info, or without a flag of that name, is left
            // unchanged.
            if (flagSet.ContainsKey(m_Info))
            {
                foreach (IFlag flag in flagSet[m_Info])
                {
                    if (flag.Name == flagName)
                    {
                        MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));
                        ICloneable newFlagVal;

                        // The same converter check as in CommitChanges decides whether the
                        // parameter is stored converted or as raw text.
                        if (m_Info.TypeConverter != null && m_Info.TypeConverter.CanConvertFrom(dialogContext, typeof(string)))
                        {
                            newFlagVal = (ICloneable)m_Info.TypeConverter.ConvertFrom(dialogContext, null, newFlagStringVal);
                        }
                        else
                        {
                            newFlagVal = newFlagStringVal;
                        }

                        flag.ParamValue = newFlagVal;
                        break;
                    }   
                }
            }
        }

        /// <summary>
        /// Returns a copy of the flag with the given name in the given flag set, or null if there is none.
        /// </summary>
        /// <param name="flagSet"></param>
        /// <param name="flagName"></param>
        /// <returns></returns>
        private IFlag GetFlag(MFlagSet flagSet, string flagName)
        {
            // The clone keeps m_Val from sharing state with the set held by the grid. Null is
            // returned if the flag is gone.
            if (flagSet.ContainsKey(m_Info))
            {
                foreach (IFlag flag in flagSet[m_Info])
                {
                    if (flag.Name == flagName)
                        return (IFlag)flag.Clone();
                }
            }
            return null;
        }

        private string GetParamDisplayString(string flagName)
        {
            IFlag flag;
            MFlagSet flagSet = (MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue();
            flag = GetFlag(flagSet, flagName);
            
            if (flag != null)
            {
                MDialogConversionContext dialogContext = new MDialogConversionContext((IDialog)(m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag));
                return(flag.GetParamDisplayString(dialogContext));
                
            }
            
            // A missing flag shows as an empty box.
            return "";
        }
        #endregion helper functions

        #region Memberfields

        private const int EM_SETMARGINS = 0xD3;
        private const int EC_LEFTMARGIN = 0x1;
        private const int EC_RIGHTMARGIN = 0x2;
        private const int WS_EX_CLIENTEDGE = 0x200;
        private const int WM_SETFOCUS = 0x7;
        private const int WM_KILLFOCUS = 0x8;
        private const int WM_PAINT = 0xF;
        private const int WM_ERASEBKGND = 0x14;
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int WM_LBUTTONDBLCLK = 0x203;

        /// <summary>
        /// Copy of the flag whose parameter value is edited.
        /// </summary>
        private IFlag m_Val;

        /// <summary>
        /// Local member of type IFlagInfo that holds a FlagInfo or AreaFlagInfo object
        /// </summary>
        private IFlagInfo m_Info;

        /// <summary>
        /// Control that lost or received the focus when this control last received or lost it.
        /// </summary>
        private Control _wmFocusMissingArg;

        /// <summary>
        /// Member stores the internal info about the latest committing of changes to the value.
        /// Properties used for setting this value are <see cref="CommitChanges(bool)"/>, <see cref="OwnerPropertyEnumerator"/>.
        /// </summary>
        private PropertyValue.ValueValidationResult _currentValueValidationResult;
        private PropertyEnumerator _currentInvalidPropertyEnum;

        /// <summary>
        /// Holds the PropertyEnumerator of the Property which is currently in value edit mode.
        /// </summary>
        private PropertyEnumerator m_ParentOwnerPropertyEnum;
        #endregion
    }
}
