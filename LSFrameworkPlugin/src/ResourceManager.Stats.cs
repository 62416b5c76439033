/*
 * Copies the engine's per-resource statistics into managed info objects for display. Each Collect
 * method asks the engine's resource manager, reached through LSFrameworkInstances, for one kind of
 * stats and maps every record field by field into a new list. Every call builds a fresh snapshot
 * that does not follow later engine changes. The methods share no state, so they can run in any
 * order. unsafe is needed because the resource manager is handled as a native pointer.
 */
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// What the engine reports of the textures, models, shaders and materials it holds, for the
    /// resource usage panel.
    /// </summary>
    public partial class ResourceManager
    {
        public static unsafe List<MTextureInfo> CollectTextureStats()
        {
            var result = new List<MTextureInfo>();
            // Each engine record is read once. When the engine reports no textures the result is
            // an empty list, never null.
            foreach (ls.TextureStats stats in ls.Globals.ResourceManager_GetTextureStats(LSFrameworkInstances.GetResourceManager()))
            {
                // FileSize and ByteSize are copied separately, as the engine reports them; nothing
                // here relates one to the other.
                result.Add(new MTextureInfo
                {
                    Id = stats.Id,
                    Path = stats.Path,
                    Name = stats.Name,
                    RefCount = stats.RefCount,
                    Width = stats.Width,
                    Height = stats.Height,
                    FileSize = stats.FileSize,
                    ByteSize = stats.ByteSize
                });
            }
            return result;
        }

        public static unsafe List<MModelInfo> CollectModelStats()
        {
            var result = new List<MModelInfo>();
            // Vertex and index buffer sizes are copied as reported; no totals are computed here.
            foreach (ls.ModelStats stats in ls.Globals.ResourceManager_GetModelStats(LSFrameworkInstances.GetResourceManager()))
            {
                result.Add(new MModelInfo
                {
                    Name = stats.Name,
                    RefCount = stats.RefCount,
                    VertexCount = stats.VertexCount,
                    TriangleCount = stats.TriangleCount,
                    VertexBufferSize = stats.VertexBufferSize,
                    IndexBufferSize = stats.IndexBufferSize
                });
            }
            return result;
        }

        public static unsafe List<MShaderInfo> CollectShaderStats()
        {
            var result = new List<MShaderInfo>();
            // Vertex and pixel instruction and sampler counts stay in separate fields; nothing
            // here adds them together.
            foreach (ls.ShaderStats stats in ls.Globals.ResourceManager_GetShaderStats(LSFrameworkInstances.GetResourceManager()))
            {
                result.Add(new MShaderInfo
                {
                    Id = stats.Id,
                    Name = stats.Name,
                    Path = stats.Path,
                    RefCount = stats.RefCount,
                    VertexInstructionCount = stats.VertexInstructionCount,
                    PixelInstructionCount = stats.PixelInstructionCount,
                    ConstantCount = stats.ConstantCount,
                    SamplerCount = stats.SamplerCount,
                    VertexSamplerCount = stats.VertexSamplerCount,
                    PixelSamplerCount = stats.PixelSamplerCount
                });
            }
            return result;
        }

        /// <summary>
        /// A material's Id is its resource GUID as a string.
        /// </summary>
        public static unsafe List<MMaterialInfo> CollectMaterialStats()
        {
            var result = new List<MMaterialInfo>();
            foreach (ls.MaterialStats stats in ls.Globals.ResourceManager_GetMaterialStats(LSFrameworkInstances.GetResourceManager()))
            {
                result.Add(new MMaterialInfo
                {
                    Id = stats.Id.ToString(),
                    RefCount = stats.RefCount,
                    TextureMapCount = stats.TextureMapCount
                });
            }
            return result;
        }
    }
}
