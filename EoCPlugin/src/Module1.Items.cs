/*
 * Gives managed code typed access to native game memory by reading and writing fixed byte offsets:
 * item fields, damage-pair vectors, client and server item hash maps, and growable arrays of
 * transforms, paths, walls and points. The hash maps pick a chain by key hash modulo bucket count
 * and compare keys by their first 32-bit value. Node helpers release a node's fixed-string key
 * before deleting its memory. Growable lists keep an array pointer, a capacity and a count, and
 * appends either double capacity or grow by a stored step before writing. Native listeners reach
 * the managed plugin through GCHandle values kept in native slots, which must be allocated before
 * dispatch and freed once each.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Builds a into a copy of other field by field. It copies the two leading ints, constructs a
	/// fresh damage list at offset 8 and refills it through AddDamage, then copies the int at 32,
	/// the 16-bit value at 40 and the int at 36. Returns a so the call can be chained like a copy
	/// constructor.
	/// </summary>
	internal static HitDesc* CopyHitDescriptor(HitDesc* a, HitDesc* other)
	{
		*(int*)a = *(int*)other;
		*(int*)((byte*)a + 4) = *(int*)((byte*)other + 4);
		// a's list is constructed before anything is added, so AddDamage works on an initialised
		// list rather than on whatever bytes a held.
		ConstructDamageList((CDamageList*)((byte*)a + 8));
		CDamageList* damages = (CDamageList*)((byte*)other + 8);
		int i = 0;
		// The source list keeps begin at offset 12 and end at offset 16. Their byte distance
		// masked with -8 is positive only when at least one 8-byte pair exists, so an empty source
		// skips the loop. For example, begin 0x1000 and end 0x1018 give 24 bytes, which is three
		// pairs.
		if (0 < ((*(byte**)((byte*)damages + 16) - *(byte**)((byte*)damages + 12)) & -8))
		{
			do
			{
				// The count is recomputed from the source on each pass rather than cached.
				int count = (int)((*(byte**)((byte*)damages + 16) - *(byte**)((byte*)damages + 12)) >> 3);
				TDamagePair* pair = default;
				// The bounds test keeps pair null for an out-of-range index. Inside this loop i
				// runs from 0 to count-1, so a real element is read.
				if (i >= 0 && i < count)
				{
					pair = (TDamagePair*)(*(byte**)((byte*)damages + 12) + i * 8);
				}

				// Each pair holds the amount at offset 0 and the damage type at offset 4.
				// AddDamage appends them to a's list rather than copying raw bytes.
				AddDamage((CDamageList*)((byte*)a + 8), *(int*)pair, (TDamageType)(*(int*)((byte*)pair + 4)));
				i += 1;
			}
			while (i < (int)((*(byte**)((byte*)damages + 16) - *(byte**)((byte*)damages + 12)) >> 3));
		}

		*(int*)((byte*)a + 32) = *(int*)((byte*)other + 32);
		*(ushort*)((byte*)a + 40) = *(ushort*)((byte*)other + 40);
		*(int*)((byte*)a + 36) = *(int*)((byte*)other + 36);
		return a;
	}

	/// <summary>
	/// Replaces the fixed string at offset 164 through AssignFixedString, so the string's own
	/// assignment logic runs instead of a raw write.
	/// </summary>
	internal static void SetItemKey2(esv.Item* a, GameObjects.FixedString* key)
	{
		AssignFixedString((GameObjects.FixedString*)((byte*)a + 164), key);
	}

	internal static void SetItemLevel2(esv.Item* a, int level)
	{
		*(int*)((byte*)a + 168) = level;
	}

	/// <summary>
	/// Sets or clears only bit 1 of the byte at offset 80 with the x ^ ((v&lt;&lt;1 ^ x) &amp; 2)
	/// idiom. For example, byte 5 (101b) with val true gives (2^5)&amp;2 = 2 and 5^2 = 7. Byte 7
	/// with val false gives (0^7)&amp;2 = 2 and 7^2 = 5. All other bits stay as they were.
	/// </summary>
	internal static void SetItemFlag2(esv.Item* a, [MarshalAs(UnmanagedType.U1)] bool val)
	{
		*(sbyte*)((byte*)a + 80) = (sbyte)((((val ? 1 : 0) << 1 ^ *((byte*)a + 80)) & 2) ^ *((byte*)a + 80));
	}

	/// <summary>
	/// These casts only reinterpret the pointer and read or convert no data, so the field must
	/// really hold the target layout.
	/// </summary>
	internal static int* CastToIntPointer(GameObjects.IntBuffer* a)
	{
		return (int*)a;
	}

	internal static eoc.ItemTemplate.ETooltip* CastToTooltip(GameObjects.TooltipField* a)
	{
		return (eoc.ItemTemplate.ETooltip*)a;
	}

	internal static eoc.ItemTemplate.InventoryList* CastToInventoryList(GameObjects.InventoryListField* a)
	{
		return (eoc.ItemTemplate.InventoryList*)a;
	}

	internal static eoc.EquipmentData** CastToEquipmentDataPointer(GameObjects.EquipmentDataField* a)
	{
		return (eoc.EquipmentData**)a;
	}

	internal static eoc.ItemTemplate.EInventory* CastToInventory(GameObjects.InventoryField* a)
	{
		return (eoc.ItemTemplate.EInventory*)a;
	}

	/// <summary>
	/// The vector stores begin at 12 and end at 16 with 8-byte elements, so the count is the byte
	/// difference shifted right by 3. For example, 40 bytes gives 5.
	/// </summary>
	internal static uint GetDamageCount(std.DamagePairVector* a)
	{
		return (uint)((*(byte**)((byte*)a + 16) - *(byte**)((byte*)a + 12)) >> 3);
	}

	internal static TDamagePair* GetDamageAt(std.DamagePairVector* a, uint _Pos)
	{
		// The index is checked against the same count, and _invalid_parameter_noinfo is called for
		// an index at or past the end.
		if (_Pos >= (uint)((*(byte**)((byte*)a + 16) - *(byte**)((byte*)a + 12)) >> 3))
		{
			_invalid_parameter_noinfo();
		}

		// The element address is begin plus index times 8, so index 2 lands 16 bytes past begin.
		return (TDamagePair*)(*(byte**)((byte*)a + 12) + _Pos * 8);
	}

	/// <summary>
	/// Frees the buffer whose pointer sits at offset 0 of the holder. The holder and its pointer
	/// field are left as they were.
	/// </summary>
	internal static void FreeBuffer(std.OwnedBuffer* a)
	{
		@delete(*(void**)a);
	}

	/// <summary>
	/// Returns the vector to empty. The buffer at begin is deleted when it is non-zero, then begin,
	/// end and the capacity pointer at offsets 12, 16 and 20 are zeroed, so count and capacity both
	/// read as zero afterwards.
	/// </summary>
	internal static void ResetDamageList(std.DamagePairVector* a)
	{
		// Begin is read as a 32-bit value, matching the 4-byte pointer layout that the offsets
		// assume.
		uint b = (uint)(*(int*)((byte*)a + 12));
		if (b != 0)
		{
			@delete((void*)b);
		}

		*(int*)((byte*)a + 12) = 0;
		*(int*)((byte*)a + 16) = 0;
		*(int*)((byte*)a + 20) = 0;
	}

	internal static void FreeBufferPointer(std.OwnedBufferPointer* a)
	{
		@delete(*(void**)a);
	}

	/// <summary>
	/// Only _Ptr is freed; the allocator and the size argument take no part.
	/// </summary>
	internal static void FreeContainerNode(std.ContainerProxyAllocator* a, std._Aux_cont* _Ptr, uint __unnamed001)
	{
		@delete((void*)_Ptr);
	}

	/// <summary>
	/// The body is empty, so destroying a range of pairs does no per-element work.
	/// </summary>
	internal static void NoOpRange(std.DamagePairVector* a, TDamagePair* _First, TDamagePair* _Last)
	{
	}

	internal static void FreeDamageNode(std.DamagePairAllocator* a, TDamagePair* _Ptr, uint __unnamed001)
	{
		@delete((void*)_Ptr);
	}

	/// <summary>
	/// Reinterprets the bits, so values above int.MaxValue come out negative. For example,
	/// 4294967295 becomes -1.
	/// </summary>
	internal static int ToSignedInt(uint parOriginalVal)
	{
		return (int)(parOriginalVal);
	}

	internal static CDivinityStats* GetStats()
	{
		return StatsInstance;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryFindItem(GameObjects.ClientItemMap* a, GameObjects.FixedString* kString, ecl.Item** val)
	{
		// The bucket count lives at offset 0 and the bucket array pointer at offset 4. The key's
		// hash modulo the count selects a chain; for example, hash 37 with 8 buckets picks bucket
		// 5. A bucket count of zero makes the unsigned modulo throw DivideByZeroException.
		uint bucket = (uint)HashFixedString(kString) % (uint)(*(int*)a);
		void* hMap = *(void**)((byte*)a + 4);
		GameObjects.ClientItemMapNode* pItem = ((GameObjects.ClientItemMapNode**)hMap)[bucket];
		// Keys are compared by their first 32-bit value only, so two fixed strings match when that
		// value matches, without comparing characters.
		int iKeyToFind = *(int*)kString;
		if (pItem != null)
		{
			do
			{
				// Each node holds the next pointer at 0, the key at 4 and the value at 8. The
				// first key match writes the value and returns true. An empty bucket, or a chain
				// that runs out, returns false and leaves *val untouched.
				if (iKeyToFind == *(int*)((byte*)pItem + 4))
				{
					*val = *(ecl.Item**)((byte*)pItem + 8);
					return true;
				}

				pItem = *(GameObjects.ClientItemMapNode**)pItem;
			}

			while (pItem != null);
		}

		return false;
	}

	internal static ecl.ItemFactory* GetItemFactory()
	{
		return ClientItemFactoryInstance;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryFindServerItem(GameObjects.ServerItemMap* a, GameObjects.FixedString* kString, esv.Item** val)
	{
		// Walks the chain the same way as TryFindItem, over server nodes with the same layout.
		uint bucket = (uint)HashFixedString(kString) % (uint)(*(int*)a);
		void* hMap = *(void**)((byte*)a + 4);
		GameObjects.ServerItemMapNode* pItem = ((GameObjects.ServerItemMapNode**)hMap)[bucket];
		int iKeyToFind = *(int*)kString;
		if (pItem != null)
		{
			do
			{
				if (iKeyToFind == *(int*)((byte*)pItem + 4))
				{
					*val = *(esv.Item**)((byte*)pItem + 8);
					return true;
				}

				pItem = *(GameObjects.ServerItemMapNode**)pItem;
			}

			while (pItem != null);
		}

		return false;
	}

	internal static esv.ItemFactory* GetServerItemFactory()
	{
		return ServerItemFactoryInstance;
	}

	internal static ecl.Item* CastToClientItem(GameObjects.IGameObject* parOriginalType)
	{
		return (ecl.Item*)(parOriginalType);
	}

	internal static ecl.ItemProtocol* CastToItemProtocol(net.ClientObjectProtocol* parOriginalType)
	{
		return (ecl.ItemProtocol*)(parOriginalType);
	}

	internal static esv.Item* CastToServerItem(GameObjects.IGameObject* parOriginalType)
	{
		return (esv.Item*)(parOriginalType);
	}

	internal static eoc.ItemTemplate* CastToItemTemplate(GameObjects.GameObjectTemplate* parOriginalType)
	{
		return (eoc.ItemTemplate*)(parOriginalType);
	}

	internal static void NoOpRangeDestroy(TDamagePair* _First, TDamagePair* _Last, std.DamagePairAllocator* _Al)
	{
	}

	/// <summary>
	/// Uses the same bucket formula as TryFindItem, for callers that place or find nodes
	/// themselves.
	/// </summary>
	internal static uint GetItemBucket(GameObjects.ClientItemMap* a, GameObjects.FixedString* kString)
	{
		return (uint)(int)((uint)HashFixedString(kString) % (uint)(*(int*)a));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ItemKeysEqual(GameObjects.ClientItemMap* a, GameObjects.FixedString* kString1, GameObjects.FixedString* kString2)
	{
		// Applies the same test as the lookups: only the leading 32-bit key values are compared.
		return *(int*)kString1 == *(int*)kString2;
	}

	internal static void InsertItemNode(GameObjects.ClientItemMap* a, GameObjects.ClientItemMapNode* pkItem, GameObjects.FixedString* kString, ecl.Item* val)
	{
		// Fills a node the caller has already allocated: the key goes through AssignFixedString at
		// offset 4 and the item pointer goes to offset 8. The next pointer at offset 0 is not set
		// here.
		AssignFixedString((GameObjects.FixedString*)((byte*)pkItem + 4), kString);
		*(ecl.Item**)((byte*)pkItem + 8) = val;
	}

	/// <summary>
	/// The body is empty and does no work. FreeItemNode is the path that releases the key and the
	/// memory.
	/// </summary>
	internal static void ReleaseItemSlot(GameObjects.ClientItemMap* a, GameObjects.ClientItemMapNode* pkItem)
	{
	}

	internal static GameObjects.ClientItemMapNode* GetItemList(GameObjects.ClientItemMap* a)
	{
		// The first node comes from the node list embedded at offset 8 of the map.
		return GetFirstClientItemNode((GameObjects.ClientItemNodeList*)((byte*)a + 8));
	}

	/// <summary>
	/// Releases the key before deleting the node, because releasing the key needs the node memory
	/// to still be valid. A null node is ignored.
	/// </summary>
	internal static void FreeItemNode(GameObjects.ClientItemMap* a, GameObjects.ClientItemMapNode* pkItem)
	{
		GameObjects.ClientItemMapNode* pItem = pkItem;
		if (pkItem != null)
		{
			ReleaseFixedString((GameObjects.FixedString*)((byte*)pItem + 4));
			@delete((void*)pkItem);
		}
	}

	internal static uint GetServerItemBucket(GameObjects.ServerItemMap* a, GameObjects.FixedString* kString)
	{
		// Uses the same bucket formula as the client map, for the server map.
		return (uint)(int)((uint)HashFixedString(kString) % (uint)(*(int*)a));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ServerItemKeysEqual(GameObjects.ServerItemMap* a, GameObjects.FixedString* kString1, GameObjects.FixedString* kString2)
	{
		return *(int*)kString1 == *(int*)kString2;
	}

	internal static void InsertServerItemNode(GameObjects.ServerItemMap* a, GameObjects.ServerItemMapNode* pkItem, GameObjects.FixedString* kString, esv.Item* val)
	{
		// Mirrors InsertItemNode: the key goes to offset 4 and the server item pointer to offset
		// 8.
		AssignFixedString((GameObjects.FixedString*)((byte*)pkItem + 4), kString);
		*(esv.Item**)((byte*)pkItem + 8) = val;
	}

	internal static void ReleaseServerItemSlot(GameObjects.ServerItemMap* a, GameObjects.ServerItemMapNode* pkItem)
	{
	}

	internal static GameObjects.ServerItemMapNode* GetServerItemList(GameObjects.ServerItemMap* a)
	{
		return GetFirstServerItemNode((GameObjects.ServerItemNodeList*)((byte*)a + 8));
	}

	internal static void FreeServerItemNode(GameObjects.ServerItemMap* a, GameObjects.ServerItemMapNode* pkItem)
	{
		// Releases the key and then the memory, the same way as FreeItemNode.
		GameObjects.ServerItemMapNode* pItem = pkItem;
		if (pkItem != null)
		{
			ReleaseFixedString((GameObjects.FixedString*)((byte*)pItem + 4));
			@delete((void*)pkItem);
		}
	}

	/// <summary>
	/// Returns a default tag value; the two arguments only serve to select this overload.
	/// </summary>
	internal static std._Nonscalar_ptr_iterator_tag MakeIteratorTag(TDamagePair** a, TDamagePair** b)
	{
		std._Nonscalar_ptr_iterator_tag __Nonscalar_ptr_iterator_tag_temp = default;
		return __Nonscalar_ptr_iterator_tag_temp;
	}

	internal static void NoOpRangeDestroyTagged(TDamagePair* _First, TDamagePair* _Last, std.DamagePairAllocator* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal static void NoOpDeallocate(std.DamagePairAllocator* a, TDamagePair* _Ptr)
	{
	}

	internal static void FreeItemListNode(GameObjects.ClientItemNodeList* a, GameObjects.ClientItemMapNode* item)
	{
		// Releases the key and then the memory, like FreeItemNode, but is reached through the node
		// list instead of the map.
		GameObjects.ClientItemMapNode* pItem = item;
		if (item != null)
		{
			ReleaseFixedString((GameObjects.FixedString*)((byte*)pItem + 4));
			@delete((void*)item);
		}
	}

	internal static void FreeServerItemListNode(GameObjects.ServerItemNodeList* a, GameObjects.ServerItemMapNode* item)
	{
		GameObjects.ServerItemMapNode* pItem = item;
		if (item != null)
		{
			ReleaseFixedString((GameObjects.FixedString*)((byte*)pItem + 4));
			@delete((void*)item);
		}
	}

	internal static void NoOpDestroy(TDamagePair* _Ptr)
	{
	}

	internal static void* ReleaseItemNode(GameObjects.ClientItemMapNode* a, uint b)
	{
		// The key is always released first. Bit 0 of b decides whether the node memory is freed
		// too: b = 1 frees it and b = 0 only clears the key. The same pointer is returned either
		// way.
		ReleaseFixedString((GameObjects.FixedString*)((byte*)a + 4));
		if ((b & 1) != 0)
		{
			@delete((void*)a);
		}

		return (void*)a;
	}

	internal static void* ReleaseServerItemNode(GameObjects.ServerItemMapNode* a, uint b)
	{
		// Server-node counterpart of ReleaseItemNode, with the same flag rule.
		ReleaseFixedString((GameObjects.FixedString*)((byte*)a + 4));
		if ((b & 1) != 0)
		{
			@delete((void*)a);
		}

		return (void*)a;
	}

	internal static void ClearItemKey(GameObjects.ClientItemMapNode* a)
	{
		// Releases only the key and leaves the node allocated.
		ReleaseFixedString((GameObjects.FixedString*)((byte*)a + 4));
	}

	internal static void ClearServerItemKey(GameObjects.ServerItemMapNode* a)
	{
		ReleaseFixedString((GameObjects.FixedString*)((byte*)a + 4));
	}

	internal static void NoOpItemPointerDestroy(ecl.Item** a)
	{
	}

	internal static void NoOpServerItemPointerDestroy(esv.Item** a)
	{
	}

	internal static void NoOpContainerBase(std._Container_base_aux* a)
	{
	}

	internal static esv.ItemProtocol* CastToServerProtocol(net.ServerObjectProtocol* parOriginalType)
	{
		return (esv.ItemProtocol*)(parOriginalType);
	}

	internal static uint GetCount(GameObjects.PointList* a)
	{
		// PointList keeps the array at 0, the capacity at 4 and the count at 8.
		return (uint)(*(int*)((byte*)a + 8));
	}

	/// <summary>
	/// Zeroing the count keeps the array and the capacity, so later writes reuse the same storage.
	/// </summary>
	internal static void ClearCount(GameObjects.PointList* a)
	{
		*(int*)((byte*)a + 8) = 0;
	}

	internal static uint GetWallCount(GameObjects.WallConstructionList* a)
	{
		return (uint)(*(int*)((byte*)a + 16));
	}

	internal static ecl.WallConstructionStruct** GetWallAt(GameObjects.WallConstructionList* a, uint uiIndex)
	{
		// The wall list keeps its pointer array at offset 8. The slot address is the array base
		// plus index pointers, with no bounds check.
		return *(ecl.WallConstructionStruct***)((byte*)a + 8) + uiIndex;
	}

	/// <summary>
	/// Appends at the current count (offset 16). When the count has reached capacity (offset 12),
	/// GrowWallList is asked for count plus the step at offset 24; for example, count 10, capacity
	/// 10 and step 5 request 15. StoreWall then writes the slot and the index is returned.
	/// </summary>
	internal static uint AddWall(GameObjects.WallConstructionList* a, ecl.WallConstructionStruct** element)
	{
		uint index = (uint)(*(int*)((byte*)a + 16));
		if (index >= (uint)(*(int*)((byte*)a + 12)))
		{
			GrowWallList(a, (uint)(*(int*)((byte*)a + 24)) + index);
		}

		StoreWall(a, index, element);
		return index;
	}

	internal static eoc.EoCGameObjectTemplate* CastToEocGameObjectTemplate(GameObjects.GameObjectTemplate* parOriginalType)
	{
		return (eoc.EoCGameObjectTemplate*)(parOriginalType);
	}

	internal static eoc.IEocClientObject* CastToEocClientObject(GameObjects.IGameObject* parOriginalType)
	{
		return (eoc.IEocClientObject*)(parOriginalType);
	}

	internal static eoc.IEocServerObject* CastToEocServerObject(GameObjects.IGameObject* parOriginalType)
	{
		return (eoc.IEocServerObject*)(parOriginalType);
	}

	internal static GameObjects.PointList* InitCountList(GameObjects.PointList* a, uint uiInitialSize)
	{
		// Allocates uiInitialSize point records, or stores a null array for zero. It then records
		// the capacity and resets the count to 0.
		if (uiInitialSize > 0)
		{
			*(PointRecord**)a = (PointRecord*)AllocatePointArray(uiInitialSize);
		}
		else
		{
			*(PointRecord**)a = null;
		}

		*(int*)((byte*)a + 4) = (int)uiInitialSize;
		*(int*)((byte*)a + 8) = 0;
		return a;
	}

	internal static PointRecord* GetElementAt(GameObjects.PointList* a, uint uiIndex)
	{
		// Records are 8 bytes apart, so index 3 is 24 bytes past the array start; there is no
		// bounds check.
		return (PointRecord*)(*(byte**)a + uiIndex * 8);
	}

	internal static uint SetWallAt(GameObjects.WallConstructionList* a, uint uiIndex, ecl.WallConstructionStruct** element)
	{
		// Uses the same growth rule as AddWall but at a caller-chosen index: an index at or past
		// capacity grows the list to index plus step before StoreWall writes the slot.
		if (uiIndex >= (uint)(*(int*)((byte*)a + 12)))
		{
			GrowWallList(a, (uint)(*(int*)((byte*)a + 24)) + uiIndex);
		}

		StoreWall(a, uiIndex, element);
		return uiIndex;
	}

	internal static void FreeRawArray2(void* pArray)
	{
		// Returns memory to the default allocator, matching arrays obtained from
		// AllocateFromAllocator.
		FreeFromAllocator(GetDefaultAllocator(), pArray);
	}

	internal static void FreeRawBuffer2(void* pArray)
	{
		FreeFromAllocator(GetDefaultAllocator(), pArray);
	}

	internal static ecl.WallConstructionStruct* NullWallConstruction()
	{
		return null;
	}

	internal static ecl.WallIntersection* NullWallIntersection()
	{
		return null;
	}

	internal static ecl.WallConstructionStruct** AllocWallConstructionArray(uint uiNumElements)
	{
		// Pointer arrays use 4 bytes per element, hence the shift by 2; 10 elements request 40
		// bytes.
		return (ecl.WallConstructionStruct**)(AllocateFromAllocator(GetDefaultAllocator(), uiNumElements << 2));
	}

	internal static ecl.WallIntersection** AllocWallIntersectionArray(uint uiNumElements)
	{
		return (ecl.WallIntersection**)(AllocateFromAllocator(GetDefaultAllocator(), uiNumElements << 2));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsItemTemplateFlagA(eoc.ItemTemplate* a)
	{
		// Each flag reader tests one byte at a fixed offset and returns true for any non-zero
		// value.
		return *((byte*)a + 644) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsItemTemplateFlagB(eoc.ItemTemplate* a)
	{
		return *((byte*)a + 716) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWallTemplateFlagSet(ecl.WallConstructionTemplate* a)
	{
		return *((byte*)a + 536) != 0;
	}

	internal static GameObjects.WallConstructionStructs* GetWallTemplateData(ecl.WallConstructionTemplate* a)
	{
		// Returns an address inside the template, not a copy, so writes through it change the
		// template.
		return (GameObjects.WallConstructionStructs*)((byte*)a + 508);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsTerrainFlagA(eoc.TerrainTemplate* a)
	{
		return *((byte*)a + 308) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsTerrainFlagB(eoc.TerrainTemplate* a)
	{
		return *((byte*)a + 360) != 0;
	}

	internal static GameObjects.TerrainData* GetTerrainData(eoc.TerrainTemplate* a)
	{
		return (GameObjects.TerrainData*)((byte*)a + 344);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCharacterFlagSet(eoc.CharacterTemplate* a)
	{
		return *((byte*)a + 720) != 0;
	}

	/// <summary>
	/// Starts from an empty id, or from the subject's RootTemplate when the subject is an
	/// MGameObjectTemplate, and hands it to the dialog. The dialog's SelectedId is returned only
	/// when the dialog closes with OK; any other result returns the starting value unchanged.
	/// </summary>
	internal static object ShowTemplateIdEditor(object subject)
	{
		string currentValue = ((string)(string.Empty));
		var gameObjectTemplate = ((DortaLor.MGameObjectTemplate)(subject as DortaLor.MGameObjectTemplate));
		if (gameObjectTemplate != null)
		{
			currentValue = gameObjectTemplate.RootTemplate;
		}

		var form = new global::EoCPlugin.TemplateIdEditorDialog();
		form.SetOriginal(currentValue);
		if ((form.ShowDialog() == System.Windows.Forms.DialogResult.OK))
		{
			currentValue = form.SelectedId;
		}

		return ((object)(currentValue));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFlagSetNq(GameObjects.FixedStringBase* a)
	{
		return *((byte*)a + 4) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFlagSetOd(GameObjects.OptionalField* a)
	{
		return *((byte*)a + 16) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFlagSetOe(GameObjects.EquipmentDataField* a)
	{
		return *((byte*)a + 4) != 0;
	}

	internal static ecl.WallTileList* CastToWallTileList(GameObjects.WallTileField* a)
	{
		return (ecl.WallTileList*)(a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWallTileFlagSet(GameObjects.WallTileField* a)
	{
		return *((byte*)a + 28) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFlagSetYb(GameObjects.LayerSettingListBase* a)
	{
		return *((byte*)a + 16) != 0;
	}

	internal static ecl.WallConstructionStruct** GetWallSlot(GameObjects.WallConstructionList* a, uint uiIndex)
	{
		return *(ecl.WallConstructionStruct***)((byte*)a + 8) + uiIndex;
	}

	/// <summary>
	/// Empties a by zeroing its count first, so the resize that follows copies no old elements. It
	/// then sizes a to the source count and copy-constructs each 128-byte transform in order.
	/// </summary>
	internal static void CopyTransformList(GameObjects.TransformList* a, GameObjects.TransformList* source)
	{
		*(int*)((byte*)a + 8) = 0;
		// i is the source count. When it is zero, the resize leaves a with no elements and the
		// loop is skipped.
		uint i = (uint)(*(int*)((byte*)source + 8));
		ResizeTransformList(a, i);
		if (0u < i)
		{
			int v1 = 0;
			uint uiCount = i;
			do
			{
				GameObjects.Transform* source1 = (GameObjects.Transform*)(*(byte**)source + v1);
				int uiNewSizeArgument = *(int*)((byte*)a + 4);
				// This growth check mirrors AddTransform. After the resize above, capacity equals
				// the source count and the count stays below it, so the check does not trigger
				// during this copy.
				if (*(int*)((byte*)a + 8) == uiNewSizeArgument)
				{
					uint uiNewSize = default;
					if ((uint)uiNewSizeArgument > 0)
					{
						uiNewSize = ((uint)(uiNewSizeArgument)) << 1;
					}
					else
					{
						uiNewSize = ((uint)(1));
					}

					ResizeTransformList(a, uiNewSize);
				}

				CopyConstructTransform((GameObjects.Transform*)(*(byte**)a + *(int*)((byte*)a + 8) * 128), source1);
				*(int*)((byte*)a + 8) += 1;
				// v1 walks the source in 128-byte steps, while the destination slot is taken from
				// a's current count.
				v1 += 128;
				uiCount--;
			}

			while (uiCount > 0u);
		}
	}

	internal static eoc.EEquipmentClass ToEquipmentClass(int parOriginalVal)
	{
		return (eoc.EEquipmentClass)(parOriginalVal);
	}

	internal static uint GetTemplateBucket(GameObjects.TemplateHandle* key, uint uiTableSize)
	{
		return HashTemplateHandle(key) % uiTableSize;
	}

	internal static GameObjects.TransformList* InitTransformList(GameObjects.TransformList* a, uint uiInitialSize)
	{
		// Allocates uiInitialSize transforms, or stores a null array for zero. It then records the
		// capacity and resets the count to 0.
		if (uiInitialSize > 0)
		{
			*(GameObjects.Transform**)a = (GameObjects.Transform*)AllocateTransformArray(uiInitialSize);
		}
		else
		{
			*(GameObjects.Transform**)a = null;
		}

		*(int*)((byte*)a + 4) = (int)uiInitialSize;
		*(int*)((byte*)a + 8) = 0;
		return a;
	}

	internal static void FreeTransformList(GameObjects.TransformList* a)
	{
		// Deletes the array with flag 3 and nulls the pointer. The capacity and count fields keep
		// their old values.
		GameObjects.Transform* pArray = *(GameObjects.Transform**)a;
		if (pArray != null)
		{
			DeleteTransformArray(pArray, 3u);
		}

		*(GameObjects.Transform**)a = null;
	}

	internal static uint GetTransformCount(GameObjects.TransformList* a)
	{
		return (uint)(*(int*)((byte*)a + 8));
	}

	internal static GameObjects.Transform* GetTransformAt(GameObjects.TransformList* a, uint uiIndex)
	{
		return (GameObjects.Transform*)(*(byte**)a + uiIndex * 128);
	}

	internal static uint AddTransform(GameObjects.TransformList* a, GameObjects.Transform* element)
	{
		// Doubles capacity when the list is full, starting at 1 from empty, so capacities run 0,
		// 1, 2, 4, 8. The element is copy-constructed into slot count, the count is bumped and the
		// slot index is returned.
		uint uiNewSizeArgument = (uint)(*(int*)((byte*)a + 4));
		if (*(int*)((byte*)a + 8) == (int)uiNewSizeArgument)
		{
			uint uiNewSize = default;
			if (uiNewSizeArgument > 0)
			{
				uiNewSize = uiNewSizeArgument << 1;
			}
			else
			{
				uiNewSize = ((uint)(1));
			}

			ResizeTransformList(a, uiNewSize);
		}

		uint index = (uint)(*(int*)((byte*)a + 8));
		CopyConstructTransform((GameObjects.Transform*)(*(byte**)a + index * 128), element);
		*(int*)((byte*)a + 8) += 1;
		return index;
	}

	internal static void ClearTransformCount(GameObjects.TransformList* a)
	{
		*(int*)((byte*)a + 8) = 0;
	}

	internal static void ResizeTransformList(GameObjects.TransformList* a, uint uiNewSize)
	{
		// Reallocates only when the size differs. The first count elements are copy-constructed
		// into the new array, the old array is deleted with flag 3, and the new pointer and
		// capacity are stored. The count is left unchanged, and a size of 0 yields a null array.
		if ((int)uiNewSize != *(int*)((byte*)a + 4))
		{
			GameObjects.Transform* pNewArray = default;
			if (uiNewSize > 0)
			{
				uint i = default;
				pNewArray = (GameObjects.Transform*)AllocateTransformArray(uiNewSize);
				i = 0u;
				if (0u < (uint)(*(int*)((byte*)a + 8)))
				{
					int v1 = 0;
					do
					{
						CopyConstructTransform((GameObjects.Transform*)((byte*)pNewArray + v1), (GameObjects.Transform*)(*(byte**)a + v1));
						i = i + 1;
						v1 += 128;
					}

					while (i < (uint)(*(int*)((byte*)a + 8)));
				}
			}
			else
			{
				pNewArray = null;
			}

			GameObjects.Transform* p = *(GameObjects.Transform**)a;
			if (p != null)
			{
				DeleteTransformArray(p, 3u);
			}

			*(GameObjects.Transform**)a = pNewArray;
			*(int*)((byte*)a + 4) = (int)uiNewSize;
		}
	}

	internal static void FreeTransformArray(GameObjects.Transform* pArray)
	{
		if (pArray != null)
		{
			DeleteTransformArray(pArray, 3u);
		}
	}

	internal static esv.GameStateMachine* GetServerStateMachine(esv.EocServer* a)
	{
		// Reads the state machine pointer stored at offset 80 of the server object.
		return *(esv.GameStateMachine**)((byte*)a + 80);
	}

	internal static EoCPlugin.EoCInstances* InitEoCInstances(EoCPlugin.EoCInstances* a, EoCPlugin.EoCWrapperApp* app)
	{
		*(EoCPlugin.EoCWrapperApp**)a = app;
		return a;
	}

	internal static void NoOpEoCInstances(EoCPlugin.EoCInstances* a)
	{
	}

	internal static void CreateInstanceSingleton(EoCPlugin.EoCWrapperApp* app)
	{
		// Creates the singleton only once; later calls keep the existing one. The 4-byte block
		// holds just the app pointer. The finally block deletes it only when v2 was never set,
		// that is, when the try left early.
		if (InstancesSingleton == null)
		{
			EoCPlugin.EoCInstances* v1 = (EoCPlugin.EoCInstances*)@new(4u);
			bool v2 = false;
			EoCPlugin.EoCInstances* created;
			try
			{
				if (v1 != null)
				{
					*(EoCPlugin.EoCWrapperApp**)v1 = app;
					created = v1;
					v2 = true;
				}
				else
				{
					created = null;
					v2 = true;
				}
			}
			finally
			{
				if (!(v2))
				{
					@delete((void*)v1);
				}
			}

			InstancesSingleton = created;
		}
	}

	internal static void DestroyInstanceSingleton()
	{
		// Deletes any existing singleton and always nulls the field, so a later
		// CreateInstanceSingleton builds a new one.
		if (InstancesSingleton != null)
		{
			@delete((void*)InstancesSingleton);
		}

		InstancesSingleton = null;
	}

	internal static void* ReleaseInstances(EoCPlugin.EoCInstances* a, uint b)
	{
		// Frees a only when bit 0 of b is set, and returns a either way.
		if ((b & 1) != 0)
		{
			@delete((void*)a);
		}

		return (void*)a;
	}

	internal static ecl.GameStateMachine* GetClientStateMachine()
	{
		// Reads the state machine pointer at offset 28 of the stored client instance, so
		// ClientInstance must be set before this call.
		return *(ecl.GameStateMachine**)((byte*)ClientInstance + 28);
	}

	internal static esv.GameStateMachine* GetServerStateMachineGlobal()
	{
		return *(esv.GameStateMachine**)((byte*)ServerInstance + 80);
	}

	internal static ecl.EocClient* GetClientInstance()
	{
		return ClientInstance;
	}

	internal static esv.EocServer* GetServerInstance()
	{
		return ServerInstance;
	}

	internal static ecl.GameStateMachine* GetClientStateMachineOf(ecl.EocClient* a)
	{
		return *(ecl.GameStateMachine**)((byte*)a + 28);
	}

	internal static osi.OsirisManager* GetOsirisManager(esv.StoryImplementation* a)
	{
		return *(osi.OsirisManager**)((byte*)a + 8);
	}

	internal static esv.StoryImplementation* GetStoryImplementation()
	{
		return StoryInstance;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DispatchClientGameState(EoCPlugin.GameStateListener* a, ecl.GameStateChangedEvent* eventData)
	{
		// The managed plugin is reached through a GCHandle stored at offset 16 of the listener. An
		// offset 8 value of 1 calls NotifyGameStarted. The values 11, 12, 14 and 15 call the
		// module-loaded, session-loaded, module-unloaded and session-unloaded notifications. The
		// method always returns true.
		if (*(int*)((byte*)eventData + 8) == 1)
		{
			GCHandle v1 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
			((EoCPlugin.EoCPluginClass)v1.Target).NotifyGameStarted();
		}

		{
			int v3 = *(int*)((byte*)eventData + 8);
			if (v3 == 11)
			{
				GCHandle v4 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				((EoCPlugin.EoCPluginClass)v4.Target).NotifyModuleLoaded();
			}
			else if (v3 == 12)
			{
				GCHandle v5 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				((EoCPlugin.EoCPluginClass)v5.Target).NotifySessionLoaded();
			}
			else if (v3 == 14)
			{
				GCHandle v6 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				((EoCPlugin.EoCPluginClass)v6.Target).NotifyModuleUnloaded();
			}
			else if (v3 == 15)
			{
				GCHandle v7 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				((EoCPlugin.EoCPluginClass)v7.Target).NotifySessionUnloaded();
			}
		}

		// NotifyLevelUnload fires only when offset 12 holds 13 and offset 8 does not, so an event
		// with both fields at 13 sends nothing.
		if (*(int*)((byte*)eventData + 8) != 13)
		{
			if (*(int*)((byte*)eventData + 12) == 13)
			{
				GCHandle v8 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				((EoCPlugin.EoCPluginClass)v8.Target).NotifyLevelUnload();
			}
		}

		if (*(int*)((byte*)eventData + 8) != 10)
		{
			if (*(int*)((byte*)eventData + 12) == 10)
			{
				GCHandle v9 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
				_ = v9.Target;
			}
		}

		// NotifyLevelLoaded is checked last, after the unload notification, for an event whose
		// offset 8 value is 9.
		if (*(int*)((byte*)eventData + 8) == 9)
		{
			GCHandle v11 = (GCHandle)new IntPtr(*(int*)((byte*)a + 16));
			((EoCPlugin.EoCPluginClass)v11.Target).NotifyLevelLoaded();
		}

		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DispatchClientGameState(EoCPlugin.GameStateListener* a, esv.GameStateChangedEvent* eventData)
	{
		// In the server overload the handle sits at offset 8 of the listener. An offset 8 value of
		// 2 sends no notification.
		int fromState = *(int*)((byte*)eventData + 8);
		if (fromState == 2)
		{
			GCHandle v1 = (GCHandle)new IntPtr(*(int*)((byte*)a + 8));
			_ = v1.Target;
		}
		else
		{
			int toState = *(int*)((byte*)eventData + 12);
			// Moving between 12 and 13 pauses or unpauses the game. Offset 12 at 12 with offset 8
			// at 13 calls NotifyGamePaused, and the reverse pair calls NotifyGameUnpaused.
			if ((toState == 12) && (fromState == 13))
			{
				GCHandle v2 = (GCHandle)new IntPtr(*(int*)((byte*)a + 8));
				((EoCPlugin.EoCPluginClass)v2.Target).NotifyGamePaused();
			}
			else if ((toState == 13) && (fromState == 12))
			{
				GCHandle v3 = (GCHandle)new IntPtr(*(int*)((byte*)a + 8));
				((EoCPlugin.EoCPluginClass)v3.Target).NotifyGameUnpaused();
			}
		}

		return true;
	}

	internal static ecl.GameState.EGameStateID GetGameStateId(ecl.GameStateMachine* a)
	{
		return (ecl.GameState.EGameStateID)(*(int*)((byte*)a + 8));
	}

	internal static float GetCharacterScaledValue(esv.Character* a)
	{
		// Multiplies the floats at offsets 68 and 24 in double precision and narrows the result;
		// for example, 2.0 and 1.5 give 3.0.
		return (float)((double)(*(float*)((byte*)a + 68)) * (double)(*(float*)((byte*)a + 24)));
	}

	internal static GameObjects.PartyMemberList* GetPartyData(esv.Party* a)
	{
		return (GameObjects.PartyMemberList*)((byte*)a + 24);
	}

	internal static esv.Party* GetPartyOf(esv.CharacterFactory* a)
	{
		// Returns an address inside the factory, not a loaded pointer.
		return (esv.Party*)((byte*)a + 156);
	}

	internal static eoc.IEoc* GetEocInterface(esv.EocServer* a)
	{
		return *(eoc.IEoc**)((byte*)a + 8);
	}

	internal static GameObjects.FixedString* GetServerFixedString(esv.EocServer* a)
	{
		return (GameObjects.FixedString*)((byte*)a + 72);
	}

	internal static GameObjects.ObjectHandle* ResetHandleToInvalid(GameObjects.ObjectHandle* a)
	{
		*(int*)a = -1;
		return a;
	}

	internal static NativeGcHandle* AllocGCHandle(NativeGcHandle* a, EoCPlugin.EoCPluginClass t)
	{
		// Allocates a normal GCHandle for the plugin and stores its raw value in the native slot.
		// This keeps the plugin reachable while the slot holds it, until FreeGCHandle releases it.
		IntPtr obj = (IntPtr)GCHandle.Alloc((object)t);
		*(void**)a = obj.ToPointer();
		return a;
	}

	internal static NativeGcHandle* CopyGCHandle(NativeGcHandle* a, NativeGcHandle* r)
	{
		GCHandle source = (GCHandle)new IntPtr(*(int*)r);
		// Allocates a second, independent handle to the same target rather than copying the raw
		// value, so each slot owns its own handle and is freed separately.
		IntPtr target = (IntPtr)GCHandle.Alloc(source.Target);
		*(void**)a = target.ToPointer();
		return a;
	}

	[DebuggerStepThrough]
	internal static void FreeGCHandle(NativeGcHandle* a)
	{
		// The slot is read as a 32-bit value. After Free the slot is zeroed, so the handle cannot
		// be resolved through it again.
		GCHandle target = (GCHandle)new IntPtr(*(int*)a);
		target.Free();
		*(int*)a = 0;
	}

	internal static EoCPlugin.EoCPluginClass GetGCHandleTarget(NativeGcHandle* a)
	{
		// Resolves the slot back to the plugin object, so the handle must not yet have been freed.
		GCHandle target = (GCHandle)new IntPtr(*(int*)a);
		return (EoCPlugin.EoCPluginClass)target.Target;
	}

	internal static uint GetDivinityItemCount(std.DivinityItemVector* a)
	{
		// Elements are 28 bytes, so an 84-byte span between begin (offset 12) and end (offset 16)
		// counts as 3.
		return (uint)((int)(*(byte**)((byte*)a + 16) - *(byte**)((byte*)a + 12)) / 28);
	}

	internal static TDivinityItem_BaseData* GetDivinityItemAt(std.DivinityItemVector* a, uint _Pos)
	{
		if (_Pos >= (uint)((int)(*(byte**)((byte*)a + 16) - *(byte**)((byte*)a + 12)) / 28))
		{
			_invalid_parameter_noinfo();
		}

		// The address is begin plus index times 28, so index 2 is 56 bytes in.
		return (TDivinityItem_BaseData*)(*(byte**)((byte*)a + 12) + _Pos * 28);
	}

	internal static uint AddPath(GameObjects.PathList* a, GameObjects.Path* element)
	{
		// Uses the same doubling growth as AddTransform, with 56-byte paths copied by
		// CopySearchPath and the resize done through ResizeList.
		uint uiNewSizeArgument = (uint)(*(int*)((byte*)a + 4));
		if (*(int*)((byte*)a + 8) == (int)uiNewSizeArgument)
		{
			uint uiNewSize = default;
			if (uiNewSizeArgument > 0)
			{
				uiNewSize = uiNewSizeArgument << 1;
			}
			else
			{
				uiNewSize = ((uint)(1));
			}

			ResizeList(a, uiNewSize);
		}

		uint index = (uint)(*(int*)((byte*)a + 8));
		CopySearchPath((GameObjects.Path*)(*(byte**)a + index * 56), element);
		*(int*)((byte*)a + 8) += 1;
		return index;
	}

	internal static uint GetAerCount(GameObjects.CountedList* a)
	{
		// The count is read from offset 8, as in the other counted lists.
		return (uint)(*(int*)((byte*)a + 8));
	}
}
