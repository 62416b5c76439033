// Stand-in for the engine type ls::GameObjectTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes, and the place of a level's template (position, rotation in
// degrees, scale).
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
        public Vector3 mTranslate;
        public Vector3 mRotate;
        public float mScale;

        public sbyte* Name
        {
            get { return mName.mData; }
        }

        public FixedString* GetName()
        {
            fixed (FixedString* name = &mName)
                return name;
        }

        /// <summary>
        /// The template as a level template; null when it is none (its type id is not
        /// "LevelTemplate").
        /// </summary>
        public static LevelTemplate* GetLevelTemplate(GameObjectTemplate* template)
        {
            if (template == null || template->mTypeId.mData == null)
                return null;
            return new string(template->mTypeId.mData) == "LevelTemplate" ? (LevelTemplate*)template : null;
        }

        public static FixedString* GetTypeId(GameObjectTemplate* template)
        {
            return &template->mTypeId;
        }
    }
}
