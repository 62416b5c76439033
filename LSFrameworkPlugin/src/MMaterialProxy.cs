/*
 * Plain data records describing rendering resources: materials, models, shaders and textures. Each
 * class keeps private backing fields behind read/write properties, with no validation, events or
 * shared state, so whatever a caller sets is exactly what later readers get. Each record carries
 * an identity (an Id, a Name, or both), a RefCount, and size or count figures for its resource
 * kind. Nothing here fills the records in, so the meaning of each value comes from whoever
 * populates them.
 */
using System.IO;
using System.Windows.Forms;
using System.Windows.Interop;
using System.IO.Ports;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Material record keyed by a string Id, unlike the shader and texture records, whose Id is a
    /// 64-bit number.
    /// </summary>
    public class MMaterialInfo
    {
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// Every record's RefCount is a plain uint field. Nothing here increments or decrements it,
        /// so whoever owns the record keeps it current.
        /// </summary>
        public uint RefCount
        {
            get { return m_RefCount; }
            set { m_RefCount = value; }
        }

        /// <summary>
        /// Stored as ulong while RefCount is uint, so this count can go beyond the 32-bit range
        /// that bounds the other counters.
        /// </summary>
        public ulong TextureMapCount
        {
            get { return m_TextureMapCount; }
            set { m_TextureMapCount = value; }
        }

        private string m_Id;
        private uint m_RefCount;
        private ulong m_TextureMapCount;
    }

    /// <summary>
    /// Model record identified by Name only; it has no Id property.
    /// </summary>
    public class MModelInfo
    {
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public uint RefCount
        {
            get { return m_RefCount; }
            set { m_RefCount = value; }
        }

        public uint VertexCount
        {
            get { return m_VertexCount; }
            set { m_VertexCount = value; }
        }

        public uint TriangleCount
        {
            get { return m_TriangleCount; }
            set { m_TriangleCount = value; }
        }

        /// <summary>
        /// Vertex and index buffer sizes are uint, so each is capped at 4,294,967,295.
        /// </summary>
        public uint VertexBufferSize
        {
            get { return m_VertexBufferSize; }
            set { m_VertexBufferSize = value; }
        }

        public uint IndexBufferSize
        {
            get { return m_IndexBufferSize; }
            set { m_IndexBufferSize = value; }
        }

        private string m_Name;
        private uint m_RefCount;
        private uint m_VertexCount;
        private uint m_TriangleCount;
        private uint m_VertexBufferSize;
        private uint m_IndexBufferSize;
    }

    /// <summary>
    /// Shader record with a numeric Id as well as a Name and Path. The vertex and pixel sampler
    /// figures are kept apart from the combined SamplerCount, and nothing here checks that they add
    /// up.
    /// </summary>
    public class MShaderInfo
    {
        public ulong Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public uint RefCount
        {
            get { return m_RefCount; }
            set { m_RefCount = value; }
        }

        public uint VertexInstructionCount
        {
            get { return m_VertexInstructionCount; }
            set { m_VertexInstructionCount = value; }
        }

        public uint PixelInstructionCount
        {
            get { return m_PixelInstructionCount; }
            set { m_PixelInstructionCount = value; }
        }

        public uint ConstantCount
        {
            get { return m_ConstantCount; }
            set { m_ConstantCount = value; }
        }

        public uint SamplerCount
        {
            get { return m_SamplerCount; }
            set { m_SamplerCount = value; }
        }

        public uint VertexSamplerCount
        {
            get { return m_VertexSamplerCount; }
            set { m_VertexSamplerCount = value; }
        }

        public uint PixelSamplerCount
        {
            get { return m_PixelSamplerCount; }
            set { m_PixelSamplerCount = value; }
        }

        private ulong m_Id;
        private string m_Name;
        private string m_Path;
        private uint m_RefCount;
        private uint m_VertexInstructionCount;
        private uint m_PixelInstructionCount;
        private uint m_ConstantCount;
        private uint m_SamplerCount;
        private uint m_VertexSamplerCount;
        private uint m_PixelSamplerCount;
    }

    /// <summary>
    /// Texture record. Width, Height, FileSize and ByteSize are independent fields, with no check
    /// tying ByteSize to the dimensions.
    /// </summary>
    public class MTextureInfo
    {
        public ulong Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public uint RefCount
        {
            get { return m_RefCount; }
            set { m_RefCount = value; }
        }

        public uint Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public uint Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public uint FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        public uint ByteSize
        {
            get { return m_ByteSize; }
            set { m_ByteSize = value; }
        }

        private ulong m_Id;
        private string m_Path;
        private string m_Name;
        private uint m_RefCount;
        private uint m_Width;
        private uint m_Height;
        private uint m_FileSize;
        private uint m_ByteSize;
    }
}
