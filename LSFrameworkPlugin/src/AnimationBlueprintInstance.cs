/*
 * Wraps a native entity handle that carries a loaded animation blueprint, plus an optional
 * separate skeleton entity. It answers each query by fetching the entity world from
 * WorldManager.Instance and then its visual or animation system. Queries and commands first check
 * that the handle is non-null and still valid in that world; a destroyed or never-created entity
 * yields false, null or no action instead of a native call. The current scene pointer is shared
 * state: SetScene detaches both entities from the old scene before attaching them to the new one.
 * ReloadBlueprint clears the remembered id or path before handing the saved copy back to the
 * matching load method, and three events report reloads, refreshed variables and debug data.
 */
using String = System.String;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BelraLor;
using AlnoTix;

using ls;

using System.Windows.Forms;
using DortaLor;
using ecs;

namespace DortaLor
{
    public partial class AnimationBlueprintInstance : IUpdateable, IDisposable
    {		
		/// <summary>
		/// Event payload for NewDebugInfo holding the ids of the graph links and nodes reported as
		/// active; the constructor stores the given list references as they are, so later changes
		/// to those lists by the sender are visible to listeners.
		/// </summary>
		public class DebugInfo : EventArgs
        {
            public DebugInfo(List<Guid> linkIds, List<Guid> nodeIds)
            {
                m_ActiveLinkIds = linkIds;
                m_ActiveNodeIds = nodeIds;
            }

            /// <summary>
            /// Returns the stored list itself, so a listener that modifies it changes the payload
            /// seen by other listeners of the same event.
            /// </summary>
            public List<Guid> ActiveLinkIds
            {
                get { return m_ActiveLinkIds; }
            }

            public List<Guid> ActiveNodeIds
            {
                get { return m_ActiveNodeIds; }
            }

            private List<Guid> m_ActiveLinkIds;
            private List<Guid> m_ActiveNodeIds;
        }

        /// <summary>
        /// Native handle of the entity holding the visual and animation components; null when
        /// nothing is loaded, and DestroyEntity releases it and sets it back to null.
        /// </summary>
        unsafe private ecs.EntityHandle* m_Entity;
        /// <summary>
        /// Separate entity that SetScene attaches to the scene only while m_SkeletonVisibility is
        /// true; released on its own by DestroySkeletonEntity.
        /// </summary>
        unsafe private ecs.EntityHandle* m_SkeletonEntity;
        unsafe private AnimationPreviewPanelEventHandler* m_TextKeyEventHandler;
        /// <summary>
        /// Only stored and returned by GetLoadedVisualId in this part of the class.
        /// </summary>
        private Guid m_LoadedVisualId;
        /// <summary>
        /// ReloadBlueprint checks this id before m_LoadedBlueprintPath, so when both are set the
        /// path is ignored.
        /// </summary>
        private Guid m_LoadedBlueprintId;
        private BelraLor.Path m_LoadedBlueprintPath;
        private bool m_MeshVisibility;
        private bool m_SkeletonVisibility;
        private bool m_EffectsVisibility;
        private bool m_IsInLoadingState;
        /// <summary>
        /// Scene the entities are attached to; SetScene compares against it to skip repeated calls
        /// and to know what to detach from.
        /// </summary>
        unsafe private ls.Scene* m_Scene;
        private List<AnimationBlueprintVariable> m_Variables;

        /// <summary>
        /// Declared virtual so a derived class can override the event accessors; the raise_ methods
        /// below read the field-backed delegate.
        /// </summary>
        public virtual event EventHandler Reloaded;
        public virtual event EventHandler UpdatedVariables;
        public virtual event EventHandler<DebugInfo> NewDebugInfo;

