using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// Called with the indices chosen when the visual set editor saves the indices of an instance.
    /// </summary>
    public delegate void VisualSetEditorSaveCallback(MVisualSetIndices indices);

    /// <summary>
    /// Which entry each of the 9 visual slots and 5 colour slots of a visual set shows; an
    /// unassigned slot shows nothing (visuals) or the default (colours).
    /// </summary>
    public class MVisualSetIndices
    {
        public const int VisualSlotCount = ls.VisualSetIndices.VisualSlotCount;
        public const int ColorSlotCount = ls.VisualSetIndices.ColorSlotCount;

        public List<ulong> VisualSetIndexList { get; private set; }
        public List<bool> VisualSetUnassignedList { get; private set; }
        public List<ulong> ColorIndexList { get; private set; }
        public List<bool> ColorUnassignedList { get; private set; }

        /// <summary>
        /// Every slot unassigned.
        /// </summary>
        public MVisualSetIndices()
        {
            VisualSetIndexList = new List<ulong>(new ulong[VisualSlotCount]);
            VisualSetUnassignedList = new List<bool>();
            ColorIndexList = new List<ulong>(new ulong[ColorSlotCount]);
            ColorUnassignedList = new List<bool>();
            for (int i = 0; i < VisualSlotCount; i++)
                VisualSetUnassignedList.Add(true);
            for (int i = 0; i < ColorSlotCount; i++)
                ColorUnassignedList.Add(true);
        }

        public MVisualSetIndices Clone()
        {
            MVisualSetIndices clone = new MVisualSetIndices();
            clone.VisualSetIndexList = new List<ulong>(VisualSetIndexList);
            clone.VisualSetUnassignedList = new List<bool>(VisualSetUnassignedList);
            clone.ColorIndexList = new List<ulong>(ColorIndexList);
            clone.ColorUnassignedList = new List<bool>(ColorUnassignedList);
            return clone;
        }

        internal unsafe void ToRaw(ls.VisualSetIndices* raw)
        {
            for (int i = 0; i < VisualSlotCount; i++)
            {
                raw->mVisualIndex[i] = (uint)VisualSetIndexList[i];
                raw->mVisualUnassigned[i] = (byte)(VisualSetUnassignedList[i] ? 1 : 0);
            }
            for (int i = 0; i < ColorSlotCount; i++)
            {
                raw->mColorIndex[i] = (uint)ColorIndexList[i];
                raw->mColorUnassigned[i] = (byte)(ColorUnassignedList[i] ? 1 : 0);
            }
        }

        internal static unsafe MVisualSetIndices FromRaw(ls.VisualSetIndices* raw)
        {
            MVisualSetIndices indices = new MVisualSetIndices();
            for (int i = 0; i < VisualSlotCount; i++)
            {
                indices.VisualSetIndexList[i] = raw->mVisualIndex[i];
                indices.VisualSetUnassignedList[i] = raw->mVisualUnassigned[i] != 0;
            }
            for (int i = 0; i < ColorSlotCount; i++)
            {
                indices.ColorIndexList[i] = raw->mColorIndex[i];
                indices.ColorUnassignedList[i] = raw->mColorUnassigned[i] != 0;
            }
            return indices;
        }
    }

    /// <summary>
    /// A visual set as the editor sees it: whether the resource itself may be edited (otherwise
    /// only the indices of an instance are chosen), and the copying of edited data into the
    /// resource.
    /// </summary>
    public class VisualSet
    {
        public VisualSet(bool canEditResource)
        {
            CanEditResource = canEditResource;
        }

        public bool CanEditResource { get; private set; }

        /// <summary>
        /// Makes the resource's visual set the edited one.
        /// </summary>
        public static unsafe void InternalStructToRaw(ls.VisualSetResource* resource, ls.VisualSet* visualSet)
        {
            ls.Globals.VisualSet_Copy(ls.Globals.VisualSetResource_GetVisualSet(resource), visualSet);
        }

        /// <summary>
        /// Makes the resource's default indices the edited ones.
        /// </summary>
        public static unsafe void InternalStructToRawIndices(ls.VisualSetResource* resource, ls.VisualSetIndices* indices)
        {
            *ls.Globals.VisualSetResource_GetIndices(resource) = *indices;
        }
    }

    /// <summary>
    /// What the visual set editor edits: a working copy of the visual set of the resource and the
    /// chosen indices. Indices of an instance (indicesOnly) start from the given indices and are
    /// handed to the callback on save; otherwise they start from the resource's defaults and are
    /// saved into the resource with the set.
    /// </summary>
    public unsafe class VisualSetEditorDialogData
    {
        private readonly VisualSetEditorSaveCallback m_Callback;

        public VisualSetEditorDialogData(VisualSetResource resource, bool indicesOnly)
            : this(resource, indicesOnly, null, null, null)
        {
        }

        public VisualSetEditorDialogData(VisualSetResource resource, bool indicesOnly, string visualResourceId, MVisualSetIndices indices, VisualSetEditorSaveCallback callback)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            Resource = resource;
            VisualSet = new VisualSet(!indicesOnly);
            VisualResourceID = visualResourceId;
            DebugName = resource.Name;
            m_Callback = callback;

            ls.VisualSetResource* raw = (ls.VisualSetResource*)resource.GetResource();
            InternalVisualSet = ls.Globals.VisualSet_Create();
            InternalVisualSetIndices = ls.Globals.VisualSetIndices_Create();
            if (raw != null)
            {
                ls.Globals.VisualSet_Copy(InternalVisualSet, ls.Globals.VisualSetResource_GetVisualSet(raw));
                *InternalVisualSetIndices = *ls.Globals.VisualSetResource_GetIndices(raw);
            }
            if (indices != null)
                indices.ToRaw(InternalVisualSetIndices);
            VisualSetIndices = MVisualSetIndices.FromRaw(InternalVisualSetIndices);
        }

        public VisualSetResource Resource { get; private set; }

        public VisualSet VisualSet { get; private set; }

        /// <summary>
        /// The visual resource the set is previewed on (may be null).
        /// </summary>
        public string VisualResourceID { get; private set; }

        /// <summary>
        /// The name the engine reports problems applying the set under.
        /// </summary>
        public string DebugName { get; private set; }

        public MVisualSetIndices VisualSetIndices { get; private set; }

        public ls.VisualSet* InternalVisualSet { get; private set; }

        public ls.VisualSetIndices* InternalVisualSetIndices { get; private set; }

        /// <summary>
        /// Hands a copy of the chosen indices to the callback.
        /// </summary>
        public void SaveVisualSetIndices()
        {
            if (m_Callback != null)
                m_Callback(VisualSetIndices.Clone());
        }
    }
}
