/*
 * Groups selected objects so they can be moved, rotated, scaled, renamed and locked as one. It
 * keeps a pivot transform: for several objects, the average of their positions; for one object, a
 * copy of that object's transform. Update recomputes the pivot after the list changes or a child
 * reports a TransformProp change. Transform methods set m_IsTransforming so the change notices
 * raised by children do not recompute the pivot mid-operation, then push the change to each child
 * and raise TransformProp. Cloning copies each child and gives grouped copies fresh group IDs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraLor;

namespace AlnoTix
{
	public class SelectionSet : ISelectable, IEnumerable<ISelectable>, IDisposable
	{
		private SelectionSet(SelectionSet other)
		{
			if( other.Count > 0 )
				GroupIDGetter.GetNextGroupID();

			var vGoupIds	= new List<uint>(); // Set with original GroupIDs of children
			var vNewGoupIds	= new List<uint>(); // We'll build a matching set of NEW GroupIDs for those in vGoupIds
			
			// Get each UNIQUE groupID from the set we are cloneing...
			foreach( var selProp in other.m_SelectedObjects )
			{
				uint uGroupID = selProp.GroupID;
				// Group ID 0 is treated as no group and is never remapped. For children with IDs
				// 7, 7, 9 and 0, the list becomes [7, 9] and gets two new IDs in the same order.
				if( uGroupID != 0 && !vGoupIds.Contains( uGroupID ) )
					vGoupIds.Add( uGroupID );
			}

			// Resize new GroupID array to match maximum number of existing IDS
			// We'll modify each of these below and use it to assign new group IDs to the newly created
			int iNbOfIds = vGoupIds.Count;
			for( int i = 0; i < iNbOfIds; ++i )
			{
				// Assign new group ID from central instance
				vNewGoupIds.Add( GroupIDGetter.GetNextGroupID() );
			}

			m_SelectedObjects = new List<ISelectable>();
			
			int _leftmoreobjs = other.m_SelectedObjects.Count;
			bool idTransformed = false;

			foreach ( ISelectable o in other.m_SelectedObjects )
			{
				_leftmoreobjs--;
				// Only the last child is cloned with true; for 3 children the arguments are false,
				// false, true.
				if (_leftmoreobjs == 0)
				{
					idTransformed = true;
				}
				ISelectable c	= o.Clone( idTransformed );

				// Assign new group IDs both to cloned properties (and thereby to newly created entities connected to those)
				if( c != null )
				{
					// Children sharing an old group ID all receive the same new ID, so the copies
					// form their own groups, separate from the originals.
					for( int i=0; i<iNbOfIds; ++i )
					{
						if( o.GroupID == vGoupIds[i] )
							c.GroupID = vNewGoupIds[ i ];
					}

					m_SelectedObjects.Add(c);
				}
			}
			
			m_ObjectChanged  = new EventHandler<PropertyChangedEventArgs>(this.ObjectChanged);
			// The copy keeps the source's name and a copy of its transform, then Update recomputes
			// the pivot from the clones.
			m_ID			= other.m_ID;
			m_Transform		= new Transform(other.m_Transform);

			Update();
		}

		/// <summary>
		/// The objects are copied into a new list. The change handler is created but not attached
		/// until SetSelected(true).
		/// </summary>
		public SelectionSet(IEnumerable<ISelectable> objects)
		{
			m_Transform			= new Transform();
			m_SelectedObjects	= new List<ISelectable>(objects);
	        m_ObjectChanged     = new EventHandler<PropertyChangedEventArgs>(this.ObjectChanged);
			Update();
		}

		/// <summary>
		/// Builds an empty set; the child change handler is created here and attached to children
		/// when SetSelected(true) runs.
		/// </summary>
		public SelectionSet()
		{
			m_ObjectChanged		= new EventHandler<PropertyChangedEventArgs>(this.ObjectChanged);
			m_IsTransforming	= false;
			m_Selected			= false;
			m_ID				= string.Empty;
			m_Transform			= new Transform();
			m_SelectedObjects	= new List<ISelectable>();
		}

        protected virtual void Dispose( bool disposing )
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

		public virtual void Add(ISelectable Object)
		{
			m_SelectedObjects.Add(Object);
			Update();
		}

		public virtual void Add(IEnumerable<ISelectable> Objects)
		{
			foreach(ISelectable obj in Objects)
			{
				m_SelectedObjects.Add(obj);
			}
			Update();
		}

		public virtual void Remove(IEnumerable<ISelectable> Objects)
		{
			foreach(ISelectable obj in Objects)
			{
				m_SelectedObjects.Remove(obj);
			}
			Update();
		}

		/// <summary>
		/// Skipped while a transform method is running, so children's notices cannot overwrite the
		/// pivot being set. An empty set keeps its old transform but still raises the event.
		/// </summary>
		public void Update()
		{
			if(m_IsTransforming) return;
			
			if( m_SelectedObjects.Count > 1 )
			{
				// With several objects a fresh transform is built, so pivot rotation and scale
				// return to defaults. Positions (0,0,0), (2,0,0) and (4,3,0) sum to (6,3,0), and
				// scaling by 1/3 gives a pivot of (2,1,0).
				m_Transform	   = new Transform();
				foreach(ISelectable o in m_SelectedObjects)
				{
					m_Transform.Translate	+= o.Position;
				}
				m_Transform.Translate.Scale((float)(1.0 / (float)m_SelectedObjects.Count));
			}
			else if( m_SelectedObjects.Count == 1 )
			{
					m_Transform		= new Transform(m_SelectedObjects[0].TransformProp);
			}

			NotifyPropertyChanged( "TransformProp" );
		}

		/// <summary>
		/// The argument is ignored; the private copy constructor does the work.
		/// </summary>
		public virtual ISelectable Clone(bool bUpdateView)
		{
            return new SelectionSet( this );
        }

		public virtual IEnumerator<ISelectable> GetEnumerator()
		{
            return this.m_SelectedObjects.GetEnumerator();
        }

		public virtual System.Collections.IEnumerator GetEnumerator2()
		{
            return this.m_SelectedObjects.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator2();
        }

		public bool Contains(ISelectable item)
		{
            return this.m_SelectedObjects.Contains( item );
        }

		/// <summary>
		/// The handler is attached only on an unselected-to-selected change and detached on the
		/// reverse, so repeated calls with the same value do not attach it twice.
		/// </summary>
		public virtual void SetSelected(bool selected)
		{
			foreach(ISelectable child in m_SelectedObjects)
			{
				if(!child.IsSelected && selected)
				{
					child.PropertyChanged += m_ObjectChanged;
				}
				else
				if(child.IsSelected && !selected)
				{
					child.PropertyChanged -= m_ObjectChanged;
				}
				child.SetSelected(selected);
			}
			// Records the requested state so IsSelected reflects the last call.
			m_Selected = selected;
		}

        public void ObjectChanged(object sender, PropertyChangedEventArgs e)
        {
			// Notices this set raised itself are ignored, and only TransformProp changes trigger a
			// recompute.
			if(sender != this && e.m_PropertyName == "TransformProp")
			{
				Update();
			}
		}

		public virtual bool Rename(string name)
		{
            if ( !this.Locked)
            {
                this.Name = name;
                return true;
            }
            else
                return false;
        }

		/// <summary>
		/// Moves the pivot and shifts every child by the same offset. Moving a pivot from (2,1,0)
		/// to (3,1,0) adds (1,0,0) to each child; a zero offset leaves children untouched but still
		/// raises the event.
		/// </summary>
		public virtual void SetPosition(Vector3 pos)
		{
            if (!this.Locked)
            {
                this.m_IsTransforming = true;
                Vector3 differencePos = pos - m_Transform.Translate;
                m_Transform.Translate = pos;
                if (differencePos.LengthSquared > 0.0)
                {
                    foreach ( ISelectable o in m_SelectedObjects)
                    {
                        Vector3 newPos = o.Position + differencePos;
                        o.SetPosition(newPos);
                    }
                }
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
            }
			return;
		}

		/// <summary>
		/// Every child receives the same absolute rotation; children are not orbited around the
		/// pivot.
		/// </summary>
		public virtual void SetRotation(Matrix3 rot)
		{
            if ( !this.Locked) 
            {
                this.m_IsTransforming = true;
                m_Transform.Rotate = rot;
                foreach (ISelectable o in m_SelectedObjects)
                {
                    o.SetRotation(rot);
                }
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
            }
        }

		public virtual void SetRotation(Vector3 rot)
		{
			SetRotation(Matrix3.FromEulerAnglesXYZ(Helpers.Deg2Rad(rot)));
		}

		/// <summary>
		/// The pivot takes the given transform object itself, and each child is handed that same
		/// transform.
		/// </summary>
		public virtual void SetTransform(Transform _transform)
		{
            if ( !this.Locked )
            {
                this.m_IsTransforming = true;
                m_Transform = _transform;
                foreach (ISelectable o in m_SelectedObjects)
                {
                    o.SetTransform( _transform );
                }
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
            }
        }

		public virtual void Rotate(Matrix3 rot)
		{
            if (!this.Locked)
            {
                this.m_IsTransforming = true;
                // The new rotation is applied before the existing one, and each child applies rot
                // through its own Rotate.
                m_Transform.Rotate = rot * m_Transform.Rotate;
                foreach ( ISelectable o in m_SelectedObjects )
                {
                    o.Rotate( rot );
                }
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
            }
        }

		public virtual void Translate(Vector3 translation)
		{
            if ( !this.Locked )
            {
                this.m_IsTransforming = true;
				m_Transform.Translate = translation + m_Transform.Translate;
                foreach ( ISelectable o in m_SelectedObjects )
                {
                    o.Translate( translation );
                }
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
            }
        }

		public virtual void ApplyTransform(Transform _transform)
		{
            if ( !this.Locked )
            {
                this.m_IsTransforming = true;
                // The given transform is composed in front of the pivot, and each child applies it
                // through its own ApplyTransform.
                m_Transform = _transform * m_Transform;
				foreach ( ISelectable o in m_SelectedObjects )
				{
					o.ApplyTransform( _transform );
				}
                NotifyPropertyChanged("TransformProp");
                this.m_IsTransforming = false;
			}
		}

		public int Count 
		{ 
			get 
			{ 
				return m_SelectedObjects.Count; 
			} 
		}

		public ISelectable this[int index]
		{
			get
			{
				return m_SelectedObjects[index];
			}
		}

		public virtual Vector3 Position
		{
            get { return m_Transform.Translate; }
  	        set 
            {
                if ( !this.Locked )
                {
                    // Goes through SetPosition, which moves every child by the pivot's offset so
                    // their spacing holds.
                    SetPosition(value);
                }
            }
        }

		public virtual Vector3 Rotation
		{
            get
            {
                return Helpers.Rad2Deg(m_Transform.Rotate.ToEulerAnglesXYZ());
            }
            set
            {
                if ( !this.Locked )
                {
                    Transform transform = new Transform(this.TransformProp);
                    transform.Rotate = Matrix3.FromEulerAnglesXYZ(Helpers.Deg2Rad(value));
                    this.TransformProp = transform;
                }
            }
	    }

		public virtual Transform TransformProp
		{
		    get { return m_Transform; }
		    set
		    {
		        if ( !this.Locked )
		        {
		            SetTransform( value );
		        }
		    }
		}

		/// <summary>
		/// The setter changes the pivot scale, then goes through TransformProp, so every child
		/// receives the whole pivot transform, not only its scale.
		/// </summary>
		public virtual float Scale
		{
            get { return m_Transform.Scale; }
		    set
		    {
                if ( !this.Locked )
                {
                    m_Transform.Scale = value;
                    TransformProp = m_Transform;
                }
            }
		}

		/// <summary>
		/// One object shows its own name; otherwise the set's own ID is shown. The setter renames
		/// the set, not its children.
		/// </summary>
		public virtual string Name
		{
            get
            {
                if ( m_SelectedObjects.Count == 1 )
                    return m_SelectedObjects[0].Name;
                else
                    return m_ID;
            }
  	        set 
            {
                if ( !this.Locked )
                {
                    m_ID = value; 
                    NotifyPropertyChanged("Name");
                }
            }
		}

		public virtual bool IsSelected	
		{
		    get { return this.m_Selected; }
		}

		/// <summary>
		/// True only when every child is pickable; an empty set reports true.
		/// </summary>
		public virtual bool Pickable
		{
            get
            {
                foreach ( ISelectable o in m_SelectedObjects )
                {
                    if ( !o.Pickable ) return false;
                }
                return true;
            }
  	        set 
            {
                foreach ( ISelectable o in this.m_SelectedObjects )
                {
                    o.Pickable = value;
                }
            }
		}
		
		/// <summary>
		/// True only when every child is locked. An empty set reports true, so all guarded setters
		/// do nothing on it.
		/// </summary>
		public virtual bool Locked
		{
		    get
		    {
                foreach ( ISelectable o in this.m_SelectedObjects )
                {
                    if ( !o.Locked ) return false;
                }
                return true;
            }
		}

		public virtual uint GroupID
		{
			// A set is never part of a group; reading always gives 0.
			get { return 0; }
			set { System.Diagnostics.Debug.Assert(false, "Setting the GroupID of a SelectionSet has no meaning."); }
		}

        public static IGroupIDGetter GroupIDGetter
		{
			get { return ToolFramework.Instance.GroupIDGetter; }
        }

		/// <summary>
		/// Size of the one selected object, or of the box around several.
		/// </summary>
		public Vector3 Size
		{
			get
			{
				// With one editable object its own size is used. Otherwise the extent of get_Bound
				// is returned: a bound from (0,-1,0) to (3,1,1) gives (3,2,1).
				if (m_SelectedObjects.Count == 1 && m_SelectedObjects[0] is EditableObject)
					return ((EditableObject)m_SelectedObjects[0]).GetSize();
				EditableObject.Bound bound = new EditableObject.Bound();
				get_Bound(ref bound);
				return bound.Max - bound.Min;
			}
		}

		/// <summary>
		/// Shape type of the first selected object that has one; 0 for none.
		/// </summary>
		public int ShapeType
		{
			get
			{
				foreach (ISelectable o in m_SelectedObjects)
				{
					EditableObject editable = o as EditableObject;
					if (editable != null && editable.GetShapeType() != 0)
						return editable.GetShapeType();
				}
				return 0;
			}
		}

		/// <summary>
		/// The shape gizmo is shown for a selection that has a shape to edit.
		/// </summary>
		public bool ShowGizmo
		{
			get { return ShapeType != 0; }
		}

		/// <summary>
		/// True while every selected entity is in the scene; setting it takes them out of or back
		/// into the scene, for instance while rays are cast beneath them.
		/// </summary>
		public bool IsAttachedToScene
		{
			get
			{
				foreach (ISelectable o in m_SelectedObjects)
				{
					Entity entity = o as Entity;
					if (entity != null && !entity.IsAttachedToScene)
						return false;
				}
				return true;
			}
			set
			{
				foreach (ISelectable o in m_SelectedObjects)
				{
					Entity entity = o as Entity;
					if (entity != null)
						entity.IsAttachedToScene = value;
				}
			}
		}

		/// <summary>
		/// Box around all selected objects.
		/// </summary>
		public void get_Bound(ref EditableObject.Bound bound)
		{
			// Non-editable children count as a point at their position. An editable box from
			// (0,0,0) to (1,1,1) plus a point at (3,-1,0) gives min (0,-1,0) and max (3,1,1). An
			// empty set leaves the bound unchanged.
			bool first = true;
			foreach (ISelectable o in m_SelectedObjects)
			{
				EditableObject.Bound child = new EditableObject.Bound();
				EditableObject editable = o as EditableObject;
				if (editable != null)
				{
					editable.get_Bound(ref child);
				}
				else
				{
					child.Min = new Vector3(o.Position);
					child.Max = new Vector3(o.Position);
				}
				if (first)
				{
					bound.Min = new Vector3(child.Min);
					bound.Max = new Vector3(child.Max);
					first = false;
				}
				else
				{
					bound.Min = new Vector3(Math.Min(bound.Min.X, child.Min.X), Math.Min(bound.Min.Y, child.Min.Y), Math.Min(bound.Min.Z, child.Min.Z));
					bound.Max = new Vector3(Math.Max(bound.Max.X, child.Max.X), Math.Max(bound.Max.Y, child.Max.Y), Math.Max(bound.Max.Z, child.Max.Z));
				}
			}
		}

		/// <summary>
		/// Scales every selected object about its own center by adding scaleDiff to its scale.
		/// </summary>
		public virtual void SetScale(float scaleDiff)
		{
			if (!this.Locked)
			{
				foreach (ISelectable o in m_SelectedObjects)
				{
					// The change is additive: a scale of 1.0 with a difference of 0.25 becomes
					// 1.25.
					o.Scale = o.Scale + scaleDiff;
				}
				Update();
			}
		}

		/// <summary>
		/// Gives the one selected object a new size; axis names the handle that was dragged.
		/// </summary>
		public virtual void UpdateSize(Vector3 size, int axis)
		{
			// The size goes to each EditableObject in the set; other children are skipped.
			foreach (ISelectable o in m_SelectedObjects)
			{
				EditableObject editable = o as EditableObject;
				if (editable != null)
					editable.UpdateSize(size);
			}
			NotifyPropertyChanged("TransformProp");
		}

		/// <summary>
		/// Checks the selected entities out of version control so they can be edited; true when
		/// the selection is editable afterwards.
		/// </summary>
		public bool OpenForEdit()
		{
			List<Entity> entities = new List<Entity>();
			foreach (ISelectable o in m_SelectedObjects)
			{
				Entity entity = o as Entity;
				if (entity != null)
					entities.Add(entity);
			}
			// With no plugin service or version-control plugin, nothing is checked out and the
			// result is just the current lock state.
			PluginService pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService)) as PluginService;
			IVersionControlPlugin versionControl = pluginService != null ? pluginService.GetPlugin(typeof(IVersionControlPlugin)) as IVersionControlPlugin : null;
			if (versionControl != null && entities.Count > 0)
				versionControl.CheckOutEntitiesSync(entities);
			// The result is read after the checkout, so it reflects whether the checkout unlocked
			// the entities.
			return !this.Locked;
		}

        public virtual event EventHandler<PropertyChangedEventArgs> PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
			// The name is checked by reflection against this type's public properties, and a
			// message box appears when it does not match.
			if(this.GetType().GetProperty(info) == null)
				MessageBox.Show("Property changed on an object without any properties");

            if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs((EditableObject)null, info));
        }

		private Transform			m_Transform;
		/// <summary>
		/// Set only for the duration of a transform method; it makes Update return early.
		/// </summary>
		private bool				m_IsTransforming;
		private bool				m_Selected;
		private string				m_ID;
		/// <summary>
		/// One stored delegate instance is needed so the same handler can later be removed from
		/// each child.
		/// </summary>
		private EventHandler<PropertyChangedEventArgs> m_ObjectChanged;
		private IList<ISelectable>	m_SelectedObjects;
	}
}
