/*
 * Models an outliner tree in which each Entity owns an EntityContainer of child entities keyed by
 * Id and points, through Owner, at the container it sits in. Setting Owner moves the entity
 * between containers, so the parent and child links stay in step. Visibility, Descendants and
 * ThisAndDescendants walk this tree recursively through each child's own container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;

namespace WorldOutlinerPlugin.AlnoTixDataModel
{
    public abstract class Entity
    {
        protected EntityContainer owner = null;
        public EntityContainer Container { get; }
        public virtual string FullName => Name;
        public virtual bool IsUsedInScripts => false;

        /// <summary>
        /// Reassigning the same container does nothing. Otherwise the entity is removed from the
        /// old container under its current Id and added to the new one, so Id has to be set before
        /// Owner and kept unchanged while the entity is owned.
        /// </summary>
        public EntityContainer Owner
        {
            get { return owner; }
            set
            {
                if (owner != value)
                {
                    if (owner?.Entities.ContainsKey(Id) ?? false)
                    {
                        owner?.Entities.Remove(Id);
                    }
                    owner = value;
                    if (owner?.Entities.ContainsKey(Id) == false)
                    {
                        owner?.Entities.Add(Id, this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the owner (EntityContainer.Owner), or null if there is none.
        /// </summary>
        public Entity OwnerEntity => owner?.Owner;

        public virtual bool IsHiddenInScene { get; set; } = false;

        public virtual bool IsLocked { get; set; } = false;

        public virtual bool IsExpanded { get; set; } = false;

        public bool IsSelected { get; set; } = false;

        public bool IsVisible
        {
            // An entity counts as visible if its own flag is set or any child is visible, checked
            // recursively, so a hidden parent still reports visible while any descendant is shown.
            get { return isVisible || Container.Entities.Values.Any(e => e.IsVisible); }
            set { isVisible = value; }
        }

        public virtual bool IsGlobal { get; protected set; } = false;

        /// <summary>
        /// Drops the last six characters of the runtime type name, so a type named FooEntity gives
        /// Foo before spacing; a name shorter than six characters throws.
        /// </summary>
        public string UserFriendlyTypeName => GetType().Name.Substring(0, GetType().Name.Length - 6).SeparateBySpaces();

        public virtual string Name { get; set; } = string.Empty;
        public virtual Guid Id { get; set; } = Guid.Empty;

        /// <summary>
        /// Returns the level name of the entity, or empty if unsupported.
        /// </summary>
        public virtual string LevelName { get; } = string.Empty;

        /// <summary>
        /// Returns the version control status of the object, or unknown if unsupported.
        /// </summary>
        public virtual FileStatus VersionControlStatus => FileStatus.Unknown;

        private bool isVisible = true;

        /// <summary>
        /// Builds a new list in depth-first preorder: each child, then all of that child's
        /// descendants, before the next child.
        /// </summary>
        public List<Entity> Descendants
        {
            get
            {
                List<Entity> newList = new List<Entity>();
                Container.Entities.Values.ToList().ForEach(e =>
                {
                    newList.Add(e);
                    newList.InsertRange(newList.Count, e.Descendants);
                });
                return newList;
            }
        }

        public List<Entity> ThisAndDescendants
        {
            get
            {
                List<Entity> e = Descendants;
                // Inserting at the front touches no shared list, because Descendants builds a new
                // one on each call.
                e.Insert(0, this);
                return e;
            }
        }

        protected Entity()
        {
            Container = new EntityContainer(this);
        }

        public virtual bool CanContain(Entity other) => false;
        /// <summary>
        /// An empty list yields true.
        /// </summary>
        public bool CanContain(List<Entity> others) => others.TrueForAll(CanContain);
    }

    public sealed class EntityContainer
    {
        public Dictionary<Guid, Entity> Entities { get; } = new Dictionary<Guid, Entity>();

        public Entity Owner { get; }

        public EntityContainer(Entity owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            Owner = owner;
        }

        public void Clear()
        {
            Entities.Clear();
        }
    }
}
