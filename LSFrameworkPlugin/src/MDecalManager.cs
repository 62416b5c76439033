/*
 * Keeps the level's decals as a controller of objects made from "decal" templates, and passes on
 * each decal's property changes. Subscribing in OnDecalAdded and unsubscribing in OnDecalRemoved
 * keep one handler per live decal. As a result ObjectPropertyChangedEvent fires once per change,
 * with the decal as sender, and a removed decal no longer reaches listeners.
 */
using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the decals of the level.
    /// </summary>
    public class MDecalManager : MGameObjectController
    {
        private static MDecalManager s_Instance;

        public static MDecalManager Instance
        {
            get
            {
                // Created on first use; the public constructor can still make other instances that
                // are not this one.
                if (s_Instance == null)
                    s_Instance = new MDecalManager();
                return s_Instance;
            }
        }

        /// <summary>
        /// Raised when a property of one of the decals changes; the sender is the decal.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> ObjectPropertyChangedEvent;

        public MDecalManager()
            : base("Decals")
        {
            ObjectAdded += OnDecalAdded;
            ObjectRemoved += OnDecalRemoved;
            AddTemplateType("decal");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MDecal(owner, template, null);
        }

        private void OnDecalAdded(object sender, AddObjectEventArgs e)
        {
            // Looks the decal up by UUID; if it can't be found, no handler is attached and its
            // changes are never forwarded.
            Entity decal = RetrieveObject(e.AddedObjectUUID);
            if (decal != null)
                decal.PropertyChanged += OnDecalPropertyChanged;
        }

        private void OnDecalRemoved(object sender, RemovedObjectEventArgs e)
        {
            Entity decal = e.RemovedObject as Entity;
            if (decal != null)
                decal.PropertyChanged -= OnDecalPropertyChanged;
        }

        private void OnDecalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checked for null because the event has no subscribers until a listener attaches.
            if (ObjectPropertyChangedEvent != null)
                ObjectPropertyChangedEvent(sender, e);
        }
    }
}
