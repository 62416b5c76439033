// Stand-in for the engine's module (ls::Module): the settings of one mod of the data folder, its
// name, folder, identifier and type, and the modules and data packs it depends on.
namespace ls
{
    public unsafe struct Module
    {
        public STDWString mName;
        public STDWString mFolder;
        public STDWString mType;
        public FixedString mGUID;
        public int mIsStandard;
    }
}
