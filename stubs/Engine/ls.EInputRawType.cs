// Stand-in for the engine enumeration ls::EInputRawType.
namespace ls
{
    public enum EInputRawType
    {
        Mouse,
        Keyboard,
    }
}
