using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Media;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.IO;
using AlnoTix;

using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace DortaLor
{

    /// <summary>
    /// Creation interaction mode.
    /// </summary>
    public partial class CreationInteractionMode : LookInteractionMode
    {
        /// <summary>
        /// Gets the name of the interaction mode.
        /// </summary>
        public override string Name
        {
            get {
                return name;
            }
        }

        /// <summary>
        /// Gets the options of this view mode.
        /// </summary>
        /// <value>
        /// The options of this view mode.
        /// </value>
        public override object Options
        {
            get { return m_Options; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        public override string ToolTip
        {
            get { return "Place a new object (right click for options)"; }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        /// <returns>
        /// Whether activation was successful.
        /// </returns>
        public override bool Activate()
        {
            // The template and preview are chosen before the base mode is activated.
            CycleEntityAndVisual();
            // The handler is added after the first cycle, so activation itself never calls
            // OnSelectionChanged. Deactivate removes it again.
            SelectionManager.Instance.SelectionChanged += m_SelectionChangedEventHandler;
            return base.Activate();
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        /// <returns>
        /// Whether deactivation was successful.
        /// </returns>
        public override bool Deactivate()
        {
            // remove the preview visual
            ClearPreviewVisual();

            // clear properties 
            m_NextEntity = null;
            // These are reset so a later activation does not reuse a half-finished press, rotation
            // or scale.
            m_NextRotation = Vector3.Zero;
            m_PlacingPosition = Vector3.Zero;
            m_HoldingToRotate = false;
            m_MouseDown = false;
            m_NextScale = 1f;

            m_IsDragging = false;

            // cleanup
            SelectionManager.Instance.SelectionChanged -= m_SelectionChangedEventHandler;

            return base.Deactivate();
        }

        /// <summary>
        /// Handles the mouse down event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public override void MouseDown(object sender, MouseEventArgs e)
        {
            // only raycast when there are selected objects
            if (!SelectionManager.Instance.HasSelectedObjects)
            {
                base.MouseDown(sender, e);
                return;
            }

            if (e.Button == ControlScheme.SelectButton && Camera != null)
            {
                Ray ray = Camera.WindowPointToRay(e.X, e.Y);
                var currentMode = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>().GetDefaultInteractionMode() as SelectInteractionMode;
                // Picking uses the same terrain and selection filters as the default select mode,
                // so the placement point matches what selection would hit.
                var result = RayCaster.Pick(ray, true, currentMode.SelectionOptions.GetTerrainType() | currentMode.SelectionOptions.GetSelections(), false);
                if (result.Hit)
                {
                    // m_MouseDown is only set on a hit. A release without an earlier hit then
                    // creates nothing and falls through to the look mode.
                    m_MouseDown = true;
                    m_PlacingPosition = result.Position;
                }
            }
        }

        /// <summary>
        /// Handles the mouse up event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public override void MouseUp(object sender, MouseEventArgs e)
        {
            // only raycast when there are selected objects
            if (!SelectionManager.Instance.HasSelectedObjects)
            {
                base.MouseUp(sender, e);
                return;
            }

            if (e.Button == ControlScheme.SelectButton && Camera != null)
            {
                if (m_Options.ForceCreate)
                {
                    // Creating and selecting inside the command raises SelectionChanged. This flag
                    // keeps OnSelectionChanged from cycling the template in the middle of the
                    // command; the cycle is done once at the end instead.
                    m_SuppressSelectionChanged = true;

                    // Create a new command
                    if (m_NextEntity != null)
                    {
                        CommandService commandService = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
                        CreateCommand command = new CreateCommand();
                        commandService.StartCommand(command);

                        // Create SelectOperation, used to select newly created entities
                        SelectOperation selectOperation = new SelectOperation(SelectionManager.Instance.CurrentSelection, SelectionManager.Instance.CurrentSelection);
                        commandService.AddOperationToCurrentCommand(selectOperation);

                        // Create the create op
                        EntityNewOperation createOperation = new EntityNewOperation();
                        commandService.AddOperationToCurrentCommand(createOperation);

                        // Create the object
                        Entity created = null;
                        {
                            // The preview seed is set again before creating, so any randomness
                            // inside creation can repeat what was chosen for this placement.
                            srand((uint) m_PreviewRand);
                            Guid entityGuid = m_NextEntity.GUID;
                            // Force create always places at the origin and ignores the picked
                            // point, so it does not need a mouse-down hit first.
                            created = EntityRegistry.Instance.CreateObjectAt(entityGuid, Vector3.Zero, true, m_GlobalCreateKeysPressed);

                            if (created != null)
                            {
                                // Apply all the options to the newly created entity
                                ApplyOptions(created);
                                createOperation.SetEntity(created);

                                 // rename the command
                                command.Identifier = "Create object (" + created.ToString() + ")";
                            }
                        }
                        // StopCommand is still reached when creation returns null, so an empty
                        // command can be recorded, named with its default identifier.
                        commandService.StopCommand();
                    }

                    // The flag must be cleared before cycling. Otherwise later selection changes
                    // from the user would be ignored.
                    m_SuppressSelectionChanged = false;
                    CycleEntityAndVisual();
                    // In force create mode the preview is hidden after each placement because the
                    // object does not go where the cursor is.
                    SetVisualVisible(false);
                }
                else
                {
                    // only if the mouse was pressed down
                    if (m_MouseDown)
                    {
                        // handle hold-to-rotate
                        if (m_HoldingToRotate)
                        {
                            Ray ray = Camera.WindowPointToRay(e.X, e.Y);
                            var currentMode = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>().GetDefaultInteractionMode() as SelectInteractionMode;
                            var result = RayCaster.Pick(ray, true, currentMode.SelectionOptions.GetTerrainType() | currentMode.SelectionOptions.GetSelections(), false);
                            if (result.Hit)
                            {
                                // Only the horizontal offset from the press point to the release
                                // point counts, so the height difference is dropped and the turn
                                // is about the Y axis alone.
                                var rotationSource = result.Position - m_PlacingPosition;
                                var rotation = new Vector3(rotationSource.X, 0.0f, rotationSource.Z);
                                // A release on the exact press point gives a zero vector, which
                                // cannot be normalized, so the previous rotation is kept.
                                if (rotation.LengthSquared > 0) {
                                    var rotN = Vector3.Normalize(rotation);
                                    float rot;
                                    // The two branches map the direction onto one yaw angle in
                                    // radians. For example (0,0,-1) gives acos(0) minus half pi,
                                    // so 0; (1,0,0) takes the other branch and gives pi minus half
                                    // pi minus pi, so -90 degrees; (0,0,1) gives -180 degrees.
                                    if (rotN.Z < 0.0f) {
                                        rot = (float) Math.Acos(rotN.X) - 1.57079633f;
                                    } else {
                                        rot = (float) Math.Acos(-rotN.X) - 1.57079633f - 3.14159274f;
                                    }
                                    // The angle is kept in degrees, the same unit that scroll
                                    // rotation and random rotation write into m_NextRotation.
                                    m_NextRotation = MathHelper.Rad2Deg(Vector3.YAxis * rot);
                                }
                            }
                        }

                        // This must be set before the command starts, for the same reason as in
                        // the force create branch.
                        m_SuppressSelectionChanged = true;
                        // Create a new command
                        if (m_NextEntity != null)
                        {
                            CommandService commandService = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
                            CreateCommand command = new CreateCommand();
                            commandService.StartCommand(command);

                            // Create SelectOperation, used to select newly created entities
                            SelectOperation selectOperation = new SelectOperation(SelectionManager.Instance.CurrentSelection, SelectionManager.Instance.CurrentSelection);
                            commandService.AddOperationToCurrentCommand(selectOperation);

                            // Create the create op
                            EntityNewOperation createOperation = new EntityNewOperation();
                            commandService.AddOperationToCurrentCommand(createOperation);

                            // Create the object
                            Entity created = null;
                            {
                                srand((uint) m_PreviewRand);
                                Guid entityGuid = m_NextEntity.GUID;
                                // The position comes from the hit saved on mouse down, not from
                                // the release point, so dragging before release only changes the
                                // rotation.
                                created = EntityRegistry.Instance.CreateObjectAt(entityGuid, m_PlacingPosition,
                                                                                 true, m_GlobalCreateKeysPressed);

                                if (created != null)
                                {
                                    // Apply all the options to the newly created entity
                                    ApplyOptions(created);
                                    createOperation.SetEntity(created);

                                    // rename the command
                                    command.Identifier = "Create object (" + created.ToString() + ")";
                                }
                            }
                            commandService.StopCommand();
                        }

                        m_SuppressSelectionChanged = false;
                        CycleEntityAndVisual();
                    }
                    else
                    {
                        base.MouseUp(sender, e);
                    }
                }

                // Both flags are reset on every select-button release, even when nothing was
                // created, so the next press starts clean.
                m_MouseDown = false;
                m_HoldingToRotate = false;
            }
            else if (e.Button != MouseButtons.Middle)
            {
                var interactionModeService = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
                if (interactionModeService != null)
                {
                    interactionModeService.Activate(typeof(SelectInteractionMode));
                }
            }
        }

        /// <summary>
        /// Handles the mouse wheel event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public override void MouseWheel(object sender, MouseEventArgs e)
        {
            // Scroll only rotates while Ctrl is held. Otherwise the wheel is forwarded to the
            // default select mode.
            if (m_CtrlDown)
            {
                // One Windows wheel notch is 120, so at speed 1 a notch turns the next object by
                // 36 degrees.
                float delta = e.Delta * 0.3f;
                if (m_Options.CtrlScrollInertia)
                {
                    // Scrolling in the same direction adds to the momentum. Scrolling the other
                    // way drops it to zero first, so reversing never has to work off the old
                    // direction.
                    if (m_ScrollMomentum * delta >= 0)
                    {
                        m_ScrollMomentum += m_Options.CtrlScrollSpeed * delta;
                    }
                    else
                    {
                        m_ScrollMomentum = 0.0f; // Just change the direction again.
                    }
                }
                else
                {
                    // Without inertia the rotation changes at once and the preview is updated so
                    // it follows the wheel.
                    m_NextRotation.Y += m_Options.CtrlScrollSpeed * delta;
                    ApplyOptionsToVisual();
                }
            }
            else
            {
                var currentMode = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>().GetDefaultInteractionMode() as SelectInteractionMode;
                currentMode.MouseWheel(sender, e);
            }
        }

        /// <summary>
        /// Handles the drag enter event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public override void DragEnter(object sender, DragEventArgs e)
        {
            m_IsDragging = true;
            CycleEntityAndVisual();
        }

        /// <summary>
        /// Handles the drag leave event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public override void DragLeave(object sender, EventArgs e)
        {
            m_IsDragging = false;
            CycleEntityAndVisual();
        }

        /// <summary>
        /// Cycles through options.
        /// </summary>
        protected void CycleOptions()
        {
            // based on selection options cycle properties of next object to use
            if (m_Options.RandomRotation)
            {
                // A new Random is made on each call, so two calls very close in time can give the
                // same value.
                var random = new Random();
                // The yaw is between 0 and 360 degrees, with pitch and roll zero.
                var rotRandom = (float) random.NextDouble() * 360;
                m_NextRotation = new Vector3(0f, rotRandom, 0f);
            }
            else
            {
                m_NextRotation = Vector3.Zero;
            }

            if (m_Options.RandomScale)
            {
                // When the maximum is not above the minimum, m_NextScale is left as it was, not
                // set to the minimum.
                bool extentiveRandom = m_Options.RandomScaleMax > m_Options.RandomScaleMin;
                
                if (extentiveRandom)
                {
                    var random = new Random();
                    // For example min 0.8 and max 1.2 with a draw of 0.5 gives 0.8 + 0.2 = 1.0
                    // before rounding.
                    var number = (float) random.NextDouble() * (m_Options.RandomScaleMax - m_Options.RandomScaleMin);
                    var scaleRandom = m_Options.RandomScaleMin + number;
                    // The scale is scaled up by ten, rounded, then divided by ten, to keep it at
                    // one decimal place.
                    var rounded = roundf(scaleRandom * 10f);
                    m_NextScale = rounded / 10f;
                }
            }
            else
            {
                // Without random scale the template's own scale is used. This reads m_NextEntity
                // after CycleEntityAndVisual has chosen it, so it is the new template's scale.
                Entity nextEntity = m_NextEntity;
                if (nextEntity != null)
                {
                    m_NextScale = nextEntity.Scale;
                }
            }
        }

        /// <summary>
        /// Cycles next entity and visual.
        /// </summary>
        protected void CycleEntityAndVisual()
        {
            Entity next = NextTemplate();
            m_NextEntity = next;

            // Options are cycled after the template is chosen, so the non-random scale branch
            // sees the new m_NextEntity.
            CycleOptions();

            // With no valid template, or when the preview is turned off, the visual is removed and
            // rotation and scale go back to identity.
            if (next != null && ShouldShowVisual)
            {
                CreatePreviewVisual(m_NextEntity);
                ApplyOptionsToVisual();
            }
            else
            {
                // remove the visual attached to the parent if there is no templates
                ClearPreviewVisual();

                m_NextRotation = Vector3.Zero;
                m_NextScale = 1.0f;
            }
        }

        /// <summary>
        /// Sets the visuals visibility by attaching/removing it from the scene.
        /// </summary>
        /// <param name="visible">
        /// Whether the visual should be rendered or not.
        /// </param>
        protected void SetVisualVisible(bool visible)
        {
            // The field is read into a local only for the null check; attaching and detaching
            // still go through the field.
            var preview = m_PreviewVisual;
            if (preview != null)
            {
                if (visible)
                {
                    if (!preview.IsAttachedToScene())
                    {
                        unsafe {
                            // The scene pointer can be null, in which case the preview simply
                            // stays detached.
                            ls.Scene *pScene = WeldeLia.Create(BelmeVo.Instance);
                            if (pScene != null)
                            {
                                m_PreviewVisual.AttachToScene(pScene);
                            }
                        }
                    }
                }
                else
                {
                    if (preview.IsAttachedToScene())
                    {
                        m_PreviewVisual.DetachFromScene();
                    }
                }
            }
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="SelectionEventArgs"/> instance containing the event data.
        /// </param>
        protected void OnSelectionChanged(object sender, SelectionEventArgs e)
        {
            // first check if we want this event to be handled
            if (m_SuppressSelectionChanged)
            {
                return;
            }

            // get the first Entity in the new selection
            CycleEntityAndVisual();
        }

        /// <summary>
        /// Applys the options based on the options of this interaction mode.
        /// </summary>
        /// <param name="newEntity">The new entity.</param>
        protected void ApplyOptions(Entity newEntity)
        {
            newEntity.Rotation = m_NextRotation;
            newEntity.Scale = m_NextScale;
        }

        /// <summary>
        /// Returns the next template out of the selection Entities according to cycle order.
        /// </summary>
        /// <returns>The next template entity based on current selection.</returns>
        protected Entity NextTemplate()
        {
            if (SelectionManager.Instance.HasSelectedObjects)
            {
                Entity entity;
                // Any selected object may be picked with equal chance. Next with the selection
                // count returns an index from 0 to count minus 1.
                int rand = m_RandomNmbrGenerator.Next(SelectionManager.Instance.CurrentSelection.Count);
                entity = SelectionManager.Instance.CurrentSelection[rand] as Entity;

                // do null check
                if (entity != null && entity.LevelName == string.Empty && entity.Global == false)
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Clear all references tied to preview visual.
        /// </summary>
        protected void ClearPreviewVisual()
        {
            var preview = m_PreviewVisual;
            if (preview != null)
            {
                // Attached visuals are removed before detaching, so the preview holds no child
                // visuals when it is reused.
                preview.RemoveAllAttachedVisuals(true);
                m_PreviewVisual.DetachFromScene();
            }
        }

        private bool ShouldShowVisual
        {
            get
            {
                // While dragging, the preview also needs drag and drop to be allowed. Otherwise
                // only ShowPreview decides.
                return m_IsDragging ? m_Options.ShowPreview && m_Options.AllowDragDrop : m_Options.ShowPreview;
            }
        }

        private string name;
        private Random m_RandomNmbrGenerator = new Random();
        private CreationInteractionModeOptions m_Options = null;

        private bool m_GlobalCreateKeysPressed = false;

        private float m_ScrollMomentum = 0.0f;
        private bool m_CtrlDown = false;

        private Vector3 m_PlacingPosition = new Vector3();

        private bool m_MouseDown = false;

        private static float s_HoldToRotateTreshold = 1.0f;
        private bool m_HoldingToRotate = false;
        private bool m_IsDragging = false;

        private EventHandler<SelectionEventArgs> m_SelectionChangedEventHandler = null;

        // Next ..
        private Entity m_NextEntity;
        private Vector3 m_NextRotation;
        private float m_NextScale;

        // The preview visuals
        private CreationInteractionModePreviewVisual m_PreviewVisual;

        private bool m_SuppressSelectionChanged = false;

        private int m_PreviewRand = 0;
    }

    /// <summary>
    /// The save task is queued once per options change series and writes the options file when the
    /// save service runs it.
    /// </summary>
    internal class CreationInteractionModeSaveTask : SaveTask
    {
        public CreationInteractionModeSaveTask(CreationInteractionModeOptions owner)
            : base("Creation Interaction Mode Options")
        {
            m_Owner = owner;
        }

        protected override bool Execute()
        {
            m_Owner.RemoveSaveTask();
            m_Owner.Save();
            return true;
        }

        protected override bool Cancel()
        {
            // cancel meaning that it was saved by someone else.
            m_Owner.RemoveSaveTask();
            return true;
        }

        private CreationInteractionModeOptions m_Owner;
    }

    /// <summary>
    /// Name and namespace are fixed so files written earlier still match when the class is renamed
    /// or moved.
    /// </summary>
    [DataContract(Name = "CreationInteractionModeOptions", Namespace = "DortaLor")]
    public class CreationInteractionModeSerializeableOptions
    {
        [DataMember]
        public bool m_AllowDragDrop;
        [DataMember]
        public bool m_AllowCtrlScroll;
        [DataMember]
        public bool m_CtrlScrollInertia;
        [DataMember]
        public float m_CtrlScrollSpeed;
        [DataMember]
        public bool m_AllowHoldToRotate;
        [DataMember]
        public Color m_PreviewVisualColor;
        [DataMember]
        public bool m_ShowPreview;

        /// <summary>
        /// The data contract serializer does not run the constructor. Defaults are set here so
        /// members missing from an older file keep their default values and are not left as zero or
        /// false.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            m_AllowDragDrop = false;
            m_ShowPreview = true;
            m_AllowCtrlScroll = true;
            m_CtrlScrollInertia = true;
            m_CtrlScrollSpeed = 1.0f;
            m_AllowHoldToRotate = true;
            // The preview color is mostly transparent, with alpha 50 of 255.
            m_PreviewVisualColor = Color.FromArgb((byte)50, (byte)255, (byte)200, (byte)0);
        }

        public CreationInteractionModeSerializeableOptions()
        {
            SetDefaults();
        }
    }

    /// <summary>
    /// The options of the create interaction mode.
    /// </summary>
    [DisplayName("Create Interaction Mode")]
    public class CreationInteractionModeOptions : INotifyPropertyChanged 
    {
        protected static BelraLor.Path FileName
        {
            get { return (BelraLor.Path)BelraLor.Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, "CreationInteractionModeMetadata.xml"); }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void NotifyPropertyChanged(string callerMemberName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(callerMemberName));
        }

        /// <summary>
        /// Only the serializable part is read from and written to the file. Random rotation, random
        /// scale, its range and force create start at these values every session.
        /// </summary>
        public CreationInteractionModeOptions()
        {
            m_SaveTask = null;
            m_RandomRotation = false;
            m_RandomScale = false;
            m_ForceCreate = false;

            // Min and max are equal by default, so random scale leaves the scale unchanged until
            // the range is widened.
            m_RandomScaleMin = 1.0f;
            m_RandomScaleMax = 1.0f;
            m_SerializeableProperties = new CreationInteractionModeSerializeableOptions();
        }

        public static CreationInteractionModeOptions Load()
        {
            CreationInteractionModeOptions options = new CreationInteractionModeOptions();
            
            // When no file exists, the defaults from the constructor are used with no message.
            if (BelraLor.IO.File.Exists(FileName))
            {
                try
                {
                    var stream = BelraLor.IO.File.Open(FileName, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
                    DataContractSerializer serializer = new DataContractSerializer(typeof(CreationInteractionModeSerializeableOptions));

                    // do the actual deserialization from file
                    CreationInteractionModeSerializeableOptions loadedOptions = serializer.ReadObject(stream) as CreationInteractionModeSerializeableOptions;

                    // A file holding some other type makes the cast give null, and the defaults
                    // are kept.
                    if (loadedOptions != null)
                    {
                        options.m_SerializeableProperties = loadedOptions;
                    }

                    // If reading throws, Close is skipped and the stream is not closed here.
                    stream.Close();
                }
                catch (Exception e)
                {
                    BelraLor.Path filePath = FileName;
                    ToolFramework.Instance.MessageService.PostErrorMessage("CreationInteractionModeOptions failed to load file \"" + filePath + "\"\n\n" + e.Message);
                }
            }
            
            return options;
        }

        public void Save()
        {
            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // access while it is being written.
                var stream = BelraLor.IO.File.Open(FileName, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);
                DataContractSerializer serializer = new DataContractSerializer(typeof(CreationInteractionModeSerializeableOptions));

                // do the actual serialization to file
                serializer.WriteObject(stream, m_SerializeableProperties);

                stream.Close();
            }
            catch (Exception e)
            {
                BelraLor.Path filePath = FileName;
                ToolFramework.Instance.MessageService.PostErrorMessage("CreationInteractionModeOptions failed to load file \"" + filePath + "\"\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow drag and drop.
        /// </summary>
        /// <value>
        /// If true then Allow Drag and Drop.
        /// </value>
        [System.ComponentModel.Description("Allow Drag and Drop from ----------------------.")]
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.DisplayName("Allow Drag Drop")]
        public bool AllowDragDrop
        {
            get
            {
                return m_SerializeableProperties.m_AllowDragDrop;
            }
            set
            {
                m_SerializeableProperties.m_AllowDragDrop = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("AllowDragDrop");
                // Only the settings kept in the file queue a save. The properties without
                // CreateSaveTask are not saved.
                CreateSaveTask();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the use CTRL scroll.
        /// </summary>
        /// <value>
        /// If true then allow scroll rotation when holding control.
        /// </value>
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.Description("Allow scroll rotation when holding control.")]
        [System.ComponentModel.DisplayName("Allow CTRL Scroll")]
        public bool AllowCtrlScroll
        {
            get
            {
                return m_SerializeableProperties.m_AllowCtrlScroll;
            }
            set
            {
                m_SerializeableProperties.m_AllowCtrlScroll = value;

                // notify that the property has changed and make save task
                NotifyPropertyChanged("AllowCtrlScroll");
                CreateSaveTask();
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the CTRL scroll inertia.
        /// </summary>
        /// <value>
        /// If true then Smooth out scroll rotation.
        /// </value>
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.Description("Smooth out scroll rotation.")]
        [System.ComponentModel.DisplayName("Smooth Scroll Rotation")]
        public bool CtrlScrollInertia
        {
            get
            {
                return m_SerializeableProperties.m_CtrlScrollInertia;
            }
            set
            {
                m_SerializeableProperties.m_CtrlScrollInertia = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("CtrlScrollInertia");
                CreateSaveTask();
            }
        }

        /// <summary>
        /// Gets or sets the speed of the control scroll.
        /// </summary>
        /// <value>
        /// The speed of the scroll rotation.
        /// </value>
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.Description("Speed of scroll rotation.")]
        [System.ComponentModel.DisplayName("Scroll Rotation Speed")]
        public float CtrlScrollSpeed
        {
            get
            {
                return m_SerializeableProperties.m_CtrlScrollSpeed;
            }
            set
            {
                m_SerializeableProperties.m_CtrlScrollSpeed = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("CtrlScrollSpeed");
                CreateSaveTask();
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether to allow hold to rotate.
        /// </summary>
        /// <value>
        /// If true allow holding down the mouse key to rotate.
        /// </value>
        [System.ComponentModel.Description("Allow holding down the mouse key to rotate.")]
        [System.ComponentModel.DisplayName("Hold To Rotate")]
        [System.ComponentModel.Category("Creation")]
        public bool AllowHoldToRotate
        {
            get
            {
                return m_SerializeableProperties.m_AllowHoldToRotate;
            }
            set
            {
                m_SerializeableProperties.m_AllowHoldToRotate = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("AllowHoldToRotate");
                CreateSaveTask();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to random rotation is enabled.
        /// </summary>
        /// <value>
        /// If true then Random rotation enabled.
        /// </value>
        [System.ComponentModel.Description("Random rotation enabled or not.")]
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.DisplayName("Random Rotation")]
        public bool RandomRotation
        {
            get { return m_RandomRotation;}
            set
            {
                m_RandomRotation = value;
                
                // notify that the property has changed
                NotifyPropertyChanged("RandomRotation");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to random scaling is enabled.
        /// </summary>
        /// <value>
        ///     If true then Random scale enabled.
        /// </value>
        [System.ComponentModel.DisplayName("Random Scale")]
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.Description("Random scale enabled or not.")]
        public bool RandomScale
        {
            get { return m_RandomScale; }
            set
            {
                m_RandomScale = value;
                
                // notify that the property has changed
                NotifyPropertyChanged("RandomScale");
            }
        }

        /// <summary>
        /// Gets or sets the mimimum amount of random scale.
        /// </summary>
        /// <value>
        /// The minimum of random scaling.
        /// </value>
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.Description("Minimum of random scaling.")]
        [System.ComponentModel.DisplayName("Random Scale Minimum")]
        public float RandomScaleMin
        {
            get
            {
                return m_RandomScaleMin;
            }
            set
            {
                m_RandomScaleMin = value;
                
                // notify that the property has changed
                NotifyPropertyChanged("RandomScaleMin");
            }
        }

        /// <summary>
        /// Gets or sets the maximum amount of random scale.
        /// </summary>
        /// <value>
        /// The maximum of random scaling.
        /// </value>
        [System.ComponentModel.Category("Creation")]
        [System.ComponentModel.DisplayName("Random Scale Maximum")]
        [System.ComponentModel.Description("Maximum of random scaling.")]
        public float RandomScaleMax
        {
            get
            {
                return m_RandomScaleMax;
            }
            set
            {
                m_RandomScaleMax = value;
                
                // notify that the property has changed
                NotifyPropertyChanged("RandomScaleMax");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to force creation.
        /// </summary>
        /// <value>
        ///   If true then Force creation at (0,0,0).
        /// </value>
        [System.ComponentModel.DisplayName("Force Create")]
        [System.ComponentModel.Description("Force creation at (0, 0, 0).")]
        [System.ComponentModel.Category("Creation")]
        public bool ForceCreate
        {
            get { return m_ForceCreate;}
            set
            {
                m_ForceCreate = value;
                
                // notify that the property has changed
                NotifyPropertyChanged("ForceCreate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the preview should be shown.
        /// </summary>
        /// <value>
        /// If true then show a preview of the selected template visual.
        /// </value>
        [System.ComponentModel.DisplayName("Show Preview")]
        [System.ComponentModel.Description("Show a preview of the selected template visual")]
        [System.ComponentModel.Category("Preview")]
        public bool ShowPreview
        {
            get { return m_SerializeableProperties.m_ShowPreview; }
            set
            {
                m_SerializeableProperties.m_ShowPreview = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("ShowPreview");
                CreateSaveTask();
            }
        }

        /// <summary>
        /// Gets or sets the color of the preview visual.
        /// </summary>
        /// <value>
        /// The color of the preview visual.
        /// </value>
        [System.ComponentModel.Description("Color of the preview visual")]
        [System.ComponentModel.Category("Preview")]
        [System.ComponentModel.DisplayName("Preview Visual Color")]
        public Color PreviewVisualColor
        {
            get
            {
                return m_SerializeableProperties.m_PreviewVisualColor;
            }
            set
            {
                m_SerializeableProperties.m_PreviewVisualColor = value;
                
                // notify that the property has changed and make save task
                NotifyPropertyChanged("PreviewVisualColor");
                CreateSaveTask();
            }
        }

        public void CreateSaveTask()
        {
            // At most one task is queued at a time. Later changes reuse it, because Save writes
            // the current values.
            if (m_SaveTask == null)
            {
                SaveService service = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
                // Without a save service nothing is queued and m_SaveTask stays null, so a later
                // change will try again.
                if (service != null)
                {
                    m_SaveTask = new CreationInteractionModeSaveTask(this);
                    service.AddSaveTask(m_SaveTask);
                }
            }
        }

        public void RemoveSaveTask()
        {
            if (m_SaveTask != null)
            {
                SaveService service = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
                if (service != null)
                {
                    service.RemoveSaveTask(m_SaveTask);
                    // The field is only cleared when the service was found, so the task is never
                    // forgotten while still queued.
                    m_SaveTask = null;
                }
            }
        }

        private CreationInteractionModeSaveTask m_SaveTask;

        #region private members
        protected bool m_SnapToFloor;
        protected bool m_RandomRotation;
        protected bool m_RandomScale;
        protected bool m_ForceCreate;
        protected float m_RandomScaleMin;
        protected float m_RandomScaleMax;
        #endregion

        /// <summary>
        /// The serializeable properties.
        /// </summary>
        protected CreationInteractionModeSerializeableOptions m_SerializeableProperties;
    }
}
