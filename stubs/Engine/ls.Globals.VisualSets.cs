using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ls
{
    // Visual sets of the stand-in: a visual set resource owns one visual set and its indices; the
    // editor makes working copies with VisualSet_Create / VisualSetIndices_Create. Applying a set
    // to a visual draws nothing.
    public static unsafe partial class Globals
    {
        private class VisualSetRecord
        {
            public List<string>[] Visuals = new List<string>[VisualSet.VisualSlotCount];
            public List<uint>[] Colors = new List<uint>[VisualSet.ColorListCount];

            public VisualSetRecord()
            {
                for (int i = 0; i < Visuals.Length; i++)
                    Visuals[i] = new List<string>();
                for (int i = 0; i < Colors.Length; i++)
                    Colors[i] = new List<uint>();
            }
        }

        private static readonly List<VisualSetRecord> s_VisualSets = new List<VisualSetRecord>();
        private static readonly Dictionary<IntPtr, IntPtr> s_ResourceVisualSets = new Dictionary<IntPtr, IntPtr>();
        private static readonly Dictionary<IntPtr, IntPtr> s_ResourceVisualSetIndices = new Dictionary<IntPtr, IntPtr>();

        /// <summary>
        /// A new empty visual set; free it with VisualSet_Destroy.
        /// </summary>
        public static VisualSet* VisualSet_Create()
        {
            VisualSet* set = (VisualSet*)Marshal.AllocHGlobal(sizeof(VisualSet));
            set->mHandle = s_VisualSets.Count;
            s_VisualSets.Add(new VisualSetRecord());
            return set;
        }

        public static void VisualSet_Destroy(VisualSet* set)
        {
            if (set != null)
                Marshal.FreeHGlobal((IntPtr)set);
        }

        public static string[] VisualSet_GetVisuals(VisualSet* set, int slot)
        {
            return s_VisualSets[set->mHandle].Visuals[slot].ToArray();
        }

        public static void VisualSet_SetVisuals(VisualSet* set, int slot, string[] visualResourceIds)
        {
            s_VisualSets[set->mHandle].Visuals[slot] = new List<string>(visualResourceIds);
        }

        /// <summary>
        /// The colours of the list as ARGB values.
        /// </summary>
        public static uint[] VisualSet_GetColors(VisualSet* set, int list)
        {
            return s_VisualSets[set->mHandle].Colors[list].ToArray();
        }

        public static void VisualSet_SetColors(VisualSet* set, int list, uint[] colors)
        {
            s_VisualSets[set->mHandle].Colors[list] = new List<uint>(colors);
        }

        /// <summary>
        /// Makes the target hold the same visuals and colours as the source.
        /// </summary>
        public static void VisualSet_Copy(VisualSet* target, VisualSet* source)
        {
            for (int i = 0; i < VisualSet.VisualSlotCount; i++)
                VisualSet_SetVisuals(target, i, VisualSet_GetVisuals(source, i));
            for (int i = 0; i < VisualSet.ColorListCount; i++)
                VisualSet_SetColors(target, i, VisualSet_GetColors(source, i));
        }

        /// <summary>
        /// A new set of indices with every slot unassigned; free it with Marshal.FreeHGlobal
        /// (VisualSetIndices_Destroy).
        /// </summary>
        public static VisualSetIndices* VisualSetIndices_Create()
        {
            VisualSetIndices* indices = (VisualSetIndices*)Marshal.AllocHGlobal(sizeof(VisualSetIndices));
            *indices = default(VisualSetIndices);
            for (int i = 0; i < VisualSetIndices.VisualSlotCount; i++)
                indices->mVisualUnassigned[i] = 1;
            for (int i = 0; i < VisualSetIndices.ColorSlotCount; i++)
                indices->mColorUnassigned[i] = 1;
            return indices;
        }

        public static void VisualSetIndices_Destroy(VisualSetIndices* indices)
        {
            if (indices != null)
                Marshal.FreeHGlobal((IntPtr)indices);
        }

        /// <summary>
        /// The visual set of the visual set resource (empty at first).
        /// </summary>
        public static VisualSet* VisualSetResource_GetVisualSet(VisualSetResource* resource)
        {
            IntPtr set;
            if (!s_ResourceVisualSets.TryGetValue((IntPtr)resource, out set))
            {
                set = (IntPtr)VisualSet_Create();
                s_ResourceVisualSets[(IntPtr)resource] = set;
            }
            return (VisualSet*)set;
        }

        /// <summary>
        /// The default indices of the visual set resource (all unassigned at first).
        /// </summary>
        public static VisualSetIndices* VisualSetResource_GetIndices(VisualSetResource* resource)
        {
            IntPtr indices;
            if (!s_ResourceVisualSetIndices.TryGetValue((IntPtr)resource, out indices))
            {
                indices = (IntPtr)VisualSetIndices_Create();
                s_ResourceVisualSetIndices[(IntPtr)resource] = indices;
            }
            return (VisualSetIndices*)indices;
        }

        /// <summary>
        /// Shows on the visual the entries the indices choose from the set; nothing is drawn.
        /// </summary>
        public static void VisualSet_Apply(VisualSet* set, Visual* visual, VisualSetIndices* indices, string debugName, bool force)
        {
        }

        /// <summary>
        /// The resource of the type with the id in the manager's current bank, or null.
        /// </summary>
        public static Resource* ResourceManager_FindResource(ResourceManager* manager, EResourceType type, Guid id)
        {
            foreach (ResourceRecord record in s_Resources)
            {
                if (record.Active && record.Type == type && record.Id == id)
                    return record.Resource;
            }
            return null;
        }
    }

    /// <summary>
    /// The engine's older resource manager interface, kept for lookups by id.
    /// </summary>
    public static unsafe class ResourceManager_Old
    {
        public static Resource* GetResourceFromGUID(ResourceManager* manager, EResourceType type, Guid id)
        {
            return Globals.ResourceManager_FindResource(manager, type, id);
        }
    }
}
