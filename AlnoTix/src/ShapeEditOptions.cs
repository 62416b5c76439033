/*
 * Holds the shape edit settings, which carry display attributes for property editing. Four gizmo
 * colors are persisted to an XML file in the config folder through DataContractSerializer. The
 * snap settings pass straight through to the current control scheme and never reach that file.
 * Load starts from defaults and swaps in the file's contents when they deserialize. Changing a
 * color raises PropertyChanged and registers one ShapeEditSaveTask with the SaveService, which
 * calls Save when run; cancelling it calls RemoveSaveTask.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Runtime.Serialization;
using System.IO;
using BelraLor;

using IO = BelraLor.IO;

namespace AlnoTix
{
    /// <summary>
    /// Adapter that lets SaveService persist the owner's colors. Save catches its own exceptions
    /// and posts them as messages, so Execute reports true even when writing failed.
    /// </summary>
    internal class ShapeEditSaveTask : SaveTask
    {
        private ShapeEditOptions m_Owner;

        public ShapeEditSaveTask(ShapeEditOptions owner)
            : base("Shape edit options")
        {
            m_Owner = owner;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool Execute()
        {
            m_Owner.Save();
            return true;
        }

        /// <summary>
        /// Unregisters through the owner, which clears the owner's pending-task field only when the
        /// SaveService can be found.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool Cancel()
        {
            m_Owner.RemoveSaveTask();
            return true;
        }
    }

    /// <summary>
    /// The fixed contract name and namespace set the XML root, so renaming this class leaves saved
    /// files readable. Renaming a field does not, because each DataMember is keyed by its field
    /// name.
    /// </summary>
    [DataContract(Name = "ShapeEditOptions", Namespace = "AlnoTix")]
    public class ShapeEditSerializeableOptions
    {
        [DataMember]
        public Color m_FaceGizmoColor;
        [DataMember]
        public Color m_EdgeGizmoColor;
        [DataMember]
        public Color m_GizmoHoverColor;
        [DataMember]
        public Color m_VertexGizmoColor;

        /// <summary>
        /// Every color starts as default(Color), all four channels zero; ShapeEditOptions assigns
        /// the visible defaults.
        /// </summary>
        public ShapeEditSerializeableOptions()
        {
        }
    }

    [DisplayName("Shape Edit Interaction Mode")]
    public class ShapeEditOptions : INotifyPropertyChanged
    {
        private ShapeEditSaveTask m_SaveTask;
        /// <summary>
        /// Load replaces this object wholesale, and the four color properties read and write
        /// through it.
        /// </summary>
        protected ShapeEditSerializeableOptions m_SerializeableProperties;

        /// <summary>
        /// Rebuilt on every access from the current config folder.
        /// </summary>
        protected static BelraLor.Path FileName
        {
            get { return BelraLor.Path.Combine(FileAccess.ConfigFileFolder, "ShapeEditMetadata.xml"); }
        }

        /// <summary>
        /// The property name must be passed in explicitly; nothing fills it in from the caller.
        /// </summary>
        protected void NotifyPropertyChanged(string callerMemberName)
        {
            RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(callerMemberName));
        }

        public ShapeEditOptions()
        {
            m_SaveTask = null;
            m_SerializeableProperties = new ShapeEditSerializeableOptions();
            // Alpha 51 of 255 is 20% opacity: faces blue, edges green, hover yellow, vertices red.
            Color faceGizmoColor = System.Windows.Media.Color.FromArgb(51, 0, 0, 255);
            m_SerializeableProperties.m_FaceGizmoColor = faceGizmoColor;
            Color edgeGizmoColor = System.Windows.Media.Color.FromArgb(51, 0, 255, 0);
            m_SerializeableProperties.m_EdgeGizmoColor = edgeGizmoColor;
            Color gizmoHoverColor = System.Windows.Media.Color.FromArgb(51, 255, 255, 0);
            m_SerializeableProperties.m_GizmoHoverColor = gizmoHoverColor;
            Color vertexGizmoColor = System.Windows.Media.Color.FromArgb(51, 255, 0, 0);
            m_SerializeableProperties.m_VertexGizmoColor = vertexGizmoColor;
        }

        #region INotifyPropertyChanged
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the delegate to a local means a subscriber leaving between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected virtual void RaisePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Defaults survive if the file is absent, fails to read, or deserializes to something
        /// other than ShapeEditSerializeableOptions. A failure posts an error message instead of
        /// throwing.
        /// </summary>
        public static ShapeEditOptions Load()
        {
            ShapeEditOptions options = new ShapeEditOptions();

            if (IO.File.Exists(FileName))
            {
                try
                {
                    System.IO.FileStream file = IO.File.Open(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
                    DataContractSerializer serializer = new DataContractSerializer(typeof(ShapeEditSerializeableOptions));
                    // The 'as' cast yields null for an unexpected root type, and the check below
                    // then keeps the defaults.
                    ShapeEditSerializeableOptions loadedShapeEditOptions = serializer.ReadObject(file) as ShapeEditSerializeableOptions;

                    if (loadedShapeEditOptions != null)
                    {
                        options.m_SerializeableProperties = loadedShapeEditOptions;
                    }
                    file.Close();
                }
                catch (Exception e)
                {
                    BelraLor.Path fileName = FileName;
                    ToolFramework.Instance.MessageService.PostErrorMessage("ShapeEditOptions failed to load file \"" + fileName + "\"" + "\n\n" + e.Message);
                }
            }

            return options;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one, and FileShare.None
        /// blocks other access while writing. Only the four colors are written.
        /// </summary>
        public void Save()
        {
            try
            {
                System.IO.FileStream file = IO.File.Open(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                DataContractSerializer serializer = new DataContractSerializer(typeof(ShapeEditSerializeableOptions));
                serializer.WriteObject(file, m_SerializeableProperties);
                file.Close();
            }
            catch (Exception e)
            {
                BelraLor.Path fileName = FileName;
                ToolFramework.Instance.MessageService.PostErrorMessage("ShapeEditOptions failed to load file \"" + fileName + "\"" + "\n\n" + e.Message);
            } 
        }

        /// <summary>
        /// There is no backing field here: the value lives on the current control scheme, so it is
        /// shared with other users of that scheme and never queues a save task.
        /// </summary>
        [DisplayName("Snap To Step"), Description("Enable/disable step size snapping.")]
        public bool SnapToStep
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ToolFramework.Instance.CurrentControlScheme.SnapToStep; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ToolFramework.Instance.CurrentControlScheme.SnapToStep = value;
                string propertyName = "SnapToStep";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Also stored on the current control scheme; no range check happens here.
        /// </summary>
        [DisplayName("Step Size"), Description("The size of the step snapping.")]
        public float StepSize
        {
            get { return ToolFramework.Instance.CurrentControlScheme.StepSize; }
            set
            {
                ToolFramework.Instance.CurrentControlScheme.StepSize = value;
                string propertyName = "StepSize";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The setter has no equality check, so assigning the same color still raises
        /// PropertyChanged and queues a save.
        /// </summary>
        [DisplayName("Face Gizmo Color"), Description("Color of the shape's faces."), Category("Colors")]
        public System.Windows.Media.Color FaceGizmoColor
        {
            get { return m_SerializeableProperties.m_FaceGizmoColor; }
            set
            {
                m_SerializeableProperties.m_FaceGizmoColor = value;
                string propertyName = "FaceGizmoColor";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                CreateSaveTask();
            }
        }

        [DisplayName("Edge Gizmo Color"), Description("Color of the shape's edges."), Category("Colors")]
        public System.Windows.Media.Color EdgeGizmoColor
        {
            get { return m_SerializeableProperties.m_EdgeGizmoColor; }
            set
            {
                m_SerializeableProperties.m_EdgeGizmoColor = value;
                string propertyName = "EdgeGizmoColor";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                CreateSaveTask();
            }
        }

        [DisplayName("Hover Gizmo Color"), Description("Color of a gizmo element on hover."), Category("Colors")]
        public System.Windows.Media.Color GizmoHoverColor
        {
            get { return m_SerializeableProperties.m_GizmoHoverColor; }
            set
            {
                m_SerializeableProperties.m_GizmoHoverColor = value;
                string propertyName = "GizmoHoverColor";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                CreateSaveTask();
            }
        }

        [DisplayName("Vertex Gizmo Color"), Description("Color of the shape's vertices."), Category("Colors")]
        public System.Windows.Media.Color VertexGizmoColor
        {
            get { return m_SerializeableProperties.m_VertexGizmoColor; }
            set
            {
                m_SerializeableProperties.m_VertexGizmoColor = value;
                string propertyName = "VertexGizmoColor";
                RaisePropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                CreateSaveTask();
            }
        }

        /// <summary>
        /// Keeps at most one pending task. If ToolFramework, its service manager or the SaveService
        /// is missing, nothing is registered and m_SaveTask stays null, so a later color change
        /// tries again.
        /// </summary>
        public void CreateSaveTask()
        {
            if (m_SaveTask == null)
            {
                SaveService service;

                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    service = (SaveService)(object)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
                }
                else
                {
                    service = null;
                }

                if (service != null)
                {
                    ShapeEditSaveTask saveTask = new ShapeEditSaveTask(this);
                    m_SaveTask = saveTask;
                    service.AddSaveTask(saveTask);
                }
            }
        }

        /// <summary>
        /// The field is cleared only when the SaveService is found. Otherwise it stays set, and
        /// CreateSaveTask will not register another task.
        /// </summary>
        public void RemoveSaveTask()
        {
            if (m_SaveTask != null)
            {
                SaveService service;

                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    service = (SaveService)(object)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
                }
                else
                {
                    service = null;
                }

                if (service != null)
                {
                    service.RemoveSaveTask(m_SaveTask);
                    m_SaveTask = null;
                }
            }
        }

    }
}
