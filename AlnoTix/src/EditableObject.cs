using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Object the editor can select, move and show in the property grid. The transform is never
    /// changed in place: every change stores a new Transform with new vectors, so the copies that
    /// undo operations keep stay as they were.
    /// </summary>
    public abstract class EditableObject : ISelectable, ICustomTypeDescriptor, IDisposable
    {
        /// <summary>
        /// Axis-aligned box around one or more objects.
        /// </summary>
        public class Bound
        {
            public Vector3 Min = new Vector3();
            public Vector3 Max = new Vector3();

            public Bound()
            {
            }

            public Bound(Vector3 min, Vector3 max)
            {
                Min = min;
                Max = max;
            }

            public Vector3 Center
            {
                get { return (Min + Max) * 0.5f; }
            }

            public void Copy(Bound other)
            {
                Min = new Vector3(other.Min);
                Max = new Vector3(other.Max);
            }
        }

        private Guid m_GUID;
        private string m_Name;
        private Transform m_Transform;
        private bool m_Selected;
        private bool m_Pickable;
        private EFileRights m_FileRights;
        private uint m_GroupID;
        private FileStatus m_VersionControlStatus;

        protected EditableObject(Guid guid)
        {
            m_GUID = guid;
            m_Name = string.Empty;
            m_Transform = new Transform();
            m_Pickable = true;
            m_FileRights = EFileRights.Write;
        }

        protected EditableObject()
            : this(Guid.NewGuid())
        {
        }

        #region Identity

        [Browsable(false)]
        public Guid GUID
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        [Category("Base"), Description("The name of the object")]
        public virtual string Name
        {
            get { return m_Name; }
            set { Rename(value); }
        }

        [Browsable(false)]
        public virtual string DisplayName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public virtual string TypeId
        {
            get { return GetType().Name; }
        }

        [Browsable(false)]
        public virtual int ImageIndex
        {
            get { return 0; }
        }

        [Browsable(false)]
        public virtual string FileName
        {
            get { return string.Empty; }
            // The base object keeps no file; objects saved to one of their own store it.
            set { }
        }

        [Browsable(false)]
        public virtual FileStatus VersionControlStatus
        {
            get { return m_VersionControlStatus; }
            set { m_VersionControlStatus = value; }
        }

        /// <summary>
        /// Renames through DoRename; a locked object or a refused rename keeps its name.
        /// </summary>
        public bool Rename(string name)
        {
            // Read before DoRename, which may keep the name elsewhere (an engine template).
            string oldName = Name;
            if (Locked || !DoRename(name))
                return false;
            m_Name = name;
            NotifyPropertyChanged("Name", oldName);
            return true;
        }

        protected virtual bool DoRename(string newName)
        {
            return true;
        }

        protected virtual bool DoDestroy()
        {
            return true;
        }

        public bool Destroy()
        {
            if (!DoDestroy())
                return false;
            IsEditableObjectDestroyed = true;
            return true;
        }

        /// <summary>
        /// True from a successful Destroy until a controller takes the object back.
        /// </summary>
        [Browsable(false)]
        public bool IsEditableObjectDestroyed { get; internal set; }

        #endregion

        #region Transform

        [Category("Transform"), Description("The position of the object"), TypeConverter(typeof(Vec3MathTypeConverter))]
        public virtual Vector3 Position
        {
            get { return new Vector3(m_Transform.Translate); }
            set { SetPosition(value); }
        }

        [Category("Transform"), Description("The rotation of the object in degrees"), TypeConverter(typeof(Vec3MathTypeConverter))]
        public virtual Vector3 Rotation
        {
            get { return Helpers.Rad2Deg(m_Transform.Rotate.ToEulerAnglesXYZ()); }
            set { SetRotation(value); }
        }

        [Category("Transform"), Description("The scale of the object")]
        public virtual float Scale
        {
            get { return m_Transform.Scale; }
            set { SetScale(value); }
        }

        [Browsable(false)]
        public virtual Transform TransformProp
        {
            get { return m_Transform; }
            set { SetTransform(value); }
        }

        [Browsable(false)]
        public Vector3 Size
        {
            get { return GetSize(); }
        }

        public virtual void SetPosition(Vector3 pos)
        {
            ChangeTransform(new Transform(m_Transform.Rotate, new Vector3(pos), m_Transform.Scale), "Position");
        }

        public virtual void Translate(Vector3 translation)
        {
            ChangeTransform(new Transform(m_Transform.Rotate, m_Transform.Translate + translation, m_Transform.Scale), "Position");
        }

        public virtual void SetRotation(Matrix3 rot)
        {
            ChangeTransform(new Transform(new Matrix3(rot), new Vector3(m_Transform.Translate), m_Transform.Scale), "Rotation");
        }

        public virtual void SetRotation(Vector3 rot)
        {
            SetRotation(Matrix3.FromEulerAnglesXYZ(Helpers.Deg2Rad(rot)));
        }

        public virtual void Rotate(Matrix3 rot)
        {
            ChangeTransform(new Transform(rot * m_Transform.Rotate, new Vector3(m_Transform.Translate), m_Transform.Scale), "Rotation");
        }

        public virtual void SetScale(float scale)
        {
            ChangeTransform(new Transform(new Matrix3(m_Transform.Rotate), new Vector3(m_Transform.Translate), scale), "Scale");
        }

        /// <summary>
        /// Composes the transform on the left of the current one.
        /// </summary>
        public virtual void ApplyTransform(Transform transform)
        {
            ChangeTransform(transform * m_Transform, "TransformProp");
        }

        public virtual void SetTransform(Transform transform)
        {
            ChangeTransform(new Transform(new Matrix3(transform.Rotate), new Vector3(transform.Translate), transform.Scale), "TransformProp");
        }

        private void ChangeTransform(Transform transform, string propertyName)
        {
            if (Locked)
                return;
            Transform old = m_Transform;
            m_Transform = transform;
            UpdateTransform();
            if (TransformChanged != null)
                TransformChanged(this, EventArgs.Empty);
            RaisePropertyChanged("TransformProp", old);
        }

        /// <summary>
        /// Hands the new transform to what shows the object; nothing to do for a plain object.
        /// </summary>
        public virtual void UpdateTransform()
        {
        }

        public virtual Vector3 GetSize()
        {
            return Vector3.Zero;
        }

        public virtual void UpdateSize(Vector3 size)
        {
        }

        public virtual int GetShapeType()
        {
            return 0;
        }

        public virtual void get_Bound(ref Bound bound)
        {
            Vector3 half = GetSize() * 0.5f;
            Vector3 position = Position;
            bound.Min = position - half;
            bound.Max = position + half;
        }

        #endregion

        #region Selection

        [Browsable(false)]
        public bool IsSelected
        {
            get { return m_Selected; }
        }

        public virtual void SetSelected(bool selected)
        {
            m_Selected = selected;
        }

        [Browsable(false)]
        public virtual bool Pickable
        {
            get { return m_Pickable; }
            set { m_Pickable = value; }
        }

        /// <summary>
        /// Locked while the object's file may not be written, until it is opened for edit.
        /// </summary>
        [Browsable(false)]
        public virtual bool Locked
        {
            get { return !CanEdit(); }
        }

        /// <summary>
        /// What version control allows on the object's file; Write unless it says otherwise.
        /// </summary>
        [Browsable(false)]
        public EFileRights FileRights
        {
            get { return m_FileRights; }
        }

        public void SetFileRights(EFileRights rights)
        {
            m_FileRights = rights;
        }

        public virtual bool CanEdit()
        {
            return m_FileRights == EFileRights.Write || m_FileRights == EFileRights.CheckedOutByYou;
        }

        [Browsable(false)]
        public virtual uint GroupID
        {
            get { return m_GroupID; }
            set { m_GroupID = value; }
        }

        /// <summary>
        /// A plain object cannot be cloned; entities clone through their controller.
        /// </summary>
        public virtual ISelectable Clone(bool bUpdateView)
        {
            return null;
        }

        /// <summary>
        /// Adds a reference for each use of the resource by this object.
        /// </summary>
        public virtual void FindResourceReferences(IResource resource, ref List<IReference> outReferences)
        {
        }

        /// <summary>
        /// Shows or hides the selection highlight in the given color; the viewport draws it.
        /// </summary>
        public virtual void SetHighlighted(bool highlighted, ValueType color)
        {
        }

        /// <summary>
        /// Moves the current camera onto the object.
        /// </summary>
        public virtual void Focus()
        {
            Camera camera = ToolFramework.Instance.CurrentCamera;
            if (camera != null)
            {
                Vector3 size = GetSize();
                float radius = Math.Max(1.0f, size.Length * 0.5f);
                camera.ZoomExtents(Position, radius);
            }
        }

        #endregion

        #region Property notification

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        public event EventHandler TransformChanged;

        protected void RaisePropertyChanged(string info, object oldValue)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(this, info, oldValue));
        }

        /// <summary>
        /// Tells listeners that a property changed; oldValue lets them record the change for undo.
        /// </summary>
        public virtual void NotifyPropertyChanged(string info, object oldValue)
        {
            RaisePropertyChanged(info, oldValue);
        }

        public void NotifyPropertyChanged(string info)
        {
            NotifyPropertyChanged(info, null);
        }

        /// <summary>
        /// Announces a property that was changed by a tool rather than through its setter, such as
        /// the scale after a gizmo drag.
        /// </summary>
        public void InvokeCMPropertyChanged(string info)
        {
            RaisePropertyChanged(info, null);
        }

        #endregion

        #region Property grid

        /// <summary>
        /// Decides whether a property is shown in the property grid; attributes may be adjusted.
        /// </summary>
        protected virtual bool EditPropertyInfo(PropertyInfo info, Attribute[] attributes)
        {
            return true;
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        /// <summary>
        /// The public properties that EditPropertyInfo accepts and that match the filter.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] filter)
        {
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();
            foreach (PropertyInfo info in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (info.GetIndexParameters().Length > 0)
                    continue;
                object[] custom = info.GetCustomAttributes(true);
                List<Attribute> list = new List<Attribute>();
                foreach (object attribute in custom)
                {
                    if (attribute is Attribute)
                        list.Add((Attribute)attribute);
                }
                Attribute[] attributes = list.ToArray();
                if (!EditPropertyInfo(info, attributes))
                    continue;
                PropertyDescriptor descriptor = new CustomPropertyDescriptor(this, info.Name, info, attributes);
                if (filter == null || descriptor.Attributes.Contains(filter))
                    descriptors.Add(descriptor);
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
