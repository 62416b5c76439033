// Stand-in for the engine's accessor functions (namespace ls_sr::ls) that read the fields of a
// resource: its name, package and source file, kept by ls.Globals.
namespace ls_sr.ls
{
    public static unsafe class ResourceManaged
    {
        public static bool getBActive(global::ls.Resource* resource)
        {
            return global::ls.Globals.Record(resource).Active;
        }

        /// <summary>
        /// The key of the source file; the resource stands for it.
        /// </summary>
        public static global::ls.Resource* getManager(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getUKey(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getFileKey(global::ls.Resource* resource)
        {
            return resource;
        }

        public static global::ls.Resource* getPackage(global::ls.Resource* resource)
        {
            return resource;
        }

        public static char* getPackageName(global::ls.Resource* package)
        {
            return global::ls.Globals.Record(package).Package;
        }

        public static char* getUKeyname(global::ls.Resource* resource)
        {
            return global::ls.Globals.Record(resource).Name;
        }
    }

    public static unsafe class sdk_manager_ResourceUKeyManaged
    {
        public static char* getSource(global::ls.Resource* key)
        {
            return global::ls.Globals.Record(key).Source;
        }

        public static char* getUKeyname(global::ls.Resource* key)
        {
            return global::ls.Globals.Record(key).Name;
        }
    }

    public static unsafe class TextureResourceManaged
    {
        public static char* GetUKeyname(global::ls.TextureResource* texture)
        {
            return global::ls.Globals.Record(&texture->Resource).Name;
        }

        public static global::ls.TextureResource.ETextureResource_Type getIs(global::ls.TextureResource* texture)
        {
            return texture->mType;
        }

        public static bool Streaming(global::ls.TextureResource* texture)
        {
            return texture->mStreaming;
        }

        public static void setStreaming(global::ls.TextureResource* texture, bool streaming)
        {
            texture->mStreaming = streaming;
        }
    }

    public static unsafe class SoundResourceManaged
    {
        public static char* getUKeyname(global::ls.SoundResource* sound)
        {
            return global::ls.Globals.Record(&sound->Resource).Name;
        }

        public static char* getBankFilename(global::ls.SoundResource* sound)
        {
            if (sound->mBankFilename == null)
                sound->mBankFilename = global::ls.Globals.AllocWide(string.Empty);
            return sound->mBankFilename;
        }

        public static uint getEventID(global::ls.SoundResource* sound)
        {
            return sound->mEventID;
        }

        public static bool getPreload(global::ls.SoundResource* sound)
        {
            return sound->mPreload;
        }
    }

    public static unsafe class PhysicsResourceManaged
    {
        public static char* getUKeyname(global::ls.PhysicsResource* physics)
        {
            return global::ls.Globals.Record(&physics->Resource).Name;
        }

        public static bool getbCreatedFromFile(global::ls.PhysicsResource* physics)
        {
            return physics->mCreatedFromFile;
        }
    }

    public static unsafe class AnimationResourceManaged
    {
        public static char* GetUKeyname(global::ls.AnimationResource* animation)
        {
            return global::ls.Globals.Record(&animation->Resource).Name;
        }
    }

    public static unsafe class VisualResourceManaged
    {
        public static char* GetUKeyname(global::ls.VisualResource* visual)
        {
            return global::ls.Globals.Record(&visual->Resource).Name;
        }

        /// <summary>
        /// The visual's attachments; the stand-in's visuals have none.
        /// </summary>
        public static global::ls.lu* GetAttachments(global::ls.VisualResource* visual)
        {
            global::ls.lu* attachments = (global::ls.lu*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(global::ls.lu));
            attachments->mCount = 0;
            attachments->mpDescs = null;
            return attachments;
        }
    }

    public static unsafe class ResourceManagerManaged
    {
        /// <summary>
        /// The index of the resource of that name, or -1.
        /// </summary>
        public static int GetResourceIndex(global::ls.ResourceManager* manager, char* name)
        {
            string key = new string(name);
            for (int i = 0; i < global::ls.Globals.s_Resources.Count; ++i)
            {
                if (new string(global::ls.Globals.s_Resources[i].Name) == key)
                    return i;
            }
            return -1;
        }

        public static void SetResourceStreaming(global::ls.ResourceManager* manager, int index, bool streaming)
        {
        }
    }

    public static unsafe class FixedStringManaged
    {
        public static sbyte* GetString(sbyte* fixedString)
        {
            return ((global::ls.FixedString*)fixedString)->mData;
        }
    }

    public static unsafe class STDStringManaged
    {
        public static sbyte* c_str(global::ls.STDString* str)
        {
            return str->c_str();
        }
    }
}
