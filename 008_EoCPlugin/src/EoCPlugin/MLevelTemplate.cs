using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using BelraLor;
using LSFrameworkPluginCSharp;
using DortaLor;
using AlnoTix;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EoCPlugin
{
    [DisplayName("Level Template")]
    public unsafe class MLevelTemplate : MGameObjectTemplate
    {
        private static Vector3 m_GizmoOffset = new Vector3(0f, 5f, 0f);

        /// <summary>
        /// A value is recorded as an undoable operation, and the file is marked modified, only when
        /// it differs from the current one. If value is null, Equals throws.
        /// </summary>
        public virtual void SetProperty(string propertyName, object value)
        {
            System.Reflection.PropertyInfo property1 = this.GetType().GetProperty(propertyName);
            if (null != property1)
            {
                object obj1 = property1.GetValue(this, null);
                if (!value.Equals(obj1))
                {
                    PropertyOperation operation1 = new PropertyOperation(this, propertyName, value, obj1);
                    AlnoTix.ToolFramework.Instance.ServiceManagerInstance
                        .GetService<CommandService>().AddOperationToCurrentCommand(operation1);
                    base.Controller.AddModifiedFile((Path)this.FileName);
                }
            }
        }

        public virtual void CreateGizmo()
        {
        }

        public virtual void DestroyGizmo()
        {
            MEntityGizmo gizmo1 = this.m_Gizmo;
            if (null != gizmo1)
            {
                MGizmoManager.Instance.RemoveGizmo(gizmo1);
                this.m_Gizmo.Hide();
                this.m_Gizmo.Destroy();
                this.m_Gizmo = null;
            }
        }

        public override uint GetObjectType()
        {
            return 0;
        }

        public virtual void Show()
        {
            MEntityGizmo gizmo1 = this.m_Gizmo;
            if (null != gizmo1)
            {
                gizmo1.Show();
                // The gizmo is drawn 5 units above the template's position, using the offset in
                // m_GizmoOffset.
                this.m_Gizmo.Position = this.Position + m_GizmoOffset;
                float z = this.Rotation.Z;
                float y = this.Rotation.Y;
                float x = this.Rotation.X;
                // 0.017453292 is pi/180, so the stored degrees become radians; for example, 90
                // degrees gives about 1.5708.
                this.m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ((x * 0.017453292f), (y * 0.017453292f), (z * 0.017453292f));
            }
        }

        public virtual void Hide()
        {
            MEntityGizmo gizmo1 = this.m_Gizmo;
            if (null != gizmo1)
            {
                gizmo1.Hide();
            }
        }

        public override string ToString()
        {
            return this.TypeId;
        }

        [Browsable(false)]
        public override bool IsPickable
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                base.IsPickable = value;
                // Every registered template whose client template is the same native object gets
                // the new pickable state, so all editor copies stay in sync.
                ls.LevelTemplate* templatePtr1 = (ls.LevelTemplate*) base.GetClientTemplate();
                    
                if (templatePtr1 != null)
                {
                    foreach(object obj1 in EntityRegistry.Instance.RegisteredObjects)
                    {
                        MGameObjectTemplate template1 = obj1 as MGameObjectTemplate;
                        if ((null != template1) && ((ls.LevelTemplate*) ((ls.GameObjectTemplate*) template1.GetClientTemplate()) == templatePtr1))
                        {
                            template1.IsPickable = value;
                        }
                    }
                }
            }
        }

        [DisplayName("Level Name")]
        [TypeConverter(typeof(SubLevelNameConverter))]
        [Description("The level name this template refers to.\nAny updates to that level will also appear in this template.")]
        [ItemsSource(typeof(BelraLor.Xctk.ItemsSource.TypeConverterItemsSource))]
        [EditableContext(EContext.Local)]
        public virtual string SubLevelName
        {
            get
            {
                ls.LevelTemplate* templatePtr1 = this.GetClientLevelTemplate();
                return new string(templatePtr1->SubLevelName);
            }
        }

        public override string TypeId
        {
            get
            {
                return "LevelTemplate";
            }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return 5;
            }
        }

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

        [DefaultValue("")]
        [Category("Base")]
        [Description("Is it a local level template or a persistent one? There can only be one active Persistent Level template in a level. Persistent level templates share Items and Characters (they teleport over).")]
        public virtual bool Persistent
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.GetClientLevelTemplate()->Persistent;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool flag1 = this.Persistent;
                if (flag1 != value)
                {
                    bool flag2 = false;
                    if (value)
                    {
                        flag2 = true;
                        foreach (KeyValuePair<System.Guid, Entity> pair1 in ((EntityController)MLevelTemplateManager.Instance).Objects)
                        {
                            Entity entity = pair1.Value;
                            MLevelTemplate template1 = (MLevelTemplate)entity;
                            // Requesting persistence selects this template as starting active only
                            // if no other persistent template for the same sub-level is already
                            // starting active; flag2 records that choice before anything changes.
                            if (((entity != this) && (template1.Persistent == true))
                                && ((template1.SubLevelName == SubLevelName) && (template1.IsStartingActive == true)))
                            {
                                flag2 = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A local template cannot be starting active, so the flag is cleared
                        // before the persistence flag flips.
                        this.IsStartingActive = false;
                    }
                    // Children are torn down while the old persistence value is still set and
                    // rebuilt by InitLevelTemplate after both client and server copies hold the
                    // new value; reordering these steps would rebuild under the old mode.
                    MLevelTemplateManager.Instance.DeleteChildrenOfLevelTemplate(this);
                    if (this.GetClientLevelTemplate() != null)
                    {
                        this.GetClientLevelTemplate()->Persistent = value;
                    }
                    if (this.GetServerLevelTemplate() != null)
                    {
                        this.GetServerLevelTemplate()->Persistent = value;
                    }
                    // This runs only after Persistent is written, because the IsStartingActive
                    // setter ignores a true value while the template is not persistent.
                    if (flag2)
                    {
                        this.IsStartingActive = true;
                    }
                    MLevelTemplateManager.Instance.InitLevelTemplate(this);
                    this.NotifyPropertyChanged("Persistent", flag1);
                }
            }
        }

        [Category("Base")]
        [DefaultValue("")]
        [EditableContext(EContext.All)]
        [DisplayName("Starting Active Persistent Template")]
        [Description("Is this the starting active persistent level template?\nA persistent level template is one you can have multiple times in the same or over multiple levels and the template keeps it's state when going between them.\nWhen there's multiple in one level, this property defines which template's state is the one it starts with.")]
        public virtual bool IsStartingActive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.GetClientLevelTemplate()->StartingActive;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool flag1 = this.IsStartingActive;
                    
                if (flag1 != value)
                {
                    // Only persistent templates may become starting active; clearing the flag is
                    // always allowed.
                    if ((this.Persistent || (!value)))
                    {
                        if (this.GetClientLevelTemplate() != null)
                        {
                            this.GetClientLevelTemplate()->StartingActive = value;
                        }
                        if (this.GetServerLevelTemplate() != null)
                        {
                            this.GetServerLevelTemplate()->StartingActive = value;
                        }
                        // Setting true clears the flag on every other persistent template of the
                        // same sub-level, so at most one stays starting active. Each of those
                        // nested sets re-enters this setter with false and hands the flag to the
                        // first other match, so the loop ends with this template holding it.
                        if (value)
                        {
                            foreach (KeyValuePair<System.Guid, Entity> pair2 in ((EntityController)MLevelTemplateManager.Instance).Objects)
                            {
                                Entity entity2 = pair2.Value;
                                MLevelTemplate template5 = (MLevelTemplate)entity2;
                                if ((((entity2 != this) && (template5.Persistent == true)) && (template5.SubLevelName == this.SubLevelName)))
                                {
                                    template5.IsStartingActive = false;
                                }
                            }
                        }
                        else
                        {
                            // Clearing hands the flag to the first other persistent template of
                            // the same sub-level, if any, so a group keeps one starting-active
                            // member whenever it has more than one template.
                            foreach (KeyValuePair<System.Guid, Entity> pair1 in ((EntityController)MLevelTemplateManager.Instance).Objects)
                            {
                                Entity entity1 = pair1.Value;
                                MLevelTemplate template4 = (MLevelTemplate)entity1;
                                if ((((entity1 != this) && (template4.Persistent == true)) && (template4.SubLevelName == this.SubLevelName)))
                                {
                                    template4.IsStartingActive = true;
                                    break;
                                }
                            }
                        }
                        this.NotifyPropertyChanged("IsStartingActive", flag1);
                    }
                }
            }
        }

        [Browsable(true)]
        public override System.Guid RootTemplateId
        {
            get
            {
                return base.RootTemplateId;
            }
        }

        public override void SetSelected([MarshalAs(UnmanagedType.U1)]bool selected)
        {
            // Selection is mirrored to every registered template sharing this native client
            // template before the base call.
            ls.LevelTemplate* templatePtr1 = (ls.LevelTemplate*) base.GetClientTemplate();
            if (templatePtr1 != null)
            {
                foreach(object obj1 in EntityRegistry.Instance.RegisteredObjects)
                {
                    MGameObjectTemplate template1 = obj1 as MGameObjectTemplate;
                    if ((null != template1) && ((ls.LevelTemplate*) ((ls.GameObjectTemplate*) template1.GetClientTemplate()) == templatePtr1))
                    {
                        template1.SetSelected(selected);
                    }
                }
            }
            base.SetSelected(selected);
        }

        public override void NotifyPropertyChanged(string info, object oldValue)
        {
            base.NotifyPropertyChanged(info, oldValue);
            // A root template pushes each change to every level template deriving from it. An
            // empty GUID is skipped so unrelated templates with no root never match.
            if (base.IsRootTemplate())
            {
                List<Entity> list1 = new List<Entity>();
                foreach(object obj1 in AlnoTix.EntityRegistry.Instance.RegisteredObjects)
                {
                    MLevelTemplate item = obj1 as MLevelTemplate;
                    if ((null != item) && ((item.RootTemplateId == (System.Guid)base.GUID) && (base.GUID != System.Guid.Empty)))
                    {
                        list1.Add(item);
                    }
                }
                List<Entity>.Enumerator enumerator2 = list1.GetEnumerator();
                while(enumerator2.MoveNext())
                {
                    ((MLevelTemplate) enumerator2.Current).UpdateFromRootTemplate(false);
                }
            }
        }

        /// <summary>
        /// The sub-level name and persistence are captured before the base update so that a change
        /// caused by it is re-applied through the setters. For persistence, that rebuilds the
        /// children and the starting-active state.
        /// </summary>
        public override void UpdateFromRootTemplate([MarshalAs(UnmanagedType.U1)]bool forceReset)
        {
            string text1 = this.SubLevelName;
            bool flag1 = this.Persistent;
            base.UpdateFromRootTemplate(forceReset);
            if (text1 != this.SubLevelName)
            {
                this.SubLevelName = this.SubLevelName;
            }
            if (flag1 != this.Persistent)
            {
                this.Persistent = this.Persistent;
            }
        }

        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            MLevelTemplate template1 = temp as MLevelTemplate;
            if (null != template1)
            {
                this.SubLevelName = template1.SubLevelName;
                // Persistent is copied after the sub-level name, because its setter looks for
                // other templates with the same name.
                this.Persistent = template1.Persistent;
            }
        }

        public override void ListDependencies(List<string> dependencies)
        {
            base.ListDependencies(dependencies);
        }

        /// <summary>
        /// Rebuilds the children with the current settings, in the same delete-then-init order the
        /// Persistent setter uses.
        /// </summary>
        public virtual void Reload()
        {
            MLevelTemplateManager.Instance.DeleteChildrenOfLevelTemplate(this);
            MLevelTemplateManager.Instance.InitLevelTemplate(this);
        }

        protected override void UpdateTransform()
        {
            base.UpdateTransform();
            if (null != this.m_Gizmo)
            {
                this.m_Gizmo.Position = this.Position + m_GizmoOffset;
                float z = this.Rotation.Z;
                float y = this.Rotation.Y;
                float x = this.Rotation.X;
                this.m_Gizmo.Rotation = Matrix3.FromEulerAnglesXYZ((x * 0.017453292f), (y * 0.017453292f), (z * 0.017453292f));
            }
        }

        protected ls.LevelTemplate* GetServerLevelTemplate()
        {
            return (ls.LevelTemplate*) base.GetServerTemplate();
        }

        protected ls.LevelTemplate* GetClientLevelTemplate()
        {
            return (ls.LevelTemplate*) base.GetClientTemplate();
        }

        /// <summary>
        /// On dispose, the base is always released in the finally block, even if destroying the
        /// native level template throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeLevelTemplate();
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

        private void DisposeLevelTemplate()
        {
            DoDestroy();
        }
    }
}
