/*
 * A dialog for resizing terrain: the user enters per-side deltas on a Patches tab or a Meters tab,
 * and four read-only boxes preview the resulting width and height in both units. Every spinner
 * change recalculates the spinners' Minimums, which stop width or height from shrinking past a
 * floor, and then refreshes the preview from the base sizes held in the m_PatchesW/H and
 * m_MetersW/H fields. Switching tabs zeroes all eight spinners, so only one tab's deltas count at
 * a time. OK passes the visible tab's four deltas to the matching resize call and closes the
 * dialog only when that call returns true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class ResizeTerrainForm : Form
    {
        /// <summary>
        /// Base width and height in patches; the patch clamp and patch preview add the Left+Right
        /// and Bot+Top deltas to these.
        /// </summary>
        private int m_PatchesW;
        private int m_PatchesH;
        /// <summary>
        /// Base width and height in meters, used the same way by the meter clamp and meter preview.
        /// </summary>
        private int m_MetersW;
        private int m_MetersH;

        /// <summary>
        /// The selected tab is compared by reference with m_tpPatches and m_tpMeters to choose
        /// which spinner set the clamp, preview and OK use.
        /// </summary>
        private TabControl m_tcControl;
        private GroupBox m_gbDimensions;
        private Label m_lbPatchesWidth;
        private Label m_lbPatchesHeight;
        private TextBox m_tbPatchesWidth;
        private TextBox m_tbPatchesHeight;
        private Label m_lbMetersWidth;
        private Label m_lbMetersHeight;
        private TextBox m_tbMetersHeight;
        private TextBox m_tbMetersWidth;
        private TabPage m_tpPatches;
        private GroupBox m_gbAddPatches;
        private Label m_lbPatchesBottom;
        private Label m_lbPatchesLeft;
        private Label m_lbPatchesRight;
        private Label m_lbPatchesTop;
        private NumericUpDown m_numPatchesBot;
        private NumericUpDown m_numPatchesLeft;
        private NumericUpDown m_numPatchesRight;
        private NumericUpDown m_numPatchesTop;
        private TabPage m_tpMeters;
        private GroupBox m_gbAddMeters;
        private Label m_lbMetersBottom;
        private Label m_lbMetersLeft;
        private Label m_lbMetersRight;
        private Label m_lbMetersTop;
        private NumericUpDown m_numMetersBot;
        private NumericUpDown m_numMetersLeft;
        private NumericUpDown m_numMetersRight;
        private NumericUpDown m_numMetersTop;
        private Button m_btnOk;
        private Button m_btnCancel;
        private System.ComponentModel.Container components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes sure the base form is still disposed if disposing the
                // components throws.
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When called from finalization, components is not touched, and only the base form
                // runs its own cleanup.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Only the spinners on the visible tab are applied. The dialog stays open when the resize
        /// call returns false.
        /// </summary>
        private void OnClickBtnOk(object sender, EventArgs e)
        {
            if (m_tcControl.SelectedTab == m_tpPatches)
            {
                // The decimal-to-int cast drops any fractional part of the spinner value.
                int left = (int)m_numPatchesLeft.Value;
                int right = (int)m_numPatchesRight.Value;
                int bot = (int)m_numPatchesBot.Value;
                int top = (int)m_numPatchesTop.Value;

                if (DoResizePatches(left, right, bot, top))
                    Close();
            }
            else
            {
                int left = (int)m_numMetersLeft.Value;
                int right = (int)m_numMetersRight.Value;
                int bot = (int)m_numMetersBot.Value;
                int top = (int)m_numMetersTop.Value;

                if (DoResizeMeters(left, right, bot, top))
                    Close();
            }
        }

        private void OnClickBtnCancel(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Every spinner change first updates the Minimums, then the preview, so both reflect the
        /// new deltas.
        /// </summary>
        private void OnNumValueChange(object sender, EventArgs e)
        {
            RecalculateMinValues();
            UpdateDimensionsPreview();
        }

        /// <summary>
        /// Both tabs feed the same preview boxes. Zeroing every spinner keeps deltas entered on the
        /// other tab from carrying over into the new one.
        /// </summary>
        private void OnTabSwitch(object sender, EventArgs e)
        {
            // This runs before the Minimums are recalculated, so the clamp is computed from zeroed
            // deltas rather than from values left on the old tab.
            ResetNumericInputs();
            RecalculateMinValues();
            UpdateDimensionsPreview();
        }

        private void ResetNumericInputs()
        {
            ResetToZero(m_numPatchesLeft);
            ResetToZero(m_numPatchesRight);
            ResetToZero(m_numPatchesBot);
            ResetToZero(m_numPatchesTop);
            ResetToZero(m_numMetersLeft);
            ResetToZero(m_numMetersRight);
            ResetToZero(m_numMetersBot);
            ResetToZero(m_numMetersTop);
        }

        private static void ResetToZero(NumericUpDown num)
        {
            // A pinned Minimum can be above zero, for example Left at 1 while Right is negative.
            // Setting Value below Minimum throws ArgumentOutOfRangeException, so the floor is
            // lowered first.
            if (num.Minimum > 0)
                num.Minimum = 0;
            // A real change here raises ValueChanged, so OnNumValueChange also runs during the
            // reset.
            num.Value = 0;
        }

        private void RecalculateMinValues()
        {
            // If neither tab is selected, no Minimum is changed.
            if (m_tcControl.SelectedTab == m_tpPatches)
                RecalculateMinValuesPatches();
            else if (m_tcControl.SelectedTab == m_tpMeters)
                RecalculateMinValuesMeters();
        }

        /// <summary>
        /// Keeps width and height at no less than one patch. Once the current size plus the deltas
        /// reaches 1 or less, each spinner's Minimum is pinned to its own current value, so no side
        /// can be lowered further. Otherwise each side may go down to -10. The 0/1 flags only
        /// switch between these two cases.
        /// </summary>
        private void RecalculateMinValuesPatches()
        {
            // Left and Right both count toward width, so their sum is the width delta. A negative
            // value removes patches from that side.
            var deltaW = (int)m_numPatchesLeft.Value + (int)m_numPatchesRight.Value;

            int modeW;
            int condW;

            if (m_PatchesW + deltaW <= 1)
            {
                condW = 0;
                modeW = 1;
            }
            else
            {
                condW = 1;
                modeW = 0;
            }

            // With condW 0 both modeW and modeW_inv are 1, so Left and Right are both pinned. With
            // condW 1 both are 0, and the Minimum becomes the flat -step.
            var modeW_inv = (condW == 0) ? 1 : 0;

            // Example with m_PatchesW = 5, Left = -2 and Right = -2: 5 - 4 = 1, so both Minimums
            // become -2. With Left = -1 the width is 2 and both return to -10.
            var step = condW * 10;
            m_numPatchesLeft.Minimum = ((int)m_numPatchesLeft.Value * modeW) - step;
            m_numPatchesRight.Minimum = ((int)m_numPatchesRight.Value * modeW_inv) - step;

            // Height repeats the width logic with Bot and Top. Top takes modeH and Bot takes
            // modeH_inv, and the two flags are always equal.
            var deltaH = (int)m_numPatchesBot.Value + (int)m_numPatchesTop.Value;

            int modeH;
            int condH;

            if (m_PatchesH + deltaH <= 1)
            {
                condH = 0;
                modeH = 1;
            }
            else
            {
                condH = 1;
                modeH = 0;
            }

            var modeH_inv = (condH == 0) ? 1 : 0;

            var step_t = condH * 10;
            m_numPatchesTop.Minimum = ((int)m_numPatchesTop.Value * modeH) - step_t;
            m_numPatchesBot.Minimum = ((int)m_numPatchesBot.Value * modeH_inv) - step_t;
        }

        /// <summary>
        /// Same clamp as the patch version, but in meters. The free floor per side is -640, which
        /// is 10 patches of 64 meters.
        /// </summary>
        private void RecalculateMinValuesMeters()
        {
            var deltaW = (int)m_numMetersLeft.Value + (int)m_numMetersRight.Value;

            int modeW;
            int condW;

            // The threshold is 1 meter, not one patch, so the meter spinners are pinned only when
            // the meter width reaches 1 or less.
            if (m_MetersW + deltaW <= 1)
            {
                condW = 0;
                modeW = 1;
            }
            else
            {
                condW = 1;
                modeW = 0;
            }

            var modeW_inv = (condW == 0) ? 1 : 0;

            var step = condW * 640;
            m_numMetersLeft.Minimum = ((int)m_numMetersLeft.Value * modeW) - step;
            m_numMetersRight.Minimum = ((int)m_numMetersRight.Value * modeW_inv) - step;

            var deltaH = (int)m_numMetersBot.Value + (int)m_numMetersTop.Value;

            int modeH;
            int condH;

            // Example with m_MetersH = 128, Bot = -64 and Top = -63: 128 - 127 = 1, so Top's
            // Minimum becomes -63 and Bot's becomes -64.
            if (m_MetersH + deltaH <= 1)
            {
                condH = 0;
                modeH = 1;
            }
            else
            {
                condH = 1;
                modeH = 0;
            }

            var modeH_inv = (condH == 0) ? 1 : 0;

            var step_t = condH * 640;
            m_numMetersTop.Minimum = ((int)m_numMetersTop.Value * modeH) - step_t;
            m_numMetersBot.Minimum = ((int)m_numMetersBot.Value * modeH_inv) - step_t;
        }

        /// <summary>
        /// Dispatches on the selected tab in the same way as RecalculateMinValues. Both branches
        /// write all four preview boxes.
        /// </summary>
        private void UpdateDimensionsPreview()
        {
            if (m_tcControl.SelectedTab == m_tpPatches)
                UpdateDimensionsPreviewPatches();
            else if (m_tcControl.SelectedTab == m_tpMeters)
                UpdateDimensionsPreviewMeters();
        }

        /// <summary>
        /// The patch tab converts to meters at 64 meters per patch.
        /// </summary>
        private void UpdateDimensionsPreviewPatches()
        {
            var deltaW = (int)m_numPatchesLeft.Value + (int)m_numPatchesRight.Value;
            var deltaH = (int)m_numPatchesBot.Value + (int)m_numPatchesTop.Value;

            // The sum is shown as is. Its lower bound comes only from the Minimums set by
            // RecalculateMinValuesPatches just before.
            var w = m_PatchesW + deltaW;
            var h = m_PatchesH + deltaH;

            m_tbPatchesWidth.Text = w + "";
            m_tbPatchesHeight.Text = h + "";
            m_tbMetersWidth.Text = (w * PatchMeters) + "";
            m_tbMetersHeight.Text = (h * PatchMeters) + "";
        }

        /// <summary>
        /// Rounds an odd meter size up to the next even value, then shows the patch count rounded
        /// up. Example: 129 m becomes 130 m, and ceil(130 / 64) = 3 patches.
        /// </summary>
        private void UpdateDimensionsPreviewMeters()
        {
            // The meter preview derives patches from meters, while the patch preview derives
            // meters from patches. Each tab therefore drives both rows of boxes.
            var deltaW = (int)m_numMetersLeft.Value + (int)m_numMetersRight.Value;
            var deltaH = (int)m_numMetersBot.Value + (int)m_numMetersTop.Value;

            var w = m_MetersW + deltaW;
            var h = m_MetersH + deltaH;

            // w % 2 is 1 only for a positive odd w, so an odd positive size gains one meter. A
            // negative or even size is left unchanged.
            w = w + (w % 2);
            h = h + (h % 2);

            // Ceiling counts a partly covered patch as a whole patch, so 65 m or more shows 2
            // patches.
            float pw = (float)Math.Ceiling(w * (1.0f / PatchMeters));
            float ph = (float)Math.Ceiling(h * (1.0f / PatchMeters));

            // Casting to int truncates, but after Ceiling the value is already whole.
            m_tbPatchesWidth.Text = (int)pw + "";
            m_tbPatchesHeight.Text = (int)ph + "";
            m_tbMetersWidth.Text = w + "";
            m_tbMetersHeight.Text = h + "";
        }

        /// <summary>
        /// Builds and lays out every control, with layout suspended and BeginInit called on the
        /// spinners so their properties are set as one batch. It wires OK and Cancel clicks, all
        /// eight spinners to OnNumValueChange, and the tab control's SelectedIndexChanged to
        /// OnTabSwitch. The spinners keep the NumericUpDown default range of 0 to 100, so negative
        /// deltas become possible only after RecalculateMinValues has run. The preview boxes are
        /// disabled and start at "1" and "64".
        /// </summary>
        private void InitializeComponent()
        {
            m_btnCancel = new Button();
            m_btnOk = new Button();
            m_gbAddPatches = new GroupBox();
            m_numPatchesBot = new NumericUpDown();
            m_numPatchesLeft = new NumericUpDown();
            m_numPatchesRight = new NumericUpDown();
            m_numPatchesTop = new NumericUpDown();
            m_lbPatchesBottom = new Label();
            m_lbPatchesLeft = new Label();
            m_lbPatchesRight = new Label();
            m_lbPatchesTop = new Label();
            m_tcControl = new TabControl();
            m_tpPatches = new TabPage();
            m_tpMeters = new TabPage();
            m_gbAddMeters = new GroupBox();
            m_numMetersBot = new NumericUpDown();
            m_numMetersLeft = new NumericUpDown();
            m_numMetersRight = new NumericUpDown();
            m_numMetersTop = new NumericUpDown();
            m_lbMetersBottom = new Label();
            m_lbMetersLeft = new Label();
            m_lbMetersRight = new Label();
            m_lbMetersTop = new Label();
            m_gbDimensions = new GroupBox();
            m_lbMetersHeight = new Label();
            m_tbMetersWidth = new TextBox();
            m_lbMetersWidth = new Label();
            m_tbMetersHeight = new TextBox();
            m_lbPatchesHeight = new Label();
            m_tbPatchesWidth = new TextBox();
            m_lbPatchesWidth = new Label();
            m_tbPatchesHeight = new TextBox();
            m_gbAddPatches.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_numPatchesBot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numPatchesLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numPatchesRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numPatchesTop)).BeginInit();
            m_tcControl.SuspendLayout();
            m_tpPatches.SuspendLayout();
            m_tpMeters.SuspendLayout();
            m_gbAddMeters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_numMetersBot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numMetersLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numMetersRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numMetersTop)).BeginInit();
            m_gbDimensions.SuspendLayout();
            this.SuspendLayout();
            //
            // m_btnCancel
            //
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(217, 199);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 13;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.OnClickBtnCancel);
            //
            // m_btnOk
            //
            this.m_btnOk.Location = new System.Drawing.Point(12, 199);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 12;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.OnClickBtnOk);
            //
            // m_gbAddPatches
            //
            this.m_gbAddPatches.Controls.Add(this.m_numPatchesBot);
            this.m_gbAddPatches.Controls.Add(this.m_numPatchesLeft);
            this.m_gbAddPatches.Controls.Add(this.m_numPatchesRight);
            this.m_gbAddPatches.Controls.Add(this.m_numPatchesTop);
            this.m_gbAddPatches.Controls.Add(this.m_lbPatchesBottom);
            this.m_gbAddPatches.Controls.Add(this.m_lbPatchesLeft);
            this.m_gbAddPatches.Controls.Add(this.m_lbPatchesRight);
            this.m_gbAddPatches.Controls.Add(this.m_lbPatchesTop);
            this.m_gbAddPatches.Location = new System.Drawing.Point(6, 6);
            this.m_gbAddPatches.Name = "m_gbAddPatches";
            this.m_gbAddPatches.Size = new System.Drawing.Size(260, 75);
            this.m_gbAddPatches.TabIndex = 14;
            this.m_gbAddPatches.TabStop = false;
            this.m_gbAddPatches.Text = "Add Patches";
            //
            // m_numPatchesBot
            //
            this.m_numPatchesBot.Location = new System.Drawing.Point(124, 45);
            this.m_numPatchesBot.Name = "m_numPatchesBot";
            this.m_numPatchesBot.Size = new System.Drawing.Size(38, 20);
            this.m_numPatchesBot.TabIndex = 24;
            this.m_numPatchesBot.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numPatchesLeft
            //
            this.m_numPatchesLeft.Location = new System.Drawing.Point(124, 19);
            this.m_numPatchesLeft.Name = "m_numPatchesLeft";
            this.m_numPatchesLeft.Size = new System.Drawing.Size(38, 20);
            this.m_numPatchesLeft.TabIndex = 23;
            this.m_numPatchesLeft.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numPatchesRight
            //
            this.m_numPatchesRight.Location = new System.Drawing.Point(46, 19);
            this.m_numPatchesRight.Name = "m_numPatchesRight";
            this.m_numPatchesRight.Size = new System.Drawing.Size(38, 20);
            this.m_numPatchesRight.TabIndex = 22;
            this.m_numPatchesRight.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numPatchesTop
            //
            this.m_numPatchesTop.Location = new System.Drawing.Point(46, 45);
            this.m_numPatchesTop.Name = "m_numPatchesTop";
            this.m_numPatchesTop.Size = new System.Drawing.Size(38, 20);
            this.m_numPatchesTop.TabIndex = 21;
            this.m_numPatchesTop.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_lbPatchesBottom
            //
            this.m_lbPatchesBottom.AutoSize = true;
            this.m_lbPatchesBottom.Location = new System.Drawing.Point(90, 50);
            this.m_lbPatchesBottom.Name = "m_lbPatchesBottom";
            this.m_lbPatchesBottom.Size = new System.Drawing.Size(26, 13);
            this.m_lbPatchesBottom.TabIndex = 19;
            this.m_lbPatchesBottom.Text = "Bot:";
            //
            // m_lbPatchesLeft
            //
            this.m_lbPatchesLeft.AutoSize = true;
            this.m_lbPatchesLeft.Location = new System.Drawing.Point(90, 21);
            this.m_lbPatchesLeft.Name = "m_lbPatchesLeft";
            this.m_lbPatchesLeft.Size = new System.Drawing.Size(28, 13);
            this.m_lbPatchesLeft.TabIndex = 17;
            this.m_lbPatchesLeft.Text = "Left:";
            //
            // m_lbPatchesRight
            //
            this.m_lbPatchesRight.AutoSize = true;
            this.m_lbPatchesRight.Location = new System.Drawing.Point(5, 21);
            this.m_lbPatchesRight.Name = "m_lbPatchesRight";
            this.m_lbPatchesRight.Size = new System.Drawing.Size(35, 13);
            this.m_lbPatchesRight.TabIndex = 15;
            this.m_lbPatchesRight.Text = "Right:";
            //
            // m_lbPatchesTop
            //
            this.m_lbPatchesTop.AutoSize = true;
            this.m_lbPatchesTop.Location = new System.Drawing.Point(5, 50);
            this.m_lbPatchesTop.Name = "m_lbPatchesTop";
            this.m_lbPatchesTop.Size = new System.Drawing.Size(29, 13);
            this.m_lbPatchesTop.TabIndex = 13;
            this.m_lbPatchesTop.Text = "Top:";
            //
            // m_tcControl
            //
            this.m_tcControl.Controls.Add(this.m_tpPatches);
            this.m_tcControl.Controls.Add(this.m_tpMeters);
            this.m_tcControl.Location = new System.Drawing.Point(12, 80);
            this.m_tcControl.Name = "m_tcControl";
            this.m_tcControl.SelectedIndex = 0;
            this.m_tcControl.Size = new System.Drawing.Size(280, 113);
            this.m_tcControl.TabIndex = 15;
            this.m_tcControl.SelectedIndexChanged += new System.EventHandler(this.OnTabSwitch);
            //
            // m_tpPatches
            //
            this.m_tpPatches.Controls.Add(this.m_gbAddPatches);
            this.m_tpPatches.Location = new System.Drawing.Point(4, 22);
            this.m_tpPatches.Name = "m_tpPatches";
            this.m_tpPatches.Padding = new System.Windows.Forms.Padding(3);
            this.m_tpPatches.Size = new System.Drawing.Size(272, 87);
            this.m_tpPatches.TabIndex = 0;
            this.m_tpPatches.Text = "Patches";
            this.m_tpPatches.UseVisualStyleBackColor = true;
            //
            // m_tpMeters
            //
            this.m_tpMeters.Controls.Add(this.m_gbAddMeters);
            this.m_tpMeters.Location = new System.Drawing.Point(4, 22);
            this.m_tpMeters.Name = "m_tpMeters";
            this.m_tpMeters.Padding = new System.Windows.Forms.Padding(3);
            this.m_tpMeters.Size = new System.Drawing.Size(272, 87);
            this.m_tpMeters.TabIndex = 1;
            this.m_tpMeters.Text = "Meters";
            this.m_tpMeters.UseVisualStyleBackColor = true;
            //
            // m_gbAddMeters
            //
            this.m_gbAddMeters.Controls.Add(this.m_numMetersBot);
            this.m_gbAddMeters.Controls.Add(this.m_numMetersLeft);
            this.m_gbAddMeters.Controls.Add(this.m_numMetersRight);
            this.m_gbAddMeters.Controls.Add(this.m_numMetersTop);
            this.m_gbAddMeters.Controls.Add(this.m_lbMetersBottom);
            this.m_gbAddMeters.Controls.Add(this.m_lbMetersLeft);
            this.m_gbAddMeters.Controls.Add(this.m_lbMetersRight);
            this.m_gbAddMeters.Controls.Add(this.m_lbMetersTop);
            this.m_gbAddMeters.Location = new System.Drawing.Point(6, 6);
            this.m_gbAddMeters.Name = "m_gbAddMeters";
            this.m_gbAddMeters.Size = new System.Drawing.Size(260, 75);
            this.m_gbAddMeters.TabIndex = 16;
            this.m_gbAddMeters.TabStop = false;
            this.m_gbAddMeters.Text = "Add Meters";
            //
            // m_numMetersBot
            //
            this.m_numMetersBot.Location = new System.Drawing.Point(124, 45);
            this.m_numMetersBot.Name = "m_numMetersBot";
            this.m_numMetersBot.Size = new System.Drawing.Size(38, 20);
            this.m_numMetersBot.TabIndex = 24;
            this.m_numMetersBot.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numMetersLeft
            //
            this.m_numMetersLeft.Location = new System.Drawing.Point(124, 19);
            this.m_numMetersLeft.Name = "m_numMetersLeft";
            this.m_numMetersLeft.Size = new System.Drawing.Size(38, 20);
            this.m_numMetersLeft.TabIndex = 23;
            this.m_numMetersLeft.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numMetersRight
            //
            this.m_numMetersRight.Location = new System.Drawing.Point(46, 19);
            this.m_numMetersRight.Name = "m_numMetersRight";
            this.m_numMetersRight.Size = new System.Drawing.Size(38, 20);
            this.m_numMetersRight.TabIndex = 22;
            this.m_numMetersRight.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_numMetersTop
            //
            this.m_numMetersTop.Location = new System.Drawing.Point(46, 45);
            this.m_numMetersTop.Name = "m_numMetersTop";
            this.m_numMetersTop.Size = new System.Drawing.Size(38, 20);
            this.m_numMetersTop.TabIndex = 21;
            this.m_numMetersTop.ValueChanged += new System.EventHandler(this.OnNumValueChange);
            //
            // m_lbMetersBottom
            //
            this.m_lbMetersBottom.AutoSize = true;
            this.m_lbMetersBottom.Location = new System.Drawing.Point(90, 50);
            this.m_lbMetersBottom.Name = "m_lbMetersBottom";
            this.m_lbMetersBottom.Size = new System.Drawing.Size(26, 13);
            this.m_lbMetersBottom.TabIndex = 19;
            this.m_lbMetersBottom.Text = "Bot:";
            //
            // m_lbMetersLeft
            //
            this.m_lbMetersLeft.AutoSize = true;
            this.m_lbMetersLeft.Location = new System.Drawing.Point(90, 21);
            this.m_lbMetersLeft.Name = "m_lbMetersLeft";
            this.m_lbMetersLeft.Size = new System.Drawing.Size(28, 13);
            this.m_lbMetersLeft.TabIndex = 17;
            this.m_lbMetersLeft.Text = "Left:";
            //
            // m_lbMetersRight
            //
            this.m_lbMetersRight.AutoSize = true;
            this.m_lbMetersRight.Location = new System.Drawing.Point(5, 21);
            this.m_lbMetersRight.Name = "m_lbMetersRight";
            this.m_lbMetersRight.Size = new System.Drawing.Size(35, 13);
            this.m_lbMetersRight.TabIndex = 15;
            this.m_lbMetersRight.Text = "Right:";
            //
            // m_lbMetersTop
            //
            this.m_lbMetersTop.AutoSize = true;
            this.m_lbMetersTop.Location = new System.Drawing.Point(5, 50);
            this.m_lbMetersTop.Name = "m_lbMetersTop";
            this.m_lbMetersTop.Size = new System.Drawing.Size(29, 13);
            this.m_lbMetersTop.TabIndex = 13;
            this.m_lbMetersTop.Text = "Top:";
            //
            // m_gbDimensions
            //
            this.m_gbDimensions.Controls.Add(this.m_lbMetersHeight);
            this.m_gbDimensions.Controls.Add(this.m_tbMetersWidth);
            this.m_gbDimensions.Controls.Add(this.m_lbMetersWidth);
            this.m_gbDimensions.Controls.Add(this.m_tbMetersHeight);
            this.m_gbDimensions.Controls.Add(this.m_lbPatchesHeight);
            this.m_gbDimensions.Controls.Add(this.m_tbPatchesWidth);
            this.m_gbDimensions.Controls.Add(this.m_lbPatchesWidth);
            this.m_gbDimensions.Controls.Add(this.m_tbPatchesHeight);
            this.m_gbDimensions.Location = new System.Drawing.Point(12, 12);
            this.m_gbDimensions.Name = "m_gbDimensions";
            this.m_gbDimensions.Size = new System.Drawing.Size(276, 62);
            this.m_gbDimensions.TabIndex = 25;
            this.m_gbDimensions.TabStop = false;
            this.m_gbDimensions.Text = "Dimensions";
            //
            // m_lbMetersHeight
            //
            this.m_lbMetersHeight.AutoSize = true;
            this.m_lbMetersHeight.Location = new System.Drawing.Point(139, 38);
            this.m_lbMetersHeight.Name = "m_lbMetersHeight";
            this.m_lbMetersHeight.Size = new System.Drawing.Size(81, 13);
            this.m_lbMetersHeight.TabIndex = 13;
            this.m_lbMetersHeight.Text = "Height [meters]:";
            //
            // m_tbMetersWidth
            //
            this.m_tbMetersWidth.Enabled = false;
            this.m_tbMetersWidth.Location = new System.Drawing.Point(230, 13);
            this.m_tbMetersWidth.Name = "m_tbMetersWidth";
            this.m_tbMetersWidth.Size = new System.Drawing.Size(36, 20);
            this.m_tbMetersWidth.TabIndex = 10;
            this.m_tbMetersWidth.Text = "64";
            this.m_tbMetersWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            //
            // m_lbMetersWidth
            //
            this.m_lbMetersWidth.AutoSize = true;
            this.m_lbMetersWidth.Location = new System.Drawing.Point(139, 16);
            this.m_lbMetersWidth.Name = "m_lbMetersWidth";
            this.m_lbMetersWidth.Size = new System.Drawing.Size(81, 13);
            this.m_lbMetersWidth.TabIndex = 12;
            this.m_lbMetersWidth.Text = "Width  [meters]:";
            //
            // m_tbMetersHeight
            //
            this.m_tbMetersHeight.Enabled = false;
            this.m_tbMetersHeight.Location = new System.Drawing.Point(230, 35);
            this.m_tbMetersHeight.Name = "m_tbMetersHeight";
            this.m_tbMetersHeight.Size = new System.Drawing.Size(36, 20);
            this.m_tbMetersHeight.TabIndex = 11;
            this.m_tbMetersHeight.Text = "64";
            this.m_tbMetersHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            //
            // m_lbPatchesHeight
            //
            this.m_lbPatchesHeight.AutoSize = true;
            this.m_lbPatchesHeight.Location = new System.Drawing.Point(6, 38);
            this.m_lbPatchesHeight.Name = "m_lbPatchesHeight";
            this.m_lbPatchesHeight.Size = new System.Drawing.Size(88, 13);
            this.m_lbPatchesHeight.TabIndex = 9;
            this.m_lbPatchesHeight.Text = "Height [patches]:";
            //
            // m_tbPatchesWidth
            //
            this.m_tbPatchesWidth.Enabled = false;
            this.m_tbPatchesWidth.Location = new System.Drawing.Point(97, 13);
            this.m_tbPatchesWidth.Name = "m_tbPatchesWidth";
            this.m_tbPatchesWidth.Size = new System.Drawing.Size(36, 20);
            this.m_tbPatchesWidth.TabIndex = 0;
            this.m_tbPatchesWidth.Text = "1";
            this.m_tbPatchesWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            //
            // m_lbPatchesWidth
            //
            this.m_lbPatchesWidth.AutoSize = true;
            this.m_lbPatchesWidth.Location = new System.Drawing.Point(6, 16);
            this.m_lbPatchesWidth.Name = "m_lbPatchesWidth";
            this.m_lbPatchesWidth.Size = new System.Drawing.Size(88, 13);
            this.m_lbPatchesWidth.TabIndex = 8;
            this.m_lbPatchesWidth.Text = "Width  [patches]:";
            //
            // m_tbPatchesHeight
            //
            this.m_tbPatchesHeight.Enabled = false;
            this.m_tbPatchesHeight.Location = new System.Drawing.Point(97, 35);
            this.m_tbPatchesHeight.Name = "m_tbPatchesHeight";
            this.m_tbPatchesHeight.Size = new System.Drawing.Size(36, 20);
            this.m_tbPatchesHeight.TabIndex = 1;
            this.m_tbPatchesHeight.Text = "1";
            this.m_tbPatchesHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            //
            // ResizeTerrainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 234);
            this.Controls.Add(this.m_gbDimensions);
            this.Controls.Add(this.m_tcControl);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ResizeTerrainForm";
            this.Text = "Resize Terrain";
            this.m_gbAddPatches.ResumeLayout(false);
            this.m_gbAddPatches.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPatchesBot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPatchesLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPatchesRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPatchesTop)).EndInit();
            this.m_tcControl.ResumeLayout(false);
            this.m_tpPatches.ResumeLayout(false);
            this.m_tpMeters.ResumeLayout(false);
            this.m_gbAddMeters.ResumeLayout(false);
            this.m_gbAddMeters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMetersBot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMetersLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMetersRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMetersTop)).EndInit();
            this.m_gbDimensions.ResumeLayout(false);
            this.m_gbDimensions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