        /// <summary>
        /// The delegate is copied to a local before the null test so a handler removed between the
        /// test and the call cannot cause a null invocation; the same pattern repeats in the next
        /// two methods.
        /// </summary>
        protected virtual void raise_Reloaded(object sender, EventArgs e)
        {
            EventHandler handler = Reloaded;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_UpdatedVariables(object sender, EventArgs e)
        {
            EventHandler handler = UpdatedVariables;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected virtual void raise_NewDebugInfo(object sender, DebugInfo e)
        {
            EventHandler<DebugInfo> handler = NewDebugInfo;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Returns the entity handle
        /// </summary>
        /// <returns></returns>
        unsafe public EntityHandle* GetEntityHandle()
        {
            // Returns the raw pointer without validation; callers should check IsVisualLoaded
            // before dereferencing, since the entity may already be destroyed.
            return m_Entity;
        }

        public Guid GetLoadedVisualId()
        {
            return m_LoadedVisualId;
        }

        /// <summary>
        /// Gets the loaded skeleton. 
        /// Make sure to only call this method if IsSkeletonAvailable() returns true!
        /// </summary>
        unsafe public MSkeleton GetSkeleton()
        {
            // Returns null rather than throwing when no skeleton is available; otherwise the
            // wrapper is built from the visual's animation skeleton and the file name of the
            // resource behind that visual.
            if (IsSkeletonAvailable())
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                ls.VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);

                ls.Visual* visual = LSVisualSystem.GetComponent(visualSystem, m_Entity);

                return new MSkeleton(LSVisual.GetAnimationSkeleton(visual),
                    new string(LSResource.GetFileName(LSSharedResource.GetResource(visual))));
            }

            return null;
        }

        public String GetSocketValue(ValueType socketId)
        {
            return null;
        }

        /// <summary>
        /// Use this method to check if the object is visible;
        /// </summary>
        /// <returns></returns>
        public bool IsVisualLoaded()
        {
            unsafe
            {
                var entityWorld = WorldManager.Instance.GetEntityWorld();
                // The null test comes first, and && short-circuits, so the world is never asked to
                // validate a null handle; an entity destroyed elsewhere reads as not loaded.
                return m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity);
            }
        }

