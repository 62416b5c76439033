using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// An object of a level, owned by its entity controller and registered in the EntityRegistry
    /// under its GUID. Property changes announced through NotifyPropertyChanged go to the command
    /// service's undo history.
    /// </summary>
    public abstract class Entity : EditableObject
    {
        private EntityController m_Controller;
        private string m_LevelName;
        private bool m_Global;
        private bool m_IsPickable;
        private bool m_IsAttachedToScene;
        private int m_LayerOverlayColor;
        private bool m_IsLayerOverlayEnabled;
        private float m_Height;
        private string m_VisualResourceID;
        private string m_PhysicsResourceID;

        protected Entity(EntityController controller, Guid guid)
            : base(guid)
        {
            m_Controller = controller;
            m_LevelName = string.Empty;
            m_IsPickable = true;
            m_IsAttachedToScene = true;
            m_VisualResourceID = string.Empty;
            m_PhysicsResourceID = string.Empty;
        }

        protected Entity(EntityController controller)
            : this(controller, Guid.NewGuid())
        {
        }

        protected Entity(Guid guid)
            : this(null, guid)
        {
        }

        protected Entity()
            : this(null, Guid.NewGuid())
        {
        }

        [Browsable(false)]
        public EntityController Controller
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        [Category("Base"), ReadOnly(true), Description("The level the object belongs to; empty for a template.")]
        public virtual string LevelName
        {
            get { return m_LevelName; }
            set { m_LevelName = value; }
        }

        [Category("Base"), Description("Whether the object is global.")]
        public virtual bool Global
        {
            get { return m_Global; }
            set { m_Global = value; }
        }

        [Browsable(false)]
        public virtual bool IsPickable
        {
            get { return m_IsPickable; }
            set { m_IsPickable = value; }
        }

        [Browsable(false)]
        public virtual bool IsAttachedToScene
        {
            get { return m_IsAttachedToScene; }
            set { m_IsAttachedToScene = value; }
        }

        /// <summary>
        /// The tint of the object's layer (ARGB), shown while the layer overlay is enabled.
        /// </summary>
        [Browsable(false)]
        public int LayerOverlayColor
        {
            get { return m_LayerOverlayColor; }
        }

        [Browsable(false)]
        public bool IsLayerOverlayEnabled
        {
            get { return m_IsLayerOverlayEnabled; }
        }

        public void SetLayerColor(System.Windows.Media.Color color)
        {
            m_LayerOverlayColor = (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        public void SetLayerOverlayEnabled(bool enabled)
        {
            m_IsLayerOverlayEnabled = enabled;
        }

        [Browsable(false)]
        public virtual bool DeleteConfirmationNeeded
        {
            get { return false; }
        }

        [Browsable(false)]
        public virtual float Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        [Category("Base"), Description("The visual id")]
        public virtual string VisualResourceID
        {
            get { return m_VisualResourceID; }
            set { m_VisualResourceID = value; }
        }

        [Category("Base"), Description("The physics id")]
        public virtual string PhysicsResourceID
        {
            get { return m_PhysicsResourceID; }
            set { m_PhysicsResourceID = value; }
        }

        /// <summary>
        /// Files besides FileName that belong to the object and go to version control with it.
        /// </summary>
        [Browsable(false)]
        public virtual ICollection<Path> ExtraFileNames
        {
            get { return new List<Path>(); }
        }

        /// <summary>
        /// Takes in the version-control state of one of the extra files: an object whose main
        /// file is in sync shows the state of the first extra file that is not.
        /// </summary>
        public void AddFileStatus(FileStatus status)
        {
            if (VersionControlStatus == FileStatus.InSync)
                VersionControlStatus = status;
        }

        public virtual uint GetObjectType()
        {
            return 0;
        }

        public virtual bool CanBeDeleted()
        {
            return !Locked;
        }

        public virtual bool ChangeLevel(string levelName)
        {
            m_LevelName = levelName;
            return true;
        }

        /// <summary>
        /// Puts the properties back to the values of the template the object was made from.
        /// </summary>
        public virtual void ResetProperties()
        {
        }

        public virtual void StartShapeEdit()
        {
        }

        public virtual void StopShapeEdit()
        {
        }

        public virtual void ListDependencies(List<string> outDependencies)
        {
        }

        public virtual void FindTemplateReferences(Entity entity, ref List<TemplateReference> outReferences)
        {
        }

        /// <summary>
        /// Entities clone through their controller, which creates a new object from this one at the
        /// same place.
        /// </summary>
        public override ISelectable Clone(bool bUpdateView)
        {
            if (m_Controller == null)
                return null;
            return m_Controller.CreateObjectAt(GUID, Position, bUpdateView, Global);
        }

        /// <summary>
        /// Raises PropertyChanged and hands the change to the command service, which records it as
        /// an undoable step once a level has loaded, for objects of a level with an old value.
        /// </summary>
        public override void NotifyPropertyChanged(string info, object oldValue)
        {
            base.NotifyPropertyChanged(info, oldValue);

            CommandService commandService = ToolFramework.Instance.ServiceManagerInstance?.GetService<CommandService>();
            if (commandService != null)
                commandService.HandleEntityPropertyChanged(this, new PropertyChangedEventArgs(this, info, oldValue));
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
