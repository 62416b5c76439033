// Stand-in for the engine type ls::GameObjectTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes, and the place of a level's template (position, rotation in
// degrees, scale). An object knows the level template it came in with by its level.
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
        /// The level template that the template's object came in with: the one placed in a level
        /// whose sub-level is the object's level; null when there is none.
        /// </summary>
        public static LevelTemplate* GetLevelTemplate(GameObjectTemplate* template)
        {
            if (template == null || template->mLevelName.mData == null)
                return null;
            return Globals.LevelTemplate_FindBySubLevel(new string(template->mLevelName.mData));
        }

        public static FixedString* GetTypeId(GameObjectTemplate* template)
        {
            return &template->mTypeId;
        }
    }
}
