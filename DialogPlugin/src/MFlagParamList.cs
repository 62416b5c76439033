/*
 * Edits one parameter of a flag inside a property grid row. The control keeps its own clone of the
 * flag and shows the parameter as text, either painted directly or in an optional child text box.
 * The user can step through the flag info's type-converter standard values with arrow keys, the
 * mouse wheel, double clicks or typed characters, or pick one from a drop-down container. Each of
 * these paths ends in CommitChanges, which validates the text, writes it into a copy of the grid's
 * flag set, pushes that set back through the property value and reloads the local flag.
 * OwnerPropertyEnumerator must be set before any painting, layout or commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using VisualHint.SmartPropertyGrid;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

namespace AlreRio
{
    /// <summary>
    /// In-place grid editor for a single flag parameter. The grid, the property value and the
    /// conversion context are all reached through the owner enumerator.
    /// </summary>
    public class MFlagParamList: Control, IInPlaceControl, IMouseHookListener
    {
        /// <summary>
        /// The value is cloned into m_Val, so edits never touch the caller's flag until
        /// CommitChanges writes a new flag set. When editable is false, no child text box is
        /// created, and the control paints the text itself.
        /// </summary>
        public MFlagParamList(IFlagInfo info, bool editable, IFlag val)
        {
            m_Info = info;
            // Records the control named in the WParam of the focus messages handled by WndProc.
            // OnGotFocus reads it to decide where focus came from.
            _wmFocusMissingArg = null;
            _editorContainer = null;

            _clickedWhileDroppedDown = false;

            // Stays true until every setup step succeeds, so the finally block can dispose a
            // half-built control.
            bool failed = true;

            try
            {
                m_Val = (IFlag)val.Clone();

                if (editable)
                {
                    // The text box receives the caller's flag, not the clone held in m_Val.
                    _edit = new MFlagParamTextBox(info, val);

                    // On losing focus, the child's text is matched against the standard values to
                    // update the image index.
                    _edit.LostFocus += new EventHandler(OnChildLostFocus);
                    _edit.Parent = this;
                    // Tab navigation is handled in ProcessDialogKey rather than through WinForms
                    // tab stops.
                    _edit.TabStop = false;
                    // Repaints the whole control on each keystroke in the child, because the
                    // control draws its own background and button around the child.
                    _edit.TextChanged += new EventHandler(OnTextboxTextChanged);
                }

                // The control paints everything itself (UserPaint with Opaque), double-buffered,
                // and repaints on every resize.
                SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

                Cursor = Cursors.Arrow;
                TabStop = false;
                failed = false;
            }
            finally
            {
                if (failed)
                {
                    // Only reached when a step above threw. The exception still propagates after
                    // disposal.
                    this.Dispose(true);
                }
            }
        }
        #region Public Properties

        /// <summary>
        /// Setting this binds the control to a grid row. Nearly every other member dereferences the
        /// stored clone, so it must be assigned before the control is used.
        /// </summary>
        public virtual PropertyEnumerator OwnerPropertyEnumerator
        {
            set
            {
                // Stores a clone, while the child text box is given the original enumerator.
                m_ParentOwnerPropertyEnum = (PropertyEnumerator)value.Clone();

                if (_edit != null)
                {
                    _edit.OwnerPropertyEnumerator = value;
                }

                // During a grid-wide refresh, the selection and text are left as they are.
                if (!m_ParentOwnerPropertyEnum.Property.ParentGrid.IsInsideRefreshProperties)
                {
                    if (!this.Visible)
                    {
                        // A hidden control has no pending validation error to carry over, so its
                        // result is reset.
                        _currentValueValidationResult = PropertyValue.ValueValidationResult.Validated;
                    }

                    // Locates the current parameter text among the standard values. -1 means it is
                    // not in the list.
                    SetSelectedIndex();

                    // This snapshot is what Escape and a cancelled drop-down restore.
                    // CommitChanges with final set updates it.
                    _oldSelectedIndex = _selectedIndex;
                    string str;

                    // The grid's Tag is cast to IDialog to build the conversion context. The same
                    // pattern is repeated wherever the converter or display strings are used.
                    MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
                    str = m_Val.GetParamDisplayString(context);

                    Text = str;
                }
            }
            get
            {
                return m_ParentOwnerPropertyEnum;
            }
        }
        /// <summary>
        /// Plain storage. It is not checked against the number of standard values.
        /// </summary>
        public int SelectedIndex
        {
            set
            {
                this._selectedIndex = value;
            }
            get
            {
                return this._selectedIndex;
            }
        }
        /// <summary>
        /// Writes go through only when the property value supplies its own images. For any other
        /// image source, the assignment is silently ignored.
        /// </summary>
        public int ImageIndex
        {
            set
            {
                if (m_ParentOwnerPropertyEnum.Property.Value.ImageSource == PropertyGrid.ImageSources.PropertyValue)
                {
                    m_ParentOwnerPropertyEnum.Property.Value.ImageIndex = value;
                }
            }

            get
            {
                return m_ParentOwnerPropertyEnum.Property.Value.ImageIndex;
            }
        }

        /// <summary>
        /// Read-only state is asked of the property value each time and is not cached. It hides the
        /// drop-down button and blocks stepping and the drop-down.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                PropertyEnumerator pe;
                pe = this.m_ParentOwnerPropertyEnum;

                return pe.Property.Value.IsReadOnly(pe);
            }
        }
        /// <summary>
        /// Defaults to true. When set, stepping the value by keys, wheel or typing commits straight
        /// away instead of waiting for Enter, Tab or focus changes.
        /// </summary>
        public virtual bool RealtimeChange
        {
            set
            {
                this._realtimeChange = value;
            }
            get
            {
                return this._realtimeChange;
            }
        }
        /// <summary>
        /// Passed to the drop-down container when it is created in RunButton.
        /// </summary>
        public bool PreventResizable
        {
            set
            {
                this._preventResizable = value;
            }

            get
            {
                return this._preventResizable;
            }
        }

        /// <summary>
        /// Routes to the child text box when there is one. Otherwise it uses the control's own text
        /// and invalidates, because that text is painted in OnPaint.
        /// </summary>
        public override string Text
        {
            set
            {
                if (this._edit != null)
                {
                    this._edit.Text = value;
                }
                else
                {
                    base.Text = value;
                    this.Invalidate();
                }
            }
            get
            {

                if (this._edit == null)
                {
                    return base.Text;
                }
                else
                {
                    return this._edit.Text;
                }
            }
        }

        /// <summary>
        /// The font and the two colors below are mirrored onto the child text box so it blends into
        /// the painted control.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;

                if (this._edit != null)
                {
                    this._edit.Font = value;
                }
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;

                if (this._edit != null)
                {
                    this._edit.BackColor = value;
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;

                if (this._edit != null)
                {
                    this._edit.ForeColor = value;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true when the point falls on the drop-down button, after mirroring the button
        /// rectangle for right-to-left grids. A read-only control has an empty button rectangle, so
        /// the result is false.
        /// </summary>
        public bool OnForbidClickThrough(Point pt)
        {
            Rectangle buttonRect, transformedRect;
            Size size = ClientSize;
            
            buttonRect = this.GetButtonRect();
            transformedRect = m_ParentOwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(buttonRect, size.Width);

            return transformedRect.Contains(pt);
        }

        /// <summary>
        /// A move re-runs the size logic, so the child text box is laid out again.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            OnSizeChanged(e);
        }

        /// <summary>
        /// Any text change needs a full repaint, because the control's background and button
        /// surround the child.
        /// </summary>
        public void OnTextboxTextChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Places the child text box between the left margin and the drop-down button, centred
        /// vertically on the font height, and hides it when the space is too narrow. Example with
        /// width 100, button 17, margin 3 and EditboxLeftMargin -1: left = -3 and width = 100 + 3 -
        /// 17 = 86. With EditboxLeftMargin 5, left = 0 + ((3 - 5) - 3) = -5.
        /// </summary>
        public virtual void RepositionChildren()
        {
            if (this._edit != null)
            {
                Win32Calls.TEXTMETRIC textMetric;
                Graphics g;
                Rectangle rectTransformed;
                Rectangle rect;
                int margin, left, editMargin, buttonW, xMin, editHeight;

                Rectangle area = this.ClientRectangle;

                if (area.Width > 0)
                {
                    // xMin comes from the child text box's reply to message 212. A rectangle no
                    // wider than it hides the box.
                    xMin = Win32Calls.LoWord(Win32Calls.SendMessage(this._edit.Handle, 212, IntPtr.Zero, IntPtr.Zero));
                    xMin = Win32Calls.LoWord(xMin) + Win32Calls.HiWord(xMin);

                    buttonW = this.GetButtonWidth();

                    margin = m_ParentOwnerPropertyEnum.Property.ParentGrid.GlobalTextMargin;

                    // A margin of -1 means no property-specific margin, which leaves left at minus
                    // the global margin.
                    if (m_ParentOwnerPropertyEnum.Property.Value.EditboxLeftMargin == -1)
                    {
                        editMargin = 0;
                    }
                    else
                    {
                        editMargin = (margin - m_ParentOwnerPropertyEnum.Property.Value.EditboxLeftMargin);
                    }

                    left = area.Left + (editMargin - margin);
                    rect = new Rectangle(left, 0, area.Width - left - buttonW, area.Height);
                    // Leaves one pixel at the top, so the grid line drawn by the background stays
                    // visible.
                    rect.Y = rect.Y + 1;
                    rect.Height = rect.Height - 1;

                    if (rect.Width <= xMin)
                    {
                        // Focus is handed to the parent before hiding, so it does not stay on an
                        // invisible child.
                        if (this._edit.Focused)
                        {
                            this.Parent.Focus();
                        }
                        this._edit.Visible = false;
                    }
                    else
                    {
                        this._edit.Visible = true;
                        g = this.CreateGraphics();
                        textMetric = new Win32Calls.TEXTMETRIC();
                        Win32Calls.GetTextMetrics(g, this.Font, ref textMetric);

                        // Example: rect height 19 and text height 13 give an offset of 3, so the
                        // box starts at y 4 with height 16.
                        editHeight = (rect.Height - textMetric.tmHeight) / 2;
                        rect.Y = rect.Y + editHeight;
                        rect.Height = rect.Height - editHeight;

                        Size size = ClientSize;
                        // The rectangle is mirrored for right-to-left grids before it is applied
                        // to the child.
                        rectTransformed = OwnerPropertyEnumerator.Property.ParentGrid.TransformRectIfRTL(rect, size.Width);

                        rect = rectTransformed;
                        this._edit.Bounds = rectTransformed;
                        this._edit.BringToFront();

                        // The Graphics was created only to measure text metrics and is released
                        // here.
                        if (g != null) ((IDisposable)g).Dispose();
                        this.Invalidate(true);
                    }

                }
            }

            // Runs even when there is no child, so a resize always repaints the painted text and
            // button.
            this.Invalidate(false);
        }

        /// <summary>
        /// Sets ImageIndex to the position of the child's text among the standard values, or -1
        /// when no value matches exactly. Each standard value is cast to string, so the converter
        /// must return strings.
        /// </summary>
        public void OnChildLostFocus(object source, EventArgs e)
        {
            int i = 0;
            string editText;

            MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
            TypeConverter.StandardValuesCollection sourceCollection = m_Info.TypeConverter.GetStandardValues(context);

            ImageIndex = -1;
            editText = _edit.Text;

            foreach (object standardValue in sourceCollection)
            {
                if ((string)standardValue == editText)
                {
                    ImageIndex = i;
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// The mouse hook fires while the drop-down is open. The flag makes the next OnMouseDown
        /// skip its commit and focus logic, since that click only closed the drop-down. Returning
        /// false lets the message continue.
        /// </summary>
        public virtual bool OnListenMouseHook(Control control, uint message, Point pt, uint hitTest)
        {
            _clickedWhileDroppedDown = true;

            return false;
        }

        /// <summary>
        /// Double clicks step with wrap-around: forward moves to the next standard value, backward
        /// to the previous one, both through ProcessArrowKey.
        /// </summary>
        public virtual bool ScrollValueOnDoubleClick(bool forward, ScrollValueOnDoubleClickSource source)
        {
            if (forward)
            {
                return ProcessArrowKey(Keys.Down, source, true);
            }
            else
            {
                return ProcessArrowKey(Keys.Up, source, true);
            }
        }

        /// <summary>
        /// Applies the drop-down's current value while it is still open. A non-string value is
        /// shown through the converter, with "" when conversion gives null. The drop-down's
        /// selected index becomes both SelectedIndex and ImageIndex before a final commit. A null
        /// value changes nothing.
        /// </summary>
        public void CommitChangesFromLiveDropDown()
        {
            object o;

            o = this._editorContainer.DropDownContent.GetValue();

            if (o != null)
            {
                string tmpStr;

                if (o.GetType() == typeof(string))
                {
                    Text = (string)o;
                }
                else
                {
                    string val;

                    MDialogConversionContext context = new MDialogConversionContext((IDialog)this.m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
                    val = m_Info.TypeConverter.ConvertToString(context, o);
                    if (val == null)
                        tmpStr = "";
                    else
                        tmpStr = val;

                    Text = tmpStr;
                }
                this.SelectedIndex = this._editorContainer.SelectedIndex;
                ImageIndex = this.SelectedIndex;
                CommitChanges(true);
            }
        }
        /// <summary>
        /// Opens the drop-down with the keyboard. When editable, focus stays on the control itself
        /// instead of moving into the child. When read-only, the flag stays false so OnGotFocus may
        /// still redirect focus, and RunButton then does nothing.
        /// </summary>
        public virtual void OnF4()
        {
            if (!this.ReadOnly)
            {
                _dontTransferFocus = true;
            }
            Focus();
            // Cleared right after Focus, because OnGotFocus only reads it while Focus is running.
            _dontTransferFocus = false;
            RunButton();
        }
        /// <summary>
        /// Returns true when the key was handled. The child text box gets the first chance. After
        /// that, Delete or Backspace clears the value only when the standard values contain an
        /// empty string. If they are ["", "Low", "High"], the text is cleared and committed when
        /// RealtimeChange is set. If they are ["Low", "High"], the key is left unhandled.
        /// </summary>
        public virtual bool OnParentKeyDown(KeyEventArgs e)
        {
            if ((this._edit != null) && !this._edit.ReadOnly)
            {
                if (this._edit.OnParentKeyDown(e))
                {
                    return true;
                }
            }

            if ((e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Back))
            {
                MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);

                foreach (string str in m_Info.TypeConverter.GetStandardValues(context))
                {
                    if (str.Length == 0)
                    {
                        if (this._edit != null)
                        {
                            this._edit.Clear();
                            this._edit.Focus();
                        }
                        else
                        {
                            Text = "";
                            Focus();
                        }

                        if (this.RealtimeChange)
                        {
                            this.CommitChanges(false);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tells the grid whether Tab should leave this property. Going forward with an editable
        /// child, it leaves only when the control itself, not the child, has focus. Going backward,
        /// it leaves only when the child has focus. Without a child, it always returns true.
        /// </summary>
        public virtual bool GoToNextPropertyOnTab(bool forward)
        {
            if (forward)
            {
                if ((this._edit != null) && (!this.ReadOnly))
                {
                    return this.Focused;
                }
                else
                {
                    return true;
                }

            }
            else
            {
                if (this._edit != null)
                {
                    return this._edit.Focused;
                }
                else
                {
                    return true;
                }
            }

        }
        /// <summary>
        /// Exposes the child text box. It is null when the control was created non-editable.
        /// </summary>
        public virtual System.Windows.Forms.TextBox TextBox
        {
            get
            {
                return _edit;
            }
        }

        /// <summary>
        /// Non-null only while a drop-down opened by RunButton exists. HideDropDownContent sets it
        /// back to null.
        /// </summary>
        public virtual Control GetDropDownContainer()
        {
            return this._editorContainer;
        }

        /// <summary>
        /// Commits the shown text as the new parameter value and returns the validation result. The
        /// begin and end commit notifications always come in a pair, because the end one sits in
        /// finally. Early exits for conversion failure or no change happen before BeginUpdate. The
        /// final argument only decides whether the saved index used by Escape is refreshed.
        /// </summary>
        public virtual PropertyValue.ValueValidationResult CommitChanges(bool final)
        {
            PropertyValue.ValueValidationResult ret = PropertyValue.ValueValidationResult.Validated;
            PropertyEnumerator e = null;

            object paramVal = null;
            MFlagSet flagSetVal = null;

            try
            {
                m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyBeginCommitChanges(new CommitChangesEventArgs(m_ParentOwnerPropertyEnum, Text, true));

                bool canConvertFromString;
                bool editBoxValChanged = false;
                bool isMultipleVal;
                bool hasChange = true;
                object oldParamVal = null;
                string oldParamStrVal;
                MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);

                // When the converter can read strings, an unchanged display string means no edit.
                // When it cannot, the text is always treated as a possible change, and the
                // comparison below decides.
                canConvertFromString = m_Info.TypeConverter.CanConvertFrom(context, typeof(string));

                oldParamStrVal = m_Val.GetParamDisplayString(context);

                if (canConvertFromString)
                {
                    if (!oldParamStrVal.Equals(Text))
                    {
                        editBoxValChanged = true;
                    }
                }

                // With several objects selected, an empty text means the user left the mixed value
                // alone, so no new value is taken.
                isMultipleVal = m_ParentOwnerPropertyEnum.Property.Value.HasMultipleValues;

                if ((!canConvertFromString) || (editBoxValChanged))
                {
                    if (!isMultipleVal)
                    {
                        // The old value is the display string, compared as a string. With multiple
                        // values there is no single old value, so it stays null.
                        oldParamVal = oldParamStrVal.Clone();
                    }

                    try
                    {
                        if ((!isMultipleVal) || (Text.Length != 0))
                        {
                            paramVal = ((string)Text).Clone();
                        }
                    }
                    catch (Exception ex)
                    {
                        // If copying the text throws, the error is reported to the grid. With
                        // IgnoreAndRestore, the old display text is put back and Validated is
                        // reported right away. Either way the method returns here.
                        _currentInvalidPropertyEnum = m_ParentOwnerPropertyEnum;
                        _currentValueValidationResult = PropertyValue.ValueValidationResult.TypeConverterFailed;

                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                            this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum, Text,
                            PropertyValue.ValueValidationResult.TypeConverterFailed,
                            ex
                        ));

                        if (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode ==
                            PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore)
                        {
                            Text = m_Val.GetParamDisplayString(context);
                            _currentValueValidationResult = PropertyValue.ValueValidationResult.Validated;

                            m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                                this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum,
                                m_ParentOwnerPropertyEnum.Property.Value.GetValue(),
                                PropertyValue.ValueValidationResult.Validated));
                        }

                        return _currentValueValidationResult;
                    }
                }

                // Example: single value, old string "2", text "3". Both values are set and differ,
                // so hasChange is true. With text "2" and a string-capable converter, neither
                // value was set, so hasChange is false.
                if ((!isMultipleVal) || (!editBoxValChanged))
                {
                    if (paramVal != null)
                    {
                        hasChange = (oldParamVal == null) || (!paramVal.Equals(oldParamVal));
                    }
                    else
                    {
                        hasChange = (oldParamVal != null);
                    }
                }

                // Multi-valued with empty text means nothing to write, whatever was computed
                // above.
                if (isMultipleVal && (paramVal == null))
                {
                    hasChange = false;
                }

                if (!hasChange)
                {
                    // With no change, the text is reset from the grid's flag set, and any error
                    // shown earlier is cleared with a Validated notification.
                    Text = GetParamDisplayString(m_Val.Name);

                    if (PropertyValue.IsErrorCode(_currentValueValidationResult))
                    {
                        this._currentValueValidationResult = PropertyValue.ValueValidationResult.Validated;
                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                            this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum,
                            m_ParentOwnerPropertyEnum.Property.Value.GetValue(),  
                            PropertyValue.ValueValidationResult.Validated));
                    }

                    if (final)
                    {
                        this._oldSelectedIndex = ImageIndex;
                    }

                    return ret;
                }

                // Grid redraws are suspended until EndUpdate below. From here paramVal is known to
                // be non-null, because every null case returned above.
                m_ParentOwnerPropertyEnum.Property.ParentGrid.BeginUpdate();

                e = null;

                bool converted = true;
                bool isValid = false;

                try
                {
                    // The text is first converted with a null culture and then checked with
                    // IsValid. A throw from either step counts as a converter failure, and a false
                    // result as a validator failure.
                    isValid = m_Info.TypeConverter.IsValid(context,
                        m_Info.TypeConverter.ConvertFrom(context, null, paramVal));
                }
                catch (Exception)
                {
                    converted = false;
                }

                if (!converted)
                {
                    e = m_ParentOwnerPropertyEnum;
                    ret = PropertyValue.ValueValidationResult.TypeConverterFailed;
                }
                else if (!isValid)
                {
                    e = m_ParentOwnerPropertyEnum;
                    ret = PropertyValue.ValueValidationResult.ValidatorFailed;
                }
                else
                {
                    MFlagSet flagSet;
                    flagSet = (MFlagSet)this.m_ParentOwnerPropertyEnum.Property.Value.GetValue();

                    // The new parameter is written into flagSetVal, the result of Module1.CopyFlagSet, not
                    // into the grid's flag set. PreviousValue is set from a second call on the
                    // grid's flag set.
                    flagSetVal = Module1.CopyFlagSet(flagSet);

                    // Converts the text again inside SetFlagParamValue, this time onto the
                    // matching flag by name in the copied set.
                    SetFlagParamValue(flagSetVal, m_Val.Name, paramVal.ToString());
                    m_ParentOwnerPropertyEnum.Property.Value.PreviousValue = Module1.CopyFlagSet(flagSet);

                    // The property value decides the result and may restore the previous value. On
                    // success, m_Val is reloaded by name from the grid so later comparisons use
                    // the stored form.
                    ret = m_ParentOwnerPropertyEnum.Property.Value.SetValueFromInPlaceCtrl(flagSetVal, out e, null);

                    if (!PropertyValue.IsErrorCode(ret))
                    {
                        m_Val = GetFlag((MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue(), m_Val.Name);
                    }
                }

                // Errors are reported with the invalid enumerator the property value gave back.
                // Converter failures also pass on the client's last exception.
                if (PropertyValue.IsErrorCode(ret))
                {
                    _currentInvalidPropertyEnum = e;

                    if (ret == PropertyValue.ValueValidationResult.ValidatorFailed)
                    {
                        this.OwnerPropertyEnumerator.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                            this.OwnerPropertyEnumerator, e, flagSetVal, PropertyValue.ValueValidationResult.ValidatorFailed));
                    }
                    else
                    {
                        this.OwnerPropertyEnumerator.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                            this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum, flagSetVal, ret,
                            m_ParentOwnerPropertyEnum.Property.Value.LastExceptionByClient));
                    }
                }

                // In IgnoreAndRestore mode, or when the previous value was restored, the text and
                // m_Val are resynced from whatever the grid now holds.
                if ((m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode ==
                    PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore) ||
                    (ret == PropertyValue.ValueValidationResult.PreviousValueRestored))
                {
                    Text = this.GetParamDisplayString(m_Val.Name);
                    m_Val = GetFlag((MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue(), m_Val.Name);
                }

                // IgnoreAndRestore turns any error into Validated, so callers such as the Enter
                // and Tab handlers never keep focus for it.
                if ((m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode ==
                    PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore) &&
                    (PropertyValue.IsErrorCode(ret)))
                {
                    ret = PropertyValue.ValueValidationResult.Validated;
                    m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                        this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum,
                        m_ParentOwnerPropertyEnum.Property.Value.GetValue(),
                        PropertyValue.ValueValidationResult.Validated));
                }
                else if (ret == PropertyValue.ValueValidationResult.PreviousValueRestored)
                {
                    // A restored value produces a restore notification only if an error was
                    // showing before. It always raises a property-changed notification, because
                    // the grid's value was set again.
                    if (PropertyValue.IsErrorCode(_currentValueValidationResult))
                    {
                        m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyValueValidation(new ValueValidationEventArgs(
                            this.OwnerPropertyEnumerator, _currentInvalidPropertyEnum,
                            flagSetVal, PropertyValue.ValueValidationResult.PreviousValueRestored));
                    }

                    PropertyChangedEventArgs changedArgs = new PropertyChangedEventArgs(m_ParentOwnerPropertyEnum);
                    m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyPropertyChanged(changedArgs);
                }

                // Only final commits move the Escape restore point. Live commits from stepping
                // keep the value from before editing began.
                if (final)
                {
                    this._oldSelectedIndex = ImageIndex;
                }

                this._currentValueValidationResult = ret;

                m_ParentOwnerPropertyEnum.Property.ParentGrid.EndUpdate();
            }
            finally
            {
                m_ParentOwnerPropertyEnum.Property.ParentGrid.NotifyEndCommitChanges(new CommitChangesEventArgs(m_ParentOwnerPropertyEnum, paramVal, false));
            }

            return ret;
        }

        /// <summary>
        /// The button is as wide as a vertical scroll bar. It has width 0 when read-only, which
        /// lets the child text box use the full width.
        /// </summary>
        protected int GetButtonWidth()
        {
            if (this.ReadOnly)
                return 0;

            return SystemInformation.VerticalScrollBarWidth;
        }

        /// <summary>
        /// The button sits at the right edge in unmirrored coordinates and spans the full height.
        /// Callers mirror it for right-to-left grids.
        /// </summary>
        protected Rectangle GetButtonRect()
        {
            if (this.ReadOnly)
                return Rectangle.Empty;

            int w = this.GetButtonWidth();

            return new Rectangle(this.Width - w, 0, w, this.Height);
        }
        /// <summary>
        /// Paints in layers: the grid background, a selection fill with a focus rectangle when
        /// there is no child and the control has focus, the value text, and then the drop-down
        /// button. The child text box is shown and brought to the front last, so it sits above the
        /// painted layers.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect, valueRect, buttonRect;
            Graphics graphics;

            PropertyGrid grid = m_ParentOwnerPropertyEnum.Property.ParentGrid;

            graphics = e.Graphics;

            Rectangle clientRect = this.ClientRectangle;

            m_ParentOwnerPropertyEnum.Property.ParentGrid.DrawManager.DrawPropertyValueBackground(graphics, clientRect, m_ParentOwnerPropertyEnum, PropertyValue.DrawValueIn.Editbox);

            buttonRect = this.GetButtonRect();

            PropertyValue val = this.m_ParentOwnerPropertyEnum.Property.Value;

            valueRect = this.ClientRectangle;

            Color foreColor = new Color();

            if (!m_ParentOwnerPropertyEnum.Property.Enabled)
            {
                foreColor = SystemColors.GrayText;
            }
            else if (this.Focused)
            {
                foreColor = grid.HighlightedTextColor;
            }
            else
            {
                foreColor = val.ForeColor;
            }

            if ((_edit == null) && Focused)
            {
                rect = val.GetStringValueRect(graphics, valueRect, new Point(0, 0));
                int margin = m_ParentOwnerPropertyEnum.Property.ParentGrid.GlobalTextMargin;
                int topMargin;

                if (this.ShowIcon)
                {
                    // With an icon shown, the selection box starts closer to the icon, using half
                    // the text margin.
                    topMargin = margin/2;
                }
                else
                {
                    topMargin = margin;
                }

                // Example: string rect at x 20, margin 4 and no icon give x = 20 + (1 - 4) = 17.
                // With the button at 83, width = 83 - 2 - 17 = 64.
                rect.X = rect.X + (1 - topMargin);
                int w = (-2 - rect.Left);
                rect.Width = buttonRect.Left + w;
                int y = rect.Y + 1;
                rect.Y = y;
                rect.Height = rect.Height - 2;

                Size size = ClientSize;
                rect = OwnerPropertyEnumerator.Property.ParentGrid.TransformRectIfRTL(rect, size.Width);

                Brush brush = new SolidBrush(grid.SelectedBackColor);
                graphics.FillRectangle(brush, rect);
                ControlPaint.DrawFocusRectangle(graphics, rect);
            }

            // The value area stops one pixel short of the button, so text never draws under it.
            int valueWidthChange = -1 - buttonRect.Width;
            valueRect.Width = valueRect.Width + valueWidthChange;
            if (this._edit == null)
            {
                // A multi-valued property with empty text is drawn through DrawValue's
                // multiple-values path with an empty string.
                if (val.HasMultipleTexts() && (Text.Length == 0))
                {
                    val.DrawValue(graphics, valueRect, foreColor, m_ParentOwnerPropertyEnum, "", true, PropertyValue.DrawValueIn.Editbox);
                }
                else
                {
                    val.DrawValue(graphics, valueRect, foreColor, m_ParentOwnerPropertyEnum, Text, false, PropertyValue.DrawValueIn.Editbox);
                }
            }

            if (!this.ReadOnly)
            {
                Size size = ClientSize;
                rect = OwnerPropertyEnumerator.Property.ParentGrid.TransformRectIfRTL(buttonRect, size.Width);

                buttonRect = rect;
                grid.DrawManager.DrawDropDownButton(graphics, this, true, rect, this._pushed, this._mouseOver, PropertyValue.DrawValueIn.Editbox);
            }

            if (_edit != null)
            {
                _edit.Visible = true;
                _edit.BringToFront();
            }

            base.OnPaint(e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.RepositionChildren();
        }

        /// <summary>
        /// When the control gets focus, it forwards focus to the child text box unless the caller
        /// set _dontTransferFocus. If focus came from the child itself, as with Shift+Tab out of
        /// the box, it goes on to the parent instead. Focus coming back from the drop-down's
        /// content, or from an unknown window when there is no drop-down, does not move into the
        /// child.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this._edit != null && !this._dontTransferFocus)
            {
                if (_wmFocusMissingArg != _edit)
                {
                    if ((this._editorContainer == null && this._wmFocusMissingArg != null) ||
                        (this._editorContainer != null && this._wmFocusMissingArg != this._editorContainer.ContentControl))
                    {
                        this._edit.Focus();
                    }
                }
                else
                {
                    Parent.Focus();
                }
            }

            Invalidate(true);
            base.OnGotFocus(e);
        }


        /// <summary>
        /// Clears the pressed and hover look of the button once the control loses focus.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this._pushed = false;
            this._mouseOver = false;

            this.Invalidate(true);

            base.OnLostFocus(e);
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            Point pt;
            int y;
            int delta;
            long hi;

            // For messages 7 and 8, the control whose handle is in WParam is recorded for
            // OnGotFocus. It is null when the handle does not belong to a WinForms control.
            if (m.Msg == 7)
            {
                IntPtr hWnd = m.WParam;
                this._wmFocusMissingArg = Control.FromHandle(hWnd);
            }
            else if (m.Msg == 8)
            {
                IntPtr hWnd = m.WParam;
                this._wmFocusMissingArg = Control.FromHandle(hWnd);
            }
            else if (m.Msg == 522)
            {
                // For message 522, the low and high words of LParam are read as screen coordinates
                // and turned into client coordinates. The high word of WParam is read as a signed
                // 16-bit delta, so 0xFF88 gives -120. The message is consumed and never reaches
                // the base procedure.
                hi = m.LParam.ToInt64();

                y = (int)((hi >> 16) & 0xFFFF);
                pt = new Point((int)(hi & 0xFFFF), y);
                pt = PointToClient(pt);
                delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, delta));

                m.Result = IntPtr.Zero;

                return;
            }

            base.WndProc(ref m);
        }
        /// <summary>
        /// If the control itself has focus while a child text box exists, the typed character is
        /// posted to the child so typing starts there. Without a child, auto-completion searches
        /// the standard values starting from the current index and, on a hit at a new index,
        /// applies it and commits when RealtimeChange is set.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            int i;

            if ((this._edit != null) && Focused)
            {
                Win32Calls.PostMessage(this._edit.Handle, 258, (IntPtr)e.KeyChar, IntPtr.Zero);
            }
            else
            {
                if (this._edit == null)
                {
                    PropertyValue val;

                    val = this.OwnerPropertyEnumerator.Property.Value;

                    if (val.UseAutoCompletion)
                    {
                        i = SelectedIndex;

                        MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
                        ICollection source = m_Info.TypeConverter.GetStandardValues(context);
                        string[] array = new string[source.Count];
                        int j = 0;

                        foreach (string o in source)
                        {
                            string s = (string)o;

                            array[j] = s;
                            j++;
                        }

                        // IncrementalFind updates i through ref. A result of -1 or the same index
                        // leaves everything unchanged.
                        string tmp = val.IncrementalFind(e.KeyChar, array, ref i);

                        if ((i != -1) && (SelectedIndex != i))
                        {
                            SelectedIndex = i;
                            ImageIndex = i;
                            Text = tmp;

                            if (RealtimeChange)
                            {
                                CommitChanges(false);
                            }
                        }
                    }
                }
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// A left double click outside the button steps the value, forward or, with Shift held,
        /// backward. Any other left click first commits pending text, unless it is the click that
        /// closed the drop-down. It then presses the button when the click is on it and focuses the
        /// control without moving focus into the child.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PropertyValue.ValueValidationResult ret;
                MFlagParamTextBox tmpEdit;

                Rectangle button, buttonTransformed;

                Size size = ClientSize;
                button = GetButtonRect();
                buttonTransformed = m_ParentOwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(button, size.Width);

                if ((e.Clicks == 2) && (!buttonTransformed.Contains(new Point(e.X, e.Y))))
                {
                    bool forward;

                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        forward = false;
                    }
                    else
                    {
                        forward = true;
                    }

                    this.ScrollValueOnDoubleClick(forward, ScrollValueOnDoubleClickSource.EXTERNAL);
                }
                else if (!this._clickedWhileDroppedDown)
                {
                    // Commits only when there is no child or the child holds the text being
                    // edited. With KeepFocus and a failed commit, the child keeps focus with its
                    // text selected and the click goes no further.
                    if ((this._edit == null) || (this._edit.Focused))
                    {
                        ret = this.CommitChanges(false);

                        if ((PropertyValue.IsErrorCode(ret)) &&
                            (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode == PropertyGrid.ValueNotValidBehaviorModes.KeepFocus))
                        {
                            tmpEdit = this._edit;
                            if (tmpEdit != null)
                            {
                                tmpEdit.Focus();
                                this._edit.SelectAll();
                            }

                            return;
                        }
                    }


                    Point p = new Point(e.X, e.Y);
                    if (buttonTransformed.Contains(p))
                    {
                        this._pushed = true;
                        this._mouseOver = true;
                        // The mouse is captured so OnMouseUp arrives even if the button is
                        // released outside the control.
                        this.Capture = true;
                    }

                    this._dontTransferFocus = true;
                    this.Focus();
                    this._dontTransferFocus = false;

                    this.Invalidate(false);
                    this.Update();
                }
            }

            // Reset on every mouse down, so only the single click after the hook fired is skipped.
            this._clickedWhileDroppedDown = false;

            base.OnMouseDown(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this._mouseOver = false;
            this.Invalidate(false);

            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Tracks whether the pointer is over the mirrored button and repaints only when that
        /// changes, not on every move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            byte dirty;
            Rectangle buttonRect, transformedRect;
            Point p;
            bool isMouseOverPrev;

            isMouseOverPrev = this._mouseOver;

            p = new Point(e.X, e.Y);

            Size size = ClientSize;
            buttonRect = GetButtonRect();
            transformedRect = m_ParentOwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(buttonRect, size.Width);

            dirty = (byte)(transformedRect.Contains(p) ? 1 : 0);
            this._mouseOver = dirty != 0;

            if (isMouseOverPrev != (dirty != 0))
            {
                this.Invalidate(false);
            }

            base.OnMouseMove(e);
        }
        /// <summary>
        /// The drop-down opens only when a press started on the button and the release is also on
        /// it. Releasing elsewhere just clears the pressed look.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Rectangle buttonRect, transformedRect;

            if (this._pushed && (e.Button == MouseButtons.Left))
            {
                this.Capture = false;
                this._pushed = false;
                this._mouseOver = false;
                this.Invalidate(false);

                Point p = new Point(e.X, e.Y);

                Size size = ClientSize;
                buttonRect = this.GetButtonRect();
                transformedRect = m_ParentOwnerPropertyEnum.Property.ParentGrid.TransformRectIfRTL(buttonRect, size.Width);

                if (transformedRect.Contains(p))
                {
                    RunButton();
                }
            }

            base.OnMouseUp(e);
        }
        /// <summary>
        /// Space shows the button pressed, and OnKeyUp then opens the drop-down. Up and Down step
        /// the value without wrap-around only when there is no child text box. With a child, arrow
        /// keys arrive through ProcessKeyPreview instead.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                this._mouseOver = true;
                this._pushed = true;
                this.Invalidate(false);
            }
            else if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
            {
                if (this._edit == null)
                {
                    this.ProcessArrowKey(e.KeyCode, ScrollValueOnDoubleClickSource.EXTERNAL, false);

                    this.Invalidate();
                }
            }

            base.OnKeyDown(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                this._mouseOver = false;
                this._pushed = false;
                this.Invalidate(false);
                this.RunButton();
            }

            base.OnKeyUp(e);
        }
        /// <summary>
        /// Moves to the next or previous standard value relative to the one equal to Text, and
        /// returns true when a value was applied. Example with ["A","B","C"] and Text "C": Down
        /// with rotate gives "A". Without rotate it gives ~0 = -1, so nothing changes. Up from "A"
        /// without rotate also gives -1. Text not in the list leaves -1, and false is returned.
        /// </summary>
        protected bool ProcessArrowKey(Keys key, ScrollValueOnDoubleClickSource source, bool rotate)
        {
            if (this.ReadOnly)
                return false;

            int newVal, i;
            ICollection collection;

            MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
            collection = m_Info.TypeConverter.GetStandardValues(context);

            if (collection.Count > 0)
            {
                newVal = -1;

                // Mixed values have no current position, so Down starts at the first value and Up
                // at the last.
                if (m_ParentOwnerPropertyEnum.Property.Value.HasMultipleTexts())
                {
                    if (key == Keys.Down)
                    {
                        newVal = 0;
                    }
                    else
                    {
                        newVal = collection.Count - 1;
                    }
                }
                else
                {
                    i = 0;

                    foreach (object o in collection)
                    {
                        string str = (string)o;

                        if (Text.Equals(str))
                        {
                            if (key == Keys.Down)
                            {
                                if (i < collection.Count - 1)
                                {
                                    newVal = i + 1;
                                }
                                else
                                {
                                    newVal = 0;

                                    if (!rotate)
                                        newVal = ~newVal;
                                }
                            }
                            else
                            {
                                if (i > 0)
                                {
                                    newVal = i - 1;
                                }
                                else
                                {
                                    if (rotate)
                                    {
                                        newVal = collection.Count - 1;
                                    }
                                    else
                                    {
                                        newVal = -1;
                                    }
                                }
                            }

                            break;
                        }

                        i++;
                    }
                }

                if (newVal != -1)
                {
                    SelectedIndex = newVal;
                    ImageIndex = newVal;

                    // The standard values are an ICollection without an indexer, so the chosen
                    // value is fetched by enumerating up to newVal.
                    Text = (string)collection.Cast<object>().ElementAt(newVal);

                    // Steps from the grid are always committed as final and leave grid selection
                    // alone. Other sources commit only when RealtimeChange is set, then reselect
                    // this property in the grid.
                    if (source != ScrollValueOnDoubleClickSource.GRID)
                    {
                        if (RealtimeChange)
                        {
                            CommitChanges(false);
                        }
                    }
                    else
                    {
                        CommitChanges(true);
                    }

                    if (source != ScrollValueOnDoubleClickSource.GRID)
                    {
                        OwnerPropertyEnumerator.Property.ParentGrid.SelectAndFocusProperty(OwnerPropertyEnumerator, true);
                    }

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// When editable, Up and Down are treated as input keys, so they reach OnKeyDown instead of
        /// being used for dialog navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (!this.ReadOnly)
            {
                if ((keyData == Keys.Up) || (keyData == Keys.Down))
                {
                    return true;
                }
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Handles Enter, Escape, F4/Alt+Down and Tab before normal dialog processing. Keys
        /// arriving while focus is outside this control are reported as handled.
        /// </summary>
        [UIPermissionAttribute(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys keyCode = keyData & Keys.KeyCode;

            if (keyCode == Keys.Return)
            {
                this._pushed = false;
                this._mouseOver = false;

                // Enter makes a final commit. With KeepFocus and an error, the child's text is
                // selected and the key is consumed. Otherwise it passes on to the base handling
                // below.
                if ((PropertyValue.IsErrorCode(CommitChanges(true))) &&
                   (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode ==
                    PropertyGrid.ValueNotValidBehaviorModes.KeepFocus))
                {
                    if (this._edit != null)
                    {
                        this._edit.SelectAll();
                        return true;
                    }
                }
            }
            else if (keyCode == Keys.Escape)
            {
                this._pushed = false;
                this._mouseOver = false;

                // Without realtime commits, Escape restores the text and index saved at the last
                // final commit before committing. With realtime commits, the current value is
                // kept.
                if (!this.RealtimeChange)
                {
                    MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);

                    Text = m_Val.GetParamDisplayString(context);
                    this.SelectedIndex = this._oldSelectedIndex;
                    ImageIndex = this._oldSelectedIndex;
                }

                this.CommitChanges(true);
            }
            else if ((keyCode == Keys.F4) || ((keyCode == Keys.Down) && ((keyData & Keys.Alt) != 0)))
            {
                this._pushed = false;
                this._mouseOver = false;

                if ((this._edit != null) && (this._edit.Focused))
                {
                    // A pending edit in the child is committed before the drop-down opens. On an
                    // error that is not being ignored and restored, the text is selected instead
                    // and the drop-down stays closed.
                    if ((PropertyValue.IsErrorCode(CommitChanges(false))) &&
                       (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode !=
                        PropertyGrid.ValueNotValidBehaviorModes.IgnoreAndRestore))
                    {
                        this._edit.SelectAll();
                    }
                    else
                    {
                        OnF4();
                    }
                }
                else
                {
                    OnF4();
                }

                return true;
            }
            else if (keyCode == Keys.Tab)
            {
                bool forward, commitVal;

                // Bit 16 of keyData is the Shift modifier in Keys, so forward is true for Tab and
                // false for Shift+Tab.
                forward = (byte)(~((int)keyData >> 16) & 1) != 0;

                // Tab commits as final unless a child exists. With a child, only Shift+Tab from
                // inside the child counts as final.
                commitVal = true;
                if (this._edit != null)
                {
                    commitVal = (!forward) && this._edit.Focused;
                }

                if ((PropertyValue.IsErrorCode(CommitChanges(commitVal))) &&
                    (m_ParentOwnerPropertyEnum.Property.ParentGrid.ValueNotValidBehaviorMode ==
                    PropertyGrid.ValueNotValidBehaviorModes.KeepFocus))
                {
                    if (this._edit != null)
                    {
                        this._edit.SelectAll();
                    }

                    return true;
                }

                if (this._edit != null)
                {
                    if (forward)
                    {
                        // Tabbing forward out of the child, in ChangeFocus mode or with the
                        // EscapeEditbox flag, reselects the property and parks focus on the
                        // control itself, with _dontTransferFocus set so OnGotFocus leaves it
                        // there.
                        if ((this._edit.Focused) &&
                           ((this.m_ParentOwnerPropertyEnum.Property.ParentGrid.NavigationKeyMode ==
                             PropertyGrid.NavigationKeyModes.ChangeFocus) ||
                            ((this.m_ParentOwnerPropertyEnum.Property.ParentGrid.TabKeyNavigationMode & PropertyGrid.TabKeyNavigationModes.EscapeEditbox) != 0)))
                        {
                            this.OwnerPropertyEnumerator.Property.ParentGrid.SelectAndFocusProperty(this.OwnerPropertyEnumerator, false);

                            this._dontTransferFocus = true;
                            this.Focus();
                            this.Invalidate(false);
                            this._dontTransferFocus = false;

                            return true;
                        }
                    }
                    else
                    {
                        // Shift+Tab from the child goes to the parent in ChangeFocus mode.
                        // Shift+Tab from the control itself moves into the child with its text
                        // selected.
                        if (this._edit.Focused)
                        {
                            if (this.m_ParentOwnerPropertyEnum.Property.ParentGrid.NavigationKeyMode == PropertyGrid.NavigationKeyModes.ChangeFocus)
                            {
                                this.Parent.Focus();
                                return true;
                            }
                        }
                        else if (this.Focused)
                        {
                            this._edit.Focus();
                            this._edit.SelectAll();
                            this.Invalidate(false);
                            return true;
                        }
                    }
                }
            }


            if (this.ContainsFocus)
            {
                return base.ProcessDialogKey(keyData);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds a fresh drop-down container, fills it with the current text and shows it at the
        /// screen edge next to the control. The container is torn down in HideDropDownContent when
        /// it raises MustBeClosed. Nothing is shown if it has no content control.
        /// </summary>
        protected void RunButton()
        {
            if (!this.ReadOnly)
            {
                // Marks this control as the row's active in-place editor until HideDropDownContent
                // clears it.
                m_ParentOwnerPropertyEnum.Property.InPlaceCtrlInAction = this;

                this._editorContainer = new MFlagParamContainer(m_Info, this._preventResizable);
                this._editorContainer.RightToLeft = m_ParentOwnerPropertyEnum.Property.ParentGrid.RightToLeft;

                this._editorContainer.SetContent(m_ParentOwnerPropertyEnum, this.Text);

                if (this._editorContainer.ContentControl != null)
                {
                    this._editorContainer.MustBeClosed += new EventHandler(this.OnDropDownContentMustBeClosed);

                    IntPtr handle = this.Parent.Handle;

                    // The container's window is set, through index -8, to the grid parent's
                    // handle.
                    Win32Calls.SetWindowLongPtr(_editorContainer.Handle, -8, handle);

                    Point newLocation;

                    Rectangle wa = Screen.FromControl(this).WorkingArea;

                    Point point = new Point(0, 0);
                    Point pt = this.Parent.PointToScreen(point);

                    Rectangle r = this.Bounds;

                    // The drop-down is never narrower than the control.
                    if (_editorContainer.Width < this.Size.Width)
                    {
                        _editorContainer.Width = this.Size.Width;
                    }

                    newLocation = new Point(0, 0);

                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // Example, left to right: parent origin on screen (100,200) and bounds
                        // (10,40,150,20) with a 200-wide drop-down give x = 100 + (160 - 200) = 60
                        // and y = 200 + 60 + 1 = 261. In right-to-left layout, it lines up with
                        // the control's left edge instead.
                        newLocation = new Point(r.Left + pt.X, r.Bottom + pt.Y + 1);
                    }
                    else
                    {
                        int x;

                        x = r.Right - this._editorContainer.Size.Width;
                        newLocation = new Point(pt.X + x, r.Bottom + pt.Y + 1);
                    }

                    // Keeps the drop-down inside the screen's working area horizontally, giving
                    // priority to the left edge.
                    if (newLocation.X < wa.Left)
                    {
                        newLocation.X = wa.Left;
                    }
                    else if ((this._editorContainer.Size.Width + newLocation.X) > wa.Right)
                    {
                        newLocation.X = wa.Right - this._editorContainer.Size.Width;
                    }

                    // When there is no room below, the drop-down opens above the control and is
                    // marked to resize from its top.
                    if ((this._editorContainer.Height + newLocation.Y) > wa.Bottom)
                    {
                        this._editorContainer.ResizeTop = true;
                        int y = r.Top - this._editorContainer.Height;
                        newLocation.Y = pt.Y + y;
                    }
                    else
                    {
                        this._editorContainer.ResizeTop = false;
                    }

                    this._editorContainer.Location = newLocation;
                    this._editorContainer.ContentControl.Dock = DockStyle.Fill;

                    IntPtr hWnd = this._editorContainer.Handle;

                    HandleRef hHwnd = new HandleRef(this._editorContainer, hWnd);

                    // Shows the container's window with command 8 before setting Visible, then
                    // registers it with the grid as its top drop-down window.
                    Win32Calls.ShowWindow(hHwnd, 8);
                    _editorContainer.Visible = true;
                    m_ParentOwnerPropertyEnum.Property.ParentGrid.SetDropDownTopWindow(_editorContainer);

                    this._editorContainer.DoModalLoop();
                }
            }
        }

        /// <summary>
        /// Runs when the container asks to close. A validated close with a non-null value shows
        /// that value, using strings directly and other types through the converter, copies the
        /// container's index and makes a final commit. A cancelled close puts back the saved index,
        /// sets the text from the converter and also commits as final. All of this runs between the
        /// grid's BeginUpdate and EndUpdate.
        /// </summary>
        protected void OnDropDownContentMustBeClosed(object sender, EventArgs e)
        {
            m_ParentOwnerPropertyEnum.Property.ParentGrid.BeginUpdate();

            Control ctrl;
            object selectedValue;

            selectedValue = this._editorContainer.DropDownContent.GetValue();

            int i = this._editorContainer.SelectedIndex;

            if (((DropDownContentClosedEventArgs)e).ToBeValidated)
            {
                if (selectedValue != null)
                {
                    if (selectedValue.GetType() == typeof(string))
                    {
                        Text = (string)selectedValue;
                    }
                    else
                    {
                        string tmpStr, val;

                        MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
                        val = m_Info.TypeConverter.ConvertToString(context, selectedValue);
                        if (val == null)
                            tmpStr = "";
                        else
                            tmpStr = val;

                        Text = tmpStr;
                    }

                    this.SelectedIndex = i;
                    this.ImageIndex = i;
                    this.CommitChanges(true);
                }
            }
            else
            {
                this.SelectedIndex = this._oldSelectedIndex;
                this.ImageIndex = this._oldSelectedIndex;

                MDialogConversionContext context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
                Text = m_Info.TypeConverter.ConvertToString(context, selectedValue);
                this.CommitChanges(true);
            }

            // When focus is meant to return here, the code climbs to the top-most parent and makes
            // this control's parent its active control.
            if (((DropDownContentClosedEventArgs)e).WndTakingFocus == this)
            {
                ctrl = this;

                do
                {
                    if (ctrl.Parent == null)
                    {
                        if (ctrl != null)
                        {
                            ((ContainerControl)ctrl).ActiveControl = this.Parent;
                        }

                        break;
                    }

                    ctrl = ctrl.Parent;
                }
                while (ctrl != null);
            }

            this.HideDropDownContent();

            m_ParentOwnerPropertyEnum.Property.ParentGrid.EndUpdate();
        }
        /// <summary>
        /// Undoes everything RunButton set up, in order: handler, active editor, visibility,
        /// content, grid top window. It then tells the grid editing finished and disposes the
        /// container. It must only run while _editorContainer is non-null.
        /// </summary>
        protected void HideDropDownContent()
        {
            // Relayout when the row had no selection at the last commit point but now has an image
            // index.
            if ((this._oldSelectedIndex == -1) && (this.ImageIndex >= 0))
            {
                this.RepositionChildren();
            }

            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in RunButton.
            this._editorContainer.MustBeClosed -= new EventHandler(this.OnDropDownContentMustBeClosed);
            m_ParentOwnerPropertyEnum.Property.InPlaceCtrlInAction = null;

            this._editorContainer.Visible = false;
            this._editorContainer.SetContent(null, null);
            m_ParentOwnerPropertyEnum.Property.ParentGrid.SetDropDownTopWindow(null);

            m_ParentOwnerPropertyEnum.Property.ParentGrid.OnInPlaceCtrlFinishedEdition();

            IDisposable d = this._editorContainer;

            if (d != null)
            {
                d.Dispose();
            }

            this._editorContainer = null;
        }
        /// <summary>
        /// Up and Down key-down messages coming from children, mainly the child text box, are
        /// turned into non-wrapping value steps and consumed, so the text box never moves its caret
        /// with them.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == 256/* WM_KEYDOWN*/)
            {
                Keys key = (Keys)(int)((IntPtr)m.WParam);

                if ((key == Keys.Down) || (key == Keys.Up))
                {
                    this.ProcessArrowKey(key, ScrollValueOnDoubleClickSource.EXTERNAL, false);
                    return true;
                }
            }

            return base.ProcessKeyPreview(ref m);
        }
        /// <summary>
        /// A positive delta steps to the previous value and any other delta to the next, without
        /// wrap-around. The base handler is not called.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                ProcessArrowKey(Keys.Up, ScrollValueOnDoubleClickSource.EXTERNAL, false);
            }
            else
            {
                ProcessArrowKey(Keys.Down, ScrollValueOnDoubleClickSource.EXTERNAL, false);
            }

            this.Invalidate();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// An icon is shown only when an image list is found for the value's image source and the
        /// value's image index is not -1.
        /// </summary>
        private bool ShowIcon
        {
            get
            {
                PropertyValue val;
                ImageList imgList = null;

                val = this.m_ParentOwnerPropertyEnum.Property.Value;

                if (val.ImageSource == PropertyGrid.ImageSources.PropertyValue)
                {
                    imgList = val.ImageList;
                }
                else if (val.ImageSource == PropertyGrid.ImageSources.Grid)
                {
                    imgList = val.Grid.ImageList;
                }

                return ((imgList != null) && (m_ParentOwnerPropertyEnum.Property.Value.ImageIndex != -1));
            }
        }

        /// <summary>
        /// Sets _selectedIndex to the position of the flag's display string among the standard
        /// values, or -1 if it is absent. The debug assertions require a converter that supplies
        /// standard values of type string.
        /// </summary>
        private void SetSelectedIndex()
        {
            MDialogConversionContext context;
            int i = 0;

            _selectedIndex = -1;

            context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);
            string paramDisplayStr = m_Val.GetParamDisplayString(context);

            System.Diagnostics.Debug.Assert(((m_Info != null) && (m_Info.TypeConverter != null) &&
                   m_Info.TypeConverter.GetStandardValuesSupported(context)), "Invalid flag info supplied!");

            foreach (object o in m_Info.TypeConverter.GetStandardValues(context))
            {
                System.Diagnostics.Debug.Assert(o.GetType() == typeof(string), "Expected stnigs!");
                string val = (string)o;

                if (paramDisplayStr.Equals((string)o))
                {
                    _selectedIndex = i;
                    break;
                }

                ++i;
            }
        }

        /// <summary>
        /// Finds the first flag with the given name in the set's entry for m_Info and replaces its
        /// parameter. The text is converted when the converter reads strings and stored as a string
        /// otherwise. When the entry or name is missing, the set is left unchanged.
        /// </summary>
        private void SetFlagParamValue(MFlagSet flagSet, string flagName, string newFlagStringVal)
        {
            if (flagSet.ContainsKey(m_Info))
            {
                ICloneable newFlagVal;
                MDialogConversionContext context;
                IFlag flag;

                foreach (IFlag item in flagSet[m_Info])
                {
                    flag = item;

                    if (flag.Name == flagName)
                    {
                        context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);

                        if ((m_Info.TypeConverter != null) && (m_Info.TypeConverter.CanConvertFrom(context, typeof(string))))
                        {
                            newFlagVal = (ICloneable)m_Info.TypeConverter.ConvertFrom(context, null, newFlagStringVal);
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
        /// Returns a clone of the first flag with that name in the m_Info entry, so later changes
        /// to the grid's set do not reach m_Val. Returns null when not found.
        /// </summary>
        private IFlag GetFlag(MFlagSet flagSet, string flagName)
        {
            if (flagSet.ContainsKey(m_Info))
            {
                foreach (IFlag item in flagSet[m_Info])
                {
                    IFlag flag = item;

                    if (flag.Name == flagName)
                    {
                        return (IFlag)item.Clone();                        
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the display string straight from the grid's current flag set rather than from
        /// m_Val. Returns "" when the flag cannot be found.
        /// </summary>
        private string GetParamDisplayString(string flagName)
        {
            IFlag flag;
            MFlagSet flagSet;

            flagSet = (MFlagSet)m_ParentOwnerPropertyEnum.Property.Value.GetValue();

            if (flagSet.ContainsKey(m_Info))
            {
                MDialogConversionContext context;

                foreach (IFlag item in flagSet[m_Info])
                {
                    flag = item;

                    if (flag.Name == flagName)
                    {
                        context = new MDialogConversionContext((IDialog)m_ParentOwnerPropertyEnum.Property.Value.Grid.Tag);

                        return flag.GetParamDisplayString(context);
                    }
                }
            }

            return "";
        }
        #endregion

        private MFlagParamTextBox _edit;
        /// <summary>
        /// While true, OnGotFocus keeps focus on the control instead of forwarding it to the child.
        /// Callers set it around a Focus call and clear it right after.
        /// </summary>
        private bool _dontTransferFocus;
        /// <summary>
        /// Index saved at the last final commit or binding. Escape and a cancelled drop-down
        /// restore it, and -1 means no standard value matched.
        /// </summary>
        private int _oldSelectedIndex = -1;
        private int _selectedIndex = -1;
        /// <summary>
        /// The result of the last commit. Later commits and the no-change path read it to decide
        /// whether a Validated or restore notification is needed.
        /// </summary>
        private PropertyValue.ValueValidationResult _currentValueValidationResult = PropertyValue.ValueValidationResult.Validated;
        /// <summary>
        /// Enumerator last reported as invalid. It is passed again in the notifications that clear
        /// or restore the error.
        /// </summary>
        private PropertyEnumerator _currentInvalidPropertyEnum;
        private PropertyEnumerator m_ParentOwnerPropertyEnum = null;
        private bool _realtimeChange = true;
        private bool _preventResizable;
        private bool _pushed;
        private bool _mouseOver;
        private IFlagInfo m_Info;
        /// <summary>
        /// The control's own clone of the flag being edited. Its display string is the reference
        /// for change detection and restores, and it is reloaded from the grid after successful
        /// commits.
        /// </summary>
        private IFlag m_Val;
        private Control _wmFocusMissingArg;
        private MFlagParamContainer _editorContainer;
        /// <summary>
        /// Set by the mouse hook while the drop-down is open and cleared at the end of every
        /// OnMouseDown.
        /// </summary>
        private bool _clickedWhileDroppedDown;
    }
}
