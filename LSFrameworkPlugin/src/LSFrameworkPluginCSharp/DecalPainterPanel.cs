/*
 * Hosts the decal painter's controls in a dockable panel and turns each user action into a
 * parameterless request event. The view raises every event with itself as sender and empty
 * arguments. A handler then reads the current settings back through the view's read-only
 * properties. In the other direction, the host pushes state into the view through its Set and Add
 * methods: polygon counts, memory usage, paint mode, the material list and the two replace
 * materials.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// The decal painter's dockable panel; the editor's panel adds the painting to it.
    /// </summary>
    public class DecalPainterPanel : AlnoTix.DockContent
    {
        /// <summary>
        /// Created at field initialisation, so the Panel property is never null; the constructor
        /// only docks it and adds it to the panel.
        /// </summary>
        private readonly DecalPainterView m_Panel = new DecalPainterView();

        public DecalPainterPanel()
        {
            m_Panel.Dock = DockStyle.Fill;
            Controls.Add(m_Panel);
        }

        /// <summary>
        /// The panel's controls: buttons that raise the requests and the values they edit.
        /// </summary>
        public DecalPainterView Panel
        {
            get { return m_Panel; }
        }
    }

    /// <summary>
    /// The decal painter's controls: a tool strip for the actions, the material list, and the
    /// projection, random size and rotation settings. Each change raises a request that the
    /// editor's panel handles.
    /// </summary>
    public class DecalPainterView : UserControl
    {
        private readonly ToolStrip m_ToolStrip = new ToolStrip();
        /// <summary>
        /// Kept as a field, unlike the other tool strip buttons, because SetInteractionModeActive
        /// and SetEnabled change its state after construction.
        /// </summary>
        private readonly ToolStripButton m_PaintButton;
        private readonly ListBox m_Materials = new ListBox();
        private readonly ComboBox m_Projection = new ComboBox();
        private readonly CheckBox m_RandomSize = new CheckBox();
        private readonly CheckBox m_RandomRotation = new CheckBox();
        /// <summary>
        /// All six fields get the same range of -360 to 360 from NewNumber, so the size settings
        /// share the rotation limits; size starts at 1, rotation at 0, size step at 1 and rotation
        /// step at 5.
        /// </summary>
        private readonly NumericUpDown m_SizeMin = NewNumber(1);
        private readonly NumericUpDown m_SizeMax = NewNumber(1);
        private readonly NumericUpDown m_RotationMin = NewNumber(0);
        private readonly NumericUpDown m_RotationMax = NewNumber(0);
        private readonly NumericUpDown m_SizeStep = NewNumber(1);
        private readonly NumericUpDown m_RotationStep = NewNumber(5);
        private readonly Label m_ReplaceOld = new Label();
        private readonly Label m_ReplaceNew = new Label();
        private readonly Label m_Info = new Label();
        /// <summary>
        /// Both replace materials stay null until SetReplaceOldMaterial or SetReplaceNewMaterial is
        /// called, and their properties return null until then.
        /// </summary>
        private MaterialDesc m_ReplaceOldMaterial;
        private MaterialDesc m_ReplaceNewMaterial;
        private int m_TotalPolygons;
        private int m_PainterPolygons;
        private string m_MemoryUsage = "";

        /// <summary>
        /// None of these events carries data; a handler has to read the matching property, such as
        /// RandomSizeMin for SetRandomSizeMinRequested.
        /// </summary>
        public event EventHandler SaveAllRequested;
        public event EventHandler CheckoutRequested;
        public event EventHandler ToggleDecalsRequested;
        public event EventHandler TogglePaintRequested;
        public event EventHandler OpenResourceRequested;
        public event EventHandler ImportRequested;
        public event EventHandler ImportReplaceOldRequested;
        public event EventHandler ImportReplaceNewRequested;
        public event EventHandler ImportSetRequested;
        public event EventHandler SaveSetRequested;
        public event EventHandler ChangeProjectionRequested;
        public event EventHandler SetMaterialRequested;
        public event EventHandler SetRandomSizeRequested;
        public event EventHandler SetRandomRotationRequested;
        public event EventHandler SetRandomSizeMinRequested;
        public event EventHandler SetRandomSizeMaxRequested;
        public event EventHandler SetRandomRotationMinRequested;
        public event EventHandler SetRandomRotationMaxRequested;
        public event EventHandler SetSizeStepSizeRequested;
        public event EventHandler SetRotationStepSizeRequested;
        public event EventHandler ReplaceRequested;

        public DecalPainterView()
        {
            m_ToolStrip.Items.Add(new ToolStripButton("Save", null, (s, e) => Raise(SaveAllRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Check out", null, (s, e) => Raise(CheckoutRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Toggle decals", null, (s, e) => Raise(ToggleDecalsRequested)));
            m_PaintButton = new ToolStripButton("Paint", null, (s, e) => Raise(TogglePaintRequested));
            m_ToolStrip.Items.Add(m_PaintButton);
            m_ToolStrip.Items.Add(new ToolStripButton("Open resources", null, (s, e) => Raise(OpenResourceRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Import", null, (s, e) => Raise(ImportRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Import set", null, (s, e) => Raise(ImportSetRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Save set", null, (s, e) => Raise(SaveSetRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Replace old", null, (s, e) => Raise(ImportReplaceOldRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Replace new", null, (s, e) => Raise(ImportReplaceNewRequested)));
            m_ToolStrip.Items.Add(new ToolStripButton("Replace", null, (s, e) => Raise(ReplaceRequested)));

            m_Projection.DropDownStyle = ComboBoxStyle.DropDownList;
            m_Projection.Items.AddRange(new object[] { "Planar", "Box", "Spherical" });
            // The first projection is selected before the handler is attached, so building the
            // view raises no ChangeProjectionRequested; the numbers get their start values in
            // NewNumber for the same reason.
            m_Projection.SelectedIndex = 0;
            m_Projection.SelectedIndexChanged += (s, e) => Raise(ChangeProjectionRequested);
            // AddMaterial selects each material it adds, so adding one also raises
            // SetMaterialRequested whenever the selection changes.
            m_Materials.SelectedIndexChanged += (s, e) => Raise(SetMaterialRequested);
            m_RandomSize.Text = "Random size";
            m_RandomSize.CheckedChanged += (s, e) => Raise(SetRandomSizeRequested);
            m_RandomRotation.Text = "Random rotation";
            m_RandomRotation.CheckedChanged += (s, e) => Raise(SetRandomRotationRequested);
            m_SizeMin.ValueChanged += (s, e) => Raise(SetRandomSizeMinRequested);
            m_SizeMax.ValueChanged += (s, e) => Raise(SetRandomSizeMaxRequested);
            m_RotationMin.ValueChanged += (s, e) => Raise(SetRandomRotationMinRequested);
            m_RotationMax.ValueChanged += (s, e) => Raise(SetRandomRotationMaxRequested);
            m_SizeStep.ValueChanged += (s, e) => Raise(SetSizeStepSizeRequested);
            m_RotationStep.ValueChanged += (s, e) => Raise(SetRotationStepSizeRequested);

            FlowLayoutPanel settings = new FlowLayoutPanel();
            settings.Dock = DockStyle.Bottom;
            settings.AutoSize = true;
            settings.Controls.AddRange(new Control[] { m_Projection, m_RandomSize, m_SizeMin, m_SizeMax, m_RandomRotation,
                m_RotationMin, m_RotationMax, m_SizeStep, m_RotationStep, m_ReplaceOld, m_ReplaceNew, m_Info });
            // WinForms lays out docked controls from the last added to the first: the tool strip
            // takes the top, the settings take the bottom, and the material list, added first,
            // fills what is left.
            m_Materials.Dock = DockStyle.Fill;
            m_ToolStrip.Dock = DockStyle.Top;
            Controls.Add(m_Materials);
            Controls.Add(settings);
            Controls.Add(m_ToolStrip);
        }

        /// <summary>
        /// Value is set after Minimum and Maximum, so it must lie between -360 and 360 or the
        /// assignment throws; every start value used here does.
        /// </summary>
        private static NumericUpDown NewNumber(decimal value)
        {
            NumericUpDown number = new NumericUpDown();
            number.DecimalPlaces = 2;
            number.Minimum = -360;
            number.Maximum = 360;
            number.Value = value;
            return number;
        }

        /// <summary>
        /// With no subscribers the field is null and the request is dropped.
        /// </summary>
        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void UpdateInfo()
        {
            // With 1200 total and 300 painter polygons and memory usage "4 MB", this shows
            // "Polygons: 1200 (painter 300) 4 MB".
            m_Info.Text = String.Format("Polygons: {0} (painter {1}) {2}", m_TotalPolygons, m_PainterPolygons, m_MemoryUsage);
        }

        /// <summary>
        /// Only shows the paint state; setting Checked does not click the button, so
        /// TogglePaintRequested is not raised.
        /// </summary>
        public void SetInteractionModeActive(bool active)
        {
            m_PaintButton.Checked = active;
        }

        /// <summary>
        /// Only the material list and the paint button follow this; the other tool strip buttons
        /// and the settings stay usable.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            m_Materials.Enabled = enabled;
            m_PaintButton.Enabled = enabled;
        }

        public void SetTotalPolygonCount(int count)
        {
            m_TotalPolygons = count;
            UpdateInfo();
        }

        public void SetPainterPolygonCount(int count)
        {
            m_PainterPolygons = count;
            UpdateInfo();
        }

        public void SetMemoryUsage(string memoryUsage)
        {
            m_MemoryUsage = memoryUsage;
            UpdateInfo();
        }

        public void AddMaterial(MaterialDesc material)
        {
            // Duplicates are not checked, so adding the same material twice lists it twice.
            m_Materials.Items.Add(material);
            m_Materials.SelectedItem = material;
        }

        public void SetReplaceOldMaterial(MaterialDesc material)
        {
            m_ReplaceOldMaterial = material;
            // A null material throws here when its Name is read, and the field has already been
            // set by then.
            m_ReplaceOld.Text = material.Name;
        }

        public void SetReplaceNewMaterial(MaterialDesc material)
        {
            m_ReplaceNewMaterial = material;
            m_ReplaceNew.Text = material.Name;
        }

        public MaterialDesc ReplaceOldMaterial
        {
            get { return m_ReplaceOldMaterial; }
        }

        public MaterialDesc ReplaceNewMaterial
        {
            get { return m_ReplaceNewMaterial; }
        }

        public List<string> MaterialGUIDs
        {
            // Builds a new list on each read, in list order. The cast in the loop holds because
            // only AddMaterial puts items into the list.
            get
            {
                List<string> guids = new List<string>();
                foreach (MaterialDesc material in m_Materials.Items)
                    guids.Add(material.GUID);
                return guids;
            }
        }

        public MaterialDesc SelectedMaterial
        {
            // Null when no material is selected.
            get { return m_Materials.SelectedItem as MaterialDesc; }
        }

        public int ProjectionType
        {
            // The index into the items added in the constructor: 0 Planar, 1 Box, 2 Spherical.
            get { return m_Projection.SelectedIndex; }
        }

        public bool RandomSizeEnabled
        {
            get { return m_RandomSize.Checked; }
        }

        public bool RandomRotationEnabled
        {
            get { return m_RandomRotation.Checked; }
        }

        public float RandomSizeMin
        {
            // The NumericUpDown holds a decimal with two places; it is converted to float for the
            // engine side.
            get { return (float)m_SizeMin.Value; }
        }

        public float RandomSizeMax
        {
            get { return (float)m_SizeMax.Value; }
        }

        public float RandomRotationMin
        {
            get { return (float)m_RotationMin.Value; }
        }

        public float RandomRotationMax
        {
            get { return (float)m_RotationMax.Value; }
        }

        public float SizeStepSize
        {
            get { return (float)m_SizeStep.Value; }
        }

        public float RotationStepSize
        {
            get { return (float)m_RotationStep.Value; }
        }
    }
}
