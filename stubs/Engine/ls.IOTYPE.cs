// Stand-in for the engine enumeration ls::IOTYPE.
namespace ls
{
    public enum IOTYPE
    {
        IOTYPE_READ,
        IOTYPE_WRITE,
    }
}
