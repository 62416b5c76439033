using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's game objects of the level: an object placed from a template has a
// client and a server game object, made when the editor places it, kept while it is in the level
// and let go with it. A game object is named by its template. Nothing is rendered and no visual
// file is read: the mesh of an object with a visual is a blank placeholder, the box of its bounds
// (one metre a side at scale 1) where the object stands; an object without a visual has no mesh.
// A game object's bounds are those of its mesh.
// A trigger's game objects get their trigger physics from the template's shape.
namespace ls
{
    public static unsafe partial class Globals
    {
        private static readonly Dictionary<IntPtr, IntPtr[]> s_GameObjects = new Dictionary<IntPtr, IntPtr[]>();

        // The box's triangles over its corners (corner i has x, y and z of the maximum for its
        // bits 1, 2 and 4), wound so that they face out.
        private static readonly int[] s_BoxIndices =
        {
            0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5, 0, 1, 5, 0, 5, 4,
            2, 6, 7, 2, 7, 3, 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6,
        };

        /// <summary>
        /// Places the template's client and server game objects (once) where the object stands.
        /// </summary>
        public static void GameObject_Place(GameObjectTemplate* template, Vector3 translate, float scale)
        {
            if (template == null || s_GameObjects.ContainsKey((IntPtr)template))
                return;
            bool hasVisual = template->mVisualID.mData != null && template->mVisualID.mData[0] != 0;
            bool isTrigger = template->mTypeId.mData != null && new string(template->mTypeId.mData) == "trigger";
            IntPtr[] gameObjects = new IntPtr[2];
            for (int i = 0; i < gameObjects.Length; ++i)
            {
                // Room for the largest kind of game object, the trigger (a game object first).
                gameObjects[i] = Marshal.AllocHGlobal(sizeof(GameObjects.Trigger));
                *(GameObjects.Trigger*)gameObjects[i] = new GameObjects.Trigger();
                IGameObject* gameObject = (IGameObject*)gameObjects[i];
                if (hasVisual)
                {
                    gameObject->mVertexCount = 8;
                    gameObject->mVertices = (float*)Marshal.AllocHGlobal(sizeof(float) * 3 * 8);
                    gameObject->mIndexCount = s_BoxIndices.Length;
                    gameObject->mIndices = (int*)Marshal.AllocHGlobal(sizeof(int) * s_BoxIndices.Length);
                    Marshal.Copy(s_BoxIndices, 0, (IntPtr)gameObject->mIndices, s_BoxIndices.Length);
                }
                GameObject_SetTransform(gameObject, translate, scale);
                if (isTrigger)
                    new GameObjects.TriggerFactory().CreateTriggerPhysics((GameObjects.Trigger*)gameObject, (GameObjects.TriggerTemplate*)template);
            }
            s_GameObjects.Add((IntPtr)template, gameObjects);
        }

        /// <summary>
        /// The template's game object on the client or the server; null when it is not placed.
        /// </summary>
        public static IGameObject* GameObject_Get(GameObjectTemplate* template, bool server)
        {
            IntPtr[] gameObjects;
            if (!s_GameObjects.TryGetValue((IntPtr)template, out gameObjects))
                return null;
            IGameObject* gameObject = (IGameObject*)gameObjects[server ? 1 : 0];
            gameObject->mName = template->mName;
            return gameObject;
        }

        /// <summary>
        /// Moves the game object's box to where the object stands.
        /// </summary>
        public static void GameObject_SetTransform(IGameObject* gameObject, Vector3 translate, float scale)
        {
            if (gameObject == null || gameObject->mVertices == null)
                return;
            float half = 0.5f * scale;
            for (int corner = 0; corner < gameObject->mVertexCount; ++corner)
            {
                float* vertex = gameObject->mVertices + corner * 3;
                vertex[0] = translate.x + ((corner & 1) != 0 ? half : -half);
                vertex[1] = translate.y + ((corner & 2) != 0 ? half : -half);
                vertex[2] = translate.z + ((corner & 4) != 0 ? half : -half);
            }
        }

        /// <summary>
        /// The box around the game object's mesh; one without a mesh has empty bounds.
        /// </summary>
        public static GameObjects.Bound GameObject_GetBound(IGameObject* gameObject)
        {
            GameObjects.Bound bound = new GameObjects.Bound();
            if (gameObject == null || gameObject->mVertexCount == 0)
                return bound;
            float* first = gameObject->mVertices;
            bound.Min = bound.Max = new Vector3 { x = first[0], y = first[1], z = first[2] };
            for (int corner = 1; corner < gameObject->mVertexCount; ++corner)
            {
                float* vertex = gameObject->mVertices + corner * 3;
                bound.Min = new Vector3 { x = Math.Min(bound.Min.x, vertex[0]), y = Math.Min(bound.Min.y, vertex[1]), z = Math.Min(bound.Min.z, vertex[2]) };
                bound.Max = new Vector3 { x = Math.Max(bound.Max.x, vertex[0]), y = Math.Max(bound.Max.y, vertex[1]), z = Math.Max(bound.Max.z, vertex[2]) };
            }
            return bound;
        }

        /// <summary>
        /// Lets go of the template's game objects: the object left the level.
        /// </summary>
        public static void GameObject_Remove(GameObjectTemplate* template)
        {
            IntPtr[] gameObjects;
            if (!s_GameObjects.TryGetValue((IntPtr)template, out gameObjects))
                return;
            s_GameObjects.Remove((IntPtr)template);
            foreach (IntPtr pointer in gameObjects)
            {
                GameObjects.Trigger* gameObject = (GameObjects.Trigger*)pointer;
                Marshal.FreeHGlobal((IntPtr)gameObject->mTrigger.mGameObject.mVertices);
                Marshal.FreeHGlobal((IntPtr)gameObject->mTrigger.mGameObject.mIndices);
                Marshal.FreeHGlobal((IntPtr)gameObject->AreaTRG);
                Marshal.FreeHGlobal(pointer);
            }
        }
    }
}
