// Stand-in for the engine type ls::GameObjectTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct GameObjectTemplate
    {
        private int m_Id;
        public FixedString mName;
        public FixedString mLevelName;
        public FixedString mFileName;
        public FixedString mRootTemplate;
        public FixedString mVisualID;
        public FixedString mPhysicsID;
        public uint mFlags;
        public uint mGroupID;
        public int mAlphaChannels;
        public bool mCastShadow;
        public bool mReceiveDecal;
        public bool mReflecting;
        public bool mShadowProxy;
        public bool mAllowReceiveDecalWhenAnimated;
        public FixedString mTypeId;
        public bool mGlobal;

        public sbyte* Name
        {
            get { return mName.mData; }
        }

        public FixedString* GetName()
        {
            fixed (FixedString* name = &mName)
                return name;
        }

        public static FixedString* GetTypeId(GameObjectTemplate* template)
        {
            return &template->mTypeId;
        }
    }
}
