using System.Runtime.InteropServices;

// Stand-in for the engine's texture resource (ls::TextureResource): the resource part lies 4
// bytes in; it keeps the texture's kind and whether it streams.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct TextureResource
    {
        [FieldOffset(4)]
        public Resource Resource;
        [FieldOffset(8)]
        public ETextureResource_Type mType;
        [FieldOffset(12)]
        public bool mStreaming;

        public enum ETextureResource_Type
        {
            Texture2D,
            CubeMap,
            VirtualTexture2D,
        }
    }
}
