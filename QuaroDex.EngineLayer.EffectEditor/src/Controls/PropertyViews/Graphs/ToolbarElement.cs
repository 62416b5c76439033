/*
 * Builds and drives the toolbar along the top of a plot control. The constructor creates a
 * ToolStrip and fills it, left to right, with movement, curve-type, tangent, magnet and view,
 * coordinate and label items, then adds it to the parent's controls. View toggles flip flags on
 * the parent and ask it to refresh and repaint. Edits to key frames and channel types are wrapped
 * in commands and run through the effect document's command stack, reached by casting the parent's
 * parent to AttributeList. UpdateItems copies the parent's state back into the buttons and text
 * boxes, and the text box subclass turns Enter or losing focus into an apply event and Escape into
 * a revert event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.EngineLayer.EffectEditor.Properties;
using BelraLor.Helpers;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    /// <summary>
    /// Keeps no editing state of its own beyond the controls. Every checked state and text shown is
    /// read from Parent, so the toolbar only matches Parent after UpdateItems runs.
    /// </summary>
    internal class ToolbarElement
    {
        #region Properties
        /// <summary>
        /// The rectangle of the plot's frame
        /// </summary>
        public Rectangle FrameRectangle { get; set; }
        /// <summary>
        /// The parent of the plot interface instance
        /// </summary>
        public readonly PlotControl Parent;
        #endregion



        #region Fields
        /// <summary>
        /// Null until CreateToolbar runs. Every Create helper adds its items to this strip, so it
        /// must exist before they are called.
        /// </summary>
        private ToolStrip topToolStrip = null;
        private ToolStripLabel labelX = null;
        private UpdatableToolStripTextBox textBoxX = null;
        private ToolStripLabel labelY = null;
        private UpdatableToolStripTextBox textBoxY = null;
        private ToolStripButton toggleBreakTangent = null;
        private ToolStripButton straightenTangent = null;
        private ToolStripButton toggleMagnet = null;
        private ToolStripButton centerGraph = null;
        private ToolStripButton toggleVerticalAutoScale = null;
        private ToolStripButton toggleMoveHorizontally = null;
        private ToolStripButton toggleMoveVertically = null;
        private ToolStripButton toggleMoveFree = null;
        private ToolStripButton lineButton = null;
        private ToolStripButton splineButton = null;
        private ToolStripButton freeTangentButton = null;
        private ToolStripButton showLabelsButton = null;
        #endregion



        #region Constructors
        /// <summary>
        /// Creates an instance of a toolbar element for a ramp plot
        /// </summary>
        /// <param name="parent">The parent of the instance</param>
        public ToolbarElement(PlotControl parent)
        {
            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }
            Parent = parent;

            // Builds every item here, so all item fields are set before UpdateItems or
            // UpdateLayout can be called.
            CreateToolbar();
        }
        #endregion



        #region User Interface
        private void CreateToolbar()
        {
            if (Parent == null)
            {
                throw new System.NullReferenceException("Parent");
            }

            // Create the toolbar
            topToolStrip = new ToolStrip();
            topToolStrip.BackColor = Color.Empty;
            topToolStrip.Renderer = new GraphToolsRenderer(new GraphToolsColorTable());
            topToolStrip.Height = 25;
            topToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            // Create the items and add them to the toolbar
            CreateMoveToggles();
            CreateLineAndSplineToggles();
            CreateTangentToggles();
            CreateMagnetAndCenterGraphToggles();
            CreateCoordinatesTextBoxes();
            CreateShowLabelsToggle();

            // Add the toolbar to the plot control
            Parent.Controls.Add(topToolStrip);
        }
        /// <summary>
        /// Both boxes show the selected key frame's time and value, and they edit them only through
        /// the ApplyChanges and RevertChanges events.
        /// </summary>
        private void CreateCoordinatesTextBoxes()
        {
            labelX = new ToolStripLabel("   X ");
            textBoxX = new UpdatableToolStripTextBox();
            textBoxX.TextBoxTextAlign = HorizontalAlignment.Right;
            textBoxX.Font = new Font("Segoe UI", 8);
            textBoxX.Size = new Size(60, 0);
            textBoxX.ToolTipText = "Show or Set Time of a Key Frame";
            textBoxX.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
            textBoxX.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
            textBoxX.ShortcutsEnabled = false;
            textBoxX.RevertChanges += new EventHandler(textBoxX_RevertChanges);
            textBoxX.ApplyChanges += new EventHandler(textBoxX_ApplyChanges);

            labelY = new ToolStripLabel("   Y ");
            textBoxY = new UpdatableToolStripTextBox();
            textBoxY.TextBoxTextAlign = HorizontalAlignment.Right;
            textBoxY.Font = new Font("Segoe UI", 8);
            textBoxY.Size = new Size(60, 0);
            textBoxY.ToolTipText = "Show or Set a Value of a Key Frame";
            textBoxY.ForeColor = StyleManager.CurrentStyle.AttributeTextColor;
            textBoxY.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
            textBoxY.RevertChanges += new EventHandler(textBoxY_RevertChanges);
            textBoxY.ApplyChanges += new EventHandler(textBoxY_ApplyChanges);

            topToolStrip.Items.Add(labelX);
            topToolStrip.Items.Add(textBoxX);
            topToolStrip.Items.Add(labelY);
            topToolStrip.Items.Add(textBoxY);
        }
        /// <summary>
        /// Escape discards typing by rewriting the box from the selected key frame in the same N
        /// format UpdateItems uses. For example, a precision of 3 shows 0.25 as 0.250.
        /// </summary>
        private void textBoxX_RevertChanges(object sender, EventArgs e)
        {
            if (Parent.SelectedKeyFrame == null)
            {
                textBoxX.Text = "";
            }
            else
            {
                textBoxX.Text = Parent.SelectedKeyFrame.Time.ToString(string.Format("N{0}", PlotControl.TimePrecision));
            }
        }
        private void textBoxX_ApplyChanges(object sender, EventArgs e)
        {
            if (Parent.SelectedKeyFrame != null)
            {
                float time;
                // Text that does not parse under the current culture is ignored and left in the
                // box.
                if (float.TryParse(textBoxX.Text, out time))
                {
                    // Time is kept in 0..1, so typing 1.5 moves the key to 1.0. The tolerance
                    // check skips no-op edits, so pressing Enter and then leaving the box does not
                    // push a second identical command.
                    time = MathHelper.Clamp(time, 0.0f, 1.0f);
                    if (!MathHelper.FloatEqual(time, Parent.SelectedKeyFrame.Time, 0.00001f))
                    {
                        // The cast throws InvalidCastException if the plot's parent is not an
                        // AttributeList. Running the change as a command makes it undoable.
                        AttributeList editor = (AttributeList)Parent.Parent;
                        editor.EffectView.EffectDoc.Commands.Do(
                            new ChangeKeyFrameTimeAndValue(Parent.SelectedChannel, Parent.SelectedKeyFrame, time, Parent.SelectedKeyFrame.Value));
                    }
                }
            }
        }
        private void textBoxY_RevertChanges(object sender, EventArgs e)
        {
            if (Parent.SelectedKeyFrame == null)
            {
                textBoxY.Text = "";
            }
            else
            {
                textBoxY.Text = Parent.SelectedKeyFrame.Value.ToString(string.Format("N{0}", Parent.ValuePrecision));
            }
        }
        private void textBoxY_ApplyChanges(object sender, EventArgs e)
        {
            if (Parent.SelectedKeyFrame != null)
            {
                float value;
                if (float.TryParse(textBoxY.Text, out value))
                {
                    // Same flow as the X box, but the value is clamped to the plot's
                    // MinValue..MaxValue range and the time is passed through unchanged.
                    value = MathHelper.Clamp(value, Parent.MinValue, Parent.MaxValue);
                    if (!MathHelper.FloatEqual(value, Parent.SelectedKeyFrame.Value, 0.00001f))
                    {
                        AttributeList editor = (AttributeList)Parent.Parent;
                        editor.EffectView.EffectDoc.Commands.Do(
                            new ChangeKeyFrameTimeAndValue(Parent.SelectedChannel, Parent.SelectedKeyFrame, Parent.SelectedKeyFrame.Time, value));
                    }
                }
            }
        }

        private void CreateTangentToggles()
        {
            toggleBreakTangent = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_BreakTangent_Shared_A), OnToggleBreakTangentClick);
            toggleBreakTangent.ToolTipText = "Toggle Break Tangent";

            straightenTangent = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_StraightenTangent_Shared_A), OnStraightenTangentClick);
            straightenTangent.ToolTipText = "Straighten Tangent for a Selected Point";

            topToolStrip.Items.Add(toggleBreakTangent);
            topToolStrip.Items.Add(straightenTangent);
            topToolStrip.Items.Add(new ToolStripSeparator());
        }
        private void OnToggleBreakTangentClick(object sender, EventArgs e)
        {
            // Flips a plot-wide flag rather than editing data, so no command is recorded and the
            // toggle is not part of undo.
            Parent.IsTangentBroken = !Parent.IsTangentBroken;
            Parent.UpdateItems();
            Parent.Invalidate();
        }
        private void OnStraightenTangentClick(object sender, EventArgs e)
        {
            RampChannel rampChannel = Parent.SelectedChannel;
            KeyFrame keyFrame = Parent.SelectedKeyFrame;

            if (rampChannel != null && keyFrame != null)
            {
                // IndexOf compares by reference. A selected key frame that is no longer in the
                // channel gives -1 and throws here.
                int index = rampChannel.KeyFrames.IndexOf(keyFrame);
                if (index < 0 || index >= rampChannel.KeyFrames.Count)
                {
                    throw new System.IndexOutOfRangeException("index");
                }
                // The first and last entries lack a neighbour on one side and are left untouched.
                if (index > 0 && index < rampChannel.KeyFrames.Count - 1)
                {
                    KeyFrame prevKeyFrame = rampChannel.KeyFrames[index - 1];
                    KeyFrame nextKeyFrame = rampChannel.KeyFrames[index + 1];

                    BelraLor.Vector2 nextPoint = new BelraLor.Vector2(nextKeyFrame.Time, nextKeyFrame.Value);
                    BelraLor.Vector2 point = new BelraLor.Vector2(keyFrame.Time, keyFrame.Value);
                    // Mirrors the next neighbour through the selected point (2 * point - next) and
                    // targets the previous neighbour there, so the three line up with the selected
                    // point in the middle. Example: point (0.5, 1) and next (0.6, 2) give (0.4,
                    // 0). The result is then clamped to 0..1 in time and MinValue..MaxValue in
                    // value, which can bend the line near the edges.
                    BelraLor.Vector2 diff = nextPoint - point;
                    BelraLor.Vector2 direction = point - diff;
                    direction.X = MathHelper.Clamp(direction.X, 0.0f, 1.0f);
                    direction.Y = MathHelper.Clamp(direction.Y, Parent.MinValue, Parent.MaxValue);

                    // A command is issued only when a coordinate differs by more than 0.001, so
                    // clicking on a tangent that is already straight adds nothing to the undo
                    // stack.
                    if (!MathHelper.FloatEqual(direction.X, prevKeyFrame.Time, 0.001f)
                        || !MathHelper.FloatEqual(direction.Y, prevKeyFrame.Value, 0.001f))
                    {
                        AttributeList editor = (AttributeList)Parent.Parent;
                        editor.EffectView.EffectDoc.Commands.Do(
                            new ChangeKeyFrameTimeAndValue(rampChannel, prevKeyFrame, direction.X, direction.Y));
                    }

                }
            }
        }

        private void CreateMagnetAndCenterGraphToggles()
        {
            toggleMagnet = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_Magnet_Shared_A), OnToggleMagnetClick);
            toggleMagnet.ToolTipText = "Toggle Magnet";

            centerGraph = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_CenterGraph_Shared_A), OnCenterGraphClick);
            centerGraph.ToolTipText = "Center Graph";

            toggleVerticalAutoScale = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_AutoScaleVertically),
                OnToggleVerticalAutoScale);
            // Only this button uses CheckOnClick, so its checked state flips before Click fires.
            // The other toggles get their checked state only from UpdateItems.
            toggleVerticalAutoScale.CheckOnClick = true;
            toggleVerticalAutoScale.ToolTipText = "Toggle auto scale vertically";

            topToolStrip.Items.Add(toggleMagnet);
            topToolStrip.Items.Add(centerGraph);
            topToolStrip.Items.Add(toggleVerticalAutoScale);
            topToolStrip.Items.Add(new ToolStripSeparator());
        }
        private void OnToggleMagnetClick(object sender, EventArgs e)
        {
            Parent.SnapToGrid = !Parent.SnapToGrid;
            Parent.UpdateItems();
            Parent.Invalidate();
        }
        private void OnCenterGraphClick(object sender, EventArgs e)
        {
            Parent.CenterGraph();
        }
        private void OnToggleVerticalAutoScale(object sender, EventArgs e)
        {
            // Reads the state the button already has after CheckOnClick; a sender that is not a
            // ToolStripButton turns auto-scale off. Unlike the other toggles, this also calls
            // UpdateLayout before repainting.
            Parent.IsAutoScaledVertically = (sender as ToolStripButton)?.Checked ?? false;
            Parent.UpdateItems();
            Parent.UpdateLayout();
            Parent.Invalidate();
        }

        private void CreateMoveToggles()
        {
            toggleMoveHorizontally = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_MoveHorizontal_Shared_A), OnMoveHorizontallyClick);
            toggleMoveHorizontally.ToolTipText = "Toggle Move Horizontally";

            toggleMoveVertically = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_MoveVertical_Shared_A), OnMoveVerticallyClick);
            toggleMoveVertically.ToolTipText = "Toggle Move Vertically";

            toggleMoveFree = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_MoveFree_Shared_A), OnMoveFreeClick);
            toggleMoveFree.ToolTipText = "Toggle Move Free";

            topToolStrip.Items.Add(toggleMoveHorizontally);
            topToolStrip.Items.Add(toggleMoveVertically);
            topToolStrip.Items.Add(toggleMoveFree);
            topToolStrip.Items.Add(new ToolStripSeparator());
        }
        private void OnMoveHorizontallyClick(object sender, EventArgs e)
        {
            // The three move modes are pairs of flags: horizontal only, vertical only, or both.
            // None of these handlers clears both flags.
            Parent.MoveHorizontally = true;
            Parent.MoveVertically = false;
            Parent.UpdateItems();
            Parent.Invalidate();
        }
        private void OnMoveVerticallyClick(object sender, EventArgs e)
        {
            Parent.MoveHorizontally = false;
            Parent.MoveVertically = true;
            Parent.UpdateItems();
            Parent.Invalidate();
        }
        private void OnMoveFreeClick(object sender, EventArgs e)
        {
            Parent.MoveHorizontally = true;
            Parent.MoveVertically = true;
            Parent.UpdateItems();
            Parent.Invalidate();
        }

        private void CreateLineAndSplineToggles()
        {
            lineButton = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_Linear_Shared_A), OnLineButtonClick);
            lineButton.ToolTipText = "Toggle Linear Curve";

            splineButton = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_Auto_Shared_A), OnSplineButtonClick);
            splineButton.ToolTipText = "Toggle Auto Tangent Curve";

            freeTangentButton = new ToolStripButton(null, new Bitmap(Resources.Icon_Graph_Curve_User_Shared_A), OnFreeTangentButtonClick);
            freeTangentButton.ToolTipText = "Toggle Free Tangent";

            topToolStrip.Items.Add(lineButton);
            topToolStrip.Items.Add(splineButton);
            topToolStrip.Items.Add(freeTangentButton);
            topToolStrip.Items.Add(new ToolStripSeparator());
        }
        private void OnLineButtonClick(object sender, EventArgs e)
        {
            // Curve-type changes go through ChangeRampChannelTypeCommand so they can be undone.
            // Clicking with no selected channel throws rather than doing nothing.
            if (Parent.SelectedChannel == null)
            {
                throw new System.NullReferenceException("Parent.SelectedChannel");
            }
            AttributeList editor = (AttributeList)Parent.Parent;
            editor.EffectView.EffectDoc.Commands.Do(
                new ChangeRampChannelTypeCommand(Parent.SelectedChannel, RampChannelType.Linear));
        }
        private void OnSplineButtonClick(object sender, EventArgs e)
        {
            if (Parent.SelectedChannel == null)
            {
                throw new System.NullReferenceException("Parent.SelectedChannel");
            }
            AttributeList editor = (AttributeList)Parent.Parent;
            editor.EffectView.EffectDoc.Commands.Do(
                new ChangeRampChannelTypeCommand(Parent.SelectedChannel, RampChannelType.Spline));
        }
        private void OnFreeTangentButtonClick(object sender, EventArgs e)
        {
            if (Parent.SelectedChannel == null)
            {
                throw new System.NullReferenceException("Parent.SelectedChannel");
            }
            AttributeList editor = (AttributeList)Parent.Parent;
            editor.EffectView.EffectDoc.Commands.Do(
                new ChangeRampChannelTypeCommand(Parent.SelectedChannel, RampChannelType.FreeTangentSpline));
        }

        private void CreateShowLabelsToggle()
        {
            // A text-only button, unlike the icon-only ones above.
            showLabelsButton = new ToolStripButton("Labels", null, OnShowLabelsClick);
            showLabelsButton.ToolTipText = "Show or Hide Labels";
            topToolStrip.Items.Add(showLabelsButton);
        }
        private void OnShowLabelsClick(object sender, EventArgs e)
        {
            Parent.ShowLabels = !Parent.ShowLabels;
            Parent.UpdateItems();
            Parent.Invalidate();
        }
        #endregion



        #region Public methods
        /// <summary>
        /// Updates toolbar items
        /// </summary>
        public void UpdateItems()
        {
            // Parent.SelectedChannel is dereferenced below without a check, so this must only run
            // while a channel is selected.
            toggleMagnet.Checked = Parent.SnapToGrid;
            // Exactly one move button is checked for each of the three flag pairs the handlers
            // set. If both flags were false, none would be.
            toggleMoveHorizontally.Checked = Parent.MoveHorizontally && !Parent.MoveVertically;
            toggleMoveVertically.Checked = !Parent.MoveHorizontally && Parent.MoveVertically;
            toggleMoveFree.Checked = Parent.MoveHorizontally && Parent.MoveVertically;
            toggleBreakTangent.Checked = Parent.IsTangentBroken;
            lineButton.Checked = Parent.SelectedChannel.Type == RampChannelType.Linear;
            splineButton.Checked = Parent.SelectedChannel.Type == RampChannelType.Spline;
            freeTangentButton.Checked = Parent.SelectedChannel.Type == RampChannelType.FreeTangentSpline;
            showLabelsButton.Checked = Parent.ShowLabels;

            // The text boxes are rewritten here too, so any typing that has not been applied is
            // lost.
            if (Parent.SelectedKeyFrame == null)
            {
                textBoxX.Text = "";
                textBoxY.Text = "";
            }
            else
            {
                textBoxX.Text = Parent.SelectedKeyFrame.Time.ToString(string.Format("N{0}", PlotControl.TimePrecision));
                textBoxY.Text = Parent.SelectedKeyFrame.Value.ToString(string.Format("N{0}", Parent.ValuePrecision));
            }
        }
        /// <summary>
        /// Updates layout of toolbar items
        /// </summary>
        public void UpdateLayout()
        {
            // Set toolbar position
            topToolStrip.Location = FrameRectangle.Location;
        }
        #endregion
    }

    /// <summary>
    /// Text box that only signals when its edit should be applied or dropped, leaving parsing to
    /// the subscribers.
    /// </summary>
    internal class UpdatableToolStripTextBox : System.Windows.Forms.ToolStripTextBox
    {
        public event EventHandler RevertChanges;
        public event EventHandler ApplyChanges;


        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Escape is caught during command-key processing. Returning false leaves it unhandled,
            // so normal key handling still sees it after the revert event.
            if (keyData == Keys.Escape)
            {
                OnRevertChanges();
                return false;
            }
            else
            {
                return base.ProcessCmdKey(ref m, keyData);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Raised before the base handler, and also after an Enter, so subscribers can be asked
            // to apply the same text twice. The X and Y handlers absorb this through their
            // equality checks.
            OnApplyChanges();
            base.OnLostFocus(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnApplyChanges();
            }
            base.OnKeyDown(e);
        }

        private void OnRevertChanges()
        {
            // Checked for null because the events may have no subscribers.
            if (RevertChanges != null)
            {
                RevertChanges(this, EventArgs.Empty);
            }
        }
        private void OnApplyChanges()
        {
            if (ApplyChanges != null)
            {
                ApplyChanges(this, EventArgs.Empty);
            }
        }
    }
}