        /// <summary>
        /// Use this method to check if a skeleton is available; The skeleton is used to determine which animation system operators are available
        /// </summary>
        /// <returns></returns>
        public bool IsSkeletonAvailable()
        {
            // Going through IsVisualLoaded first means the visual component is only looked up on a
            // live handle; a live entity without a visual component also yields false.
            if (IsVisualLoaded())
            {
                unsafe
                {
                    var entityWorld = WorldManager.Instance.GetEntityWorld();

                    ls.VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);
                    ls.Visual* visual = LSVisualSystem.GetComponent(visualSystem, m_Entity);

                    if (visual != null)
                    {
                        return LSVisualSystem.IsSkeletonAvailable(visual);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Use this method to check if the animation system is playing;
        /// Note: This only returns true if the animation system is playing AND the visual is loaded!
        /// </summary>
        /// <returns></returns>
        public bool IsPlaying()
        {
            unsafe
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

                // A null or stale handle returns false without consulting the animation system, so
                // false covers both stopped and unloaded.
                if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    if (LSWorld.IsHandleValid(entityWorld, m_Entity))
                    {
                        LSAnimationSystem* animSytem = World.GetAnimationSystem(entityWorld);
                        return LSAnimationSystem.IsPlaying(animSytem, m_Entity);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Use this method to change the mesh visibility; This is alway enabled by default;
        /// </summary>
        /// <returns></returns>
        public void SetMeshVisibility(bool value)
        {
            // The flag is stored even when no valid entity exists; the native visual is only
            // updated when a live entity with a visual component is present.
            m_MeshVisibility = value;

            unsafe
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

                if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    ls.VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);
                    ls.Visual* visual = LSVisualSystem.GetComponent(visualSystem, m_Entity);
                    if (visual != null)
                    {
                        LSVisual.SetEnableMesh(visual, value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of all user variables that are defined in the loaded blueprint
        /// </summary>
        public List<AnimationBlueprintVariable> Variables
        {
            get
            {
                return m_Variables;
            }
        }

        /// <summary>
        /// Becomes the new scene object for this instance
        /// </summary>
        /// <param name="scene">The new scene</param>
        unsafe public void SetScene(ls.Scene* scene)
        {
            // Setting the same scene again returns at once, so the text-key handler is only
            // reinitialized on a real change.
            if (m_Scene != scene)
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                ls.VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);

                // Remove pointer to old scene
                if (m_Scene != null)
                {
                    if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
                    {
                        LSVisualSystem.Detach(visualSystem, m_Entity);
                    }

                    // Detach uses the same m_SkeletonVisibility condition as the attach below,
                    // keeping skeleton attach and detach paired.
                    if (m_SkeletonEntity != null && m_SkeletonVisibility == true && LSWorld.IsHandleValid(entityWorld, m_SkeletonEntity))
                    {
                        LSVisualSystem.Detach(visualSystem, m_SkeletonEntity);
                    }
                }

                // Set new scene
                m_Scene = scene;
                // Passing null only detaches; the render frame's BlueprintInstance setter relies
                // on this to unhook an outgoing instance.
                if (scene != null)
                {
                    if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
                    {
                        LSVisualSystem.Attach(visualSystem, m_Entity, m_Scene);
                    }

                    if (m_SkeletonEntity != null && m_SkeletonVisibility == true && LSWorld.IsHandleValid(entityWorld, m_SkeletonEntity))
                    {
                        LSVisualSystem.Attach(visualSystem, m_SkeletonEntity, m_Scene);
                    }
                }

                // Runs after m_Scene holds the new value, including when the new scene is null.
                InitializeTextKeyEventHandler();
            }
        }

        /// <summary>
        /// Starts playback on the animation graph
        /// </summary>
        unsafe public void Play()
        {
            ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

            // Same guard as IsPlaying; Play and Pause do nothing when the entity is missing or no
            // longer valid.
            if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
            {
                if (LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    LSAnimationSystem* animSytem = World.GetAnimationSystem(entityWorld);
                    LSAnimationSystem.Play(animSytem, m_Entity);
                }
            }
        }

        /// <summary>
        /// Pauses playback on the animation graph
        /// </summary>
        unsafe public void Pause()
        {
            ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

            if (m_Entity != null && LSWorld.IsHandleValid(entityWorld, m_Entity))
            {
                if (LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    LSAnimationSystem* animSytem = World.GetAnimationSystem(entityWorld);
                    LSAnimationSystem.Pause(animSytem, m_Entity);
                }
            }
        }

        /// <summary>
        /// Causes the currently loaded blueprint from being reloaded from the ressource pool or compiled graph file
        /// </summary>
        public void ReloadBlueprint()
        {
            // Example: with id G stored, G is saved locally, the field is set to Guid.Empty and
            // LoadFromResource(G) is called; the path branch runs only when no id is stored, and
            // with neither set the method does nothing.
            if (m_LoadedBlueprintId != Guid.Empty)
            {
                Guid idToReload = m_LoadedBlueprintId;

                // Reset variables
                m_LoadedBlueprintId = Guid.Empty;
                LoadFromResource(idToReload);
            }
            else if (m_LoadedBlueprintPath != BelraLor.Path.Empty)
            {
                BelraLor.Path pathToReload = m_LoadedBlueprintPath;

                // Reset variables
                m_LoadedBlueprintPath = BelraLor.Path.Empty;
                // Same pattern as the id branch: the field is emptied first and the saved path is
                // passed to the loader.
                LoadFromSourceFile(pathToReload);
            }
        }

        /// <summary>
        /// Destroys Entity as well as all related entities for this instance
        /// </summary>
        unsafe private void DestroyEntity()
        {
            // Order matters: spawned entities are detached and the visual component removed while
            // the handle is still valid. Then the entity is destroyed in the world,
            // EntityHandle.Destroy releases the handle, and the field is nulled so later calls see
            // no entity.
            if (m_Entity != null)
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                if (LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    ecs.LSAnimationSystem* animSytem = World.GetAnimationSystem(entityWorld);
                    LSAnimationSystem.DetachSpawnedEntities(animSytem, m_Entity);
                }

                if (LSWorld.IsHandleValid(entityWorld, m_Entity))
                {
                    ls.VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);
                    LSVisualSystem.Remove(visualSystem, m_Entity);
                }


                LSWorld.DestroyEntity(entityWorld, m_Entity);

                EntityHandle.Destroy(m_Entity, 1);

                m_Entity = null;
            }
        }

        /// <summary>
        /// Destroys skeleton entity if one was used
        /// </summary>
        unsafe private void DestroySkeletonEntity()
        {
            // Same teardown as DestroyEntity without the spawned-entity step.
            if (m_SkeletonEntity != null)
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

                if (LSWorld.IsHandleValid(entityWorld, m_SkeletonEntity))
                {
                    VisualSystem* visSystem = World.GetVisualSystem(entityWorld);
                    LSVisualSystem.Remove(visSystem, m_SkeletonEntity);
                }

                LSWorld.DestroyEntity(entityWorld, m_SkeletonEntity);

                EntityHandle.Destroy(m_SkeletonEntity, 1);

                m_SkeletonEntity = null;
            }
        }

        /// <summary>
        /// Updates all variables
        /// </summary>
        private void UpdateVariables()
        {
            // With no variables nothing is refreshed and UpdatedVariables is not raised; otherwise
            // every variable refreshes before the single event fires.
            if (m_Variables.Count > 0)
            {
                foreach (AnimationBlueprintVariable variable in m_Variables)
                {
                    variable.RefreshValue();
                }

                raise_UpdatedVariables(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unused at this point
        /// </summary>
        private void UpdateDebug()
        {

        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the managed path does work; a call with false has no effect here.
            if (disposing)
            {
                // Dispose managed resources.
                DisposeManagedResources();
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
