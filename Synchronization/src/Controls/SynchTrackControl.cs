/*
 * Shows one horizontal track of timed element blocks, stacked in a fixed number of lines, inside a
 * SynchControl parent that converts between screen x, sample positions and seconds. Mouse and key
 * handlers edit the shared SynchTrackData. A left drag moves the selected block and snaps it to
 * points from the parent's SynchPointProvider. A right click deletes or creates a block, and the
 * wheel recreates one with a tick value. Ctrl+C/Ctrl+V copy and paste, Ctrl during a drag
 * duplicates, and Shift opens a preset. Each edit sets AssetChanged, which raises
 * AssetChangedEvent and notifies the parent. Painting renders into _backBuffer1, composites the
 * parent's position marker into _backBuffer2 and blits that buffer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Security.Permissions;
using Synchronization.Controls.Data;

namespace Synchronization.Controls
{
    /// <summary>
    /// Summary description for ElementTrackControl
    /// </summary>
    /// 
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class SynchTrackControl : System.Windows.Forms.Control, ISynchPointProvider
    {
        /// <summary>
        /// Static, so one value is shared by every track instance; changing it alters the minimum
        /// line height of all tracks the next time they compute their heights.
        /// </summary>
        static int defaultElementHeight = 10;
        /// <summary>
        /// Normal height of an animation block.
        /// </summary>
        public static int DefaultElementHeight
        {
            get { return SynchTrackControl.defaultElementHeight; }
            set { SynchTrackControl.defaultElementHeight = value; }
        }


        /// <summary>
        /// Replaced by the constructor argument; it fixes the length of the line-height array and
        /// the line range that elements may use.
        /// </summary>
        int nNumberOfLines = 5;
        /// <summary>
        /// Returns the total height of the control. It stretches automatically when elements become higher than the default height.
        /// </summary>
        public int TotalTrackHeight
        {
            get
            {
                int h = 0;
                foreach (int i in GetElementTrackHeightsForLines())
                {
                    h += i;
                }
                return h;
            }
        }


        Color cDefaultTrackBarColor = Color.FromArgb(255, 240, 240, 240);
        /// <summary>
        /// Background color for this track.
        /// </summary>
        public Color DefaultTrackBarColor
        {
            get { return cDefaultTrackBarColor; }
            set { cDefaultTrackBarColor = value; }
        }


        Color cSelectedTrackBarColor = Color.LightSlateGray;
        /// <summary>
        /// Background color for this track when it is selected (clicked).
        /// </summary>
        public Color SelectedTrackBarColor
        {
            get { return cSelectedTrackBarColor; }
            set { cSelectedTrackBarColor = value; }
        }


        /// <summary>
        /// Set by SelectElement when a click lands on the empty background of a line and cleared by
        /// focus loss; it selects the background colour and enables whole-track copy and paste.
        /// </summary>
        bool trackBarSelected;
        public bool IsTrackBarSelected
        {
            get { return trackBarSelected; }
            set { trackBarSelected = value; }
        }

        private SynchControl parent;

        /// <summary>
        /// Returns the height of all lines on the track.
        /// </summary>
        /// <returns></returns>
        public int[] GetElementTrackHeightsForLines()
        {
            // Each line starts at DefaultElementHeight and grows to the tallest BlockHeight placed
            // on it, so lines never shrink below the default. Elements whose SynchLine is outside
            // 0..nNumberOfLines-1 are ignored. A new array is built on every call, so callers such
            // as DrawElements may overwrite it.
            int[] lines = new int[nNumberOfLines];
            for (int i = 0; i < nNumberOfLines; i++)
            {
                lines[i] = SynchTrackControl.DefaultElementHeight;
            }
            foreach (IElementData data in elementTrackData.GetElements())
            {
                if (data.SynchLine >= 0 && data.SynchLine < nNumberOfLines)
                {
                    lines[data.SynchLine] = lines[data.SynchLine] < data.BlockHeight ? data.BlockHeight : lines[data.SynchLine];
                }
            }
            return lines;
        }

        SynchTrackData elementTrackData;
        public SynchTrackData ElementTrackDataSet
        {
            get { return elementTrackData; }
            set
            {
                // Replacing the data set marks the asset as changed, which also notifies listeners
                // and the parent, before the repaint is requested.
                elementTrackData = value;
                this.AssetChanged = true;
                Invalidate();
            }
        }

        /// <summary>
        /// When true, a right click on an empty spot shows CustomContextMenu instead of creating an
        /// element, so CustomContextMenu must be set whenever this is enabled.
        /// </summary>
        public bool UseCustomContextMenu { get; set; }

        public ContextMenuStrip CustomContextMenu { get; set; }

        public SynchTrackControl(SynchControl parent, int numberOfLines)
        {
            // The line count must be set and elementTrackData created before Size is assigned,
            // because TotalTrackHeight reads both.
            nNumberOfLines = numberOfLines;
            elementTrackData = new SynchTrackData();
            // Opaque skips background erasing, since OnPaint covers the whole client area with the
            // back buffer image; ResizeRedraw repaints after every resize.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            this.parent = parent;
            Size = new Size(parent.Size.Width, TotalTrackHeight);
            synchPoints = new List<float>();
            // Keeps the track's width matched to the parent; this handler is removed again in
            // Dispose.
            parent.SizeChanged += new System.EventHandler(parent_SizeChanged);

            // Subscribe to events
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ElementTrackControl_KeyDown);
            // Ctrl and Shift key events drive copy and preset states, mouse events drive selection
            // and dragging, and focus loss clears the track-bar selection.
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ElementTrackControl_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseMove);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseWheel);
            this.LostFocus += new System.EventHandler(this.ElementTrackControl_Leave);
        }


        private bool bChangeable = true;
        /// <summary>
        /// Can you change any elements in this track.
        /// </summary>
        public bool Changeable
        {
            // Gates the right-click, wheel and middle-click edits; moving blocks by dragging is
            // governed by Draggable instead.
            get { return bChangeable; }
            set { bChangeable = value; }
        }


        private bool bDraggable = true;
        public bool Draggable
        {
            // Dragging, copy state and preset state all read this in their getters, so turning it
            // off disables them immediately without clearing their stored flags.
            get { return bDraggable; }
            set { bDraggable = value; }
        }


        bool bPlayPositionDragged = false;
        /// <summary>
        /// True when a block is dragged.
        /// </summary>
        private bool PlayPositionDragged
        {
            // Set on a left press over a collapsed element and cleared on mouse up or when a copy
            // state ends.
            get { return bPlayPositionDragged && Draggable; }
            set { bPlayPositionDragged = value; }
        }


        // Ctrl key state
        private bool m_bCopyState = false;
        // Is copyState active
        private bool CopyState
        {
            // True while a Ctrl-drag duplicate exists; the duplicate, not the original, is then
            // the selected element and follows the mouse.
            get { return m_bCopyState && Draggable; }
            set { m_bCopyState = value; }
        }



        // Shift key state
        private bool m_bPresetState = false;
        // Is presetState active
        private bool PresetState
        {
            // True while the parent has been told that a preset is open for the selected element.
            get { return m_bPresetState && Draggable; }
            set { m_bPresetState = value; }
        }



        /// <summary>
        /// Records whether Ctrl is held, because StartCopyState is also called from the mouse-down
        /// handler, where this key state is not otherwise available.
        /// </summary>
        private bool m_LControlKey = false;

        /// <summary>
        /// Records whether Shift is held, for the same reason as m_LControlKey but for
        /// StartPresetState.
        /// </summary>
        private bool m_LShiftKey = false;


        /// <summary>
        /// Private clipboard of this control instance: filled with clones by Ctrl+C and read by
        /// Ctrl+V, which clones each entry again so the list can be pasted repeatedly.
        /// </summary>
        List<IElementData> copiedElementData = new List<IElementData>();

        private void ElementTrackControl_KeyDown(object sender, KeyEventArgs e)
        {
            // The clipboard is cleared first, so Ctrl+C with neither the track bar nor an element
            // selected leaves it empty. With the track bar selected every element is copied;
            // otherwise only the selected one is.
            if (e.KeyCode == Keys.C && e.Control == true)
            {
                copiedElementData.Clear();

                if (this.IsTrackBarSelected == true)
                {
                    foreach (IElementData animationData in elementTrackData.GetElements())
                    {
                        IElementData copyData = animationData.Clone() as IElementData;
                        copiedElementData.Add(copyData);
                    }
                }
                else if (elementTrackData.SelectedElement != null)
                {
                    IElementData copyData = elementTrackData.SelectedElement.Clone() as IElementData;
                    copiedElementData.Add(copyData);
                }
            }

            // Pasting needs the track bar selected, which a click on an empty line area sets.
            if (e.KeyCode == Keys.V && e.Control == true && this.IsTrackBarSelected == true)
            {
                CreateElementFromElementData();
                this.AssetChanged = true;
            }
            // Pressing Ctrl after a drag has started turns the drag into a copy; StartCopyState
            // does nothing if no drag is active.
            if (Keys.ControlKey == e.KeyCode)
            {
                m_LControlKey = true;
                this.StartCopyState();
            }
            if (Keys.ShiftKey == e.KeyCode)
            {
                m_LShiftKey = true;
                this.StartPresetState();
            }
        }

        private void ElementTrackControl_KeyUp(object sender, KeyEventArgs e)
        {

            // Releasing Ctrl before the mouse button discards the duplicate, and releasing Shift
            // closes the preset.
            if (Keys.ControlKey == e.KeyCode)
            {
                m_LControlKey = false;
                CancelCopyState();
            }
            if (Keys.ShiftKey == e.KeyCode)
            {
                m_LShiftKey = false;
                this.CancelPresetState();
            }
        }


        // Element data to make a copy of
        IElementData animationDataCopy = null;
        // This selects right after the creation of the copy
        IElementData selectedDataCopy = null;

        /// <summary>
        /// animationDataCopy is the duplicate being dragged and selectedDataCopy the element it was
        /// cloned from. Cancelling removes the duplicate, reselects the original and also ends the
        /// drag, so the original is not moved afterwards.
        /// </summary>
        private void CancelCopyState()
        {
            if (this.IsCopyState())
            {
                if (animationDataCopy != null && selectedDataCopy != null)
                {
                    elementTrackData.RemoveElement(animationDataCopy);
                    elementTrackData.SelectedElement = selectedDataCopy;
                }
                animationDataCopy = null;
                selectedDataCopy = null;
                this.CopyState = false;
                this.PlayPositionDragged = false;
                this.AssetChanged = true;
                this.Invalidate();
            }
        }

        private void FinishCopyState()
        {
            // Completing keeps the duplicate in the track and selected, leaving the original where
            // it was.
            if (this.IsCopyState())
            {
                elementTrackData.SelectedElement = animationDataCopy;
                animationDataCopy = null;
                selectedDataCopy = null;
                this.CopyState = false;
                this.PlayPositionDragged = false;
                this.AssetChanged = true;
                this.Invalidate();
            }
        }

        private void StartCopyState()
        {
            // Requires that no copy is active, dragging is allowed, Ctrl is held, a drag is
            // running and something is selected. This lets the copy start from either order of
            // Ctrl press and mouse press, since both handlers call this method.
            if (!this.IsCopyState() && this.Draggable && m_LControlKey && this.PlayPositionDragged && elementTrackData.SelectedElement != null)
            {
                // A duplicate still pending from an earlier copy is removed and its original
                // reselected first, so at most one duplicate exists at a time.
                if (animationDataCopy != null && selectedDataCopy != null)
                {
                    elementTrackData.RemoveElement(animationDataCopy);
                    elementTrackData.SelectedElement = selectedDataCopy;
                    animationDataCopy = null;
                    selectedDataCopy = null;
                }

                // Make a copy of the selected element, keep its line.
                animationDataCopy = (IElementData)elementTrackData.SelectedElement.Clone();
                // The clone is placed at the original's start and length. Its line is saved before
                // FillElementTemplate and written back after, so the clone stays on the original's
                // line whatever FillElementTemplate does to SynchLine.
                int line = animationDataCopy.SynchLine;
                elementTrackData.FillElementTemplate(ref animationDataCopy, animationDataCopy.Start, animationDataCopy.Length);
                animationDataCopy.SynchLine = line;
                // The original is kept for a possible cancel, and the clone becomes the selected
                // element so the running drag moves the clone.
                selectedDataCopy = elementTrackData.SelectedElement;
                elementTrackData.SelectedElement = animationDataCopy;
                this.CopyState = true;
                this.AssetChanged = true;
                this.Invalidate();
            }
        }

        private bool IsCopyState()
        {
            return this.CopyState;
        }

        /// <summary>
        /// Closing and finishing a preset do the same thing: the parent is told the preset closed
        /// for the current selection and the Shift flag is cleared.
        /// </summary>
        private void CancelPresetState()
        {
            if (this.IsPresetState() == true)
            {
                parent.OnElementPresetClosed(this, (elementTrackData.SelectedElement));

                this.PresetState = false;
                m_LShiftKey = false;
            }
        }
        private void FinishPresetState()
        {
            if (this.IsPresetState() == true)
            {
                parent.OnElementPresetClosed(this, (elementTrackData.SelectedElement));

                this.PresetState = false;
                m_LShiftKey = false;
            }
        }

        private void StartPresetState()
        {
            // Opens a preset only with Shift held, dragging allowed and an element selected; it
            // can be reached from the Shift key-down or from a left press while Shift is down.
            if (!this.IsPresetState() && this.Draggable && m_LShiftKey && elementTrackData.SelectedElement != null)
            {
                this.PresetState = true;
                parent.OnElementPresetOpen(this, (elementTrackData.SelectedElement));

            }
        }

        private bool IsPresetState()
        {
            return this.PresetState;
        }

        private void ElementTrackControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Only drags matter here; moves with no button pressed do nothing.
            if (e.Button != 0)
            {
                Focus();
                int nSample;
                float fMillisec;

                if (this.PlayPositionDragged)
                {
                    // The first drag movement closes any open preset.
                    this.CancelPresetState();

                    // Moving the element
                    if (elementTrackData.SelectedElement != null)
                    {
                        nSample = parent.ScreenToSamplePosition(e.X);
                        // fLastClickedTimeOffset keeps the grab point under the cursor. An element
                        // starting at 2.0 s clicked at 2.5 s has offset -0.5; with the cursor at
                        // 3.5 s the new start is 3.0 s. Negative results are clamped to 0.
                        fMillisec = (float)parent.SampleToSeconds(nSample) + fLastClickedTimeOffset;
                        if (fMillisec < 0)
                        {
                            fMillisec = 0;
                        }
                        float moveTo = fMillisec;


                        bool snapped = false;

                        if (parent.SynchPointProvider != null)
                        {
                            // Each target point is tested against each synch point of the dragged
                            // element. snap is the gap between where that element point would land
                            // at the proposed start and the target. Example: start 1.0 with a
                            // point at 1.3, proposed start 2.0, so the point lands at 2.3; a
                            // target at 2.35 gives snap -0.05. Within SnapSensitivity, moveTo
                            // becomes 2.05. A later matching pair overrides an earlier one.
                            foreach (float targetSynchPoint in parent.SynchPointProvider.GetSynchPoints(this.elementTrackData.SelectedElement))  // resp. Sound events
                            {
                                foreach (float dragThisSynchPoint in elementTrackData.SelectedElement.GetSynchPoints(null))
                                {
                                    float snap = dragThisSynchPoint - elementTrackData.SelectedElement.Start + fMillisec - targetSynchPoint;
                                    if (Math.Abs(snap) < parent.SnapSensitivity)
                                    {
                                        moveTo = fMillisec - snap;
                                        snapped = true;
                                    }
                                }
                            }
                        }
                        elementTrackData.MoveElement(elementTrackData.SelectedElement, moveTo);
                        // The vertical cursor position can move the element to another line while
                        // it is dragged.
                        elementTrackData.SelectedElement.SynchLine = FindElementLine(e.Y);
                        elementTrackData.SelectedElement.Snapped = snapped;
                    }
                    this.AssetChanged = true;
                    this.Invalidate();
                }
            }
        }

        private void ElementTrackControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel first selects whatever lies under the cursor, so it acts on the element
            // under the mouse and not on an earlier selection.
            this.CancelPresetState();
            SelectElement(e.Location);
            if (this.Changeable)
            {
                if (elementTrackData.SelectedElement != null)
                {
                    // We need to rescale this element. To handle it we delete it and create a new one again at the same position
                    int oldStartPos = elementTrackData.SelectedElement.ScreenRectangle.X;
                    // An element hit by the wheel is replaced: it is removed and a new one is
                    // requested from the delegate with the wheel delta as tick, at the old block's
                    // left screen x and the cursor's y.
                    int oldLine = elementTrackData.SelectedElement.ScreenRectangle.Y;
                    elementTrackData.RemoveElement(elementTrackData.SelectedElement);
                    parent.OnElementDeselected(this, (elementTrackData.SelectedElement));
                    elementTrackData.SelectedElement = null;
                    CreateNewElement(oldStartPos, e.Y, e.Delta);
                }
                this.AssetChanged = true;
                this.Invalidate();
            }
        }

        private void ElementTrackControl_Leave(object sender, EventArgs e)
        {
            // Losing focus drops the track-bar selection, so Ctrl+V no longer pastes until an
            // empty line area is clicked again.
            IsTrackBarSelected = false;
            Invalidate();
        }

        private void ElementTrackControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Ending the copy keeps the duplicate. The preset is closed and dragging is stopped on
            // every button release.
            Focus();
            this.FinishCopyState();
            this.FinishPresetState();
            this.PlayPositionDragged = false;
        }

        private void ElementTrackControl_MouseDown(object sender, MouseEventArgs e)
        {
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                
                // Left button: after selecting, a double click expands the element. If the
                // expanded state changed, only a redraw follows.
                SelectElement(e.Location);
                if (elementTrackData.SelectedElement != null)
                {
                    // In SynchWave block resizement on double click like in Actor Editor
                    bool curExpanded = elementTrackData.SelectedElement.Expanded;
                    // Expanded elements take clicks themselves; collapsed ones start a drag, and
                    // then possibly a copy or preset. PlayPositionDragged must be set before
                    // StartCopyState, which requires it.
                    if (e.Clicks > 1)
                        elementTrackData.SelectedElement.Expanded = true;
                    if (elementTrackData.SelectedElement.Expanded != curExpanded)
                    {
                        this.AssetChanged = true;
                        Invalidate();
                    } else

                    if (elementTrackData.SelectedElement.Expanded)
                    {
                        elementTrackData.SelectedElement.MouseClicked(e.Location);
                    }
                    else
                    {
                        // Normal handling
                        this.PlayPositionDragged = true;

                        this.StartCopyState();
                        this.StartPresetState();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right button: a hit collapsed element is deleted and the parent is told it was
                // deselected. A click on empty space either opens the custom menu or creates an
                // element from the delegate at the click.
                SelectElement(e.Location);
                if (Changeable)
                {
                    bool doInvalidate = true;
                    if (elementTrackData.SelectedElement != null)
                    {
                        // Important: Don't close expanded widget. THis will be done by OnElementDeselected
                        if (!elementTrackData.SelectedElement.Expanded)
                        {
                            elementTrackData.RemoveElement(elementTrackData.SelectedElement);
                            parent.OnElementDeselected(this, (elementTrackData.SelectedElement));
                            elementTrackData.SelectedElement = null;
                        }
                    }
                    else
                    {
                        if (UseCustomContextMenu)
                        {
                            CustomContextMenu.Show(this, e.Location.X, e.Location.Y);
                            // The menu handles its own drawing, so no change notification or
                            // repaint is issued in this case.
                            doInvalidate = false;
                        }
                        else
                        {
                            CreateNewElement(e.X, e.Y, 0);
                        }

                        this.IsTrackBarSelected = false;
                    }
                    if (doInvalidate)
                    {
                        this.AssetChanged = true;
                        Invalidate();
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                if (Changeable)
                {
                    IElementData data = null;
                    parent.controlDelegate.ExecuteGetElementData(ref data, elementTrackData.TrackName, 0);
                    if (data != null)
                    {
                        elementTrackData.StillElementName = data.Name;
                    }
                    else
                    {
                        parent.controlDelegate.ExecuteGetElementLayerInformation(ref data, elementTrackData.TrackName, "Select layer to reset idles of.");
                        int line = data.SynchLine;
                        if (line == 0)
                        {
                            elementTrackData.StillElementName = "";
                        }
                    }

                    this.AssetChanged = true;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Asks the parent's delegate for a template for this track and wheel tick, then places it
        /// with AddNewElement; a null template only produces an error message.
        /// </summary>
        private void CreateNewElement(int x, int y, int nMouseWheelTick)
        {
            IElementData animationDataTemplate = null;
            parent.controlDelegate.ExecuteGetElementData(ref animationDataTemplate, elementTrackData.TrackName, nMouseWheelTick);
            AddNewElement(x, y, nMouseWheelTick, animationDataTemplate);
        }

        public void AddNewElement(int x, int y, int nMouseWheelTick, IElementData animationDataTemplate)
        {
            // The x position becomes a time in seconds, clamped at 0. The old selection is
            // reported as deselected before the template takes its place, and the template keeps
            // its own Length.
            int nSample = parent.ScreenToSamplePosition(x);
            float fMillisec = (float)parent.SampleToSeconds(nSample);
            if (fMillisec < 0)
            {
                fMillisec = 0;
            }

            if (animationDataTemplate != null)
            {
                parent.OnElementDeselected(this, (elementTrackData.SelectedElement));
                elementTrackData.SelectedElement = animationDataTemplate;

                elementTrackData.FillElementTemplate(ref animationDataTemplate, fMillisec, animationDataTemplate.Length);
                elementTrackData.SelectedElement.SynchLine = FindElementLine(y);
                parent.OnElementSelected(this, (elementTrackData.SelectedElement));
            }
            else
            {
                System.Console.Error.WriteLine("The selected animation has no length. Is the animation delegate filled in correctly?");
            }
        }
        private void CreateElementFromElementData()
        {
            // The delegate is still queried per clipboard entry, and only a non-null reply allows
            // the paste. Its template is then replaced by a clone of the copied entry at its
            // stored Start and Length. Lines beyond this track's count are moved to the last line.
            // Each pasted element is selected in turn, so the last one stays selected.
            foreach (IElementData elementData in copiedElementData)
            {
                IElementData animationDataTemplate = null;
                parent.controlDelegate.ExecuteGetElementData(ref animationDataTemplate, elementTrackData.TrackName, 0);
                if (animationDataTemplate != null)
                {
                    animationDataTemplate = elementData.Clone() as IElementData;
                    parent.OnElementDeselected(this, (elementTrackData.SelectedElement));
                    elementTrackData.SelectedElement = animationDataTemplate;
                    int line = animationDataTemplate.SynchLine;
                    elementTrackData.FillElementTemplate(ref animationDataTemplate, animationDataTemplate.Start, animationDataTemplate.Length);
                    elementTrackData.SelectedElement.SynchLine = line;

                    if (elementTrackData.SelectedElement.SynchLine >= nNumberOfLines)
                    {
                        elementTrackData.SelectedElement.SynchLine = nNumberOfLines - 1;
                    }

                    parent.OnElementSelected(this, (elementTrackData.SelectedElement));
                }
                else
                {
                    System.Console.Error.WriteLine("The selected animation has no length. Is the animation delegate filled in correctly?");
                }
            }
        }

        private int FindElementLine(int pos)
        {
            int[] lines = GetElementTrackHeightsForLines();
            int lineHeigth = 0;
            int y = pos;
            if (y < 0)
            {
                y = 0;
            }
            if (y >= Size.Height)
            {
                y = Size.Height - 1;
            }
            for (int i = 0; i < lines.Length; i++)
            {
                if (y > lineHeigth && y <= lineHeigth + lines[i])
                {
                    return i;
                }
                lineHeigth += lines[i];
            }
            return 0;
        }

        private void SelectElement(Point p)
        {
            float fMillisec;
            int nSample;

            // The parent always gets a deselect for the old selection and a select for the new
            // one, even when nothing was hit and the new selection is null.
            this.IsTrackBarSelected = false;

            parent.OnElementDeselected(this, (elementTrackData.SelectedElement));

            elementTrackData.SelectedElement = elementTrackData.FindElement(p);

            parent.OnElementSelected(this, (elementTrackData.SelectedElement));

            // Remember the time clicked
            nSample = parent.ScreenToSamplePosition(p.X);
            // The clicked time is clamped at 0 and stored with the offset between the element's
            // start and the click, which MouseMove adds back while dragging.
            fMillisec = (float)parent.SampleToSeconds(nSample);
            if (fMillisec < 0)
            {
                fMillisec = 0;
            }
            if (elementTrackData.SelectedElement != null)
            {
                fLastClickedTime = fMillisec;
                fLastClickedTimeOffset = elementTrackData.SelectedElement.Start - fMillisec;
                
                
            }
            else
            {
                // Selected a track bar
                Rectangle rect = new Rectangle();
                rect.X = 0;
                rect.Y = 1;
                rect.Width = Size.Width;
                int[] lines = GetElementTrackHeightsForLines();
                for (int i = 0; i < nNumberOfLines; i++)
                {
                    rect.Height = lines[i] - 1;
                    if (rect.Contains(p))
                    {
                        this.IsTrackBarSelected = true;
                    }
                    rect.Y += lines[i];
                }
            }
            this.AssetChanged = true;
            Invalidate();
        }

        private void parent_SizeChanged(object sender, EventArgs e)
        {
            // Width follows the parent, and height is recomputed from the line heights, so blocks
            // taller than the default enlarge the track here.
            Size = new Size(parent.Size.Width, TotalTrackHeight);
        }

        private float fLastClickedTime = 0;
        private float fLastClickedTimeOffset = 0;

        private bool bDrawTrackElementNumber = false;

        /// <summary>
        /// Indicates whether or not to draw the track element number.
        /// This will draw the number of elements inside parentheses
        /// next to the track name.
        /// </summary>
        public bool DrawTrackElementNumber
        {
            get { return this.bDrawTrackElementNumber; }
            set { this.bDrawTrackElementNumber = value; }
        }

        private bool bDrawTrackNames = false;

        /// <summary>
        /// Indicates whether or not to draw the track name. False
        /// means the track name is not drawn.
        /// </summary>
        public bool DrawTrackNames
        {
            get { return this.bDrawTrackNames; }
            set { this.bDrawTrackNames = value; }
        }

        /// <summary>
        /// Starts true so that the first paint renders the track.
        /// </summary>
        private bool bAssetChanged = true;
        public event System.EventHandler AssetChangedEvent
        {

            add
            {
                onAssetChanged += value;
            }
            remove
            {
                onAssetChanged -= value;
            }
        }

        /// <summary>
        /// Raised on every assignment of true, even when the flag was already set, and passes null
        /// instead of EventArgs; the parent then receives the current selection as updated.
        /// </summary>
        protected virtual void OnAssetChanged()
        {
            if (onAssetChanged != null)
            {// Raise the event
                onAssetChanged(this, null);
            }
            parent.OnElementUpdated(this, (elementTrackData.SelectedElement));
        }

        /// <summary>
        /// Has someone changed the data.
        /// </summary>
        public bool AssetChanged
        {
            get
            {
                // Only assigning true triggers notification; assigning false is silent.
                return bAssetChanged;
            }
            set
            {
                bAssetChanged = value;
                if (bAssetChanged)
                {
                    OnAssetChanged();
                }
            }
        }

        protected EventHandler onAssetChanged;

        /// <summary>
        /// _backBuffer1 holds the rendered track and _backBuffer2 that image plus the position
        /// marker. Both are created in OnPaint and released in OnSizeChanged, so the graphics
        /// objects are null before the first paint and after every size change.
        /// </summary>
        protected Graphics _graphics1;
        protected Graphics _graphics2;
        protected Bitmap _backBuffer1;
        protected Bitmap _backBuffer2;
        /// <summary>
        /// Static fonts and brushes are shared by all tracks.
        /// </summary>
        protected static Font myFont = new System.Drawing.Font("Tahoma", 10);
        protected static Font myFontSmaller = new System.Drawing.Font("System", 7);

        protected static SolidBrush lightGrayBrush = new System.Drawing.SolidBrush(System.Drawing.Color.LightGray);
        protected static SolidBrush lightBlackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);        
        protected static SolidBrush whiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        protected static Pen animationSeparator = new Pen(Color.LightGray);
        protected Color assetBackgroundColorInvalid = Color.LightGray;
        // Another redraw of the track control.
        public void RedrawView()
        {
            // bAssetChanged is false, so we can use the _backBuffer without redrawing it.
            
            if (this.AssetChanged)
            {
                
                // RedrawView uses _graphics1 and _graphics2, so it can only run after OnPaint has
                // created the buffers. The buffer is cleared to white and each line band is
                // painted one pixel shorter than its height, leaving white separator rows between
                // lines.
                _graphics1.Clear(System.Drawing.Color.White);

                Color backTrackColor = this.IsTrackBarSelected ? SelectedTrackBarColor : DefaultTrackBarColor;

                Rectangle rect = new Rectangle();
                rect.X = 0;
                rect.Y = 1;
                rect.Width = Size.Width;
                int[] lines = GetElementTrackHeightsForLines();
                
                
                SolidBrush tmpSolidBrush = new SolidBrush(backTrackColor);
                for (int i = 0; i < nNumberOfLines; i++)
                {
                    rect.Height = lines[i] - 1;

                    _graphics1.FillRectangle(tmpSolidBrush, rect);

                    rect.Y += lines[i];
                }
                tmpSolidBrush.Dispose();
                _graphics1.DrawLine(animationSeparator,0, 0, Size.Width, 0);
                
                // Elements are drawn after the bands and the top separator so they appear on top
                // of them.
                DrawElements();
                // At the end we want to be able to drag the last blocks
                _graphics1.DrawLine(animationSeparator, 0, Size.Height, Size.Width, Height);
                _graphics1.Flush();
            }

            // The rendered track is copied into the second buffer before the marker is drawn, so
            // the marker is drawn onto that copy and never onto the stored track image.
            _graphics2.DrawImageUnscaled(_backBuffer1, 0, 0);
            
            parent.DrawPositionMarker(_graphics2, this.Location);
            
            _graphics2.Flush();
        }

        private void DrawElements()
        {
            // Unselected elements are drawn at alpha 180; the selected one is drawn last at 128.
            byte alpha = 180;
            Rectangle destRect = new Rectangle();
            int[] lines = GetElementTrackHeightsForLines();

            for (int i = 1; i < lines.Length; i++)
            {
                lines[i] += lines[i - 1];
            }

            foreach (IElementData data in elementTrackData.GetElements())
            {
                int nSampleStart = parent.SecondsToSample(data.Start);
                int nSampleEnd = parent.SecondsToSample(data.End);
                // Start and end times go through sample positions to screen x, and the width is
                // end x minus start x.
                destRect.X = parent.SampleToScreenPosition(nSampleStart);
                destRect.Width = parent.SampleToScreenPosition(nSampleEnd);
                destRect.Width = destRect.Width - destRect.X;
                if (data.SynchLine > 0)
                {
                    // A SynchLine beyond the line count is clamped to the last entry, so such
                    // blocks sit at the bottom edge of the last line.
                    int synchLine = nNumberOfLines <= data.SynchLine - 1 ? nNumberOfLines - 1 : data.SynchLine - 1;
                    destRect.Y = lines[synchLine];
                }
                else
                {
                    destRect.Y = 0;
                }
                destRect.Height = data.BlockHeight;

                // The computed rectangle is stored on the element; the wheel handler and the
                // selected-element markers read it back later.
                data.ScreenRectangle = destRect;
                if (data != elementTrackData.SelectedElement)
                    data.Draw(_graphics1, false, alpha, parent);
            }

            if (DrawTrackNames || DrawTrackElementNumber)
            {
                string name = "";
                if (DrawTrackNames)
                {
                    // The idle name, when set, is added on a second label line. If the element
                    // count is also enabled, the count text replaces the whole label.
                    name = elementTrackData.TrackName;
                    if (elementTrackData.StillElementName.Length > 0)
                    {
                        name = name + "\nidle layer 0 = " + elementTrackData.StillElementName + ".kf";
                    }
                }
                if (DrawTrackElementNumber)
                {
                    name = "(" + elementTrackData.GetElements().Count + ")";
                }
                if (name != null && name.Length > 0)
                {
                    Rectangle trackName = new Rectangle();
                    SizeF textSize = new SizeF();
                    textSize = _graphics1.MeasureString(name, myFont);

                    // The label is drawn twice, white at (0,0) and then black at (1,1), giving the
                    // dark text a light edge.
                    trackName.Width = (int)textSize.Width + 1;
                    trackName.Height = (int)textSize.Height;
                    trackName.X = 0;
                    trackName.Y = 0;
                    _graphics1.DrawString(name, myFont, whiteBrush, trackName);
                    trackName.X = 1;
                    trackName.Y = 1;
                    _graphics1.DrawString(name, myFont, lightBlackBrush, trackName);
                }
            }

            IElementData selectedData = elementTrackData.SelectedElement;
            if (selectedData != null)
            {
                // Drawn after all others so it is never covered, with red vertical lines across
                // the full track height at its left and right edges.
                selectedData.Draw(_graphics1, true, 128, parent);

                // Add a separator accross all tracks
                Point topPoint = selectedData.ScreenRectangle.Location;
                topPoint.Y = 0;
                Point bottomPoint = selectedData.ScreenRectangle.Location;
                bottomPoint.Y = Size.Height;
                Pen dotPen = new Pen(Brushes.Red);
                _graphics1.DrawLine(dotPen, topPoint, bottomPoint);
                topPoint = selectedData.ScreenRectangle.Location;
                topPoint.X = topPoint.X + selectedData.ScreenRectangle.Width;
                topPoint.Y = 0;
                bottomPoint = selectedData.ScreenRectangle.Location;
                bottomPoint.X = bottomPoint.X + selectedData.ScreenRectangle.Width;
                bottomPoint.Y = Size.Height;
               
                _graphics1.DrawLine(dotPen, topPoint, bottomPoint);
                dotPen.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Buffers are allocated lazily at the current size; OnSizeChanged nulls them, which
            // sends the next paint back here.
            if (_backBuffer1 == null)
            {
                _backBuffer1 = new Bitmap(Size.Width, Size.Height);
                _backBuffer2 = new Bitmap(Size.Width, Size.Height);

                if (_graphics1 != null)
                {
                    _graphics1.Dispose();
                    _graphics2.Dispose();
                }

                _graphics1 = Graphics.FromImage(_backBuffer1);
                _graphics2 = Graphics.FromImage(_backBuffer2);
            }

            // The view is rendered into the buffers first, then the finished second buffer is
            // copied to the screen in one call.
            RedrawView();
            e.Graphics.DrawImageUnscaled(_backBuffer2, 0, 0);
        }

        protected override void OnResize(EventArgs e)
        {
            // Any resize invalidates the rendered image.
            this.AssetChanged = true;
            base.OnResize(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Freeing the buffers here forces reallocation at the new size on the next paint.
            if (_backBuffer1 != null)
            {
                _graphics1.Dispose();
                _graphics1 = null;
                _graphics2.Dispose();
                _graphics2 = null;

                _backBuffer1.Dispose();
                _backBuffer1 = null;
                _backBuffer2.Dispose();
                _backBuffer2 = null;

                this.AssetChanged = true;
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Release all resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {

            // Unsubscribe from events
            this.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.ElementTrackControl_KeyDown);
            // Handlers are removed with freshly built delegates; this works because delegates
            // compare equal when their target and method match. Elements are then removed from the
            // data, and the parent's SizeChanged subscription is undone before the parent
            // reference is released.
            this.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.ElementTrackControl_KeyUp);
            this.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseDown);
            this.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseUp);
            this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseMove);
            this.MouseWheel -= new System.Windows.Forms.MouseEventHandler(this.ElementTrackControl_MouseWheel);
            this.LostFocus -= new System.EventHandler(this.ElementTrackControl_Leave);


            synchPoints = null;

            elementTrackData.RemoveAllElements();
            elementTrackData = null;
            parent.SizeChanged -= new System.EventHandler(parent_SizeChanged);
            parent = null;
            base.Dispose(disposing);
        }

        List<float> synchPoints;
        #region ISynchPointProvider Members

        /// <summary>
        /// The same list instance is cleared and refilled on each call, so a caller must finish
        /// reading the result before calling again. Each element is asked for its points relative
        /// to the given element.
        /// </summary>
        public List<float> GetSynchPoints(IElementData animationData)
        {
            synchPoints.Clear();
            foreach (IElementData animationElem in elementTrackData.GetElements())
            {
                synchPoints.AddRange(animationElem.GetSynchPoints(animationData));
            }
            return synchPoints;
        }

        #endregion
    }
}
