using System;
using System.Collections.Generic;
using ecs;
using ls;

namespace DortaLor
{
    public partial class AnimationBlueprintInstance
    {
        /// <summary>
        /// Nothing is loaded yet: the mesh and effects show once a visual is loaded, the skeleton
        /// stays hidden.
        /// </summary>
        public AnimationBlueprintInstance()
        {
            m_Variables = new List<AnimationBlueprintVariable>();
            m_LoadedBlueprintPath = BelraLor.Path.Empty;
            m_MeshVisibility = true;
            m_EffectsVisibility = true;
        }

        /// <summary>
        /// Shows the blueprint on the visual resource; the loaded blueprint keeps running on it.
        /// Loading the visual already shown does nothing.
        /// </summary>
        public void LoadVisual(Guid visualId)
        {
            if (m_IsInLoadingState || visualId == m_LoadedVisualId)
                return;
            m_LoadedVisualId = visualId;
            RecreateEntity();
        }

        /// <summary>
        /// Runs the blueprint resource of the id (replacing a blueprint loaded from a file).
        /// Loading the blueprint already running does nothing; ReloadBlueprint clears the id first.
        /// </summary>
        public void LoadFromResource(Guid blueprintId)
        {
            if (m_IsInLoadingState || blueprintId == m_LoadedBlueprintId)
                return;
            m_LoadedBlueprintId = blueprintId;
            m_LoadedBlueprintPath = BelraLor.Path.Empty;
            RecreateEntity();
        }

        /// <summary>
        /// Runs the blueprint compiled from the graph file (replacing a blueprint resource).
        /// </summary>
        public void LoadFromSourceFile(BelraLor.Path sourceFile)
        {
            if (m_IsInLoadingState || sourceFile == m_LoadedBlueprintPath)
                return;
            m_LoadedBlueprintPath = sourceFile;
            m_LoadedBlueprintId = Guid.Empty;
            RecreateEntity();
        }

        /// <summary>
        /// Replaces the entity by a new one with the loaded visual running the loaded blueprint,
        /// attached to the scene; its variables replace the old ones. Without a visual there is
        /// no entity and no variable. Reloaded is raised in every case.
        /// </summary>
        private unsafe void RecreateEntity()
        {
            m_IsInLoadingState = true;
            try
            {
                DestroyEntity();
                DestroySkeletonEntity();
                m_Variables = new List<AnimationBlueprintVariable>();

                if (m_LoadedVisualId != Guid.Empty)
                {
                    EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                    VisualSystem* visualSystem = World.GetVisualSystem(entityWorld);
                    LSAnimationSystem* animationSystem = World.GetAnimationSystem(entityWorld);

                    m_Entity = LSWorld.CreateEntity(entityWorld);
                    LSVisualSystem.Create(visualSystem, m_Entity, m_LoadedVisualId);

                    bool running = false;
                    if (m_LoadedBlueprintId != Guid.Empty)
                    {
                        AnimationBlueprintResource blueprint = ResourceManager.Instance.GetResource(m_LoadedBlueprintId) as AnimationBlueprintResource;
                        if (blueprint != null)
                            running = LSAnimationSystem.SetBlueprint(animationSystem, m_Entity, blueprint.GetAnimationBlueprintResource());
                    }
                    else if (m_LoadedBlueprintPath != BelraLor.Path.Empty)
                    {
                        running = LSAnimationSystem.SetBlueprintFile(animationSystem, m_Entity, m_LoadedBlueprintPath.ToString());
                    }

                    if (running)
                    {
                        int count = LSAnimationSystem.GetVariableCount(animationSystem, m_Entity);
                        for (int i = 0; i < count; ++i)
                        {
                            string name;
                            Guid uuid;
                            gn.GenomeVariant* variant = LSAnimationSystem.GetVariable(animationSystem, m_Entity, i, out name, out uuid);
                            m_Variables.Add(AnimationBlueprintResource.CreateVariable(variant, name, uuid));
                        }
                        AnimationBlueprintResource.SortVariables(m_Variables);
                    }

                    ls.Visual* visual = LSVisualSystem.GetComponent(visualSystem, m_Entity);
                    if (visual != null)
                        LSVisual.SetEnableMesh(visual, m_MeshVisibility);

                    if (m_Scene != null)
                        LSVisualSystem.Attach(visualSystem, m_Entity, m_Scene);
                }

                InitializeTextKeyEventHandler();
            }
            finally
            {
                m_IsInLoadingState = false;
            }

            raise_Reloaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the handler that plays the entity's text key events (sounds, effects) in the
        /// scene; there is none without a scene or an entity.
        /// </summary>
        private unsafe void InitializeTextKeyEventHandler()
        {
            DestroyTextKeyEventHandler();
            if (m_Scene != null && m_Entity != null && m_EffectsVisibility)
                m_TextKeyEventHandler = AnimationPreviewPanelEventHandler.Create(m_Scene, m_Entity);
        }

        private unsafe void DestroyTextKeyEventHandler()
        {
            if (m_TextKeyEventHandler != null)
            {
                AnimationPreviewPanelEventHandler.Destroy(m_TextKeyEventHandler);
                m_TextKeyEventHandler = null;
            }
        }

        /// <summary>
        /// Frees the text key handler and the entities; the instance keeps the ids it loaded.
        /// </summary>
        private unsafe void DisposeManagedResources()
        {
            DestroyTextKeyEventHandler();
            DestroyEntity();
            DestroySkeletonEntity();
            m_Scene = null;
            m_Variables = new List<AnimationBlueprintVariable>();
        }
    }
}
