/*
 * Wraps a native light-probe template as an object the editor can edit. Each property reads and
 * writes the template through GetLightProbeTemplate, pushes the value to the live native probe
 * when one exists, and passes the old value to NotifyPropertyChanged. Radius, infinite capture,
 * type, shape and capture type also queue the probe with MLightProbeManager so it is rendered
 * again, and type and shape rebuild the selection visual. UpdateFromRootTemplate and CopyFrom
 * assign values through these setters so their side effects run. Gizmo helpers register a gizmo
 * with MGizmoManager, and DoDestroy and Dispose take down the gizmo, the visuals, the native probe
 * and the local template.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using BelraLor;
using AlnoTix;

namespace DortaLor
{   
    [DisplayName("Light Probe")]
    public unsafe partial class MLightProbe : MGameObjectTemplate
    {        
        /// <summary>
        /// Live native probe. While it is null, the setters change only the template. DoDestroy
        /// unregisters it from graphics for local templates and then nulls it.
        /// </summary>
        private unsafe ls.LightProbe* m_LightProbe = null;
        private unsafe ls.ace* m_SelectionVisuals = null;
        
        /// <summary>
        /// Read by the type and shape setters to pick ShowSelectionVisual or LoadSelectionVisual
        /// after the visual is rebuilt.
        /// </summary>
        private bool m_Selected = false;      
        
        /// <summary>
        /// Looks the property up by its public name through reflection. It does nothing if no
        /// property is found or if the new value equals the current one. Otherwise it adds a
        /// PropertyOperation holding the new and current values to the current command and marks
        /// this object's file as modified. The property itself is not assigned in this method.
        /// </summary>
        public void SetProperty(string propertyName, object value)
        {
            System.Reflection.PropertyInfo propInfo = GetType().GetProperty(propertyName);
            if (null != propInfo)
            {
                object truevalue = propInfo.GetValue(this, null);
                if (!value.Equals(truevalue))
                {

                    PropertyOperation operation = new PropertyOperation(this, propertyName, value, truevalue);

                    ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>().AddOperationToCurrentCommand(operation);

                    BelraLor.Path pPath = FileName; 
                    this.Controller.AddModifiedFile(pPath);
                }
            }
        } 

        /// <summary>
        /// Returns the raw native pointer. It may be null, and DoDestroy clears it for local
        /// templates.
        /// </summary>
        public unsafe ls.LightProbe* GetLightProbe()
        {
            return m_LightProbe;
        }
        
        /// <summary>
        /// Creates the gizmo only on the first call: it registers it with MGizmoManager and places
        /// it at the object's position. Later calls reuse the existing gizmo. The gizmo is shown
        /// only while light-probe gizmos are visible, and the transform is refreshed in every case.
        /// </summary>
        public void CreateGizmo()
        {
            if (null == m_Gizmo)
            {
                MEntityGizmo pGizmo = new MLightProbeGizmo(this);

                m_Gizmo = pGizmo;

                MGizmoManager.Instance.AddGizmo(pGizmo);
                m_Gizmo.Position = Position;
            }
            if (MGizmoManager.Instance.GizmosVisible(EGizmoType.eGizmoType_LightProbe))
            {
                m_Gizmo.Show();
            }

            UpdateTransform();
        }

        /// <summary>
        /// Removes the gizmo from the manager before hiding and destroying it. The field is then
        /// cleared so that a later CreateGizmo builds a new gizmo.
        /// </summary>
        public void DestroyGizmo()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                MGizmoManager.Instance.RemoveGizmo(gizmo);
                m_Gizmo.Hide();
                m_Gizmo.Destroy();
                m_Gizmo = null;
            }
        }
        
        public override string GetPreviewVisualID()
        {
            return "cdeb1969-42b2-417e-8800-4c9e7e96494e";
        }
        
        /// <summary>
        /// Show moves the gizmo to the current position each time it is made visible, while Hide
        /// leaves the position alone. Both do nothing when there is no gizmo.
        /// </summary>
        public void Show()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                gizmo.Show();
                m_Gizmo.Position = Position;
            }
        }
        
        public void Hide()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                gizmo.Hide();
            }
        }
        
        public override UInt32 GetObjectType()
        {
            return (UInt32)ls.COMMONFACTORIES.IGAMEOBJECT_TYPE_LIGHTPROBE;
        }
        
        public override string ToString()
        {
            return TypeId;
        }
        
        /// <summary>
        /// Hidden from the property grid; its value comes from GetExtraFilesToSave.
        /// </summary>
        [Browsable(false)]
        public override ICollection<Path> ExtraFileNames
        {
            get
            {
                return GetExtraFilesToSave();
            }
        }
        
        /// <summary>
        /// Pushes the new intensity straight to the native probe. Unlike radius or shape, it does
        /// not queue the probe for rendering and does not touch the selection visual.
        /// </summary>
        [Description("The light probe's lighting intensity." + "\n" + "Recommended value is 1. Only alter default when visually necessary.")]
        [DefaultValue("")]        
        public unsafe float Intensity
        {
            get
            {
                return (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Intensity;
            }
            set
            {
                float oldvalue = (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Intensity;
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Intensity = value;

                if (m_LightProbe != null)
                {
                    m_LightProbe->SetIntensity(value);
                }
                NotifyPropertyChanged("Intensity", oldvalue);
            }
        }
        
        /// <summary>
        /// Radius also resizes the selection visual and queues the probe for rendering. That is why
        /// UpdateFromRootTemplate and UpdateSize go through this setter instead of writing the
        /// template directly.
        /// </summary>
        [Description("The sphere light probe radius.")]
        [DefaultValue("")]        
        public unsafe float Radius
        {
            get
            {
                return (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Radius;
            }
            set
            {
                float fOldValue = (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Radius;
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Radius = value;

                if (m_LightProbe != null)
                {
                    m_LightProbe->SetRadius(value);
                }
                UpdateSelectionVisualTransform();

                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("Radius", fOldValue);
            }
        }
             
        /// <summary>
        /// Updates the selection visual's transform but does not queue the probe for rendering.
        /// </summary>
        [DefaultValue("")]   
        [DisplayName("Transition Distance")]
        [Description("The transition distance (in meters) determines the distance from the area edge at which the light probe color starts fading away.")]
        public unsafe float TransitionDistance
        {
            get
            {
                return (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).TransitionDistance;
            }
            set
            {
                float oldvalue = (float)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).TransitionDistance;
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).TransitionDistance = value;

                if (m_LightProbe != null)
                {
                    m_LightProbe->SetTransitionDistance(value);
                }

                UpdateSelectionVisualTransform();
                NotifyPropertyChanged("TransitionDistance", oldvalue);
            }
        }

        /// <summary>
        /// A change here queues the probe for rendering and leaves the selection visual alone.
        /// </summary>
        [DefaultValue("")]
        [Description("Whether or not to capture infinitely." + "\n" +
            "If not capturing infinitely, lighting information outside of the influence area gets replaced by a parent light probe or by the distant light probe of this atmosphere." + "\n" +
            "Recommended to keep this on \"false\" when the Lightprobe Type is \"Local\".")]
        [DisplayName("Infinite Capture")]        
        public unsafe bool InfiniteCapture
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (bool)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).InfiniteCapture;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool oldvalue = (bool)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).InfiniteCapture;
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).InfiniteCapture = value;

                if (m_LightProbe != null)
                {
                    m_LightProbe->SetInfiniteCapture(value);
                }

                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("InfiniteCapture", oldvalue);
            }
        }
        
        /// <summary>
        /// The selection visual depends on the type, so it is unloaded and rebuilt.
        /// ShowSelectionVisual is used when the object is selected and LoadSelectionVisual
        /// otherwise, then the visual's transform is updated. The probe is also queued for
        /// rendering.
        /// </summary>
        [Description("The type of probe. Always have one distant probe per atmosphere trigger. Use local probes to tweak local lighting.")]
        [DisplayName("Probe Type")]
        [DefaultValue("")]        
        public unsafe ELightProbeType LightProbeType
        {
            get
            {
                ls.ELightProbeType value = ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeType;
                return ConvertELightProbeType(value);
            }
            set
            {
                ELightProbeType oldvalue = ConvertELightProbeType(ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeType);
                // The editor enum is converted to the native enum for storage, and back again for
                // reading.
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeType = ConvertELightProbeType(value);

                if (null != m_LightProbe)
                {
                    m_LightProbe->SetLightProbeType(ConvertELightProbeType(value));
                }

                UnLoadSelectionVisual();
                if (m_Selected)
                {
                    ShowSelectionVisual();
                }
                else
                {
                    LoadSelectionVisual();
                }
                UpdateSelectionVisualTransform();

                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("LightProbeType", oldvalue);
            }
        }

        /// <summary>
        /// Follows the same rebuild sequence as LightProbeType, because the selection visual is set
        /// again when the shape changes.
        /// </summary>
        [Description("Switch between sphere or box shape." + "\n" +
            "Choose whatever fits the environment best.")]
        [DisplayName("Probe Shape")]
        [DefaultValue("")]
        public unsafe ELightProbeShape LightProbeShape
        {
            get
            {
                ls.ELightProbeShape value = ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeShape;
                return ConvertELightProbeShape(value);
            }
            set
            {
                ELightProbeShape oldvalue = ConvertELightProbeShape(ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeShape);
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).LightProbeShape = ConvertELightProbeShape(value);

                if (null != m_LightProbe)
                {
                    m_LightProbe->SetShape(ConvertELightProbeShape(value));
                }

                UnLoadSelectionVisual();
                if (m_Selected)
                {
                    ShowSelectionVisual();
                }
                else
                {
                    LoadSelectionVisual();
                }
                UpdateSelectionVisualTransform();

                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("LightProbeShape", oldvalue);
            }
        }

        /// <summary>
        /// A change queues the probe for rendering but leaves the visuals unchanged.
        /// </summary>
        [DefaultValue("")]
        [DisplayName("Capture Type")]
        [Description("Generally, capture both diffuse and specular. Diffuse is basic environment lighting, while specular is needed for highlight and reflections.")]
        public unsafe ELightProbeCaptureType CaptureType
        {
            get
            {
                ls.ELightProbeCaptureType value = ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).CaptureType;
                return ConvertELightProbeCaptureType(value);
            }
            set
            {
                ELightProbeCaptureType oldvalue = ConvertELightProbeCaptureType(ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).CaptureType);
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).CaptureType = ConvertELightProbeCaptureType(value);

                if (null != m_LightProbe)
                {
                    m_LightProbe->SetCaptureType(ConvertELightProbeCaptureType(value));
                }

                MLightProbeManager.Instance.AddDirtyLightProbe(this);
                NotifyPropertyChanged("CaptureType", oldvalue);
            }
        }

        /// <summary>
        /// Pushed to the native probe without queuing it for rendering.
        /// </summary>
        [DefaultValue("")]
        [Description("Whether or not the probe lighting is applied.")]        
        public unsafe bool Enabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (bool)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Enabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool bOldValue = (bool)ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Enabled;
                ls.LightProbeTemplate.FIRST(GetLightProbeTemplate()).Enabled = value;

                if (m_LightProbe != null)
                {
                    m_LightProbe->SetEnabled(value);
                }
                NotifyPropertyChanged("Enabled", bOldValue);
            }
        }
        
        /// <summary>
        /// Fixed identifier, also returned by ToString.
        /// </summary>
        [Browsable(false)]
        public override string TypeId
        {
            get
            {
                return "lightProbe";
            }
        }
        
        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return 7;
            }
        }
        
        /// <summary>
        /// The physics and visual resource IDs below are always empty, and assignments to them are
        /// ignored.
        /// </summary>
        [Browsable(false)]
        public override string PhysicsResourceID
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
        
        [Browsable(false)]
        public override string VisualResourceID
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        [Browsable(false)]
        public override bool Global
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
        
        /// <summary>
        /// Snapshots the probe's values, lets the base class refresh from the root template, then
        /// assigns each changed value to itself. Assigning a value to itself runs its setter, which
        /// pushes the value to the native probe, notifies listeners and, where that setter does so,
        /// updates visuals or queues a render. Example: if the root's radius changed from 2 to 3,
        /// Radius = Radius runs the setter with 3, which resizes the selection visual and marks the
        /// probe dirty.
        /// </summary>
        public override void UpdateFromRootTemplate([MarshalAs(UnmanagedType.U1)] bool forceReset)
        {
            //just have these arn temp vars to check for apply operations
            float fTempRadius = Radius;
            float fTempIntensity = Intensity;
            Vector3 fTempSize = Size;
            float fTempTransitionDistance = TransitionDistance;
            bool bTempInfiniteCapture = InfiniteCapture;
            ELightProbeType nTempLightProbeType = LightProbeType;
            ELightProbeShape nTempLightProbeShape = LightProbeShape;
            ELightProbeCaptureType nTempCaptureType = CaptureType;
            bool bTempEnabled = Enabled;

            base.UpdateFromRootTemplate(forceReset);

            if (fTempIntensity != Intensity)
            {
                Intensity = Intensity;
            }
            if (fTempRadius != Radius)
            {
                //Radius adjusts other values, so Radius setter needs to be used                
                Radius = Radius;
            }             
            if (fTempSize != Size)
            {
                Size = Size;
            }
            if (fTempTransitionDistance != TransitionDistance)
            {
                //TransitionDistance setter needs to be used, because of selection visuals update
                TransitionDistance = TransitionDistance;
            }
            if (bTempInfiniteCapture != InfiniteCapture)
            {
                //InfiniteCapture setter needs to be used, because the probe is flagged to render again
                InfiniteCapture = InfiniteCapture;
            }
            if (nTempLightProbeType != LightProbeType)
            {
                //LightProbeType setter needs to be used, because of selection visuals update
                LightProbeType = LightProbeType;
            }
            if (nTempLightProbeShape != LightProbeShape)
            {
                //LightProbeShape setter needs to be used, because of selection visuals update
                LightProbeShape = LightProbeShape;
            }
            if (nTempCaptureType != CaptureType)
            {
                //CaptureType setter needs to be used, because the probe is flagged to render again
                CaptureType = CaptureType;
            }
            if (bTempEnabled != Enabled)
            {
                Enabled = Enabled;
            }
        }
        
        /// <summary>
        /// After the base copy, the listed values are assigned through this object's setters
        /// instead of being written into the template. This way native updates, visual rebuilds and
        /// dirty flags happen just as for a user edit. If temp is not an MLightProbe, only the base
        /// copy happens.
        /// </summary>
        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);

            MLightProbe pLightProbe = temp as MLightProbe;
            if (pLightProbe != null)
            {
                Radius = pLightProbe.Radius;
                Size = pLightProbe.Size;
                TransitionDistance = pLightProbe.TransitionDistance;
                InfiniteCapture = pLightProbe.InfiniteCapture;
                LightProbeType = pLightProbe.LightProbeType;
                LightProbeShape = pLightProbe.LightProbeShape;
                CaptureType = pLightProbe.CaptureType;
                Enabled = pLightProbe.Enabled;
            }
        }
        
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }
        
        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
        }
        
        /// <summary>
        /// A sphere reports its diameter on all three axes, so radius 2.5 gives Vector3(5). A box
        /// returns Size, and any other shape returns null.
        /// </summary>
        public override Vector3 GetSize()
        {
            Vector3 tempsize = null;
            switch (LightProbeShape)
            {
                case ELightProbeShape.eLightProbeShape_Sphere:
                    tempsize = new Vector3((Radius * 2.0f));
                    break;
                case ELightProbeShape.eLightProbeShape_Box:
                    tempsize = Size;
                    break;
            }
            return tempsize;
        }
        
        /// <summary>
        /// The inverse of GetSize. For a sphere only X is used and it is halved, so (5, 8, 8) sets
        /// Radius to 2.5 through its setter. A box takes the whole vector.
        /// </summary>
        public override void UpdateSize(Vector3 size)
        {
            switch (LightProbeShape)
            {
                case ELightProbeShape.eLightProbeShape_Sphere:
                    Radius = size.X * 0.5f;
                    break;
                case ELightProbeShape.eLightProbeShape_Box:
                    Size = size;
                    break;
            }
        }

        /// <summary>
        /// Maps the probe shape to the matching shape type and returns it as an int. Any other
        /// shape gives eShapeType_Invalid.
        /// </summary>
        public override int GetShapeType()
        {
            EShapeType eShapeType = EShapeType.eShapeType_Invalid;
            switch (LightProbeShape)
            {
                case ELightProbeShape.eLightProbeShape_Sphere:
                    eShapeType = EShapeType.eShapeType_LightProbe_Sphere;
                    break;
                case ELightProbeShape.eLightProbeShape_Box:
                    eShapeType = EShapeType.eShapeType_LightProbe_Box;
                    break;
            }
            return (int)eShapeType;
        }

        /// <summary>
        /// The gizmo and selection visual are removed first for every object. A root template then
        /// defers to the base class. A local template unregisters its native probe from graphics,
        /// reads the template name, and destroys the local template by that name. Any other object
        /// returns true without unregistering the native probe here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool DoDestroy()
        {
            DestroyGizmo();
            UnLoadSelectionVisual();            
            if (IsRootTemplate())
            {
                return base.DoDestroy();
            }
            else if (IsLocaltemplate())
            {
                ls.SwGraphics.INSTANCE.UnregisterLightProbe(ls.SwGraphics.INSTANCE, m_LightProbe);
                ls.FixedString* templateName = GetClientTemplate()->GetName();

                FrameworkPlugin.TemplateManager.DestroyLocalTemplate(new string(templateName->mData));
                m_LightProbe = null;
                return true;
            }
            return true;
        }
        
        /// <summary>
        /// Reinterprets the client template as a light-probe template. Every property accessor goes
        /// through this cast, so the client template has to be of that type.
        /// </summary>
        protected unsafe ls.LightProbeTemplate* GetLightProbeTemplate()
        {
            return (ls.LightProbeTemplate*)GetClientTemplate();
        }
        
        /// <summary>
        /// If ParseModFolder finds folder text in the path, every occurrence of that text is
        /// replaced with modFolder via string.Replace, and the caller's path is updated. Otherwise
        /// it returns false and leaves the path unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static private bool ReplaceModFolder(ref Path inoutPath, string modFolder)
        {
            string searchString = null;
            searchString = string.Empty;
            if (ParseModFolder(inoutPath, ref searchString))
            {
                Path pNewPath = inoutPath.StringPath.Replace(searchString, modFolder);
                inoutPath = pNewPath;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like ReplaceModFolder, but ParseLvlFolder supplies the text to replace.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static private bool ReplaceLvlFolder(ref Path inoutPath, string lvlFolder)
        {
            string searchString = null;
            searchString = string.Empty;
            if (ParseLvlFolder(inoutPath, ref searchString))
            {
                Path pNewPath = inoutPath.StringPath.Replace(searchString, lvlFolder);
                inoutPath = pNewPath;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the .dds files directly in the manager's data root whose names contain this
        /// object's GUID and that are not in the save list. Subfolders are not searched, and a
        /// missing data root gives an empty list.
        /// </summary>
        private List<Path> GetExtraFilesToDelete()
        {
            List<Path> extraFilesToDelete = new List<Path>();
            List<Path> extraFilesToSave = GetExtraFilesToSave();

            List<BelraLor.IO.FileInfo> allGUIDCubeTextures = new List<BelraLor.IO.FileInfo>();            

            BelraLor.IO.DirectoryInfo lvlFolderInfo = new BelraLor.IO.DirectoryInfo(MLightProbeManager.Instance.DataRoot);
            if (lvlFolderInfo.Exists)
            {
                allGUIDCubeTextures.AddRange(lvlFolderInfo.GetFiles("*" + GUID.ToString() + "*.dds", System.IO.SearchOption.TopDirectoryOnly));

                foreach(BelraLor.IO.FileInfo cube in allGUIDCubeTextures)
                {
                    Path curPath = new Path(cube.FullName);
                    if (!extraFilesToSave.Contains(curPath))
                        extraFilesToDelete.Add(curPath);
                }
            }
            return extraFilesToDelete;
        }

        /// <summary>
        /// When disposing is true, the native probe is released first, and the finally block makes
        /// sure base disposal still runs if that release throws. When disposing is false, only the
        /// base class is disposed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseLightProbe();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
