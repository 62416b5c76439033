/*
 * Wraps a live AlnoTix.Entity, found in EntityRegistry by Id, with a snapshot of its name,
 * template, transform, global flag and properties. The constructor takes the first snapshot,
 * SaveFromFrameworkEntity refreshes it, and CreateFrameworkEntity builds a new framework entity
 * from it under the same Id. Name and lock state read and write through to the live entity
 * whenever the registry still finds one, and otherwise use the stored values.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using AlnoTix;

namespace WorldOutlinerPlugin.AlnoTixDataModel
{
    public abstract partial class GameEntity : Entity
    {
        protected string name;
        protected Guid templateId;
        protected Vector3 position;
        protected Vector3 rotation;
        protected float scale;
        protected EntityController controller;
        protected bool isGlobal;

        public override string FullName => $"{Name} <{Id}> {ReferencedEntity?.DisplayName}";

        /// <summary>
        /// Looked up on every access, so it becomes null once the registry no longer holds the Id,
        /// and is null for an empty Id.
        /// </summary>
        public AlnoTix.Entity ReferencedEntity
        {
            get
            {
                if (Id != Guid.Empty)
                {
                    return EntityRegistry.Instance.GetObject(Id);
                }

                return null;
            }
        }

        protected readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        protected GameEntity(AlnoTix.Entity reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(nameof(reference));
            }

            Id = reference.GUID;
            name = reference.Name;
            controller = reference.Controller;
            // The root the controller returns for this Id is what CreateFrameworkEntity later
            // passes to CreateObjectAt as the template.
            templateId = controller.GetRootFromEntity(Id);
            isGlobal = reference.Global;
            position = new Vector3(reference.Position);
            rotation = new Vector3(reference.Rotation);
            scale = reference.Scale;
        }

        /// <summary>
        /// Does nothing if the live entity cannot be found, keeping the last snapshot.
        /// </summary>
        public void SaveFromFrameworkEntity()
        {
            AlnoTix.Entity e = ReferencedEntity;
            if (e != null)
            {
                position = new Vector3(e.Position);
                rotation = new Vector3(e.Rotation);
                scale = e.Scale;
                name = e.Name;

                StoreProperties(e);
            }
        }

        public AlnoTix.Entity CreateFrameworkEntity()
        {
            // Rotation, scale and properties are applied only after creation succeeds; a null
            // result is returned with nothing applied.
            AlnoTix.Entity entity = controller.CreateObjectAt(templateId, position, true, Id, name, isGlobal);
            if (entity != null)
            {
                entity.Rotation = new Vector3(rotation);
                entity.Scale = scale;
                RestoreProperties(entity);
            }

            return entity;
        }

        public sealed override Guid Id { get; set; }

        public sealed override string Name
        {
            get
            {
                // Copies the live name into the stored field on each read, so renames made on the
                // framework side show up here.
                AlnoTix.Entity entity = ReferencedEntity;
                if (entity != null)
                {
                    if (name != entity.Name)
                    {
                        name = entity.Name;
                    }
                }
                return name;
            }
            set
            {
                if (name != value)
                {
                    name = value;
                    AlnoTix.Entity entity = ReferencedEntity;
                    if (entity != null)
                    {
                        entity.Name = value;
                    }
                }
            }
        }

        public override bool IsHiddenInScene
        {
            get { return base.IsHiddenInScene; }
            set
            {
                // Hiding also locks, and unlocking unhides: hiding an unlocked entity sets
                // IsLocked to true, which makes it unpickable and leaves it hidden. Each setter
                // returns early when the value is unchanged, which keeps the two from calling each
                // other endlessly.
                if (IsHiddenInScene != value)
                {
                    base.IsHiddenInScene = value;
                    if (value)
                    {
                        IsLocked = true;
                    }
                }
            }
        }

        public override bool IsLocked
        {
            get { return base.IsLocked; }
            set
            {
                if (IsLocked != value)
                {
                    base.IsLocked = value;
                    if (!value)
                    {
                        IsHiddenInScene = false;
                    }

                    AlnoTix.Entity entity = ReferencedEntity;
                    if (entity != null)
                    {
                        // With no live entity, only the stored flag changes.
                        entity.IsPickable = !value;
                    }
                }
            }
        }

        public override bool IsGlobal => ReferencedEntity?.Global ?? base.IsGlobal;
        public override string LevelName => ReferencedEntity?.LevelName ?? base.LevelName;
        public override FileStatus VersionControlStatus => ReferencedEntity?.VersionControlStatus ?? base.VersionControlStatus;

        /// <summary>
        /// For example, a name of S_Door counts as used in scripts, while Door does not.
        /// </summary>
        public override bool IsUsedInScripts => !string.IsNullOrEmpty(Name) && Name.StartsWith("S_");
    }
}
