/*
 * Builds sound-project XML for dialog banks and events, and supplies low-level helpers that work
 * on native engine structures through fixed byte offsets. The XML writers share an XmlDocument, a
 * Stack<XmlNode> and a ref currentNode, and pair each EnterOrCreateElement call with a later
 * stack.Pop that resets currentNode. WriteSoundBankNode leaves its two levels open, so
 * WriteExclusionLists must follow it to close them. The array helpers read a data pointer at
 * offset 0, a capacity at 4 and a size at 8, and grow the buffer before they write a slot.
 * GetVoices and the two JSON readers turn speaker, greeting and priority data into managed
 * collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using EoCPlugin;
using GameObjects;
using l;
using DortaLor;
using Newtonsoft.Json;

internal partial class Module1
{
    /// <summary>
    /// ThisCall imports below take the native object as their first pointer argument, while Cdecl
    /// imports are plain functions.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void AllocatorFree(GlobalAllocator* p0, void* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern GlobalAllocator* GetGlobalAllocator();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void ReleaseMemory(void* p0, DLHeap* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0, DLHeap* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern sbyte* GetFixedStringChars(FixedString* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern FixedString* AssignFixedString(FixedString* p0, FixedString* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void ReleaseMemory(void* p0, uint p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyFixedString(FixedString* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void DestroyStdString(STDString* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern STDString* AssignStdString(STDString* p0, STDString* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern STDString* AssignStdString(STDString* p0, sbyte* p1);

    /// <summary>
    /// Writes one Action under the current node with an ElementList, an Element and an ObjectRef to
    /// soundName nested inside, then pops all four levels so currentNode returns to the node it had
    /// on entry.
    /// </summary>
    internal static void WriteActionEntry(l.WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string type, string soundName, string soundID)
    {
        // Attributes are appended only when EnterOrCreateElement returns true, so an Action
        // already present under the same Name keeps its existing ID and other attributes.
        if (EnterOrCreateElement(file, stack, "Action", ref currentNode, "Name", type))
        {
            XmlAttribute nameAttribAction = file.CreateAttribute("Name");
            nameAttribAction.Value = type;
            currentNode.Attributes.Append(nameAttribAction);

            XmlAttribute idAttribAction = file.CreateAttribute("ID");
            // ID and ShortID come fresh from the generator for each newly written Action, so
            // writing the same output twice gives different identifiers.
            idAttribAction.Value = DialogWwiseFileGenerator.GenerateID();
            currentNode.Attributes.Append(idAttribAction);

            XmlAttribute shortIDAttrib = file.CreateAttribute("ShortID");
            shortIDAttrib.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(shortIDAttrib);

            XmlAttribute typeAttrib = file.CreateAttribute("Type");
            typeAttrib.Value = type;
            currentNode.Attributes.Append(typeAttrib);

            XmlAttribute scopeAttrib = file.CreateAttribute("Scope");
            scopeAttrib.Value = "One";
            currentNode.Attributes.Append(scopeAttrib);

            XmlAttribute globalAttrib = file.CreateAttribute("Global");
            globalAttrib.Value = "false";
            currentNode.Attributes.Append(globalAttrib);
        }

        // ElementList and Element are entered with no match attribute, so no name lookup picks
        // among several of them.
        EnterOrCreateElement(file, stack, "ElementList", ref currentNode, null, null);

        if (EnterOrCreateElement(file, stack, "Element", ref currentNode, null, null))
        {
            XmlAttribute idAttribElement = file.CreateAttribute("ID");
            idAttribElement.Value = DialogWwiseFileGenerator.GenerateID();
            currentNode.Attributes.Append(idAttribElement);

            XmlAttribute globalAttribElement = file.CreateAttribute("Global");
            globalAttribElement.Value = "false";
            currentNode.Attributes.Append(globalAttribElement);
        }

        // The ObjectRef points at the sound by name and ID and takes its WorkUnitID from the audio
        // work unit of desc.
        if (EnterOrCreateElement(file, stack, "ObjectRef", ref currentNode, "Name", soundName))
        {
            XmlAttribute nameAttribObjectRef = file.CreateAttribute("Name");
            nameAttribObjectRef.Value = soundName;
            currentNode.Attributes.Append(nameAttribObjectRef);

            XmlAttribute refIDAttrib = file.CreateAttribute("ID");
            refIDAttrib.Value = soundID;
            currentNode.Attributes.Append(refIDAttrib);

            XmlAttribute workUnitID = file.CreateAttribute("WorkUnitID");
            workUnitID.Value = desc.m_AudioWorkUnit;
            currentNode.Attributes.Append(workUnitID);
        }

        // Four pops balance the four EnterOrCreateElement calls above; a missing pop would leave
        // later siblings nested inside this Action.
        currentNode = stack.Pop();  // Close the ObjectRef node
        currentNode = stack.Pop();  // Close the Element node
        currentNode = stack.Pop();  // Close the ElementList node
        currentNode = stack.Pop();  // Close the Action node
    }

    /// <summary>
    /// Writes an Event keyed by eventName with a ChildrenList that holds an optional Stop action
    /// and a Play action, then closes both levels.
    /// </summary>
    internal static void WriteEventNode(l.WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string eventName, string eventID, string playName, string playID, string stopName, string stopID)
    {
        if (EnterOrCreateElement(file, stack, "Event", ref currentNode, "Name", eventName))
        {
            XmlAttribute nameAttribObjectRef = file.CreateAttribute("Name");
            nameAttribObjectRef.Value = eventName;
            currentNode.Attributes.Append(nameAttribObjectRef);

            XmlAttribute refIDAttrib = file.CreateAttribute("ID");
            refIDAttrib.Value = eventID;
            currentNode.Attributes.Append(refIDAttrib);
        }

        EnterOrCreateElement(file, stack, "ChildrenList", ref currentNode, null, null);

        // When stopName is non-null, the Stop action is written before Play; stopID is read only
        // in that case.
        if (stopName != null)
        {
            WriteActionEntry(desc, file, stack, ref currentNode, "Stop", stopName, stopID);
        }

        WriteActionEntry(desc, file, stack, ref currentNode, "Play", playName, playID);

        // These two pops match the Event and ChildrenList entries; each WriteActionEntry call has
        // already balanced its own four.
        currentNode = stack.Pop();  // Close the ChildrenList node
        currentNode = stack.Pop();  // Close the Event node
    }

    /// <summary>
    /// Enters a SoundBank keyed by name and then its ObjectInclusionList, and leaves both open so
    /// callers can add event references before calling WriteExclusionLists.
    /// </summary>
    internal static void WriteSoundBankNode(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name)
    {
        if (EnterOrCreateElement(file, stack, "SoundBank", ref currentNode, "Name", name))
        {
            XmlAttribute nameAttribution = file.CreateAttribute("Name");
            nameAttribution.Value = name;
            currentNode.Attributes.Append(nameAttribution);

            XmlAttribute idAttribution = file.CreateAttribute("ID");
            idAttribution.Value = DialogWwiseFileGenerator.GenerateID();
            currentNode.Attributes.Append(idAttribution);
        }

        EnterOrCreateElement(file, stack, "ObjectInclusionList", ref currentNode, null, null);
    }

    /// <summary>
    /// Closes the ObjectInclusionList left open by WriteSoundBankNode, writes empty
    /// ObjectExclusionList and GameSyncExclusionList siblings, then closes the SoundBank. The stack
    /// depth ends where it stood before WriteSoundBankNode.
    /// </summary>
    internal static void WriteExclusionLists(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode)
    {
        currentNode = stack.Pop();  // ObjectInclusionList

        EnterOrCreateElement(file, stack, "ObjectExclusionList", ref currentNode, null, null);

        currentNode = stack.Pop();  // ObjectExclusionList

        EnterOrCreateElement(file, stack, "GameSyncExclusionList", ref currentNode, null, null);

        currentNode = stack.Pop();  // GameSyncExclusionList

        currentNode = stack.Pop();  // SoundBank
    }

    /// <summary>
    /// Adds one ObjectRef to an event inside the open inclusion list and pops it straight away, so
    /// it can be called once per event.
    /// </summary>
    internal static void WriteEventReference(l.WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string eventName, string eventID)
    {
        if (EnterOrCreateElement(file, stack, "ObjectRef", ref currentNode, "Name", eventName))
        {
            XmlAttribute nameAttribution = file.CreateAttribute("Name");
            nameAttribution.Value = eventName;
            currentNode.Attributes.Append(nameAttribution);

            XmlAttribute refIDAttrib = file.CreateAttribute("ID");
            refIDAttrib.Value = eventID;
            currentNode.Attributes.Append(refIDAttrib);

            XmlAttribute workUnitID = file.CreateAttribute("WorkUnitID");
            // This uses the event work unit of desc, whereas action ObjectRefs use the audio work
            // unit.
            workUnitID.Value = desc.m_EventWorkUnit;
            currentNode.Attributes.Append(workUnitID);

            XmlAttribute filterAttrib = file.CreateAttribute("Filter");
            filterAttrib.Value = "7";
            currentNode.Attributes.Append(filterAttrib);

            XmlAttribute originAttrib = file.CreateAttribute("Origin");
            originAttrib.Value = "Manual";
            currentNode.Attributes.Append(originAttrib);
        }

        currentNode = stack.Pop();  // Close the ObjectRef node
    }

    /// <summary>
    /// Fills outList with the distinct voice names of every speaker in the split list, keeping the
    /// order in which they first appear. Entries that start with GROUP_ expand to all speakers in
    /// that group.
    /// </summary>
    internal static void GetVoices(string speakers, List<string> outList)
    {
        outList.Clear();

        // The speakers argument must not be null, because Split is called on it directly.
        var speakersArray = speakers.Split(MSpeakerList.SPEAKER_SPLIT_STRING_CHAR);
        for (int i = 0; i < speakersArray.Length; i++)
        {
            var item = speakersArray[i];
            if (!String.IsNullOrEmpty(item))
            {
                // An unknown group name yields null and adds nothing; a speaker with no voice is
                // skipped the same way.
                if (item.StartsWith("GROUP_"))
                {
                    EoCPlugin.SpeakerGroup group = MSpeakerManager.Instance.GetSpeakerGroup(item);
                    if (group != null)
                    {
                        foreach (var speaker in group.Speakers)
                        {
                            var voice2 = MSpeakerManager.Instance.GetVoiceForSpeaker(speaker);
                            // The Contains check removes duplicates. If a plain speaker and a
                            // group member map to the same voice, the name is listed once.
                            if (voice2 != null && !outList.Contains(voice2.Name))
                            {
                                outList.Add(voice2.Name);
                            }
                        }
                    }
                }
                else
                {
                    EoCPlugin.Voice voice = MSpeakerManager.Instance.GetVoiceForSpeaker(item);
                    if (voice != null && !outList.Contains(voice.Name))
                    {
                        outList.Add(voice.Name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the whole file as JSON that maps each key to an array of strings.
    /// </summary>
    internal static Dictionary<string, string[]> ParseWwiseGreetingFile(string path)
    {
        // If the path cannot be opened, the StreamReader constructor throws.
        StreamReader reader = new StreamReader(path);
        if (reader != null)
        {
            var text = reader.ReadToEnd();
            reader.Close();
            return JsonConvert.DeserializeObject<Dictionary<string, string[]>>(text);
        }
        return null;
    }

    /// <summary>
    /// Reads the whole file as JSON that maps each name to an ESoundPriority value.
    /// </summary>
    internal static Dictionary<string, l.ESoundPriority> ParseAudioPriorityFile(string path)
    {
        StreamReader reader = new StreamReader(path);
        if (reader != null)
        {
            var text = reader.ReadToEnd();
            reader.Close();
            return JsonConvert.DeserializeObject<Dictionary<string, l.ESoundPriority>>(text);
        }
        return null;
    }

    /// <summary>
    /// Copies only the single byte at offset 4 and leaves every other byte of target as it was.
    /// </summary>
    internal static unsafe SoundManager.BankInfo* CopyBankFlags(SoundManager.BankInfo* target, SoundManager.BankInfo* source)
    {
        *((byte*)target + 4) = *((byte*)source + 4);
        return target;
    }

    internal static unsafe void DestroyBankLoadDesc(SoundManager.BankLoadDesc* desc)
    {
        DestroyStdString((STDString*)desc);
    }

    /// <summary>
    /// Calls hdo on the map, then frees the block whose pointer sits at offset 4 through the global
    /// allocator.
    /// </summary>
    internal static unsafe void DisposeMapHandle(MapHandle* handle)
    {
        hdo((HashMap*)handle);
        // The bucket pointer is read after hdo returns, so the value freed is whatever sits at
        // offset 4 at that moment.
        void* buckets = *(void**)((byte*)handle + 4);
        AllocatorFree(GetGlobalAllocator(), buckets);
    }

    internal static unsafe void DisposeHashMap(HashMap* map)
    {
        hdo(map);
        void* buckets = *(void**)((byte*)map + 4);
        AllocatorFree(GetGlobalAllocator(), buckets);
    }

    /// <summary>
    /// Appends a copy of element to a native array of 32-byte entries and returns the index it was
    /// stored at.
    /// </summary>
    internal static unsafe uint AppendBankLoadDesc(DynamicArray* array, SoundManager.BankLoadDesc* element)
    {
        uint capacity = *(uint*)((byte*)array + 4);
        // The array grows only when size equals capacity. For example, with capacity 4 and size 4,
        // hdt receives 8.
        if (*(uint*)((byte*)array + 8) == capacity)
        {
            uint newCapacity;
            if (capacity > 0u)
            {
                newCapacity = capacity << 1;
            }
            else
            {
                // An empty array with capacity 0 grows to 1, because doubling 0 would give 0.
                newCapacity = 1u;
            }
            hdt(array, newCapacity);
        }

        uint index = *(uint*)((byte*)array + 8);
        // Entries are 32 bytes apart. With index 4 the slot starts 128 bytes past the data
        // pointer.
        SoundManager.BankLoadDesc* slot = (SoundManager.BankLoadDesc*)(*(byte**)array + index * 32u);
        // The string at the start of the entry is assigned through the native call, and the byte
        // at offset 28 is then copied. The size rises by one only after both writes.
        AssignStdString((STDString*)slot, (STDString*)element);
        *((byte*)slot + 28) = *((byte*)element + 28);
        *(uint*)((byte*)array + 8) += 1;
        return index;
    }

    /// <summary>
    /// Copies the same two parts as AppendBankLoadDesc, the string at offset 0 and the byte at 28,
    /// into an existing entry.
    /// </summary>
    internal static unsafe SoundManager.BankLoadDesc* CopyBankLoadDesc(SoundManager.BankLoadDesc* target, SoundManager.BankLoadDesc* source)
    {
        AssignStdString((STDString*)target, (STDString*)source);
        *((byte*)target + 28) = *((byte*)source + 28);
        return target;
    }

    internal static unsafe void ReserveBuckets(BucketTable* table, uint count)
    {
    }

    /// <summary>
    /// The bucket is the address of the key's characters modulo the bucket count stored at the
    /// start of bucketInfo. For example, address 1000 with 16 buckets gives bucket 8.
    /// </summary>
    internal static unsafe uint GetBucketIndex(HashBucketInfo* bucketInfo, FixedString* key)
    {
        return (uint)GetFixedStringChars(key) % *(uint*)bucketInfo;
    }

    internal static unsafe HashNode2* GetBucketTable(HashMap* map)
    {
        return hdv((BucketTable*)((byte*)map + 8));
    }

    /// <summary>
    /// Two keys count as equal when their first 32-bit words match; the characters are never
    /// compared.
    /// </summary>
    internal static unsafe bool FixedStringEquals(FixedString* key1, FixedString* key2)
    {
        return *(int*)key1 == *(int*)key2;
    }

    /// <summary>
    /// Sets size to 0 and capacity to initialSize. A zero initialSize stores a null data pointer
    /// instead of calling hdw. The same pointer is returned so calls can be chained.
    /// </summary>
    internal static unsafe DynamicArray* InitDynamicArray(DynamicArray* array, uint initialSize)
    {
        if (initialSize > 0u)
        {
            *(void**)array = hdw(initialSize);
        }
        else
        {
            *(void**)array = null;
        }
        *(uint*)((byte*)array + 4) = initialSize;
        *(uint*)((byte*)array + 8) = 0u;
        return array;
    }

    /// <summary>
    /// Destroys the key string at offset 4 and then frees the node; a null item is ignored.
    /// </summary>
    internal static unsafe void DeleteMapEntry(HashMap* map, HashNode2* item)
    {
        if (item != null)
        {
            DestroyFixedString((FixedString*)((byte*)item + 4));
            delete(item);
        }
    }

    /// <summary>
    /// Does the same as DeleteMapEntry; the table argument is not read.
    /// </summary>
    internal static unsafe void DeleteBucketEntry(BucketTable* table, HashNode2* item)
    {
        if (item != null)
        {
            DestroyFixedString((FixedString*)((byte*)item + 4));
            delete(item);
        }
    }

    internal static unsafe void ResetBankInfo(SoundManager.BankInfo* info)
    {
    }

    /// <summary>
    /// Always destroys the key at offset 4, but frees the node only when bit 0 of flags is set.
    /// Flags 0 leaves the memory in place, and flags 1 deletes it. The pointer is returned either
    /// way.
    /// </summary>
    internal static unsafe void* DestroyHashNode(HashNode2* node, uint flags)
    {
        DestroyFixedString((FixedString*)((byte*)node + 4));
        if ((flags & 1u) != 0u)
        {
            delete(node);
        }
        return node;
    }

    internal static unsafe void DestroyNodeKey(HashNode2* node)
    {
        DestroyFixedString((FixedString*)((byte*)node + 4));
    }

    internal static unsafe ISerializable* AsSerializable(ISerializable* target, ISerializable* source)
    {
        return target;
    }

    /// <summary>
    /// Runs hek on the group and releases a 20-byte block only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroySpeakerGroup(eoc.SpeakerGroup* group, uint flags)
    {
        hek(group);
        if ((flags & 1u) != 0u)
        {
            ReleaseMemory(group, 20u);
        }
        return group;
    }

    /// <summary>
    /// Runs hel on the voice and releases a 20-byte block only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyVoice(eoc.Voice* voice, uint flags)
    {
        hel(voice);
        if ((flags & 1u) != 0u)
        {
            ReleaseMemory(voice, 20u);
        }
        return voice;
    }

    internal static unsafe eoc.SpeakerManager* GetSpeakerManager()
    {
        return egc;
    }

    /// <summary>
    /// The entry count sits at offset 8 of the list.
    /// </summary>
    internal static unsafe uint GetSpeakerGroupCount(SpeakerGroupList* list)
    {
        return *(uint*)((byte*)list + 8);
    }

    /// <summary>
    /// Slots are 4-byte pointers from the data pointer at offset 0, and index is not checked here,
    /// so callers keep it below GetSpeakerGroupCount.
    /// </summary>
    internal static unsafe eoc.SpeakerGroup** GetSpeakerGroupSlot(SpeakerGroupList* list, uint index)
    {
        return (eoc.SpeakerGroup**)(*(byte**)list + index * 4u);
    }

    /// <summary>
    /// As with speaker groups, the voice count sits at offset 8.
    /// </summary>
    internal static unsafe uint GetVoiceCount(VoiceList* list)
    {
        return *(uint*)((byte*)list + 8);
    }

    /// <summary>
    /// Slots are 4-byte pointers, and callers keep index below GetVoiceCount.
    /// </summary>
    internal static unsafe eoc.Voice** GetVoiceSlot(VoiceList* list, uint index)
    {
        return (eoc.Voice**)(*(byte**)list + index * 4u);
    }

    /// <summary>
    /// Counts pieces split on single spaces. "a  b" gives 3 because of the empty piece, and ""
    /// gives 1.
    /// </summary>
    internal static int CountWords(string s)
    {
        return s.Split(' ').Length;
    }

    /// <summary>
    /// Returns the address 16 bytes into the manager; nothing is dereferenced.
    /// </summary>
    internal static unsafe KeywordTable* GetKeywordTable(eoc.KeywordManager* manager)
    {
        return (KeywordTable*)((byte*)manager + 16);
    }

    /// <summary>
    /// Reads the manager pointer stored at offset 8 of the control, unlike GetKeywordStaticInfo,
    /// which returns an address.
    /// </summary>
    internal static unsafe eoc.KeywordManager* GetKeywordManager(esv.KeywordControl* control)
    {
        return *(eoc.KeywordManager**)((byte*)control + 8);
    }

    /// <summary>
    /// Returns the address 8 bytes into the holder without dereferencing it.
    /// </summary>
    internal static unsafe eoc.KwStaticInfo* GetKeywordStaticInfo(KeywordStaticHolder* holder)
    {
        return (eoc.KwStaticInfo*)((byte*)holder + 8);
    }

    /// <summary>
    /// Appends copies of every FixedString in source after the existing entries of target.
    /// </summary>
    internal static unsafe void AppendFixedStrings(FixedStringArray* target, FixedStringArray* source)
    {
        uint count = *(uint*)((byte*)source + 8);
        // An empty source leaves target untouched.
        if (count > 0u)
        {
            uint oldSize = *(uint*)((byte*)target + 8);
            // With old size 3 and source count 2, the new size is 5 and slots 3 and 4 are written.
            uint newSize = oldSize + count;
            if (newSize > *(uint*)((byte*)target + 4))
            {
                // This passes exactly newSize to ewf, not a doubled capacity.
                ewf(target, newSize);
            }
            *(uint*)((byte*)target + 8) = newSize;

            for (uint i = 0u; i < count; i++)
            {
                FixedString* destination = (FixedString*)(*(byte**)target + (oldSize + i) * 4u);
                FixedString* item = (FixedString*)(*(byte**)source + i * 4u);
                AssignFixedString(destination, item);
            }
        }
    }

    /// <summary>
    /// Replaces the contents of target with copies of the FixedStrings in source, written from
    /// index 0 upward.
    /// </summary>
    internal static unsafe void AssignFixedStrings(FixedStringArray* target, FixedStringArray* source)
    {
        *(uint*)((byte*)target + 8) = 0u;
        uint count = *(uint*)((byte*)source + 8);
        // Growing once to count before the loop keeps the per-element capacity check from firing
        // in the normal case. For example, count 3 with capacity 2 calls ewf with 3.
        if (count > *(uint*)((byte*)target + 4))
        {
            ewf(target, count);
        }

        for (uint i = 0u; i < count; i++)
        {
            FixedString* item = (FixedString*)(*(byte**)source + i * 4u);
            uint capacity = *(uint*)((byte*)target + 4);
            if (*(uint*)((byte*)target + 8) == capacity)
            {
                // The slot written is always at the current size, so entries land in source order
                // and the size counts them.
                ewf(target, capacity > 0u ? capacity << 1 : 1u);
            }
            AssignFixedString((FixedString*)(*(byte**)target + *(uint*)((byte*)target + 8) * 4u), item);
            *(uint*)((byte*)target + 8) += 1;
        }
    }

    /// <summary>
    /// Works the same way as AssignFixedStrings, but for STDString entries, which are 28 bytes
    /// each.
    /// </summary>
    internal static unsafe void AssignStdStrings(StdStringArray* target, StdStringArray* source)
    {
        *(uint*)((byte*)target + 8) = 0u;
        uint count = *(uint*)((byte*)source + 8);
        if (count > *(uint*)((byte*)target + 4))
        {
            ResizeStringVector(target, count);
        }

        for (uint i = 0u; i < count; i++)
        {
            // Source entries are 28 bytes apart, so entry 2 starts 56 bytes past the data pointer.
            STDString* item = (STDString*)(*(byte**)source + i * 28u);
            uint capacity = *(uint*)((byte*)target + 4);
            if (*(uint*)((byte*)target + 8) == capacity)
            {
                ResizeStringVector(target, capacity > 0u ? capacity << 1 : 1u);
            }
            AssignStdString((STDString*)(*(byte**)target + *(uint*)((byte*)target + 8) * 28u), item);
            *(uint*)((byte*)target + 8) += 1;
        }
    }

    /// <summary>
    /// Overwrites the size field only; no entries are constructed or destroyed by this call.
    /// </summary>
    internal static unsafe void SetFixedStringCount(FixedStringArray* array, uint count)
    {
        *(uint*)((byte*)array + 8) = count;
    }

    /// <summary>
    /// Reads the start intersection pointer stored at offset 32 of the wall.
    /// </summary>
    internal static unsafe ecl.WallIntersection* GetStartIntersection(ecl.Wall* wall)
    {
        return *(ecl.WallIntersection**)((byte*)wall + 32);
    }

    /// <summary>
    /// Reads the end intersection pointer stored at offset 36, right after the start pointer.
    /// </summary>
    internal static unsafe ecl.WallIntersection* GetEndIntersection(ecl.Wall* wall)
    {
        return *(ecl.WallIntersection**)((byte*)wall + 36);
    }
}
