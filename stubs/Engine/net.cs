// Stand-in for the engine's network namespace net: community (UGC) file types the editor's
// publishing reads.
namespace net
{
    public enum ECommunityFileType : sbyte
    {
        First = 0,
        Microtransaction = 1,
        Collection = 2,
        Art = 3,
        Video = 4,
        Screenshot = 5,
        Game = 6,
        Software = 7,
        Concept = 8,
        WebGuide = 9,
        IntegratedGuide = 10,
    }

    public enum EUGCVisibility : sbyte
    {
        Public = 0,
        FriendsOnly = 1,
        Private = 2,
    }

    public unsafe struct UGCFile
    {
        public ulong Id;
        public ECommunityFileType FileType;
        public EUGCVisibility Visibility;
    }
}
