/*
 * Editor entity for a spline template. Its properties read and write spline settings (looping,
 * speed, field of view and camera target) on the native template through Core calls. They
 * normalize input and raise NotifyPropertyChanged with the previous value only when a value really
 * changes. CreateGizmo builds or reuses an MSplineGizmo registered with MGizmoManager, gives it
 * one point per child of the template and rebuilds its line. Show, Hide, Select, Deselect and
 * ToggleGizmo forward to that gizmo when one exists. Rotation is held in degrees and converted to
 * radians whenever it is pushed to the gizmo.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using AlnoTix;
using BelraLor;
using UiLibrary;

namespace DortaLor
{
    [DisplayName("Spline")]
    public abstract partial class MSpline : MGameObjectTemplate
    {
        #region Unmanaged Types
        /// <summary>
        /// Native spline component pointer; GetSpline hands it out unchanged.
        /// </summary>
        unsafe protected ls.SplineComponent* m_Spline;
        #endregion

        #region Constructors

        public unsafe MSpline(EntityController controller, ls.GameObjectTemplate* goTemplate)
            : base(controller, goTemplate, null)
        {
        }

        private void ReleaseResources()
        {
            DoDestroy();
        }
        #endregion

        public unsafe ls.SplineComponent* GetSpline()
        {
            return m_Spline;
        }

        /// <summary>
        /// Calling this twice is allowed. An existing gizmo is reused after its point visuals and
        /// line are torn down, so points are not duplicated.
        /// </summary>
        public unsafe void CreateGizmo()
        {
            MSplineGizmo mGizmo;

            MEntityGizmo gizmo = m_Gizmo;
            if (null == gizmo)
            {
                mGizmo = new MSplineGizmo(this);
                m_Gizmo = mGizmo;
                MGizmoManager.Instance.AddGizmo(mGizmo);
            }
            else
            {
                mGizmo = (MSplineGizmo)gizmo;
                mGizmo.RemovePointVisuals();
            }
            // The gizmo is shown first and then hidden again if spline gizmos are globally hidden,
            // so it follows the global visibility setting.
            m_Gizmo.Show();
            if (!MGizmoManager.Instance.GizmosVisible(EGizmoType.eGizmoType_Spline))
            {
                m_Gizmo.Hide();
            }
            m_Gizmo.Position = Position;
            // Rotation components are in degrees. Each is multiplied by pi/180, so 90 becomes
            // about 1.5708 radians before FromEulerAnglesXYZ builds the matrix.
            float x = Rotation.X;
            float y = Rotation.Y;
            float z = Rotation.Z;
            m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ(x * (float)(3.1415926535897931 / 180.0f),
                y * (float)(3.1415926535897931 / 180.0f), z * (float)(3.1415926535897931 / 180.0f));

            ulong max_count, position;
            Guid guid;

            // One gizmo point is created for each child of the spline template.
            max_count = (ulong)ls.SplineTemplate.GetChildCount(GetSplineTemplate());
            // The line stays locked while points are added and is unlocked before a single
            // RefreshLine call rebuilds it.
            mGizmo.LockLine(true);

            position = 0;
            // The guard skips the do-while for a template with no children. With 3 children, the
            // points get positions 0, 1 and 2, each tagged with this spline's GUID.
            if (0 < max_count)
            {
                do
                {
                    guid = GUID;
                    mGizmo.AddPoint(position, guid);
                    position += 1;
                }
                while (position < max_count);
            }
            mGizmo.LockLine(false);
            mGizmo.RefreshLine();
            // Brings the gizmo's cached looping flag in line with the template, then updates the
            // bound lines.
            mGizmo.UpdatePreviewProperties(GetSplineTemplate());
            UpdateBoundLines();
        }

        /// <summary>
        /// Teardown order: point visuals, unregister from MGizmoManager, hide, destroy, dispose,
        /// then clear the field so a later CreateGizmo builds a new gizmo. A gizmo that is not an
        /// MSplineGizmo is left untouched.
        /// </summary>
        public void DestroyGizmo()
        {
            MSplineGizmo mGizmo = m_Gizmo as MSplineGizmo;
            if (null != mGizmo)
            {
                mGizmo.RemovePointVisuals();
                MGizmoManager.Instance.RemoveGizmo(m_Gizmo);
                m_Gizmo.Hide();
                m_Gizmo.Destroy();
                IDisposable idispose = m_Gizmo;
                if (idispose != null)
                {
                    idispose.Dispose();
                }
                m_Gizmo = null;
            }
        }

        /// <summary>
        /// Flips gizmo visibility based on its Hidden flag; does nothing when there is no gizmo.
        /// </summary>
        public void ToggleGizmo()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (gizmo != null)
            {
                if (gizmo.Hidden)
                {
                    m_Gizmo.Show();
                }
                else
                {
                    m_Gizmo.Hide();
                }
            }
        }

        public override string GetPreviewVisualID()
        {
            // Same visual identifier as MSplineGizmo.VisualID; the two have to match.
            return "d86b7273-03a2-4c59-a761-f59d721e73a9";
        }

        /// <summary>
        /// Besides showing the gizmo, this re-pushes position and the degree-to-radian rotation. A
        /// gizmo shown after the entity moved therefore starts at the current transform.
        /// </summary>
        public void Show()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                gizmo.Show();
                m_Gizmo.Position = Position;
                float x = Rotation.X;
                float y = Rotation.Y;
                float z = Rotation.Z;
                m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ(x * (float)(3.1415926535897931 / 180.0f),
                    y * (float)(3.1415926535897931 / 180.0f), z * (float)(3.1415926535897931 / 180.0f));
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

        public void Select()
        {
            MSplineGizmo gizmo = m_Gizmo as MSplineGizmo;
            if (gizmo != null)
            {
                gizmo.Select();
            }
        }

        public void Deselect()
        {
            MSplineGizmo gizmo = m_Gizmo as MSplineGizmo;
            if (gizmo != null)
            {
                gizmo.Deselect();
            }
        }

        public override string ToString()
        {
            return TypeId;
        }

        #region Properties

        #region Inherited
        #region IEntity

        public override string TypeId
        {
            get { return "Spline"; }
        }


        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return 12;
            }
        }
        #endregion

        /// <summary>
        /// The Browsable(false) overrides below pass straight through to the base class and only
        /// hide these settings from the property grid.
        /// </summary>
        [Browsable(false)]
        public override MStringList Tags
        {
            get
            {
                return base.Tags;
            }
            set
            {
                base.Tags = value;
            }
        }

        [Browsable(false)]
        public override float Scale
        {
            get
            {
                return base.Scale;
            }
            set
            {
                base.Scale = value;
            }
        }

        [Browsable(false)]
        public override bool CastShadow
        {
            get
            {
                return base.CastShadow;
            }
            set
            {
                base.CastShadow = value;
            }
        }

        [Browsable(false)]
        public override bool ReceiveDecal
        {
            get
            {
                return base.ReceiveDecal;
            }
            set
            {
                base.ReceiveDecal = value;
            }
        }

        [Browsable(false)]
        public override bool Reflecting
        {
            get
            {
                return base.Reflecting;
            }
            set
            {
                base.Reflecting = value;
            }
        }

        [Browsable(false)]
        public override ERenderChannel RenderChannel
        {
            get
            {
                return base.RenderChannel;
            }
            set
            {
                base.RenderChannel = value;
            }
        }

        /// <summary>
        /// Splines carry no physics or visual resource: reads give an empty string and writes are
        /// ignored.
        /// </summary>
        [Browsable(false)]
        public override string PhysicsResourceID
        {
            get { return ""; }
            set { }
        }

        [Browsable(false)]
        public override string VisualResourceID
        {
            get { return ""; }
            set { }
        }

        /// <summary>
        /// Always reports local; assigning true has no effect.
        /// </summary>
        [Browsable(false)]
        public override bool Global
        {
            get { return false; }
            set { } //Local only
        }
        #endregion

        [Category("Spline")]
        [DefaultValue("")]
        public unsafe bool Looping
        {
            get
            {
                return Core.GetSplineLooping(GetSplineTemplate());
            }
            // Writes only when the value differs. It then refreshes the gizmo's preview so its
            // line matches the new looping state, and reports the old value.
            set
            {
                ls.SplineTemplate* ptr = GetSplineTemplate();
                bool oldValue = Core.GetSplineLooping(ptr);
                if (oldValue != value)
                {
                    Core.SetSplineLooping(ptr, value);
                    MSplineGizmo gizmo = m_Gizmo as MSplineGizmo;
                    if (gizmo != null)
                    {
                        gizmo.UpdatePreviewProperties(ptr);
                    }
                    NotifyPropertyChanged("Looping", oldValue);
                }
            }
        }

        [Category("Camera Spline")]
        [DefaultValue("")]
        [Description("Camera spline fly speed.")]
        public unsafe float Speed
        {
            get
            {
                return Core.GetSplineSpeed(GetSplineTemplate());
            }
            // Negative speeds are stored as their absolute value (-5 becomes 5). The exact float
            // comparison skips writing and notifying when nothing changes.
            set
            {
                ls.SplineTemplate* ptr = GetSplineTemplate();
                value = System.Math.Abs(value);
                float oldValue = Core.GetSplineSpeed(ptr);
                if ((double)oldValue != (double)value)
                {
                    Core.SetSplineSpeed(ptr, value);
                    NotifyPropertyChanged("Speed", oldValue);
                }
            }
        }

        [Category("Camera Spline")]
        [DefaultValue("")]
        [Description("Camera Field of View.")]
        public unsafe float FOV
        {
            get
            {
                return Core.GetSplineFOV(GetSplineTemplate());
            }
            // Takes the absolute value, then wraps it into [0, 360): -400 becomes 400 and then 40,
            // and 360 becomes 0.
            set
            {
                ls.SplineTemplate* ptr = GetSplineTemplate();
                float f = System.Math.Abs(value);
                value = f % 360.0f;
                float oldValue = Core.GetSplineFOV(ptr);
                if ((double)oldValue != (double)value)
                {
                    Core.SetSplineFOV(ptr, value);
                    NotifyPropertyChanged("FOV", oldValue);
                }
            }
        }

        [Category("Camera Spline")]
        [DefaultValue("")]
        [Description("The camera target.")]
        public unsafe string Target
        {
            get
            {
                // Copies the native fixed string's characters into a new managed string on every
                // read.
                return new string(Core.GetFixedStringChars(Core.GetSplineTarget(GetSplineTemplate())));
            }
            set
            {
                // Compares against the current native value first, so assigning the same target
                // raises no notification.
                string oldValue = Target;
                if (oldValue != value)
                {
                    Core.SetSplineTarget(GetSplineTemplate(), value);
                    NotifyPropertyChanged("Target", oldValue);
                }
            }
        }

        /// <summary>
        /// The properties are read before and after the template update, and a property that
        /// changed is announced (the looping one also refreshes the gizmo's preview).
        /// </summary>
        public override unsafe void UpdateFromRootTemplate(bool forceReset)
        {
            bool oldLooping = Looping;
            float oldSpeed = Speed;
            string oldTarget = Target;
            float oldFOV = FOV;

            // The four values must be read before this call, because they are compared with what
            // the properties return afterwards.
            base.UpdateFromRootTemplate(forceReset);

            if (oldLooping != Looping)
            {
                MSplineGizmo gizmo = m_Gizmo as MSplineGizmo;
                if (gizmo != null)
                {
                    gizmo.UpdatePreviewProperties(GetSplineTemplate());
                }
                NotifyPropertyChanged("Looping", oldLooping);
            }
            // Comparisons are exact, so any float difference, however small, raises a
            // notification.
            if ((double)oldSpeed != (double)Speed)
            {
                NotifyPropertyChanged("Speed", oldSpeed);
            }
            if (oldTarget != Target)
            {
                NotifyPropertyChanged("Target", oldTarget);
            }
            if ((double)oldFOV != (double)FOV)
            {
                NotifyPropertyChanged("FOV", oldFOV);
            }
        }

        /// <summary>
        /// Copies through the property setters, so the copied speed and FOV are normalized and each
        /// real change notifies. A template that is not an MSpline only gets the base copy.
        /// </summary>
        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);

            MSpline splTemp = temp as MSpline;
            if (splTemp != null)
            {
                Looping = splTemp.Looping;
                Speed = splTemp.Speed;
                Target = splTemp.Target;
                FOV = splTemp.FOV;
            }
        }

        /// <summary>
        /// Returns null; no client or server game object is exposed for a spline.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
        }

        /// <summary>
        /// Reinterprets the client template pointer as a spline template, which is only valid while
        /// this entity wraps a spline template.
        /// </summary>
        public unsafe ls.SplineTemplate* GetSplineTemplate()
        {
            return (ls.SplineTemplate*)GetClientTemplate();
        }

        public unsafe ls.FixedString* GetSplineId()
        {
            return ls.GameObjectTemplate.GetTypeId((ls.GameObjectTemplate*)GetSplineTemplate());
        }
        #endregion

        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // ReleaseResources runs inside try so that base.Dispose(true) in finally still runs if
            // releasing throws. The early return keeps the base from being disposed a second time.
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
        #endregion
    }
}
