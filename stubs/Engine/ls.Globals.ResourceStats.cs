using System;
using System.Collections.Generic;
using System.IO;

// Stand-in for the renderer's resource statistics (what the engine reports of the textures,
// models, shaders and materials it holds). No renderer runs here: every texture, visual and
// material resource added to the stand-in's banks counts as loaded once, a texture with the size
// of its source file; GPU figures (dimensions, buffers, instructions) are 0 and no shader is
// ever loaded.
namespace ls
{
    public struct TextureStats
    {
        public ulong Id;
        public string Path;
        public string Name;
        public uint RefCount;
        public uint Width;
        public uint Height;
        public uint FileSize;
        public uint ByteSize;
    }

    public struct ModelStats
    {
        public string Name;
        public uint RefCount;
        public uint VertexCount;
        public uint TriangleCount;
        public uint VertexBufferSize;
        public uint IndexBufferSize;
    }

    public struct ShaderStats
    {
        public ulong Id;
        public string Name;
        public string Path;
        public uint RefCount;
        public uint VertexInstructionCount;
        public uint PixelInstructionCount;
        public uint ConstantCount;
        public uint SamplerCount;
        public uint VertexSamplerCount;
        public uint PixelSamplerCount;
    }

    public struct MaterialStats
    {
        public Guid Id;
        public uint RefCount;
        public ulong TextureMapCount;
    }

    public static unsafe partial class Globals
    {
        private static IEnumerable<ResourceRecord> LoadedRecords(EResourceType type)
        {
            foreach (ResourceRecord record in s_Resources)
            {
                if (record.Active && record.Type == type)
                    yield return record;
            }
        }

        public static List<TextureStats> ResourceManager_GetTextureStats(ResourceManager* manager)
        {
            var stats = new List<TextureStats>();
            foreach (ResourceRecord record in LoadedRecords(EResourceType.TEXTURE))
            {
                string source = new string(record.Source);
                var fileInfo = new FileInfo(source);
                stats.Add(new TextureStats
                {
                    Id = BitConverter.ToUInt64(record.Id.ToByteArray(), 0),
                    Path = source,
                    Name = new string(record.Name),
                    RefCount = 1,
                    FileSize = fileInfo.Exists ? (uint)fileInfo.Length : 0
                });
            }
            return stats;
        }

        public static List<ModelStats> ResourceManager_GetModelStats(ResourceManager* manager)
        {
            var stats = new List<ModelStats>();
            foreach (ResourceRecord record in LoadedRecords(EResourceType.VISUAL))
                stats.Add(new ModelStats { Name = new string(record.Name), RefCount = 1 });
            return stats;
        }

        public static List<ShaderStats> ResourceManager_GetShaderStats(ResourceManager* manager)
        {
            return new List<ShaderStats>();
        }

        public static List<MaterialStats> ResourceManager_GetMaterialStats(ResourceManager* manager)
        {
            var stats = new List<MaterialStats>();
            foreach (ResourceRecord record in LoadedRecords(EResourceType.MATERIAL))
                stats.Add(new MaterialStats { Id = record.Id, RefCount = 1 });
            return stats;
        }
    }
}
