/*
 * Wraps a native level template for the editor. Getters read the client LevelTemplate. Setters
 * write both the client and server copies, then rebuild the template's children through
 * MLevelTemplateManager by deleting them and initialising them again. Persistence and the
 * starting-active flag are coordinated across the manager's level templates that share a sub-level
 * name, so changing one template can flip the flag on others. Selection and pickability spread to
 * each registered game object template whose level pointer is this template's client template. A
 * change on a root template is pushed to level templates naming it as their root, and those
 * templates rebuild when their sub-level or persistence changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VisualHint.SmartPropertyGrid;
using WeifenLuo.WinFormsUI.Docking;
using ls;
using BelraLor;
using Vector3 = BelraLor.Vector3;
using Path = BelraLor.Path;
using String = System.String;
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public partial class MLevelTemplate : MGameObjectTemplate
    {
        /// <summary>
        /// The offset is static, so all instances share it. It is added to Position whenever the
        /// gizmo is placed, in UpdateTransform and in Show, so the gizmo sits 5 units along Y from
        /// the template.
        /// </summary>
        static MLevelTemplate()
        {
            m_GizmoOffset = new Vector3(0f, 5f, 0f);
        }

        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        [Browsable(false)]
        public override unsafe bool IsPickable
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // The base state is set first and the loop then copies the value to child
                // templates. When there is no native client template, only the base state changes.
                base.IsPickable = value;
                IEnumerable<Entity> list = EntityRegistry.Instance.RegisteredObjects;
                LevelTemplate* level = (LevelTemplate*)GetClientTemplate();
                if (null != level)
                {
                    // Iterate over all level entities and find their associated
                    // template and set the selection state on those too.
                    foreach (Entity e in list)
                    {
                        MGameObjectTemplate temp = e as MGameObjectTemplate;
                        if (null != temp)
                        {
                            GameObjectTemplate* gotemp = temp.GetClientTemplate();
                            // Children are matched by pointer identity: a template belongs to this
                            // level when its client template's level pointer equals this
                            // template's client template.
                            if ((IntPtr)GameObjectTemplate.GetLevelTemplate(gotemp) == (IntPtr)level)
                            {
                                temp.IsPickable = value;
                            }
                        }
                    }
                }
            }
        }

        [EditableContext(EContext.AGameContext)]
        [DisplayName("Level Name")]
        [Description("The level name this template refers to.\nAny updates to that level will also appear in this template.")]
        [TypeConverter(typeof(SubLevelNameConverter))]
        public virtual unsafe string SubLevelName
        {
            get
            {
                // Reads only the client copy; the setter writes the server copy as well.
                return new string(ScratchBuffer.c_str(LevelTemplate.GetSubLevelName(GetClientLevelTemplate())));
            }
            set
            {
                String oldValue = SubLevelName;
                // Skips the child rebuild and the change notification when the name is unchanged.
                if (oldValue != value)
                {
                    // The string is turned once into a native pointer array and pinned with fixed
                    // for the two native calls. The same array is passed to both the client and
                    // the server template.
                    fixed (IntPtr* templates = TemplateArrays.GetNewCharArrayPtrArray(new String[] { value }, null))
                    {
                        LevelTemplate.SetSubLevelName(GetClientLevelTemplate(), (ScratchBuffer**)templates);
                        LevelTemplate.SetSubLevelName(GetServerLevelTemplate(), (ScratchBuffer**)templates);
                    }
                    // Children are deleted before re-initialising, so those built for the old
                    // sub-level do not remain beside the new ones. The notification fires only
                    // after the rebuild.
                    MLevelTemplateManager.Instance.DeleteChildrenOfLevelTemplate(this);
                    MLevelTemplateManager.Instance.InitLevelTemplate(this);
                    NotifyPropertyChanged("SubLevelName", oldValue);
                }
            }
        }

        [Browsable(false)]
        public override bool Global
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Level templates are never global: the getter is fixed to false and the setter
                // discards its value.
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }

        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        [Category("Base")]
        [Description("Is it a local level template or a persistent one? There can only be one active Persistent Level template in a level. Persistent level templates share Items and Characters (they teleport over).")]
        [DefaultValue("")]
        public virtual unsafe bool Persistent
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return LevelTemplate.GetPersistent(GetClientLevelTemplate());
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool oldValue = Persistent;
                if (oldValue != value)
                {
                    // Disable starting active flag when disabling persistence
                    // Enable if this is the only persistent template in this level
                    bool notifyActiveProperty = false;
                    // Clearing the flag here happens while Persistent still reads true, so that
                    // setter's else branch runs and hands the flag to another persistent template
                    // with the same sub-level, if there is one.
                    if (!value)
                    {
                        IsStartingActive = false;
                    }
                    else
                    {
                        // This template becomes starting active only if no other persistent
                        // template with the same sub-level already is. For example, with one other
                        // such template that is active, this one stays inactive.
                        notifyActiveProperty = true;
                        foreach (KeyValuePair<Guid, Entity> kvp in MLevelTemplateManager.Instance.Objects)
                        {
                            Entity e = kvp.Value;
                            // Every entry in the manager's Objects is assumed to be an
                            // MLevelTemplate; the cast throws otherwise.
                            MLevelTemplate levelTemplate = (MLevelTemplate)e;
                            if (e != this &&
                                levelTemplate.Persistent &&
                                levelTemplate.SubLevelName == this.SubLevelName &&
                                levelTemplate.IsStartingActive)
                            {
                                notifyActiveProperty = false;
                                break;
                            }

                        }
                    }

                    unsafe
                    {
                        // Children are deleted before the flag changes and re-initialised after
                        // it, so they are rebuilt for the new persistence state. The client and
                        // server copies are each skipped when absent.
                        MLevelTemplateManager.Instance.DeleteChildrenOfLevelTemplate(this);
                        if (GetClientLevelTemplate() != null)
                            LevelTemplate.SetPersistent(GetClientLevelTemplate(), value);
                        if (GetServerLevelTemplate() != null)
                            LevelTemplate.SetPersistent(GetServerLevelTemplate(), value);
                        // This must follow SetPersistent, because the IsStartingActive setter
                        // drops true while Persistent reads false. Setting it earlier would have
                        // no effect.
                        if (notifyActiveProperty)
                        {
                            IsStartingActive = true;
                        }
                        MLevelTemplateManager.Instance.InitLevelTemplate(this);
                    }

                    NotifyPropertyChanged("Persistent", oldValue);
                }
            }
        }

        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        [Category("Base")]
        [DisplayName("Starting Active Persistent Template")]
        [Description("Is this the starting active persistent level template?\nA persistent level template is one you can have multiple times in the same or over multiple levels and the template keeps it's state when going between them.\nWhen there's multiple in one level, this property defines which template's state is the one it starts with.")]
        [EditableContext(EContext.AToolContext)]
        [DefaultValue("")]
        public virtual unsafe bool IsStartingActive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return LevelTemplate.IsStartingActive(GetClientLevelTemplate());
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool oldValue = IsStartingActive;
                if (oldValue != value)
                {
                    // A request to become starting active on a non-persistent template is dropped,
                    // with no write and no notification. Clearing the flag is still allowed.
                    if (!Persistent && value)
                    {
                        // You can't be starting active when not persistent
                    }
                    else
                    {
                        if (GetClientLevelTemplate() != null)
                            LevelTemplate.SetIsStartingActive(GetClientLevelTemplate(), value);
                        if (GetServerLevelTemplate() != null)
                            LevelTemplate.SetIsStartingActive(GetServerLevelTemplate(), value);

                        // If there's another level template with the same sublevel, set that one to not active
                        if (value)
                        {
                            // Turning the flag on clears it on every other persistent template
                            // with the same sub-level name. Each of those runs its own setter,
                            // which does nothing when its flag was already false.
                            foreach (KeyValuePair<Guid, Entity> kvp in MLevelTemplateManager.Instance.Objects)
                            {
                                Entity e = kvp.Value;
                                MLevelTemplate levelTemplate = (MLevelTemplate)e;
                                if (e != this &&
                                    levelTemplate.Persistent &&
                                    levelTemplate.SubLevelName == this.SubLevelName)
                                {
                                    levelTemplate.IsStartingActive = false;
                                }

                            }
                        }
                        else
                        {
                            // If there's another level template with the same sublevel, set that one to active
                            foreach (KeyValuePair<Guid, Entity> kvp in MLevelTemplateManager.Instance.Objects)
                            {
                                Entity e = kvp.Value;
                                MLevelTemplate levelTemplate = (MLevelTemplate)e;
                                if (e != this &&
                                    levelTemplate.Persistent &&
                                    levelTemplate.SubLevelName == this.SubLevelName)
                                {
                                    // Only the first match, in the order the manager's Objects
                                    // enumerates, receives the flag.
                                    levelTemplate.IsStartingActive = true;
                                    break;
                                }

                            }
                        }
                        // The notification comes after both native writes and after the other
                        // templates' flags are updated.
                        NotifyPropertyChanged("IsStartingActive", oldValue);
                    }
                }
            }
        }

        [DisplayName("Root Template ID")]
        [Category("Base")]
        [Description("The root template id")]
        [Editor(typeof(MGameObjectPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        public override string RootTemplate
        {
            get
            {
                // Only the getter is overridden, so the property-grid attributes can be attached;
                // the value still comes from the base.
                return base.RootTemplate;
            }
        }

        /// <summary>
        /// Applies the selection to every registered game object template that belongs to this
        /// level, matched by level pointer as in IsPickable. This template itself is selected
        /// through the base afterwards.
        /// </summary>
        public override unsafe void SetSelected([MarshalAs(UnmanagedType.U1)] bool selected)
        {
            IEnumerable<Entity> list = EntityRegistry.Instance.RegisteredObjects;
            LevelTemplate* level = (LevelTemplate*)GetClientTemplate();
            if (null != level)
            {
                // Iterate over all level entities and find their associated
                // template and set the selection state on those too.
                foreach (Entity e in list)
                {
                    MGameObjectTemplate temp = e as MGameObjectTemplate;
                    if (null != temp)
                    {
                        GameObjectTemplate* gotemp = temp.GetClientTemplate();
                        if ((IntPtr)GameObjectTemplate.GetLevelTemplate(gotemp) == (IntPtr)level)
                        {
                            temp.SetSelected(selected);
                        }
                    }
                }
            }


            base.SetSelected(selected);
        }

        public override void NotifyPropertyChanged(string info, object oldValue)
        {
            base.NotifyPropertyChanged(info, oldValue);
            // Only a root template pushes changes on to others; a non-root template just notifies
            // through the base.
            if (IsRootTemplate())
            {
                // Find children to update
                List<Entity> list = new List<Entity>();
                // Matches are collected first and updated in a second loop, so the updates, which
                // can rebuild children, don't run inside the registry enumeration.
                foreach (Entity e in EntityRegistry.Instance.RegisteredObjects)
                {
                    MLevelTemplate temp = e as MLevelTemplate;
                    // Children are level templates whose RootTemplate equals this Name. The
                    // empty-name check stops templates that have no root from matching.
                    if (null != temp && temp.RootTemplate == Name && !String.IsNullOrEmpty(Name))
                        list.Add(temp);
                }

                // Update them
                foreach (MLevelTemplate temp in list)
                    temp.UpdateFromRootTemplate(false);
            }
        }

        public override void UpdateFromRootTemplate([MarshalAs(UnmanagedType.U1)] bool forceReset)
        {
            // Save some important values before calling the base update
            // cause those would get overriden
            String oldLevel = SubLevelName;
            bool wasPersistent = Persistent;
            // The base update can overwrite the sub-level name and persistence directly; when
            // either changed, the children are rebuilt below following the setters' logic.
            base.UpdateFromRootTemplate(forceReset);
            // A changed sub-level only needs the children rebuilt and the change announced,
            // because the base has already written the native name.
            if (oldLevel != SubLevelName)
            {
                Reload();
                NotifyPropertyChanged("SubLevelName", oldLevel);
            }
            // Persistence is reset natively to its old value and then set again through the
            // setter, so the setter's starting-active and rebuild logic runs. For example,
            // wasPersistent is false and the base writes true; native is reset to false, and
            // Persistent = true then sees a real change.
            if (wasPersistent != Persistent)
            {
                unsafe
                {
                    if (GetClientLevelTemplate() != null)
                        LevelTemplate.SetPersistent(GetClientLevelTemplate(), wasPersistent);
                    if (GetServerLevelTemplate() != null)
                        LevelTemplate.SetPersistent(GetServerLevelTemplate(), wasPersistent);
                }
                Persistent = !wasPersistent;
            }
        }

        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            MLevelTemplate l = temp as MLevelTemplate;
            if (null != l)
            {
                // Both values go through their setters, so each rebuilds children and notifies
                // only when it differs. Persistent comes after the sub-level name, so its search
                // for other templates uses the copied name.
                SubLevelName = l.SubLevelName;
                Persistent = l.Persistent;
            }
        }

        public override void ListDependencies(List<string> deps)
        {
            base.ListDependencies(deps);
        }

        public virtual void Reload()
        {
            // Deletion must come before initialisation; the setters rebuild children in this same
            // order.
            MLevelTemplateManager.Instance.DeleteChildrenOfLevelTemplate(this);
            MLevelTemplateManager.Instance.InitLevelTemplate(this);
        }

        public override void UpdateTransform()
        {
            base.UpdateTransform();
            if (null != m_Gizmo)
            {
                m_Gizmo.Position = this.Position + m_GizmoOffset;
                float rollInDegrees = Rotation.Z;
                float pitchInDegrees = Rotation.Y;
                float yawInDegrees = Rotation.X;
                // Rotation components are passed in X, Y, Z order and converted from degrees to
                // radians by π/180 (0.017453292). For example, 90 degrees becomes about 1.5708.
                m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ(yawInDegrees * 0.017453292f,
                                                              pitchInDegrees * 0.017453292f,
                                                              rollInDegrees * 0.017453292f);
            }
        }

        private void Dispose_Unmanaged()
        {
            // DoDestroy runs only on explicit disposal; the finaliser path of Dispose never calls
            // it.
            DoDestroy();
        }

        /// <summary>
        /// The attribute lets the finally block run even for a corrupted-state exception raised
        /// during DoDestroy, so base disposal still happens.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Dispose_Unmanaged();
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

        /// <summary>
        /// Level templates have no client or server game object; both getters return null, so
        /// callers must expect it.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
        }

        public virtual void SetProperty(string propertyName, object value)
        {
            object oldValue;
            // Looks the property up by name through reflection; an unknown name is ignored.
            System.Reflection.PropertyInfo propInfo = this.GetType().GetProperty(propertyName);
            if (null != propInfo)
            {
                oldValue = propInfo.GetValue(this, null); // no index parameters, therefore null.
                // A null value throws here. When the value differs, the change is recorded as a
                // PropertyOperation in the current command and this template's file is marked
                // modified; the property itself is not assigned in this method.
                if (!value.Equals(oldValue))
                {
                    Path filepath;
                    PropertyOperation operation = new PropertyOperation(this, propertyName, value, oldValue);
                    ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>().AddOperationToCurrentCommand(operation);
                    filepath = (Path)this.FileName;
                    Controller.AddModifiedFile(filepath);
                }
            }
        }

        public virtual void CreateGizmo() { }

        /// <summary>
        /// Unregisters the gizmo from the gizmo manager, then hides and destroys it. Clearing the
        /// field makes later Show, Hide and UpdateTransform calls skip the gizmo, and calling this
        /// again does nothing.
        /// </summary>
        public virtual void DestroyGizmo()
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

        public override uint GetObjectType()
        {
            return 0;
        }

        public virtual void Show()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                gizmo.Show();
                // Repeats the placement from UpdateTransform so the shown gizmo uses the current
                // position and rotation.
                m_Gizmo.Position = this.Position + m_GizmoOffset;
                float yawInDegrees, pitchInDegrees, rollInDegrees;
                rollInDegrees = Rotation.Z;
                pitchInDegrees = Rotation.Y;
                yawInDegrees = Rotation.X;
                m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ(yawInDegrees * 0.017453292f,
                                                              pitchInDegrees * 0.017453292f,
                                                              rollInDegrees * 0.017453292f);
            }
        }

        public virtual void Hide()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (null != gizmo)
            {
                gizmo.Hide();
            }
        }

        protected unsafe LevelTemplate* GetServerLevelTemplate()
        {
            // Returns null when there is no server template; callers check for it before writing.
            return (LevelTemplate*)GetServerTemplate();
        }

        protected unsafe LevelTemplate* GetClientLevelTemplate()
        {
            return (LevelTemplate*)GetClientTemplate();
        }

        public override string ToString()
        {
            // Returns the type id, "LevelTemplate", not the template's name.
            return TypeId;
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 5; }
        }
        public override string TypeId { get { return "LevelTemplate"; } }

        [Browsable(false)]
        public override string PhysicsResourceID { get { return ""; } set { } }
        [Browsable(false)]
        public override string VisualResourceID { get { return ""; } set { } }
    }
}
