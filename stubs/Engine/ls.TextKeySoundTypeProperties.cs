// Stand-in for the engine type ls::TextKeySoundTypeProperties: the sound event a text key plays.
namespace ls
{
    public unsafe struct TextKeySoundTypeProperties
    {
        public STDString Event;
    }
}
