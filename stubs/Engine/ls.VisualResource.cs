using System.Runtime.InteropServices;

// Stand-in for the engine's visual resource (ls::VisualResource): the resource part lies 4 bytes
// into the object; it keeps the distances of its levels of detail.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct VisualResource
    {
        public const int MaxLODs = 8;

        [FieldOffset(4)]
        public Resource Resource;
        [FieldOffset(8)]
        public int mLODCount;
        [FieldOffset(12)]
        public fixed float mLODDistances[MaxLODs];

        public void Clear()
        {
            mLODCount = 0;
        }

        /// <summary>
        /// Appends a level of detail; distances past the last slot are dropped.
        /// </summary>
        public void SetLODDistance(float distance)
        {
            if (mLODCount < MaxLODs)
            {
                mLODDistances[mLODCount] = distance;
                mLODCount++;
            }
        }

        public int GetLODCount()
        {
            return mLODCount;
        }

        public float GetLODDistance(int index)
        {
            return mLODDistances[index];
        }
    }
}
