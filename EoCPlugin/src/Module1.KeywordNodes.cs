/*
 * Translates plugin enum values to and from game template values and reads or writes fields of
 * native game structures at fixed byte offsets. Most accessors take a raw pointer and add a
 * constant offset. The dynamic arrays share one layout: a buffer address stored as a 32-bit value
 * at offset 0, a size or capacity at offset 4 and a used count at offset 8, with each element at
 * buffer + index × stride. Memory from the default heap is released with Free, while buffers from
 * the global allocator go back through AllocatorFree. Hash lookups pick a bucket as the
 * fixed-string hash modulo the bucket count, then walk a singly linked chain comparing 4-byte
 * string handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal partial class Module1 {
    /// <summary>
    /// Maps each plugin inventory kind to the template value of the same name, one to one. Any
    /// value not listed, such as an out-of-range integer cast to the enum, falls to the default
    /// branch and becomes None instead of throwing.
    /// </summary>
    internal static eoc.ItemTemplate.EInventory ConvertInventoryType(EoCPlugin.EInventoryType eInventoryType)
    {
        switch (eInventoryType)
	{
	case EoCPlugin.EInventoryType.None:
	    return eoc.ItemTemplate.EInventory.None;
	case EoCPlugin.EInventoryType.Barrel:
	    return eoc.ItemTemplate.EInventory.Barrel;
	case EoCPlugin.EInventoryType.Crate:
	    return eoc.ItemTemplate.EInventory.Crate;
	case EoCPlugin.EInventoryType.Basket:
	    return eoc.ItemTemplate.EInventory.Basket;
	case EoCPlugin.EInventoryType.Chest:
	    return eoc.ItemTemplate.EInventory.Chest;
	case EoCPlugin.EInventoryType.Sack:
	    return eoc.ItemTemplate.EInventory.Sack;
	case EoCPlugin.EInventoryType.Beehive:
	    return eoc.ItemTemplate.EInventory.Beehive;
	case EoCPlugin.EInventoryType.Bones:
	    return eoc.ItemTemplate.EInventory.Bones;
	case EoCPlugin.EInventoryType.Corpse:
	    return eoc.ItemTemplate.EInventory.Corpse;
	case EoCPlugin.EInventoryType.Wood:
	    return eoc.ItemTemplate.EInventory.Wood;
	case EoCPlugin.EInventoryType.Vase:
	    return eoc.ItemTemplate.EInventory.Vase;
	case EoCPlugin.EInventoryType.Backpack:
	    return eoc.ItemTemplate.EInventory.Backpack;
	case EoCPlugin.EInventoryType.Bloodstone:
	    return eoc.ItemTemplate.EInventory.Bloodstone;
	case EoCPlugin.EInventoryType.Dung:
	    return eoc.ItemTemplate.EInventory.Dung;
	case EoCPlugin.EInventoryType.Hole:
	    return eoc.ItemTemplate.EInventory.Hole;
	case EoCPlugin.EInventoryType.Nest:
	    return eoc.ItemTemplate.EInventory.Nest;
	case EoCPlugin.EInventoryType.Treetrunk:
	    return eoc.ItemTemplate.EInventory.Treetrunk;
	case EoCPlugin.EInventoryType.SpiderCorpse:
	    return eoc.ItemTemplate.EInventory.SpiderCorpse;
	case EoCPlugin.EInventoryType.WebCorpse:
	    return eoc.ItemTemplate.EInventory.WebCorpse;
	case EoCPlugin.EInventoryType.Stone:
	    return eoc.ItemTemplate.EInventory.Stone;
	default:
	    return eoc.ItemTemplate.EInventory.None;
	}
    }
    /// <summary>
    /// None and Hover are matched by the switch and WorldAndHover by the test below it. Every other
    /// value yields None, so an unknown mode becomes no tooltip.
    /// </summary>
    internal static EoCPlugin.ETooltip ToPluginTooltip(eoc.ItemTemplate.ETooltip eTooltipType)
    {
        switch (eTooltipType)
	{
	case eoc.ItemTemplate.ETooltip.None:
	    return EoCPlugin.ETooltip.None;
	case eoc.ItemTemplate.ETooltip.Hover:
	    return EoCPlugin.ETooltip.Hover;
	}
	EoCPlugin.ETooltip tooltip;
	if (eTooltipType == eoc.ItemTemplate.ETooltip.WorldAndHover)
	{
	    tooltip = EoCPlugin.ETooltip.WorldAndHover;
	}
	else
	{
	    tooltip = EoCPlugin.ETooltip.None;
	}
	return tooltip;
    }
    /// <summary>
    /// Inverse of ToPluginTooltip with the same fallback. A round trip through both keeps None,
    /// Hover and WorldAndHover and turns anything else into None.
    /// </summary>
    internal static eoc.ItemTemplate.ETooltip ToTemplateTooltip(EoCPlugin.ETooltip eTooltipType)
    {
        switch (eTooltipType)
	{
	case EoCPlugin.ETooltip.None:
	    return eoc.ItemTemplate.ETooltip.None;
	case EoCPlugin.ETooltip.Hover:
	    return eoc.ItemTemplate.ETooltip.Hover;
	}
	eoc.ItemTemplate.ETooltip tooltip;
	if (eTooltipType == EoCPlugin.ETooltip.WorldAndHover)
	{
	    tooltip = eoc.ItemTemplate.ETooltip.WorldAndHover;
	}
	else
	{
	    tooltip = eoc.ItemTemplate.ETooltip.None;
	}
	return tooltip;
    }
    /// <summary>
    /// These casts only reinterpret the pointer and check no tag or type. The caller must already
    /// know which concrete action record the IActionData points at, or field reads through the
    /// result land on unrelated bytes.
    /// </summary>
    internal static unsafe eoc.TeleportActionData* AsTeleportAction(eoc.IActionData* parOriginalType) => (eoc.TeleportActionData*)parOriginalType;
    internal static unsafe eoc.CreateSurfaceActionData* AsCreateSurfaceAction(eoc.IActionData* parOriginalType) => (eoc.CreateSurfaceActionData*)parOriginalType;
    internal static unsafe eoc.CreatePuddleActionData* AsCreatePuddleAction(eoc.IActionData* parOriginalType) => (eoc.CreatePuddleActionData*)parOriginalType;
    internal static unsafe eoc.DestroyParametersData* AsDestroyParameters(eoc.IActionData* parOriginalType) => (eoc.DestroyParametersData*)parOriginalType;
    internal static unsafe eoc.ConsumeActionData* AsConsumeAction(eoc.IActionData* parOriginalType) => (eoc.ConsumeActionData*)parOriginalType;
    internal static unsafe eoc.BookActionData* AsBookAction(eoc.IActionData* parOriginalType) => (eoc.BookActionData*)parOriginalType;
    internal static unsafe eoc.UseSkillActionData* AsUseSkillAction(eoc.IActionData* parOriginalType) => (eoc.UseSkillActionData*)parOriginalType;
    internal static unsafe eoc.SkillBookActionData* AsSkillBookAction(eoc.IActionData* parOriginalType) => (eoc.SkillBookActionData*)parOriginalType;
    internal static unsafe eoc.IdentifyActionData* AsIdentifyAction(eoc.IActionData* parOriginalType) => (eoc.IdentifyActionData*)parOriginalType;
    internal static unsafe eoc.DisarmTrapActionData* AsDisarmTrapAction(eoc.IActionData* parOriginalType) => (eoc.DisarmTrapActionData*)parOriginalType;
    internal static unsafe eoc.RepairActionData* AsRepairAction(eoc.IActionData* parOriginalType) => (eoc.RepairActionData*)parOriginalType;
    internal static unsafe eoc.LockpickActionData* AsLockpickAction(eoc.IActionData* parOriginalType) => (eoc.LockpickActionData*)parOriginalType;
    internal static unsafe eoc.SitActionData* AsSitAction(eoc.IActionData* parOriginalType) => (eoc.SitActionData*)parOriginalType;
    internal static unsafe eoc.LyingActionData* AsLyingAction(eoc.IActionData* parOriginalType) => (eoc.LyingActionData*)parOriginalType;
    /// <summary>
    /// Reads the used count at offset 8 of the array header; the buffer address is at offset 0 and
    /// the allocated size at offset 4.
    /// </summary>
    internal static unsafe uint GetArrayCount(GameObjects.NativeArrayHeader* header) => *(uint*)((nint)header + 8);
    /// <summary>
    /// Elements are 4-byte pointer slots, so the slot address is the buffer address plus index × 4;
    /// index 5 gives buffer + 20. The index is not compared with the count.
    /// </summary>
    internal static unsafe GameObjects.GameObjectTemplate** GetArrayElementPointer(GameObjects.NativeArrayHeader* header, uint uiIndex) => (GameObjects.GameObjectTemplate**)((nint)(uiIndex * 4) + *(int*)header);
    /// <summary>
    /// Same address computation as GetArrayElementPointer, returned as a slot the caller can write
    /// a template pointer into.
    /// </summary>
    internal static unsafe GameObjects.GameObjectTemplate** GetArrayElementSlot(GameObjects.NativeArrayHeader* header, uint uiIndex) => (GameObjects.GameObjectTemplate**)((nint)(uiIndex * 4) + *(int*)header);
    /// <summary>
    /// Sets up an empty header. It allocates room for uiInitialSize pointers from the default heap,
    /// records that size at offset 4 and zeroes the count at offset 8. With a size of zero nothing
    /// is allocated and the buffer address becomes 0.
    /// </summary>
    internal static unsafe GameObjects.NativeArrayHeader* InitializeArray(GameObjects.NativeArrayHeader* header, uint uiInitialSize)
    {
        if (uiInitialSize > 0)
	{
	    uint byteCount;
	    // 1073741823 is the largest count whose × 4 still fits in a uint. Above it the shift would
	    // wrap (1073741824 << 2 is 0), so the request is clamped to uint.MaxValue instead. Ten
	    // elements request 40 bytes.
	    if (uiInitialSize <= 1073741823)
	    {
	        byteCount = uiInitialSize << 2;
	    }
	    else
	    {
	        byteCount = uint.MaxValue;
	    }
	    *(int*)header = (int)AllocateFromHeap(byteCount, GetDefaultHeap());
	}
	else
	{
	    *(int*)header = 0;
	}
	*(uint*)((nint)header + 4) = uiInitialSize;
	*(uint*)((nint)header + 8) = 0;
	return header;
    }
    /// <summary>
    /// Frees the buffer with Free, matching the default-heap allocation in InitializeArray, then
    /// zeroes the stored address. The size and count at offsets 4 and 8 keep their old values.
    /// </summary>
    internal static unsafe void ReleaseArray(GameObjects.NativeArrayHeader* header) { Free(*(void**)header); *(int*)header = 0; }
    /// <summary>
    /// Empties the array logically by zeroing the count; the buffer and its recorded size stay for
    /// reuse.
    /// </summary>
    internal static unsafe void ClearArrayCount(GameObjects.NativeArrayHeader* header) => *(uint*)((nint)header + 8) = 0;
    /// <summary>
    /// Allocates a bare buffer for uiNumElements pointers with the same overflow clamp as
    /// InitializeArray. FreePointerArray releases it with the matching Free.
    /// </summary>
    internal static unsafe GameObjects.GameObjectTemplate** AllocatePointerArray(uint uiNumElements)
    {
        uint byteCount;
	if (uiNumElements <= 1073741823)
	{
	    byteCount = uiNumElements << 2;
	}
	else
	{
	    byteCount = uint.MaxValue;
	}
	return (GameObjects.GameObjectTemplate**)AllocateFromHeap(byteCount, GetDefaultHeap());
    }
    internal static unsafe void FreePointerArray(GameObjects.GameObjectTemplate** pArray) { Free((void*)pArray); }
    /// <summary>
    /// The bucket is the string hash modulo the bucket count at offset 0; hash 1000 with 64 buckets
    /// gives bucket 40. A bucket count of 0 makes the managed modulo throw DivideByZeroException,
    /// so the table must hold a count first.
    /// </summary>
    internal static unsafe uint GetHashBucket(GameObjects.HashTable2* hashTable, GameObjects.FixedString* kString) => (uint)(int)((nuint)(nint)GetFixedStringHash(kString) % (nuint)(nint)(*(uint*)hashTable));
    /// <summary>
    /// Tests the 16-bit flag word at offset 6 against a mask and returns true when any masked bit
    /// is set, not all of them. With flags 0x0005 and mask 0x0006 the result is true, because bit
    /// 0x0004 matches.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsScriptParamFlagSet(esv.ScriptParam* scriptParam, ushort flag) => (*(ushort*)((nint)scriptParam + 6) & flag) != 0;
    /// <summary>
    /// The settings are embedded at offset 76 of the plan template, so writes through the result
    /// change the template itself.
    /// </summary>
    internal static unsafe GameObjects.PlanSettings* GetPlanSettings(esv.PlanTemplate* planTemplate) => (GameObjects.PlanSettings*)((nint)planTemplate + 76);
    /// <summary>
    /// Same any-bit test as IsScriptParamFlagSet, applied to the 16-bit word at the start of the
    /// flag set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasFlags(GameObjects.FlagSet* flagSet, ushort flags) => (*(ushort*)flagSet & flags) != 0;
    internal static unsafe uint GetListCount(GameObjects.NativeList* list) => *(uint*)((nint)list + 8);
    /// <summary>
    /// Returns the address of the pointer slot at buffer + index × 4. Keep the index below
    /// GetListCount, because nothing here checks it.
    /// </summary>
    internal static unsafe esv.ScriptParam** GetListElementRef(GameObjects.NativeList* list, uint uiIndex) => (esv.ScriptParam**)((nint)(uiIndex * 4) + *(int*)list);
    internal static unsafe esv.PlanTemplate* AsPlanTemplate(GameObjects.ScriptTemplate* parOriginalType) => (esv.PlanTemplate*)parOriginalType;
    /// <summary>
    /// The path table holds a Path value inline at offset 4 and a tracked-script pointer array at
    /// offset 60. Both accessors return pointers into the table, not copies.
    /// </summary>
    internal static unsafe GameObjects.Path* GetPathField(GameObjects.ScriptPathTable* pathTable) => (GameObjects.Path*)((nint)pathTable + 4);
    internal static unsafe GameObjects.TrackedScript** GetTrackedScriptArray(GameObjects.ScriptPathTable* pathTable) => (GameObjects.TrackedScript**)((nint)pathTable + 60);
    /// <summary>
    /// Adds the path only when no equal path is present, returning true when it was added and false
    /// for a duplicate. FindPathIndex checks by a linear scan, so each insert costs time
    /// proportional to the current count.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryAddPath(GameObjects.PathList* pathList, GameObjects.Path* element)
    {
        if (FindPathIndex(pathList, element) == -1)
	{
	    AddPath(pathList, element);
	    return true;
	}
	return false;
    }
    /// <summary>
    /// Paths are stored inline 56 bytes apart. The loop advances the byte offset by 56 per index
    /// (index 3 is at buffer + 168) while comparing the index with the count at offset 8. It
    /// returns the first index PathEquals reports equal, or -1 when none match or the list is
    /// empty.
    /// </summary>
    internal static unsafe int FindPathIndex(GameObjects.PathList* pathList, GameObjects.Path* element)
    {
        uint index = 0;
	int offset = 0;
	while (index < (*(uint*)((nint)pathList + 8)))
	{
	    if (PathEquals((GameObjects.Path*)(offset + *(int*)pathList), element))
	    {
	        return (int)index;
	    }
	    index = index + 1;
	    offset = offset + 56;
	}
	return -1;
    }
    /// <summary>
    /// Error, resource and item lists share the array layout: count at offset 8, 4-byte pointer
    /// slots addressed from the buffer at offset 0. Their element accessors do no bounds checks.
    /// </summary>
    internal static unsafe uint GetErrorCount(GameObjects.ErrorList* errorList) => *(uint*)((nint)errorList + 8);
    internal static unsafe GameObjects.ScriptError** GetErrorAt(GameObjects.ErrorList* errorList, uint uiIndex) => (GameObjects.ScriptError**)((nint)(uiIndex * 4) + *(int*)errorList);
    internal static unsafe uint GetResourceCount(GameObjects.ResourceList* resourceList) => *(uint*)((nint)resourceList + 8);
    internal static unsafe GameObjects.ScriptResource** GetResourceAt(GameObjects.ResourceList* resourceList, uint uiIndex) => (GameObjects.ScriptResource**)((nint)(uiIndex * 4) + *(int*)resourceList);
    /// <summary>
    /// Reports only equality: 0 for equal paths and 1 otherwise. It never returns a negative value,
    /// so it gives no ordering for sorting.
    /// </summary>
    internal static unsafe int ComparePaths(GameObjects.Path* first, GameObjects.Path* second)
    {
        int result;
	if (!PathEquals(first, second))
	{
	    result = 1;
	}
	else
	{
	    result = 0;
	}
	return result;
    }
    /// <summary>
    /// Sets up the same header as InitializeArray, but requests uiInitialSize × 4 bytes from the
    /// global allocator. Release it with ReleaseResourceList so the allocator matches.
    /// </summary>
    internal static unsafe GameObjects.ResourceList* InitializeResourceList(GameObjects.ResourceList* resourceList, uint uiInitialSize)
    {
        if (uiInitialSize > 0)
	{
	    *(int*)resourceList = (int)AllocatorAllocate(GetGlobalAllocator(), uiInitialSize << 2);
	}
	else
	{
	    *(int*)resourceList = 0;
	}
	*(uint*)((nint)resourceList + 4) = uiInitialSize;
	*(uint*)((nint)resourceList + 8) = 0;
	return resourceList;
    }
    /// <summary>
    /// Returns the buffer to the global allocator and zeroes its address; the size and count fields
    /// stay unchanged.
    /// </summary>
    internal static unsafe void ReleaseResourceList(GameObjects.ResourceList* resourceList) { AllocatorFree(GetGlobalAllocator(), *(void**)resourceList); *(int*)resourceList = 0; }
    /// <summary>
    /// Buffers from AllocateResourceArray go back through FreeResourceArray; both use the global
    /// allocator.
    /// </summary>
    internal static unsafe GameObjects.ScriptResource** AllocateResourceArray(uint uiNumElements) => (GameObjects.ScriptResource**)AllocatorAllocate(GetGlobalAllocator(), uiNumElements << 2);
    internal static unsafe void FreeResourceArray(void* pArray) => AllocatorFree(GetGlobalAllocator(), pArray);
    /// <summary>
    /// Both slot container types keep their slot count at the same offset 92.
    /// </summary>
    internal static unsafe uint GetAboSlotCount(GameObjects.SlotContainerA* container) => *(uint*)((nint)container + 92);
    internal static unsafe uint GetAtnSlotCount(GameObjects.SlotContainerB* container) => *(uint*)((nint)container + 92);
    internal static unsafe uint GetItemCount(GameObjects.ItemList* itemList) => *(uint*)((nint)itemList + 8);
    internal static unsafe esv.Item** GetItemAt(GameObjects.ItemList* itemList, uint uiIndex) => (esv.Item**)((nint)(uiIndex * 4) + *(int*)itemList);
    internal static unsafe GameObjects.FixedString* GetScriptParamName(esv.ScriptParam* scriptParam) => (GameObjects.FixedString*)((nint)scriptParam + 24);
    /// <summary>
    /// The type is held in a 32-bit field at offset 8, but only its low byte counts. The value is
    /// truncated to a signed byte before the enum cast, so 0x00000103 reads as 3 and a low byte of
    /// 0x80 reads as -128.
    /// </summary>
    internal static unsafe esv.EScriptParamType GetScriptParamType(esv.ScriptParam* scriptParam) => (esv.EScriptParamType)(sbyte)(*(int*)((nint)scriptParam + 8));
    /// <summary>
    /// Runs the destructor in place, then frees the 36-byte block only when bit 0 of flags is set.
    /// With flags 0 the object is torn down but its memory stays allocated. The same pointer is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DeleteScriptVar(GameObjects.ScriptVar* scriptVar, uint flags) { DestructScriptVar(scriptVar); if ((flags & 1) != 0) { DeleteSized((void*)scriptVar, 36); } return (void*)scriptVar; }
    /// <summary>
    /// Both append the four raw bytes of the pointed-to value to the scratch buffer, so a float
    /// keeps its IEEE-754 bit pattern instead of being converted to an integer.
    /// </summary>
    internal static unsafe void AppendInt(GameObjects.ScratchBuffer* buffer, int* data) => WriteBytes(buffer, (void*)data, 4);
    internal static unsafe void AppendFloat(GameObjects.ScratchBuffer* buffer, float* data) => WriteBytes(buffer, (void*)data, 4);
    /// <summary>
    /// Same bucket rule as GetHashBucket: the hash modulo the bucket count at offset 0.
    /// </summary>
    internal static unsafe uint GetStringMapBucket(GameObjects.StringMap* map, GameObjects.FixedString* kString) => (uint)(int)((nuint)(nint)GetFixedStringHash(kString) % (nuint)(nint)(*(uint*)map));
    /// <summary>
    /// Keys compare by their 4-byte fixed-string handle, not by characters. Two strings with equal
    /// text but different handles compare unequal here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FixedStringEquals(GameObjects.StringMap* map, GameObjects.FixedString* kString1, GameObjects.FixedString* kString2) => *(uint*)kString1 == *(uint*)kString2;
    /// <summary>
    /// Assigns the key into offset 4 through AssignFixedString and stores the value pointer as a
    /// 32-bit address at offset 8. Offset 0 of the entry is not written.
    /// </summary>
    internal static unsafe void SetMapEntry(GameObjects.StringMap* map, GameObjects.StringMapEntry* pkItem, GameObjects.FixedString* kString, GameObjects.ScriptVar* val) { AssignFixedString((GameObjects.FixedString*)((nint)pkItem + 4), kString); *(int*)((nint)pkItem + 8) = (int)val; }
    internal static unsafe void ResetMapEntry(GameObjects.StringMap* map, GameObjects.StringMapEntry* pkItem) { }
    /// <summary>
    /// The first entry is found through the bucket storage embedded at offset 8 of the map.
    /// </summary>
    internal static unsafe GameObjects.StringMapEntry* GetFirstMapEntry(GameObjects.StringMap* map) => GetFirstBucketEntry((GameObjects.EntryBucket*)((nint)map + 8));
    /// <summary>
    /// Skips a null entry. Otherwise it releases the key string at offset 4, then deletes the entry
    /// block. The value pointer at offset 8 is not released, so the ScriptVar it refers to has to
    /// be disposed of separately.
    /// </summary>
    internal static unsafe void RemoveMapEntry(GameObjects.StringMap* map, GameObjects.StringMapEntry* pkItem) { if (pkItem != null) { ReleaseFixedString((GameObjects.FixedString*)((nint)pkItem + 4)); OperatorDelete((void*)pkItem); } }
    /// <summary>
    /// Performs the same release as RemoveMapEntry, reached through the bucket instead of the map.
    /// </summary>
    internal static unsafe void ReleaseBucketEntry(GameObjects.EntryBucket* bucket, GameObjects.StringMapEntry* item) { if (item != null) { ReleaseFixedString((GameObjects.FixedString*)((nint)item + 4)); OperatorDelete((void*)item); } }
    /// <summary>
    /// Releases the key string, then deletes the entry only when bit 0 of flags is set, the same
    /// flags rule as DeleteScriptVar. Returns the entry pointer either way.
    /// </summary>
    internal static unsafe void* DestroyMapEntry(GameObjects.StringMapEntry* entry, uint flags) { ReleaseFixedString((GameObjects.FixedString*)((nint)entry + 4)); if ((flags & 1) != 0) { OperatorDelete((void*)entry); } return (void*)entry; }
    /// <summary>
    /// Releases only the key string; the entry block and its value stay in place.
    /// </summary>
    internal static unsafe void ClearEntryName(GameObjects.StringMapEntry* entry) => ReleaseFixedString((GameObjects.FixedString*)((nint)entry + 4));
    internal static unsafe void ResetScriptVarSlot(GameObjects.ScriptVar** slot) { }
    /// <summary>
    /// The stub flag is the byte at offset 109 of the keyword text, and any nonzero value counts as
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStubText(eoc.KeywordText* keywordText) => (*(byte*)((nint)keywordText + 109) != 0);
    /// <summary>
    /// The name read here is the same fixed-string field at offset 80 that SetNodeId assigns.
    /// </summary>
    internal static unsafe GameObjects.FixedString* GetNodeName(eoc.KeywordNode* keywordNode) => (GameObjects.FixedString*)((nint)keywordNode + 80);
    internal static unsafe void SetNodeOwner(eoc.KeywordNode* keywordNode, int owner) => *(int*)((nint)keywordNode + 84) = owner;
    internal static unsafe eoc.KeywordNode.ENodeSource GetNodeSource(eoc.KeywordNode* keywordNode) => (eoc.KeywordNode.ENodeSource)(*(int*)((nint)keywordNode + 104));
    /// <summary>
    /// Dialog flags are consecutive bytes: enabled at 41, voiced at 42, play-greeting at 43. Each
    /// setter writes one byte and each getter treats any nonzero byte as true.
    /// </summary>
    internal static unsafe void SetDialogEnabled(eoc.KeywordDialog* dialog, [MarshalAs(UnmanagedType.U1)] bool enabled) => *(bool*)((nint)dialog + 41) = enabled;
    /// <summary>
    /// Each personality record is 140 bytes long. Its title is a TranslatedString at offset 4 and
    /// its id a fixed string at offset 136, and both accessors point into the record.
    /// </summary>
    internal static unsafe GameObjects.TranslatedString* GetPersonalityTitle(eoc.CharacterCreationManager.AiPersonalityDesc* personality) => (GameObjects.TranslatedString*)((nint)personality + 4);
    /// <summary>
    /// The personality table is embedded at offset 776 of the creation manager.
    /// </summary>
    internal static unsafe GameObjects.PersonaTable* GetPersonalityTable(eoc.CharacterCreationManager* manager) => (GameObjects.PersonaTable*)((nint)manager + 776);
    /// <summary>
    /// Destructs the dialog and frees its 64-byte block only when bit 0 of flags is set, then
    /// returns the same pointer.
    /// </summary>
    internal static unsafe void* DestroyKeywordDialog(eoc.KeywordDialog* dialog, uint flags) { DestructKeywordDialog(dialog); if ((flags & 1) != 0) { DeleteSized((void*)dialog, 64); } return (void*)dialog; }
    internal static unsafe eoc.CharacterCreationManager* GetCreationManager() => CharacterCreationManagerInstance;
    internal static unsafe uint GetPersonalityCount(GameObjects.PersonalityList* personalityList) => *(uint*)((nint)personalityList + 8);
    /// <summary>
    /// Personalities are stored inline 140 bytes apart, so index 2 is at buffer + 280. The index is
    /// not checked against the count at offset 8.
    /// </summary>
    internal static unsafe eoc.CharacterCreationManager.AiPersonalityDesc* GetPersonalityAt(GameObjects.PersonalityList* personalityList, uint uiIndex) => (eoc.CharacterCreationManager.AiPersonalityDesc*)((nint)(uiIndex * 140) + *(int*)personalityList);
    /// <summary>
    /// Keyword text holds two list structures, one at offset 84 and one at offset 4, both typed as
    /// CharacterTemplateRef here.
    /// </summary>
    internal static unsafe GameObjects.CharacterTemplateRef* GetTextNodeList(eoc.KeywordText* keywordText) => (GameObjects.CharacterTemplateRef*)((nint)keywordText + 84);
    internal static unsafe void SetTextPushPop(eoc.KeywordText* keywordText, uint pushPop) => *(int*)((nint)keywordText + 100) = (int)pushPop;
    internal static unsafe GameObjects.CharacterTemplateRef* GetTextList(eoc.KeywordText* keywordText) => (GameObjects.CharacterTemplateRef*)((nint)keywordText + 4);
    /// <summary>
    /// Conditions and actions are STDString values at offsets 8 and 36 of the node. The setters
    /// copy through AssignStdString, while the getters return pointers into the node.
    /// </summary>
    internal static unsafe void SetNodeConditions(eoc.KeywordNode* keywordNode, GameObjects.STDString* conditions) => AssignStdString((GameObjects.STDString*)((nint)keywordNode + 8), conditions);
    internal static unsafe GameObjects.STDString* GetNodeConditions(eoc.KeywordNode* keywordNode) => (GameObjects.STDString*)((nint)keywordNode + 8);
    internal static unsafe void SetNodeActions(eoc.KeywordNode* keywordNode, GameObjects.STDString* actions) => AssignStdString((GameObjects.STDString*)((nint)keywordNode + 36), actions);
    internal static unsafe GameObjects.STDString* GetNodeActions(eoc.KeywordNode* keywordNode) => (GameObjects.STDString*)((nint)keywordNode + 36);
    internal static unsafe void SetNodeId(eoc.KeywordNode* keywordNode, GameObjects.FixedString* id) => AssignFixedString((GameObjects.FixedString*)((nint)keywordNode + 80), id);
    internal static unsafe int GetNodeOwner(eoc.KeywordNode* keywordNode) => *(int*)((nint)keywordNode + 84);
    /// <summary>
    /// Shown and last are single bytes at offsets 88 and 89, and their getters treat any nonzero
    /// byte as true.
    /// </summary>
    internal static unsafe void SetNodeShown(eoc.KeywordNode* keywordNode, [MarshalAs(UnmanagedType.U1)] bool show) => *(bool*)((nint)keywordNode + 88) = show;
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNodeShown(eoc.KeywordNode* keywordNode) => (*(byte*)((nint)keywordNode + 88) != 0);
    /// <summary>
    /// The source enum is stored as a 32-bit int at offset 104, the same field GetNodeSource reads.
    /// </summary>
    internal static unsafe void SetNodeSource(eoc.KeywordNode* keywordNode, eoc.KeywordNode.ENodeSource source) => *(int*)((nint)keywordNode + 104) = (int)source;
    internal static unsafe void SetNodeLast(eoc.KeywordNode* keywordNode, [MarshalAs(UnmanagedType.U1)] bool last) => *(bool*)((nint)keywordNode + 89) = last;
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNodeLast(eoc.KeywordNode* keywordNode) => (*(byte*)((nint)keywordNode + 89) != 0);
    internal static unsafe GameObjects.CharacterTemplateRef* GetNodeChildren(eoc.KeywordNode* keywordNode) => (GameObjects.CharacterTemplateRef*)((nint)keywordNode + 108);
    internal static unsafe GameObjects.FixedString* GetDialogId(eoc.KeywordDialog* dialog) => (GameObjects.FixedString*)((nint)dialog + 8);
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDialogEnabled(eoc.KeywordDialog* dialog) => (*(byte*)((nint)dialog + 41) != 0);
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDialogVoiced(eoc.KeywordDialog* dialog) => (*(byte*)((nint)dialog + 42) != 0);
    internal static unsafe void SetDialogVoiced(eoc.KeywordDialog* dialog, [MarshalAs(UnmanagedType.U1)] bool voiced) => *(bool*)((nint)dialog + 42) = voiced;
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPlayGreeting(eoc.KeywordDialog* dialog) => (*(byte*)((nint)dialog + 43) != 0);
    internal static unsafe void SetPlayGreeting(eoc.KeywordDialog* dialog, [MarshalAs(UnmanagedType.U1)] bool playGreeting) => *(bool*)((nint)dialog + 43) = playGreeting;
    internal static unsafe GameObjects.FixedString* GetPersonalityId(eoc.CharacterCreationManager.AiPersonalityDesc* personality) => (GameObjects.FixedString*)((nint)personality + 136);
    internal static unsafe uint GetFixStructCount(GameObjects.FixStructList* fixStructList) => *(uint*)((nint)fixStructList + 8);
    /// <summary>
    /// FixStruct records are 16 bytes each, so index 3 is at buffer + 48. The index is not checked.
    /// </summary>
    internal static unsafe j.FixStruct* GetFixStructAt(GameObjects.FixStructList* fixStructList, uint uiIndex) => (j.FixStruct*)((nint)(uiIndex * 16) + *(int*)fixStructList);
    /// <summary>
    /// Appends a copy of element and returns its index. When the count at offset 8 equals the
    /// capacity at offset 4, GrowFixStructList first doubles the capacity, or sets it to 1 from 0.
    /// With capacity 4 and count 4, the list grows to 8, the copy lands at index 4 (buffer + 64),
    /// the count becomes 5 and 4 is returned.
    /// </summary>
    internal static unsafe uint AppendFixStruct(GameObjects.FixStructList* fixStructList, j.FixStruct* element)
    {
        j.FixStruct* entry;
	uint capacity = *(uint*)((nint)fixStructList + 4);
	uint index;
	if (*(int*)((nint)fixStructList + 8) == (int)capacity)
	{
	    uint newCapacity;
	    if (capacity > 0)
	    {
	        newCapacity = capacity << 1;
	    }
	    else
	    {
	        newCapacity = 1;
	    }
	    GrowFixStructList(fixStructList, newCapacity);
	}
	// The count and buffer address are read after the grow step, so the write uses whatever buffer
	// the list holds at that point.
	index = *(uint*)((nint)fixStructList + 8);
	entry = (j.FixStruct*)((nint)(index * 16) + *(int*)fixStructList);
	// Copies the three fixed strings at offsets 0, 4 and 8 through AssignFixedString, then copies
	// the byte at offset 12 directly.
	AssignFixedString((GameObjects.FixedString*)entry, (GameObjects.FixedString*)element);
	AssignFixedString((GameObjects.FixedString*)((nint)entry + 4), (GameObjects.FixedString*)((nint)element + 4));
	AssignFixedString((GameObjects.FixedString*)((nint)entry + 8), (GameObjects.FixedString*)((nint)element + 8));
	*(byte*)((nint)entry + 12) = *(byte*)((nint)element + 12);
	*(int*)((nint)fixStructList + 8) = (*(int*)((nint)fixStructList + 8) + 1);
	return index;
    }
    /// <summary>
    /// Copies field by field with the same layout as AppendFixStruct and returns target, so the
    /// call can be chained.
    /// </summary>
    internal static unsafe j.FixStruct* CopyFixStruct(j.FixStruct* target, j.FixStruct* source)
    {
        AssignFixedString((GameObjects.FixedString*)target, (GameObjects.FixedString*)source);
	AssignFixedString((GameObjects.FixedString*)((nint)target + 4), (GameObjects.FixedString*)((nint)source + 4));
	AssignFixedString((GameObjects.FixedString*)((nint)target + 8), (GameObjects.FixedString*)((nint)source + 8));
	*(byte*)((nint)target + 12) = *(byte*)((nint)source + 12);
	return target;
    }
    /// <summary>
    /// Compares the stored 32-bit node addresses, giving 0 when both slots point at the same node
    /// and 1 otherwise. Like ComparePaths, it tests equality only.
    /// </summary>
    internal static unsafe int CompareNodePointers(eoc.KeywordNode** first, eoc.KeywordNode** second) { int result; if (*(int*)first != *(int*)second) { result = (int)1; } else { result = (int)0; } return result; }
    /// <summary>
    /// Node lists keep 4-byte node pointers in a global-allocator buffer; release them with
    /// ReleaseNodeList.
    /// </summary>
    internal static unsafe GameObjects.NodeList* InitializeNodeList(GameObjects.NodeList* nodeList, uint uiInitialSize)
    {
        if (uiInitialSize > 0)
	{
	    *(int*)nodeList = (int)AllocatorAllocate(GetGlobalAllocator(), uiInitialSize << 2);
	}
	else
	{
	    *(int*)nodeList = 0;
	}
	*(uint*)((nint)nodeList + 4) = uiInitialSize;
	*(uint*)((nint)nodeList + 8) = 0;
	return nodeList;
    }
    internal static unsafe void ReleaseNodeList(GameObjects.NodeList* nodeList) { AllocatorFree(GetGlobalAllocator(), *(void**)nodeList); *(int*)nodeList = 0; }
    /// <summary>
    /// Builds the same header as the other lists, but the buffer comes from AllocateFixStructArray.
    /// </summary>
    internal static unsafe GameObjects.FixStructList* InitializeFixStructList(GameObjects.FixStructList* fixStructList, uint uiInitialSize)
    {
        if (uiInitialSize > 0)
	{
	    *(int*)fixStructList = (int)AllocateFixStructArray(uiInitialSize);
	}
	else
	{
	    *(int*)fixStructList = 0;
	}
	*(uint*)((nint)fixStructList + 4) = uiInitialSize;
	*(uint*)((nint)fixStructList + 8) = 0;
	return fixStructList;
    }
    /// <summary>
    /// Arrays from AllocateNodeArray go back through FreeNodeArray; both use the global allocator.
    /// </summary>
    internal static unsafe eoc.KeywordNode** AllocateNodeArray(uint uiNumElements) => (eoc.KeywordNode**)AllocatorAllocate(GetGlobalAllocator(), uiNumElements << 2);
    internal static unsafe void FreeNodeArray(void* pArray) => AllocatorFree(GetGlobalAllocator(), pArray);
    /// <summary>
    /// Keyword text fields sit at fixed offsets: transition 48, speaker 80, push/pop 100, count
    /// 104, end-dialog byte 108, stub byte 109, emotion 112 and a float duration at 116.
    /// </summary>
    internal static unsafe void SetTextStub(eoc.KeywordText* keywordText, [MarshalAs(UnmanagedType.U1)] bool stub) => *(bool*)((nint)keywordText + 109) = stub;
    /// <summary>
    /// Transition is written as int and read back as uint. The bits are identical, so values above
    /// int.MaxValue round-trip unchanged.
    /// </summary>
    internal static unsafe void SetTextTransition(eoc.KeywordText* keywordText, uint transition) => *(int*)((nint)keywordText + 48) = (int)transition;
    internal static unsafe uint GetTextTransition(eoc.KeywordText* keywordText) => (*(uint*)((nint)keywordText + 48));
    internal static unsafe void SetTextSpeaker(eoc.KeywordText* keywordText, uint speaker) => *(int*)((nint)keywordText + 80) = (int)speaker;
    internal static unsafe int GetTextPushPop(eoc.KeywordText* keywordText) => *(int*)((nint)keywordText + 100);
    internal static unsafe void SetTextCount(eoc.KeywordText* keywordText, uint count) => *(int*)((nint)keywordText + 104) = (int)count;
    internal static unsafe int GetTextCount(eoc.KeywordText* keywordText) => *(int*)((nint)keywordText + 104);
    internal static unsafe void SetTextEndDialog(eoc.KeywordText* keywordText, [MarshalAs(UnmanagedType.U1)] bool endDialog) => *(bool*)((nint)keywordText + 108) = endDialog;
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTextEndDialog(eoc.KeywordText* keywordText) => (*(byte*)((nint)keywordText + 108) != 0);
    internal static unsafe void SetTextEmotion(eoc.KeywordText* keywordText, uint emotion) => *(int*)((nint)keywordText + 112) = (int)emotion;
    internal static unsafe uint GetTextEmotion(eoc.KeywordText* keywordText) => *(uint*)((nint)keywordText + 112);
    internal static unsafe void SetTextDuration(eoc.KeywordText* keywordText, float seconds) => *(float*)((nint)keywordText + 116) = seconds;
    internal static unsafe float GetTextDuration(eoc.KeywordText* keywordText) => *(float*)((nint)keywordText + 116);
    /// <summary>
    /// Lifetime, speed and acceleration are consecutive floats at offsets 508, 512 and 516 of the
    /// projectile template.
    /// </summary>
    internal static unsafe float GetProjectileLifetime(eoc.ProjectileTemplate* projectileTemplate) => *(float*)((nint)projectileTemplate + 508);
    internal static unsafe void SetProjectileLifetime(eoc.ProjectileTemplate* projectileTemplate, float lifetime) => *(float*)((nint)projectileTemplate + 508) = lifetime;
    internal static unsafe float GetProjectileSpeed(eoc.ProjectileTemplate* projectileTemplate) => *(float*)((nint)projectileTemplate + 512);
    internal static unsafe void SetProjectileSpeed(eoc.ProjectileTemplate* projectileTemplate, float speed) => *(float*)((nint)projectileTemplate + 512) = speed;
    internal static unsafe float GetProjectileAcceleration(eoc.ProjectileTemplate* projectileTemplate) => *(float*)((nint)projectileTemplate + 516);
    internal static unsafe void SetProjectileAcceleration(eoc.ProjectileTemplate* projectileTemplate, float acceleration) => *(float*)((nint)projectileTemplate + 516) = acceleration;
    /// <summary>
    /// Assigns a raw sbyte C string into the bone STDString at offset 520 through AssignStdString.
    /// GetProjectileBone returns a pointer into the template, not a copy.
    /// </summary>
    internal static unsafe void SetProjectileBone(eoc.ProjectileTemplate* projectileTemplate, sbyte* bone) => AssignStdString((GameObjects.STDString*)((nint)projectileTemplate + 520), bone);
    internal static unsafe GameObjects.STDString* GetProjectileBone(eoc.ProjectileTemplate* projectileTemplate) => (GameObjects.STDString*)((nint)projectileTemplate + 520);
    /// <summary>
    /// The impact and trail effects are fixed strings at offsets 548 and 552, assigned through
    /// AssignFixedString.
    /// </summary>
    internal static unsafe GameObjects.FixedString* GetProjectileImpactFx(eoc.ProjectileTemplate* projectileTemplate) => (GameObjects.FixedString*)((nint)projectileTemplate + 548);
    internal static unsafe void SetProjectileImpactFx(eoc.ProjectileTemplate* projectileTemplate, GameObjects.FixedString* impactFx) => AssignFixedString((GameObjects.FixedString*)((nint)projectileTemplate + 548), impactFx);
    internal static unsafe GameObjects.FixedString* GetProjectileTrailFx(eoc.ProjectileTemplate* projectileTemplate) => (GameObjects.FixedString*)((nint)projectileTemplate + 552);
    internal static unsafe void SetProjectileTrailFx(eoc.ProjectileTemplate* projectileTemplate, GameObjects.FixedString* trailFx) => AssignFixedString((GameObjects.FixedString*)((nint)projectileTemplate + 552), trailFx);
    /// <summary>
    /// The path type is a 32-bit field at offset 556, read as uint and written as int, which hold
    /// the same bits.
    /// </summary>
    internal static unsafe eoc.EPathMoverPathType GetProjectilePathType(eoc.ProjectileTemplate* projectileTemplate) => (eoc.EPathMoverPathType)(*(uint*)((nint)projectileTemplate + 556));
    internal static unsafe void SetProjectilePathType(eoc.ProjectileTemplate* projectileTemplate, eoc.EPathMoverPathType path) => *(int*)((nint)projectileTemplate + 556) = (int)path;
    /// <summary>
    /// Shift and radius are floats at offsets 560 and 564, and the repeat count is a 32-bit value
    /// at 568.
    /// </summary>
    internal static unsafe float GetProjectileShift(eoc.ProjectileTemplate* projectileTemplate) => *(float*)((nint)projectileTemplate + 560);
    internal static unsafe void SetProjectileShift(eoc.ProjectileTemplate* projectileTemplate, float shift) => *(float*)((nint)projectileTemplate + 560) = shift;
    internal static unsafe float GetProjectileRadius(eoc.ProjectileTemplate* projectileTemplate) => *(float*)((nint)projectileTemplate + 564);
    internal static unsafe void SetProjectileRadius(eoc.ProjectileTemplate* projectileTemplate, float radius) => *(float*)((nint)projectileTemplate + 564) = radius;
    internal static unsafe uint GetProjectileRepeat(eoc.ProjectileTemplate* projectileTemplate) => (*(uint*)((nint)projectileTemplate + 568));
    internal static unsafe void SetProjectileRepeat(eoc.ProjectileTemplate* projectileTemplate, uint repeat) => *(int*)((nint)projectileTemplate + 568) = (int)repeat;
    /// <summary>
    /// Finds a projectile by name. The bucket is the hash modulo the count at offset 0, and the
    /// bucket array address is at offset 4. Each 4-byte slot holds a chain head; entries link
    /// through offset 0 and hold the key handle at 4 and the projectile at 8.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryFindProjectile(GameObjects.ProjectileMap* projectileMap, GameObjects.FixedString* kString, esv.Projectile** val)
    {
        // The slot address is array + bucket × 4, so hash 1000 with 64 buckets reads the slot at
        // array + 160.
        GameObjects.ProjectileMapEntry* entry = (GameObjects.ProjectileMapEntry*)*(int*)((nuint)(nint)GetFixedStringHash(kString) % (nuint)(nint)(*(uint*)projectileMap) * unchecked((nuint)(nint)4) + (nuint)(nint)(*(int*)((nint)projectileMap + 4)));
	if (entry != null)
	{
	    uint key = (*(uint*)kString);
	    do
	    {
	        // Matches on the 4-byte handle only, like ProjectileKeyEquals, and writes the
	        // projectile to *val on a hit.
	        if (key == (*(uint*)((nint)entry + 4)))
		{
		    *val = *(esv.Projectile**)((nint)entry + 8);
		    return true;
		}
		entry = (GameObjects.ProjectileMapEntry*)*(int*)entry;
	    } while (entry != null);
	}
	// On a miss, including an empty bucket, *val is not written and keeps whatever the caller put
	// there.
	return false;
    }
    internal static unsafe esv.ProjectileFactory* GetProjectileFactory() => ServerProjectileFactoryInstance;
    /// <summary>
    /// Performs the same chained lookup as TryFindProjectile, over the map that holds
    /// ecl.Projectile entries.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryFindEclProjectile(GameObjects.EclProjectileMap* projectileMap, GameObjects.FixedString* kString, ecl.Projectile** val)
    {
        GameObjects.EclProjectileMapEntry* entry = (GameObjects.EclProjectileMapEntry*)*(int*)((nuint)(nint)GetFixedStringHash(kString) % (nuint)(nint)(*(uint*)projectileMap) * unchecked((nuint)(nint)4) + (nuint)(nint)(*(int*)((nint)projectileMap + 4)));
	if (entry != null)
	{
	    uint key = (*(uint*)kString);
	    do
	    {
	        if (key == (*(uint*)((nint)entry + 4)))
		{
		    *val = *(ecl.Projectile**)((nint)entry + 8);
		    return true;
		}
		entry = (GameObjects.EclProjectileMapEntry*)*(int*)entry;
	    } while (entry != null);
	}
	return false;
    }
    internal static unsafe ecl.ProjectileFactory* GetEclProjectileFactory() => ClientProjectileFactoryInstance;
    /// <summary>
    /// Uses the same bucket rule as TryFindProjectile: hash modulo the bucket count at offset 0.
    /// </summary>
    internal static unsafe uint GetProjectileBucket(GameObjects.ProjectileMap* projectileMap, GameObjects.FixedString* kString) => (uint)(int)((nuint)(nint)GetFixedStringHash(kString) % (nuint)(nint)(*(uint*)projectileMap));
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProjectileKeyEquals(GameObjects.ProjectileMap* projectileMap, GameObjects.FixedString* kString1, GameObjects.FixedString* kString2) => *(uint*)kString1 == *(uint*)kString2;
    /// <summary>
    /// Stores the key at offset 4 and the value pointer at offset 8; the chain link at offset 0 is
    /// not written here.
    /// </summary>
    internal static unsafe void InsertProjectile(GameObjects.ProjectileMap* projectileMap, GameObjects.ProjectileMapEntry* pkItem, GameObjects.FixedString* kString, esv.Projectile* val) { AssignFixedString((GameObjects.FixedString*)((nint)pkItem + 4), kString); *(int*)((nint)pkItem + 8) = (int)val; }
    internal static unsafe void ResetProjectileEntry(GameObjects.ProjectileMap* projectileMap, GameObjects.ProjectileMapEntry* pkItem) { }
    /// <summary>
    /// The first entry is reached through the bucket list embedded at offset 8 of the map.
    /// </summary>
    internal static unsafe GameObjects.ProjectileMapEntry* GetFirstProjectileEntry(GameObjects.ProjectileMap* projectileMap) => GetFirstProjectileBucketEntry((GameObjects.ProjectileBucketList*)((nint)projectileMap + 8));
}
