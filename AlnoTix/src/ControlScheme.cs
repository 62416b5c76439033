/*
 * Holds the editor's input bindings and snapping values and stores them as XML in the same way as
 * the general settings. XmlSerializer builds each instance through the parameterless constructor
 * and then overwrites only the elements found in the file. A binding absent from the file
 * therefore keeps the default set below. The static Load resolves the file and records the path,
 * the explicit ISettingsObject.Load rereads it, and Save writes it back. Changes to snapping reach
 * listeners only when someone calls FireSnapChanged.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AlnoTix
{
    /// <summary>
    /// The editor's key and mouse bindings and snapping options, stored as XML and edited in the
    /// preferences dialog.
    /// </summary>
    public class ControlScheme : IControlScheme
    {
        /// <summary>
        /// The defaults are W, A, S and D for the camera, Ctrl+Z and Ctrl+Y for undo and redo, and
        /// the number-row keys 1 to 4 for the interaction modes. The bool snapping switches are
        /// left false, so snapping starts off while its step sizes are already filled in. For
        /// example, AngleSize 15 turns a quarter turn into 90 / 15 = 6 steps once angle snapping is
        /// on.
        /// </summary>
        public ControlScheme()
        {
            Forward = Keys.W;
            Backward = Keys.S;
            Left = Keys.A;
            Right = Keys.D;
            Delete = Keys.Delete;
            // Keys combines modifier flags and a key code with OR, so one value holds Control
            // together with Z.
            Undo = Keys.Control | Keys.Z;
            Redo = Keys.Control | Keys.Y;
            LookButton = MouseButtons.Right;
            PanButton = MouseButtons.Middle;
            SelectButton = MouseButtons.Left;
            IncreaseRadius = Keys.Add;
            DecreaseRadius = Keys.Subtract;
            IncreaseRotation = Keys.PageUp;
            DecreaseRotation = Keys.PageDown;
            SelectInteractionMode = Keys.D1;
            TranslateInteractionMode = Keys.D2;
            RotateInteractionMode = Keys.D3;
            CreateInteractionMode = Keys.D4;
            JumpToObject = Keys.F;
            RegeneratePaintedDecal = Keys.G;
            // The same mouse button may serve several actions; each binding is stored on its own.
            PaintButton = MouseButtons.Left;
            PaintEraseButton = MouseButtons.Right;
            RaiseButton = MouseButtons.Left;
            LowerButton = MouseButtons.Right;
            FlattenButton = MouseButtons.Middle;
            CutButton = MouseButtons.Left;
            RestoreButton = MouseButtons.Right;
            Speed = 10.0f;
            MouseSensitivity = 1.0f;
            GizmoScale = 1.0f;
            GridSize = 1.0f;
            AngleSize = 15.0f;
            ScaleSize = 0.1f;
            StepSize = 0.1f;
        }

        [Category("Camera")] public Keys Forward { get; set; }
        [Category("Camera")] public Keys Backward { get; set; }
        [Category("Camera")] public Keys Left { get; set; }
        [Category("Camera")] public Keys Right { get; set; }
        [Category("Camera")] public MouseButtons LookButton { get; set; }
        [Category("Camera")] public MouseButtons PanButton { get; set; }
        [Category("Camera")] public float Speed { get; set; }
        [Category("Camera")] public float MouseSensitivity { get; set; }

        [Category("Edit")] public Keys Delete { get; set; }
        [Category("Edit")] public Keys Undo { get; set; }
        [Category("Edit")] public Keys Redo { get; set; }
        [Category("Edit")] public MouseButtons SelectButton { get; set; }
        [Category("Edit")] public Keys JumpToObject { get; set; }
        [Category("Edit")] public Keys RegeneratePaintedDecal { get; set; }
        [Category("Edit")] public Keys IncreaseRadius { get; set; }
        [Category("Edit")] public Keys DecreaseRadius { get; set; }
        [Category("Edit")] public Keys IncreaseRotation { get; set; }
        [Category("Edit")] public Keys DecreaseRotation { get; set; }

        [Category("Interaction modes")] public Keys SelectInteractionMode { get; set; }
        [Category("Interaction modes")] public Keys TranslateInteractionMode { get; set; }
        [Category("Interaction modes")] public Keys RotateInteractionMode { get; set; }
        [Category("Interaction modes")] public Keys CreateInteractionMode { get; set; }

        [Category("Painting")] public MouseButtons PaintButton { get; set; }
        [Category("Painting")] public MouseButtons PaintEraseButton { get; set; }
        [Category("Painting")] public MouseButtons RaiseButton { get; set; }
        [Category("Painting")] public MouseButtons LowerButton { get; set; }
        [Category("Painting")] public MouseButtons FlattenButton { get; set; }
        [Category("Painting")] public MouseButtons CutButton { get; set; }
        [Category("Painting")] public MouseButtons RestoreButton { get; set; }

        [Category("Gizmo")] public float GizmoScale { get; set; }

        /// <summary>
        /// Each snap switch and its size are separate properties, so a size is kept and saved even
        /// while its switch is off.
        /// </summary>
        [Category("Snapping")] public bool SnapToGrid { get; set; }
        [Category("Snapping")] public bool UseHexGrid { get; set; }
        [Category("Snapping")] public bool SnapToFloor { get; set; }
        [Category("Snapping")] public float GridSize { get; set; }
        [Category("Snapping")] public bool SnapToAngle { get; set; }
        [Category("Snapping")] public float AngleSize { get; set; }
        [Category("Snapping")] public bool SnapToScale { get; set; }
        [Category("Snapping")] public float ScaleSize { get; set; }
        [Category("Snapping")] public bool SnapToStep { get; set; }
        [Category("Snapping")] public float StepSize { get; set; }

        /// <summary>
        /// Setting a snapping property does not raise this event; it fires only through
        /// FireSnapChanged.
        /// </summary>
        public event System.EventHandler SnapChanged;

        public void FireSnapChanged()
        {
            // An event with no subscribers is null, so it is checked before being invoked.
            if (SnapChanged != null)
                SnapChanged(this, System.EventArgs.Empty);
        }

        [XmlIgnore, Browsable(false)]
        public string Name { get { return "Controls"; } }

        [XmlIgnore, Browsable(false)]
        public string FileName { get; set; }

        /// <summary>
        /// Reads the scheme from the file; a missing file gives the default bindings, saved to that
        /// file later.
        /// </summary>
        public static ControlScheme Load(string fileName)
        {
            ControlScheme scheme = null;
            if (File.Exists(fileName))
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    scheme = (ControlScheme)new XmlSerializer(typeof(ControlScheme)).Deserialize(stream);
                }
            }
            if (scheme == null)
            {
                scheme = new ControlScheme();
            }
            scheme.FileName = fileName;
            return scheme;
        }

        /// <summary>
        /// This is an explicit implementation, reachable only through ISettingsObject. It returns a
        /// fresh scheme read from FileName and leaves this instance unchanged.
        /// </summary>
        ISettingsObject ISettingsObject.Load()
        {
            return Load(FileName);
        }

        public void Save()
        {
            // File.Create truncates the file, so every binding is written again from the current
            // values.
            using (FileStream stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(ControlScheme)).Serialize(stream, this);
            }
        }
    }
}
