/*
 * Reads and writes native game memory laid out for a 32-bit process: each pointer, count and
 * handle is read as a 4-byte int at a fixed byte offset, and the As… casts reinterpret memory
 * without any type check. Parallel client and server routines look up, fill and free nodes of a
 * FixedString-keyed chained hash table of characters; the table holds the bucket count, bucket
 * array and entry list at offsets 0, 4 and 8, and each node holds its next link, key and value at
 * 0, 4 and 8. Every node-freeing path here releases the node's FixedString key before deleting the
 * node. Growable arrays keep their data pointer, capacity and count at 0, 4 and 8. Narrow and wide
 * string helpers edit null-terminated buffers in place, and a long run of getters reads item
 * template fields by offset.
 */
using System;
using System.Runtime.CompilerServices;

using ecl;
using esv;
using eoc;

using GameObjects;
using net;

using std;

internal unsafe partial class Module1
{
    /// <summary>
    /// These casts only reinterpret the pointer, so the storage must already have the target type's
    /// layout; nothing is converted or checked.
    /// </summary>
    internal static ScriptDataList* AsScriptDataList(ScriptDataListStorage* a) => (ScriptDataList*)a;
    internal static ESurfaceType* AsSurfaceType(SurfaceTypeStorage* a) => (ESurfaceType*)a;
    /// <summary>
    /// Copies only the first 4 bytes of other into a and returns a, so assignments can be chained.
    /// </summary>
    internal static HandleWord* CopyAssign(HandleWord* a, HandleWord* other) { *(int*)a = *(int*)other; return a; }
    internal static NativeHandle* CopyAssignZy(NativeHandle* a, NativeHandle* other) { *(int*)a = *(int*)other; return a; }
    internal static CharacterTemplate.TreasureList* AsTreasureList(TreasureListStorage* a) => (CharacterTemplate.TreasureList*)a;
    internal static EEquipmentClass* AsEquipmentClass(EquipmentClassStorage* a) => (EEquipmentClass*)a;
    internal static CharacterTemplate.GroupList* AsGroupList(GroupListStorage* a) => (CharacterTemplate.GroupList*)a;
    internal static CharacterVisualSetRandom* AsVisualSetRandom(VisualSetRandomStorage* a) => (CharacterVisualSetRandom*)a;
    internal static EGender* AsGender(GenderStorage* a) => (EGender*)a;
    internal static NativeRef* AssignStdAbr(NativeRef* a, NativeRef* b) => a;
    internal static NativeSlot* AssignStdAby(NativeSlot* a, NativeSlot* b) => a;
    internal static NativeCell* AssignStdAcc(NativeCell* a, NativeCell* b) => a;
    internal static NativeNode* AssignStdAcw(NativeNode* a, NativeNode* b) => a;
    internal static NativeEntry* AssignStdAcz(NativeEntry* a, NativeEntry* b) => a;
    internal static void ReleaseAdl(MaskMatcher* a) { }
    /// <summary>
    /// masks is read as an array of 4-byte pointers, so entry i sits at byte i * 4. The result is
    /// the index of the first mask that MatchesMask accepts, or -1 when none match or mask_count is
    /// zero or negative.
    /// </summary>
    internal static int FindFirstMatchingMask(MaskMatcher* a, sbyte** masks, int mask_count)
    {
        for (int i = default; i < mask_count; i = i + 1)
        {
            if (MatchesMask(a, (sbyte*)*(int*)((nint)masks + i * 4)) != default)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// First walks forward to the terminator, then steps back and overwrites each trailing '\n'
    /// (byte 10) with zero until it reaches another character or the start. For example, "ab\n\n"
    /// becomes "ab", and "\n" becomes "". Only '\n' is removed, not '\r'. An empty string is left
    /// untouched.
    /// </summary>
    internal static void TrimTrailingNewlines(sbyte* @string)
    {
        sbyte* str = @string;
        // This empty-string guard keeps the forward walk from starting past the terminator.
        if (*@string != default)
        {
            do
            {
                str = str + 1;
            }
            while (*str != default);
            if (str > @string)
            {
                do
                {
                    str = str - 1;
                    if (*str != 10)
                        break;
                    *str = default;
                }
                while (str > @string);
            }
        }
    }
    /// <summary>
    /// dots counts consecutive '/' characters and resets on any other character. On the second
    /// slash of a run and each slash after it, the character just before is overwritten with zero.
    /// For "a//b", the slash at index 1 is zeroed when index 2 is read, so a reader that stops at
    /// the first zero now sees "a". Scanning still continues to the original end of the buffer.
    /// </summary>
    internal static void CollapseRepeatedSlashes(sbyte* @string)
    {
        sbyte* src = @string;
        int dots;
        if (*@string != 0)
        {
            dots = default;
            while (true)
            {
                if (*src == '/')
                {
                    ++dots;
                    if (dots >= 2)
                    {
                        *(src - 1) = default;
                    }
                }
                else
                {
                    dots = default;
                }
                ++src;
                if (*src == 0)
                    break;
            }
        }
    }
    internal static void ReleaseAdm(WideMaskMatcher* a) { }
    /// <summary>
    /// The wide-character form of FindFirstMatchingMask: the same 4-byte pointer stride, the same
    /// first-match index, and -1 when nothing matches.
    /// </summary>
    internal static int FindFirstMatchingWideMask(WideMaskMatcher* a, char** masks, int mask_count)
    {
        for (int i = default; i < mask_count; i = i + 1)
        {
            if (MatchesWideMask(a, (char*)*(int*)((nint)masks + i * 4)) != default)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// The wide-character form of TrimTrailingNewlines, with the same backward walk that clears
    /// only trailing value-10 characters.
    /// </summary>
    internal static void TrimTrailingNewlinesWide(char* @string)
    {
        char* str = @string;
        if (*@string != default)
        {
            do
            {
                str = str + 1;
            }
            while (*str != default);
            if (str > @string)
            {
                do
                {
                    str = str - 1;
                    if (*str != 10)
                        break;
                    *str = default;
                }
                while (str > @string);
            }
        }
    }
    /// <summary>
    /// The wide-character form of CollapseRepeatedSlashes: from the second slash of a run onward,
    /// the character before each slash is set to zero.
    /// </summary>
    internal static void CollapseRepeatedSlashesWide(char* @string)
    {
        char* src = @string;
        int dots;
        if (*@string != 0)
        {
            dots = default;
            while (true)
            {
                if (*src == '/')
                {
                    ++dots;
                    if (dots >= 2)
                    {
                        *(src - 1) = default;
                    }
                }
                else
                {
                    dots = default;
                }
                ++src;
                if (*src == 0)
                    break;
            }
        }
    }
    /// <summary>
    /// The bucket count at offset 0 is the divisor, so it must be nonzero. Each chain is walked
    /// through the next link at node offset 0. On a hit, the value at node offset 8 is copied into
    /// *val and the method returns true. On a miss, *val is left unchanged.
    /// </summary>
    internal static bool TryGetClientCharacter(ClientCharacterTable* a, FixedString* kString, ecl.Character** val)
    {
        // Example: a hash of 42 in a table of 8 buckets picks bucket 42 % 8 = 2, which is read
        // from the bucket array at byte offset 2 * 4 = 8.
        ClientCharacterEntry* ppItem = (ClientCharacterEntry*)*(int*)(*(int*)((nint)a + 4) + (nint)((uint)GetFixedStringHash(kString) % (uint)*(int*)a) * 4);
        if (ppItem != null)
        {
            int hashCode = *(int*)kString;
            // Keys match when their raw 4-byte FixedString values are equal, which is the same
            // test ClientKeysEqual uses; the string text is never compared.
            while (hashCode != *(int*)((nint)ppItem + 4))
            {
                ppItem = (ClientCharacterEntry*)*(int*)ppItem;
                if (ppItem == null)
                    return false;
            }
            *(int*)val = *(int*)((nint)ppItem + 8);
            return true;
        }
        return false;
    }
    internal static ecl.CharacterFactory* GetClientCharacterFactory() => ClientCharacterFactoryInstance;
    /// <summary>
    /// The server-side twin of TryGetClientCharacter, with the same layout, bucket formula, key
    /// test and miss behaviour.
    /// </summary>
    internal static bool TryGetServerCharacter(ServerCharacterTable* a, FixedString* kString, esv.Character** val)
    {
        ServerCharacterEntry* ppItem = (ServerCharacterEntry*)*(int*)(*(int*)((nint)a + 4) + (nint)((uint)GetFixedStringHash(kString) % (uint)*(int*)a) * 4);
        if (ppItem != null)
        {
            int fixedStr = *(int*)kString;
            while (fixedStr != *(int*)((nint)ppItem + 4))
            {
                ppItem = (ServerCharacterEntry*)*(int*)ppItem;
                if (ppItem == null)
                    return false;
            }
            *(int*)val = *(int*)((nint)ppItem + 8);
            return true;
        }
        return false;
    }
    internal static esv.CharacterFactory* GetServerCharacterFactory() => ServerCharacterFactoryInstance;
    internal static AlignmentManager* GetAlignmentManager() => AlignmentManagerInstance;
    internal static KeywordControl* GetKeywordControl() => KeywordControlInstance;
    /// <summary>
    /// Elements are 28 bytes apart, so index 3 sits at the data pointer plus 84. The index is not
    /// checked against any count.
    /// </summary>
    internal static STDString* GetStdStringAt(StdStringArray* a, uint uiIndex) => (STDString*)(*(int*)a + uiIndex * 28u);
    internal static CharacterTemplate* AsCharacterTemplate(GameObjectTemplate* parOriginalType) => (CharacterTemplate*)parOriginalType;
    internal static ecl.Character* AsClientCharacter(IGameObject* parOriginalType) => (ecl.Character*)parOriginalType;
    internal static esv.Character* AsServerCharacter(IGameObject* parOriginalType) => (esv.Character*)parOriginalType;
    internal static CharacterTemplate* AsCharacterTemplateAlt(GameObjectTemplate* parOriginalType) => (CharacterTemplate*)parOriginalType;
    /// <summary>
    /// Stores the uint's bits unchanged as the handle's 4-byte value and returns a.
    /// </summary>
    internal static HandleWord* AssignFromUInt(HandleWord* a, uint val)
    {
        *(int*)a = (int)val;
        return a;
    }
    internal static NativeHandle* AssignFromUIntZy(NativeHandle* a, uint val)
    {
        *(int*)a = (int)val;
        return a;
    }
    /// <summary>
    /// Frees the buffer through the allocator returned by GetAllocator and then zeroes the stored
    /// pointer, so the struct no longer refers to freed memory.
    /// </summary>
    internal static void FreeHlBuffer(HeapBuffer* a)
    {
        var val = *(int*)a;
        FreeFromAllocator(GetAllocator(), (void*)val);
        *(int*)a = 0;
    }
    /// <summary>
    /// Releases the buffer with Free instead of the allocator path and then zeroes the stored
    /// pointer.
    /// </summary>
    internal static void FreeAfgTable(OwnedTable* a)
    {
        var val = *(int*)a;
        Free((void*)val);
        *(int*)a = 0;
    }
    internal static void FreeAfiTable(OwnedTableAlt* a)
    {
        int val = *(int*)a;
        Free((void*)val);
        *(int*)a = 0;
    }
    /// <summary>
    /// Uses the same hash-modulo formula as TryGetClientCharacter, so an entry placed by this
    /// bucket index is found by that lookup.
    /// </summary>
    internal static uint GetClientHashBucket(ClientCharacterTable* a, FixedString* kString) => (uint)GetFixedStringHash(kString) % (uint)*(int*)a;
    internal static bool ClientKeysEqual(ClientCharacterTable* a, FixedString* kString1, FixedString* kString2) => *(int*)kString1 == *(int*)kString2;
    /// <summary>
    /// Writes only the key at offset 4, using AssignFixedString, and the value at offset 8. The
    /// next link at offset 0 is not touched.
    /// </summary>
    internal static void InsertClientEntry(ClientCharacterTable* a, ClientCharacterEntry* pkItem, FixedString* kString, ecl.Character* val)
    {
        AssignFixedString((FixedString*)((nint)pkItem + 4), kString);
        *(int*)((nint)pkItem + 8) = (int)val;
    }
    internal static void ClearClientEntry(ClientCharacterTable* a, ClientCharacterEntry* pkItem)
    {
    }
    /// <summary>
    /// The table's entry list is embedded at offset 8, and this returns its first entry.
    /// </summary>
    internal static ClientCharacterEntry* GetClientFirstEntry(ClientCharacterTable* a) => GetFirstClientListEntry((ClientEntryList*)((nint)a + 8));
    /// <summary>
    /// A null item is ignored. Otherwise the key at offset 4 is released before the node is
    /// deleted, because deleting first would leave the key unreachable.
    /// </summary>
    internal static void RemoveClientEntry(ClientCharacterTable* a, ClientCharacterEntry* pkItem)
    {
        ClientCharacterEntry* item = pkItem;
        if (pkItem != null)
        {
            ReleaseFixedString((FixedString*)((nint)pkItem + 4));
            delete(item);
        }
    }
    /// <summary>
    /// The server-side bucket formula, identical to the client one so that server inserts and
    /// lookups agree.
    /// </summary>
    internal static uint GetServerHashBucket(ServerCharacterTable* a, FixedString* kString) => (uint)GetFixedStringHash(kString) % (uint)*(int*)a;
    internal static bool ServerKeysEqual(ServerCharacterTable* a, FixedString* kString1, FixedString* kString2) => *(int*)kString1 == *(int*)kString2;
    internal static void InsertServerEntry(ServerCharacterTable* a, ServerCharacterEntry* pkItem, FixedString* kString, esv.Character* val)
    {
        AssignFixedString((FixedString*)((nint)pkItem + 4), kString);
        *(int*)((nint)pkItem + 8) = (int)val;
    }
    internal static void ClearServerEntry(ServerCharacterTable* a, ServerCharacterEntry* pkItem)
    {
    }
    internal static ServerCharacterEntry* GetServerFirstEntry(ServerCharacterTable* a) => GetFirstServerListEntry((ServerEntryList*)((nint)a + 8));
    /// <summary>
    /// Follows the same order as RemoveClientEntry: the key is released first, then the node is
    /// deleted, and a null node is ignored.
    /// </summary>
    internal static void RemoveServerEntry(ServerCharacterTable* a, ServerCharacterEntry* pkItem)
    {
        ServerCharacterEntry* item = pkItem;
        if (pkItem != null)
        {
            ReleaseFixedString((FixedString*)((nint)pkItem + 4));
            delete(item);
        }
    }
    internal static void FreeRawArray(void* pArray) => FreeFromAllocator(GetAllocator(), pArray);
    internal static void FreeAttitudeArray(Attitude* pArray) => Free((void*)pArray);
    internal static void FreePickPocketArray(eocnet.CharacterUpdateMessage.PickPocketData* pArray) => Free((void*)pArray);
    /// <summary>
    /// Frees a node in the same way as RemoveClientEntry; the list argument is not used.
    /// </summary>
    internal static void FreeClientBucketItem(ClientEntryList* a, ClientCharacterEntry* item)
    {
        ClientCharacterEntry* val = item;
        if (item != null)
        {
            ReleaseFixedString((FixedString*)((nint)item + 4));
            delete(val);
        }
    }
    internal static void FreeServerBucketItem(ServerEntryList* a, ServerCharacterEntry* item)
    {
        ServerCharacterEntry* val = item;
        if (item != null)
        {
            ReleaseFixedString((FixedString*)((nint)item + 4));
            delete(val);
        }
    }
    internal static void ReleaseAutoCompleteValue(ScriptParser.AutoCompleteDataValue* a) => ReleaseFixedString((FixedString*)((nint)a + 4));
    /// <summary>
    /// Always releases the key. Bit 0 of b decides whether the node's memory is also deleted; for
    /// example, b = 1 deletes it and b = 0 keeps it. The returned pointer is the same in both
    /// cases, so after a delete it must not be dereferenced.
    /// </summary>
    internal static void* DestroyClientEntry(ClientCharacterEntry* a, uint b)
    {
        ClientCharacterEntry* val = a;
        ReleaseFixedString((FixedString*)((nint)a + 4));
        if ((b & 1) != 0)
            delete(val);
        return val;
    }
    internal static void* DestroyServerEntry(ServerCharacterEntry* a, uint b)
    {
        ServerCharacterEntry* val = a;
        ReleaseFixedString((FixedString*)((nint)a + 4));
        if ((b & 1) != 0)
            delete(val);
        return val;
    }
    /// <summary>
    /// Releases only the key and leaves the node allocated.
    /// </summary>
    internal static void ReleaseClientEntryKey(ClientCharacterEntry* a) => ReleaseFixedString((FixedString*)((nint)a + 4));
    internal static void ReleaseServerEntryKey(ServerCharacterEntry* a) => ReleaseFixedString((FixedString*)((nint)a + 4));
    internal static void ResetClientCharacterPointer(ecl.Character** a) { }
    internal static void ResetServerCharacterPointer(esv.Character** a) { }
    internal static ObjectHandle* AssignInt(ObjectHandle* a, int val)
    {
        *(int*)a = val;
        return a;
    }
    internal static ObjectHandle* CopyAssignOk(ObjectHandle* a, ObjectHandle* other)
    {
        *(int*)a = *(int*)other;
        return a;
    }
    /// <summary>
    /// The NetGUID is handled as an STDString, so the whole copy is done by AssignStdString.
    /// </summary>
    internal static NetGUID* CopyAssignNetGuid(NetGUID* a, NetGUID* b)
    {
        AssignStdString((STDString*)a, (STDString*)b);
        return a;
    }
    /// <summary>
    /// A fixed event id, independent of the event's contents.
    /// </summary>
    internal static ushort GetJoinAcceptedEventId(FCMVerifiedJoinAcceptedEvent* a) => 12;
    /// <summary>
    /// Reads the server's GameServer pointer from offset 84 of the EocServer instance.
    /// </summary>
    internal static GameServer* GetGameServer(EocServer* a) => (GameServer*)*(int*)((nint)a + 84);
    internal static void ReleaseServerDetailKey(esv.details.ServerDetailEvent* a) => ReleaseFixedString((FixedString*)((nint)a + 8));
    internal static void ReleaseClientDetailKey(ecl.details.ClientDetailEvent* a) => ReleaseFixedString((FixedString*)((nint)a + 8));
    internal static ObjectHandle* CopyAssignOkAlt(ObjectHandle* a, ObjectHandle* other)
    {
        *(int*)a = *(int*)other;
        return a;
    }
    /// <summary>
    /// Both detail event kinds report id 1.
    /// </summary>
    internal static ushort GetServerDetailEventId(esv.details.ServerDetailEvent* a) => 1;
    /// <summary>
    /// The visitor is given only the FixedString key at offset 8; no other field of the event is
    /// visited.
    /// </summary>
    internal static void AcceptServerDetailVisitor(esv.details.ServerDetailEvent* a, EventVisitor* visitor) => VisitFixedString(visitor, (FixedString*)((nint)a + 8));
    internal static ushort GetClientDetailEventId(ecl.details.ClientDetailEvent* a) => 1;
    internal static void AcceptClientDetailVisitor(ecl.details.ClientDetailEvent* a, EventVisitor* visitor) => VisitFixedString(visitor, (FixedString*)((nint)a + 8));
    /// <summary>
    /// Element count at offset 8 of a list whose data pointer is at offset 0.
    /// </summary>
    internal static uint GetArrayCount(TemplateList* a) => (uint)(*(int*)((nint)a + 8));
    /// <summary>
    /// Slots are 4-byte pointers, so index i is at the data pointer plus i * 4; there is no bounds
    /// check.
    /// </summary>
    internal static GameObjectTemplate** GetGameObjectTemplateSlot(TemplateList* a, uint uiIndex) => (GameObjectTemplate**)(*(int*)a + uiIndex * 4);
    internal static GameObjectTemplate** GetGameObjectTemplateSlotAlt(TemplateList* a, uint uiIndex) => (GameObjectTemplate**)(*(int*)a + uiIndex * 4u);
    internal static uint GetListCount(ObjectHandleList* a) => (uint)(*(int*)((nint)a + 8));
    internal static void ClearListCount(ObjectHandleList* a) => *(int*)((nint)a + 8) = default;
    internal static EocServer* GetEocServer() => EocServerInstance;
    internal static esv.CharacterProtocol* AsServerCharacterProtocol(net.ServerProtocolBase* parOriginalType) => (esv.CharacterProtocol*)parOriginalType;
    internal static ecl.CharacterProtocol* AsClientCharacterProtocol(net.ClientProtocolBase* parOriginalType) => (ecl.CharacterProtocol*)parOriginalType;
    /// <summary>
    /// Allocates uiInitialSize * 4 bytes; for example, 3 slots take 12 bytes. A size of zero
    /// allocates nothing and stores a null data pointer. Capacity goes to offset 4 and the count
    /// starts at 0.
    /// </summary>
    internal static ObjectHandleList* InitList(ObjectHandleList* a, uint uiInitialSize)
    {
        *(int*)a = uiInitialSize <= 0u ? 0 : (int)AllocateFromAllocator(GetAllocator(), uiInitialSize << 2);
        *(int*)((nint)a + 4) = (int)uiInitialSize;
        *(int*)((nint)a + 8) = 0;
        return a;
    }
    /// <summary>
    /// Frees the data buffer and zeroes its pointer, but leaves the capacity at offset 4 and the
    /// count at offset 8 as they were.
    /// </summary>
    internal static void FreeList(ObjectHandleList* a)
    {
        var val = *(int*)a;
        FreeFromAllocator(GetAllocator(), (void*)val);
        *(int*)a = 0;
    }
    internal static ObjectHandle* GetListSlot(ObjectHandleList* a, uint uiIndex) => (ObjectHandle*)(*(int*)a + uiIndex * 4);
    /// <summary>
    /// The byte size is the unsigned value uiNumElements &lt;&lt; 2, which wraps once the count
    /// reaches 2^30; for example, 0x40000001 requests only 4 bytes.
    /// </summary>
    internal static ObjectHandle* AllocateOkArray(uint uiNumElements) => (ObjectHandle*)AllocateFromAllocator(GetAllocator(), (uiNumElements << 2));
    internal static void FreeBlock(void* pArray) => FreeFromAllocator(GetAllocator(), pArray);
    /// <summary>
    /// Reads the GameClient pointer stored at offset 32 of the EocClient.
    /// </summary>
    internal static GameClient* GetClientGame(EocClient* a) => (GameClient*)*(int*)((nint)a + 32);
    /// <summary>
    /// Unlike the 4-byte handle copies, this copies all 8 bytes.
    /// </summary>
    internal static Int64Handle* CopyAssignLong(Int64Handle* a, Int64Handle* other)
    {
        *(long*)a = *(long*)other;
        return a;
    }
    internal static Int64Handle* AssignULong(Int64Handle* a, ulong val)
    {
        *(long*)a = (long)val;
        return a;
    }
    /// <summary>
    /// Appends to the FixedString array embedded at offset 8. When the count at +8 equals the
    /// capacity at +4, capacity is doubled through ReserveFixedStrings, and a capacity of 0 goes to
    /// 1. The key is then assigned into slot count, at 4 bytes per slot, and the count is
    /// incremented.
    /// </summary>
    internal static void AddVisualResourceFirst(CharacterVisualSet* a, FixedString* visualResourceId)
    {
        FixedStringArray* elements = (FixedStringArray*)((nint)a + 8);
        uint val = (uint)*(int*)((nint)elements + 4);
        if (*(int*)((nint)elements + 8) == (int)val)
        {
            uint val2;
            // Example: a full array of 4 reserves 8, and a full array of 0 reserves 1.
            if (val > 0u)
                val2 = val << 1;
            else
                val2 = 1;
            ReserveFixedStrings(elements, val2);
        }
        AssignFixedString((FixedString*)(*(int*)elements + *(int*)((nint)elements + 8) * 4), visualResourceId);
        ++ * (int*)((nint)elements + 8);
    }
    /// <summary>
    /// The same append-with-doubling as AddVisualResourceFirst, on the array at offset 24.
    /// </summary>
    internal static void AddVisualResourceSecond(CharacterVisualSet* a, FixedString* visualResourceId)
    {
        FixedStringArray* elements = (FixedStringArray*)((nint)a + 24);
        uint val = (uint)*(int*)((nint)elements + 4);
        if (*(int*)((nint)elements + 8) == (int)val)
        {
            uint val2;
            if (val > 0u)
                val2 = val << 1;
            else
                val2 = 1;
            ReserveFixedStrings(elements, val2);
        }
        AssignFixedString((FixedString*)(*(int*)elements + *(int*)((nint)elements + 8) * 4), visualResourceId);
        ++ * (int*)((nint)elements + 8);
    }
    /// <summary>
    /// The same append, on the array at offset 40.
    /// </summary>
    internal static void AddVisualResourceThird(CharacterVisualSet* a, FixedString* visualResourceId)
    {
        FixedStringArray* elements = (FixedStringArray*)((nint)a + 40);
        uint val = (uint)*(int*)((nint)elements + 4);
        if (*(int*)((nint)elements + 8) == (int)val)
        {
            uint val2;
            if (val > 0u)
                val2 = val << 1;
            else
                val2 = 1;
            ReserveFixedStrings(elements, val2);
        }
        AssignFixedString((FixedString*)(*(int*)elements + *(int*)((nint)elements + 8) * 4), visualResourceId);
        ++ * (int*)((nint)elements + 8);
    }
    /// <summary>
    /// The same append, on the array at offset 56; the four arrays are 16 bytes apart.
    /// </summary>
    internal static void AddVisualResourceFourth(CharacterVisualSet* a, FixedString* visualResourceId)
    {
        FixedStringArray* elements = (FixedStringArray*)((nint)a + 56);
        uint val = (uint)*(int*)((nint)elements + 4);
        if (*(int*)((nint)elements + 8) == (int)val)
        {
            uint val2;
            if (val > 0u)
                val2 = val << 1;
            else
                val2 = 1;
            ReserveFixedStrings(elements, val2);
        }
        AssignFixedString((FixedString*)(*(int*)elements + *(int*)((nint)elements + 8) * 4), visualResourceId);
        ++ * (int*)((nint)elements + 8);
    }
    /// <summary>
    /// Slots are 16 bytes apart starting at offset 4, so index 2 is at offset 36.
    /// </summary>
    internal static CharacterTemplateRef* GetVisualSetSlot(CharacterVisualSet* a, EVisualSetVisualIndex index) => (CharacterTemplateRef*)((nint)a + (int)index * 16 + 4);
    internal static uint GetThCount(IntVector* a) => (uint)(*(int*)((nint)a + 8));
    /// <summary>
    /// Slot at the data pointer plus uiIndex * 4; there is no bounds check against the count at
    /// offset 8.
    /// </summary>
    internal static uint* GetThSlot(IntVector* a, uint uiIndex) => (uint*)(*(int*)a + uiIndex * 4);
    /// <summary>
    /// Each item getter below reads a fixed offset of ItemTemplate. Flags are single bytes treated
    /// as true when nonzero, and keys are returned as addresses inside the template.
    /// </summary>
    internal static FixedString* GetItemResourceId(ItemTemplate* a) => (FixedString*)((nint)a + 508);
    internal static bool IsItemFlagA(ItemTemplate* a) => *(byte*)((nint)a + 516) != 0;
    internal static bool IsItemFlagB(ItemTemplate* a) => *(byte*)((nint)a + 518) != 0;
    internal static bool IsItemFlagC(ItemTemplate* a) => *(byte*)((nint)a + 520) != 0;
    internal static bool IsItemFlagD(ItemTemplate* a) => *(byte*)((nint)a + 522) != 0;
    internal static bool IsItemFlagE(ItemTemplate* a) => *(byte*)((nint)a + 524) != 0;
    internal static bool IsItemFlagF(ItemTemplate* a) => *(byte*)((nint)a + 528) != 0;
    internal static bool IsItemFlagG(ItemTemplate* a) => *(byte*)((nint)a + 530) != 0;
    internal static bool IsItemFlagH(ItemTemplate* a) => *(byte*)((nint)a + 532) != 0;
    internal static bool IsItemFlagI(ItemTemplate* a) => *(byte*)((nint)a + 534) != 0;
    /// <summary>
    /// The enum value is read from a 4-byte int.
    /// </summary>
    internal static ItemTemplate.ETooltip GetTooltipType(ItemTemplate* a) => (ItemTemplate.ETooltip)(*(int*)((nint)a + 552));
    internal static FixedString* GetItemNameKey(ItemTemplate* a) => (FixedString*)((nint)a + 560);
    internal static CharacterTemplateRef* GetItemStatsList(ItemTemplate* a) => (CharacterTemplateRef*)((nint)a + 568);
    internal static CharacterTemplateRefList* GetItemFirstList(ItemTemplate* a) => (CharacterTemplateRefList*)((nint)a + 588);
    internal static CharacterTemplateRefList* GetItemSecondList(ItemTemplate* a) => (CharacterTemplateRefList*)((nint)a + 608);
    internal static ScriptDataList* GetItemScriptData(ItemTemplate* a) => (ScriptDataList*)((nint)a + 628);
    internal static FixedString* GetItemIconKey(ItemTemplate* a) => (FixedString*)((nint)a + 648);
    /// <summary>
    /// Unlike the neighbouring getters, this one returns the pointer stored at offset 712 instead
    /// of an address inside the template.
    /// </summary>
    internal static EquipmentData* GetItemEquipmentData(ItemTemplate* a) => (EquipmentData*)*(int*)((nint)a + 712);
    internal static TranslatedString* GetItemTranslatedName(ItemTemplate* a) => (TranslatedString*)((nint)a + 776);
    /// <summary>
    /// Returns false only when all of these hold: the template is not special, the bytes at 516 and
    /// 518 are zero, the counts at 580, 600 and 620 are zero, the script data at 632 has no
    /// entries, and the key at 560 has zero length. Any single one failing gives true. For counts,
    /// (uint)x &lt;= 0 is the same as x == 0.
    /// </summary>
    internal static bool HasItemSpecialFlags(ItemTemplate* a) => !IsTemplateSpecial((GameObjectTemplate*)a) && *(byte*)((nint)a + 518) == default && *(byte*)((nint)a + 516) == default && (uint)*(int*)((nint)a + 580) <= 0u && (uint)*(int*)((nint)a + 600) <= 0u && (uint)*(int*)((nint)a + 620) <= 0u && !(GetScriptDataEntryCount((ScriptDataEntries*)((nint)a + 632)) > 0u) && !(GetFixedStringLength((FixedString*)((nint)a + 560)) > 0u) ? false : true;
    internal static FixedString* GetItemDescriptionKey(ItemTemplate* a) => (FixedString*)((nint)a + 656);
    internal static FixedString* GetItemFlavourKey(ItemTemplate* a) => (FixedString*)((nint)a + 664);
    internal static int GetItemLevel(ItemTemplate* a) => *(int*)((nint)a + 680);
    internal static bool IsItemFlagJ(ItemTemplate* a) => *(byte*)((nint)a + 536) != 0;
    internal static bool IsItemFlagK(ItemTemplate* a) => *(byte*)((nint)a + 538) != 0;
    internal static bool IsItemFlagL(ItemTemplate* a) => *(byte*)((nint)a + 540) != 0;
    internal static bool IsItemFlagM(ItemTemplate* a) => *(byte*)((nint)a + 542) != 0;
    internal static bool IsItemFlagN(ItemTemplate* a) => *(byte*)((nint)a + 544) != 0;
    internal static bool IsItemFlagO(ItemTemplate* a) => *(byte*)((nint)a + 546) != 0;
    internal static bool IsItemFlagP(ItemTemplate* a) => *(byte*)((nint)a + 548) != 0;
    internal static int GetItemIntA(ItemTemplate* a) => *(int*)((nint)a + 688);
    internal static int GetItemIntB(ItemTemplate* a) => *(int*)((nint)a + 696);
    internal static int GetItemIntC(ItemTemplate* a) => *(int*)((nint)a + 704);
    internal static FixedString* GetItemKeyA(ItemTemplate* a) => (FixedString*)((nint)a + 720);
    internal static FixedString* GetItemKeyB(ItemTemplate* a) => (FixedString*)((nint)a + 728);
    internal static FixedString* GetItemKeyC(ItemTemplate* a) => (FixedString*)((nint)a + 736);
    internal static FixedString* GetItemKeyD(ItemTemplate* a) => (FixedString*)((nint)a + 744);
    internal static FixedString* GetItemKeyE(ItemTemplate* a) => (FixedString*)((nint)a + 752);
    internal static FixedString* GetItemKeyF(ItemTemplate* a) => (FixedString*)((nint)a + 672);
    internal static ESurfaceType GetItemSurfaceType(ItemTemplate* a) => (ESurfaceType)(*(int*)((nint)a + 760));
    internal static ItemTemplate.EInventory GetItemInventory(ItemTemplate* a) => (ItemTemplate.EInventory)(*(int*)((nint)a + 768));
    internal static bool IsItemFlagQ(ItemTemplate* a) => *(byte*)((nint)a + 526) != 0;
    internal static FixedString* GetItemKeyG(ItemTemplate* a) => (FixedString*)((nint)a + 912);
    internal static FixedString* GetItemKeyH(ItemTemplate* a) => (FixedString*)((nint)a + 920);
    internal static FixedString* GetItemKeyI(ItemTemplate* a) => (FixedString*)((nint)a + 928);
    /// <summary>
    /// Begin and end pointers are at offsets 12 and 16, and each pair is 8 bytes. For example, a
    /// begin of 0x1000 and an end of 0x1018 give (0x18) &gt;&gt; 3 = 3.
    /// </summary>
    internal static int GetDamageCount(CDamageList* a) => (*(int*)((nint)a + 16) - *(int*)((nint)a + 12)) >> 3;
    /// <summary>
    /// A negative index or an index at or past the count returns null instead of a pointer. An
    /// in-range index returns begin + Index * 8.
    /// </summary>
    internal static TDamagePair* GetDamagePairAt(CDamageList* a, int Index)
    {
        if (Index >= 0 && Index < ((*(int*)((nint)a + 16) - *(int*)((nint)a + 12)) >> 3))
        {
            if (((*(int*)((nint)a + 16) - *(int*)((nint)a + 12)) >> 3) <= Index)
                _invalid_parameter_noinfo();
            return (TDamagePair*)(*(int*)((nint)a + 12) + (Index << 3));
        }
        return default;
    }
    internal static void ResetItemDestination(eocnet.ItemDestinationMessage.ItemDestination* a) { }
    /// <summary>
    /// Assigns the key through AssignFixedString instead of copying its raw value.
    /// </summary>
    internal static void SetItemKey(ecl.Item* a, FixedString* key) => AssignFixedString((FixedString*)((nint)a + 188), key);
    internal static void SetItemLevel(ecl.Item* a, int level) => *(int*)((nint)a + 192) = level;
    /// <summary>
    /// Sets only bit 1 (value 2) of the byte at offset 220 to val, keeping all other bits. Example:
    /// byte 5 with val true gives ((2 ^ 5) &amp; 2) ^ 5 = 7, and byte 7 with val false gives ((0 ^
    /// 7) &amp; 2) ^ 7 = 5.
    /// </summary>
    internal static void SetItemFlag(ecl.Item* a, bool val) => *(byte*)((nint)a + 220) = (byte)(((val ? 1 : 0) << 1 ^ *(byte*)((nint)a + 220)) & 2 ^ *(byte*)((nint)a + 220));
    /// <summary>
    /// Returns the manager pointer stored in the level at offset 104; the see-through manager is
    /// read the same way from offset 124.
    /// </summary>
    internal static FadeManager* GetFadeManager(ecl.Level* a) => (FadeManager*)*(int*)((nint)a + 104);
    internal static SeeThroughManager* GetSeeThroughManager(ecl.Level* a) => (SeeThroughManager*)*(int*)((nint)a + 124);
}
