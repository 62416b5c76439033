using System.Runtime.InteropServices;

// Stand-in for the engine glue this assembly calls for its resources (native helpers of the
// host): each member hands on to the engine stand-in (stubs/Engine).
namespace DortaLor
{
    internal static unsafe class NativeMethods
    {
        public static char* GetResourceName(ls.Resource* resource)
        {
            return ls_sr.ls.ResourceManaged.getUKeyname(resource);
        }

        public static char* GetChars(char* str)
        {
            return str;
        }

        public static bool IsLoaded(ls.DeferredLoadableResource* resource)
        {
            return resource->mLoaded;
        }

        public static void Load(ls.DeferredLoadableResource* resource, ls.ResourceManager* manager)
        {
            resource->mLoaded = true;
        }

        public static void Unload(ls.DeferredLoadableResource* resource, ls.ResourceManager* manager)
        {
            resource->mLoaded = false;
        }

        /// <summary>
        /// Rereads the blueprint from its source file; the engine keeps its contents.
        /// </summary>
        public static void ReloadFromSource(ls.AnimationBlueprintResource* resource)
        {
        }

        public static ls.AnimationSet* GetAnimationSet(ls.AnimationSetResource* resource)
        {
            return &resource->mAnimationSet;
        }

        public static ls.STDString* GetLastUsedPreviewVisual(ls.VisualSetResource* resource)
        {
            return &resource->mLastUsedPreviewVisual;
        }

        public static sbyte* GetCString(ls.STDString* str)
        {
            return str->c_str();
        }

        public static void DeletePath(ls.Path* path, uint flags)
        {
            Marshal.FreeHGlobal((System.IntPtr)path);
        }
    }
}
