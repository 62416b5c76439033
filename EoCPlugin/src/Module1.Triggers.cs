internal partial class Module1 {
	/// <summary>
	/// Hands the pointer to hgr together with the value hgs returns; FreeBuffer, FreeBufferData,
	/// FreeArrayData and FreeCacheBuffer do the same call.
	/// </summary>
	internal static unsafe void FreeArray(void* pArray) {
		hgr(hgs(), pArray);
	}
	/// <summary>
	/// Returns its argument unchanged; the pointer keeps its declared type, and this applies to
	/// AsPePtr, AsPpPtr, AsVxPtr, AsVgPtr and AsMatrixPtr too.
	/// </summary>
	internal static unsafe Matrix3* AsMatrix4Ptr(Matrix3* matrix) {
		return matrix;
	}
	internal static unsafe Implem.PointerEntry* AsPePtr(Implem.PointerEntry* entry) {
		return entry;
	}
	internal static unsafe Implem.PointerPair* AsPpPtr(Implem.PointerPair* pair) {
		return pair;
	}
	internal static unsafe void ResetXrPointer(GameObjects.RenderObject** renderObject) { }
	internal static unsafe void ResetBkdPointer(GameObjects.BkdBuffer** buffer) { }
	internal static unsafe void FreeBuffer(void* pArray) {
		hgr(hgs(), pArray);
	}
	internal static unsafe Implem.VectorFloats* AsVxPtr(Implem.VectorFloats* vector) {
		return vector;
	}
	internal static unsafe Implem.Matrix4Buffer* AsVgPtr(Implem.Matrix4Buffer* buffer) {
		return buffer;
	}
	internal static unsafe Matrix4* AsMatrixPtr(Matrix4* matrix) {
		return matrix;
	}
	/// <summary>
	/// Reinterprets the vector as a float array starting at its first byte; VxAsFloatPointer is
	/// identical.
	/// </summary>
	internal static unsafe float* VxAsFloatPtr(Implem.VectorFloats* vector) {
		return (float*)vector;
	}
	internal static unsafe float* VxAsFloatPointer(Implem.VectorFloats* vector) {
		return (float*)vector;
	}
	/// <summary>
	/// Treats each matrix as 16 row-major floats and writes result[r][c] as the dot product of row
	/// r of parLeft and column c of parRight. For example, entry (1,2) is left[4]*right[2] +
	/// left[5]*right[6] + left[6]*right[10] + left[7]*right[14]. Result must not overlap either
	/// input, because entries are stored while the inputs are still being read.
	/// </summary>
	internal static unsafe Matrix4* MultiplyMatrices(Matrix4* result, Matrix4* parLeft, Matrix4* parRight) {
		float* target = (float*)result;
		float* left = (float*)parLeft;
		float* right = (float*)parRight;
		for (int row = 0; row < 4; row++) {
			for (int column = 0; column < 4; column++) {
				// Products are summed in double and narrowed to float once per entry, so the
				// rounding happens once rather than after every term.
				double sum = 0d;
				for (int term = 0; term < 4; term++) {
					sum += (double)left[row * 4 + term] * (double)right[term * 4 + column];
				}
				target[row * 4 + column] = (float)sum;
			}
		}
		return result;
	}
	/// <summary>
	/// Allocates four bytes per handle from the default heap and runs hfz on each slot in order.
	/// Zero elements request zero bytes, and the loop does not run because remaining starts at -1.
	/// A null allocation gives a null result and no hfz calls.
	/// </summary>
	internal static unsafe GameObjects.ObjectHandle* AllocateObjectHandles(uint uiNumElements) {
		GameObjects.ObjectHandle* handles;
		GameObjects.ObjectHandle* result;
		GameObjects.DLHeap* heap = GetDefaultHeap();
		uint size;
		// 1073741823 is the largest count whose byte size times four still fits in a uint, so a
		// larger count requests uint.MaxValue bytes instead of wrapping; three elements request 12
		// bytes.
		if (uiNumElements <= 1073741823u) {
			size = uiNumElements << 2;
		} else {
			size = uint.MaxValue;
		}
		handles = (GameObjects.ObjectHandle*)AllocateFromHeap(size, heap);
		bool constructed = false;
		// The constructed flag is set only after all slots are processed, so the finally block
		// returns the memory to the heap only when an exception escapes from hfz.
		try {
			if (handles != null) {
				byte* current = (byte*)handles;
				// Remaining only counts the iterations; current walks forward from the first slot.
				for (int remaining = (int)uiNumElements - 1; remaining >= 0; remaining--) {
					hfz((GameObjects.ObjectHandle*)current);
					current += 4;
				}
				result = handles;
			} else {
				result = null;
			}
			constructed = true;
		} finally {
			if (!constructed) {
				FreeToHeap((void*)handles, heap);
			}
		}
		return result;
	}
	/// <summary>
	/// The list keeps its data pointer at offset 0, capacity at +4 and count at +8, the same layout
	/// AddHandle uses. A call with the current capacity does nothing. Otherwise a new block is
	/// allocated and filled through icb before the old block is freed.
	/// </summary>
	internal static unsafe void ResizeHandleList(GameObjects.HandleList* list, uint uiNewSize) {
		if ((int)uiNewSize != *(int*)((nint)list + 4)) {
			GameObjects.ObjectHandle* newData;
			if (uiNewSize > 0u) {
				newData = AllocateObjectHandles(uiNewSize);
				byte* oldData = *(byte**)list;
				// Copies count entries into the new block, so the new size must be at least the
				// current count or the writes run past it.
				for (uint index = 0u; index < (uint)(*(int*)((nint)list + 8)); index++) {
					uint offset = index * 4u;
					icb((GameObjects.ObjectHandle*)((byte*)newData + offset), (GameObjects.ObjectHandle*)(oldData + offset));
				}
			} else {
				// A new size of zero leaves the list with a null data pointer and capacity 0; the
				// count field is not changed.
				newData = null;
			}
			Free(*(void**)list);
			*(GameObjects.ObjectHandle**)list = newData;
			*(int*)((nint)list + 4) = (int)uiNewSize;
		}
	}
	/// <summary>
	/// Appends at index count and returns that index, growing the list first when it is full.
	/// </summary>
	internal static unsafe uint AddHandle(GameObjects.HandleList* list, GameObjects.ObjectHandle* element) {
		uint capacity = (uint)(*(int*)((nint)list + 4));
		uint index;
		if (*(int*)((nint)list + 8) == (int)capacity) {
			uint newCapacity;
			// Capacity doubles, or starts at 1 when it is zero: a full list of 4 is resized to 8,
			// the element lands at index 4 and the count becomes 5.
			if (capacity > 0u) {
				newCapacity = capacity << 1;
			} else {
				newCapacity = 1u;
			}
			ResizeHandleList(list, newCapacity);
		}
		index = (uint)(*(int*)((nint)list + 8));
		icb((GameObjects.ObjectHandle*)(*(byte**)list + index * 4u), element);
		*(int*)((nint)list + 8) = *(int*)((nint)list + 8) + 1;
		return index;
	}
	internal static unsafe void FreeBufferData(void* pArray) {
		hgr(hgs(), pArray);
	}
	/// <summary>
	/// Clears the stored pointer after releasing it, so a second call passes null to hgr rather
	/// than the old address.
	/// </summary>
	internal static unsafe void FreeAndClearBuffer(GameObjects.BufferHandle* buffer) {
		void* data = *(void**)buffer;
		hgr(hgs(), data);
		*(void**)buffer = null;
	}
	/// <summary>
	/// Uses Free directly, the same routine ResizeHandleList and ClearHandleList use, rather than
	/// the hgr path.
	/// </summary>
	internal static unsafe void FreeHandle(GameObjects.ObjectHandle* pArray) {
		Free((void*)pArray);
	}
	/// <summary>
	/// Only the data pointer is released and nulled; the capacity at +4 and count at +8 keep their
	/// values.
	/// </summary>
	internal static unsafe void ClearHandleList(GameObjects.HandleList* list) {
		Free(*(void**)list);
		*(void**)list = null;
	}
	/// <summary>
	/// The client level holds its shroud manager pointer at offset 120 and the server level at
	/// offset 104, so each level type needs its own accessor.
	/// </summary>
	internal static unsafe ecl.ShroudManager* GetClientShroudManager(ecl.Level* level) {
		return *(ecl.ShroudManager**)((nint)level + 120);
	}
	internal static unsafe esv.ShroudManager* GetServerShroudManager(esv.Level* level) {
		return *(esv.ShroudManager**)((nint)level + 104);
	}
	/// <summary>
	/// Writes one byte at offset 32; the U1 marshalling keeps the bool one byte wide.
	/// </summary>
	internal static unsafe void SetShroudVisible(esv.ShroudManager* manager, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool visible) {
		*(bool*)((nint)manager + 32) = visible;
	}
	/// <summary>
	/// Entries are 56 bytes apart with no bounds check, so index 3 resolves to the data pointer
	/// plus 168.
	/// </summary>
	internal static unsafe GameObjects.Path* GetPathAt(GameObjects.PathList* list, uint uiIndex) {
		return (GameObjects.Path*)(*(byte**)list + uiIndex * 56u);
	}
	/// <summary>
	/// Reads the matrix as nine row-major floats, where byte offset 24 is row 2 column 0, 28 is row
	/// 2 column 1, 32 is row 2 column 2, 12 is row 1 column 0, and 4 and 8 are row 0 columns 1 and
	/// 2.
	/// </summary>
	internal static unsafe void MatrixToEulerAngles(Matrix3* mat, float* rfXAngle, float* rfYAngle, float* rfZAngle) {
		// The first branch handles an offset-24 value whose hfp result is within 1e-5 of one,
		// where the cosine of Y is near zero and dividing by it would blow up.
		if (1d - hfp(*(float*)((nint)mat + 24)) <= 9.999999747378752e-06) {
			float xAngle;
			float yAngle;
			// Y is pinned to +π/2 or -π/2 depending on the sign of that element, Z is set to 0 and
			// all remaining rotation goes into X, taken from row 0 columns 1 and 2 with signs
			// flipped in the positive case.
			if (*(float*)((nint)mat + 24) < 0f) {
				yAngle = 1.5707964f;
				float sine = *(float*)((nint)mat + 4);
				float cosine = *(float*)((nint)mat + 8);
				xAngle = (float)System.Math.Atan2((double)sine, (double)cosine);
			} else {
				yAngle = -1.5707964f;
				float sine = -*(float*)((nint)mat + 4);
				float cosine = -*(float*)((nint)mat + 8);
				xAngle = (float)System.Math.Atan2((double)sine, (double)cosine);
			}
			*rfXAngle = xAngle;
			*rfYAngle = yAngle;
			*rfZAngle = 0f;
		} else {
			// Both Y candidates share the same sine: asin(-m20) and π minus it. For m20 = -0.5
			// they are about 0.524 and 2.618.
			float negatedSine = -*(float*)((nint)mat + 24);
			float firstY = (float)System.Math.Asin((double)negatedSine);
			float secondY = (float)(3.1415927410125732 - firstY);
			float firstCosine = (float)System.Math.Cos((double)firstY);
			// Each candidate divides row 2 columns 1 and 2 and row 1 column 0 and row 0 column 0
			// by its own cosine before atan2, which keeps the signs right when the cosine is
			// negative.
			float firstInverse = (float)(1d / firstCosine);
			float firstX = (float)System.Math.Atan2((double)(float)((double)(*(float*)((nint)mat + 28)) * (double)firstInverse), (double)(float)((double)(*(float*)((nint)mat + 32)) * (double)firstInverse));
			float firstZ = (float)System.Math.Atan2((double)(float)((double)(*(float*)((nint)mat + 12)) * (double)firstInverse), (double)(float)((double)(*(float*)mat) * (double)firstInverse));
			float secondCosine = (float)System.Math.Cos((double)secondY);
			float secondInverse = (float)(1d / secondCosine);
			float secondX = (float)System.Math.Atan2((double)(float)((double)(*(float*)((nint)mat + 28)) * (double)secondInverse), (double)(float)((double)(*(float*)((nint)mat + 32)) * (double)secondInverse));
			float secondZ = (float)System.Math.Atan2((double)(float)((double)(*(float*)((nint)mat + 12)) * (double)secondInverse), (double)(float)((double)(*(float*)mat) * (double)secondInverse));
			double secondXSquared = (double)secondX * (double)secondX;
			double secondYSquared = (double)secondY * (double)secondY;
			double secondZSquared = (double)secondZ * (double)secondZ;
			double firstXSquared = (double)firstX * (double)firstX;
			double firstYSquared = (double)firstY * (double)firstY;
			double firstZSquared = (double)firstZ * (double)firstZ;
			// Keeps the triple whose squared angles sum smallest, and on a tie keeps the
			// asin-based solution; a Y of 2.618 alone adds about 6.85 to the second sum.
			if (secondYSquared + secondXSquared + secondZSquared < firstYSquared + firstXSquared + firstZSquared) {
				firstY = secondY;
				firstX = secondX;
				firstZ = secondZ;
			}
			*rfXAngle = firstX;
			*rfYAngle = firstY;
			*rfZAngle = firstZ;
		}
	}
	/// <summary>
	/// Count sits at offset 8 and modules are 256 bytes apart with no bounds check.
	/// </summary>
	internal static unsafe uint GetModuleCount(GameObjects.ModuleList* list) {
		return (uint)(*(int*)((nint)list + 8));
	}
	internal static unsafe GameObjects.Module* GetModuleAt(GameObjects.ModuleList* list, uint uiIndex) {
		return (GameObjects.Module*)(*(byte**)list + uiIndex * 256u);
	}
	/// <summary>
	/// These float wrappers compute in double through System.Math and narrow the result; asin of a
	/// value outside [-1, 1] gives NaN, and atan2(0, 0) gives 0.
	/// </summary>
	internal static float cosf(float _X) {
		float result = (float)System.Math.Cos((double)_X);
		return result;
	}
	internal static float cos(float _X) {
		float result = (float)System.Math.Cos((double)_X);
		return result;
	}
	internal static float asinf(float _X) {
		float result = (float)System.Math.Asin((double)_X);
		return result;
	}
	internal static float asin(float _X) {
		float result = (float)System.Math.Asin((double)_X);
		return result;
	}
	internal static float atan2f(float _Y, float _X) {
		return (float)System.Math.Atan2((double)_Y, (double)_X);
	}
	internal static float atan2(float _Y, float _X) {
		return (float)System.Math.Atan2((double)_Y, (double)_X);
	}
	/// <summary>
	/// Zeroes the first int, stores levelDesc at offset 4 and returns desc so the call can be
	/// chained.
	/// </summary>
	internal static unsafe LevelCacheDesc* InitLevelCacheDesc(LevelCacheDesc* desc, GameObjects.LevelDesc* levelDesc) {
		*(int*)desc = 0;
		*(GameObjects.LevelDesc**)((nint)desc + 4) = levelDesc;
		return desc;
	}
	internal static unsafe uint GetElementCount(GameObjects.ElementList* list) {
		return (uint)(*(int*)((nint)list + 16));
	}
	/// <summary>
	/// Reads the pointer array at offset 8 and advances one pointer per index, with no bounds check
	/// against the count at offset 16.
	/// </summary>
	internal static unsafe GameObjects.LocalTemplateManager** GetElementAt(GameObjects.ElementList* list, uint uiIndex) {
		return *(GameObjects.LocalTemplateManager***)((nint)list + 8) + uiIndex;
	}
	/// <summary>
	/// Uses the count at offset 16 as the new index. When that reaches the capacity at offset 12,
	/// ghn receives the value at offset 24 plus the index before gho stores the element. With
	/// capacity 8, count 8 and 4 at offset 24, ghn gets 12. The count field is not updated in this
	/// method.
	/// </summary>
	internal static unsafe uint AddElement(GameObjects.ElementList* list, GameObjects.LocalTemplateManager** element) {
		uint index = (uint)(*(int*)((nint)list + 16));
		if (index >= (uint)(*(int*)((nint)list + 12))) {
			ghn(list, (uint)(*(int*)((nint)list + 24)) + index);
		}
		gho(list, index, element);
		return index;
	}
	/// <summary>
	/// Same pattern as AddElement for cache descriptors, with ghq and ghr in place of ghn and gho.
	/// </summary>
	internal static unsafe uint AddCacheDesc(GameObjects.CacheDescList* list, LevelCacheDesc** element) {
		uint index = (uint)(*(int*)((nint)list + 16));
		if (index >= (uint)(*(int*)((nint)list + 12))) {
			ghq(list, (uint)(*(int*)((nint)list + 24)) + index);
		}
		ghr(list, index, element);
		return index;
	}
	internal static unsafe GameObjects.GameObjectTemplate** GetTemplateAt(GameObjects.TemplateList* list, uint uiIndex) {
		return *(GameObjects.GameObjectTemplate***)list + uiIndex;
	}
	/// <summary>
	/// Unlike AddElement, the caller picks the index, and the capacity check compares that index
	/// rather than the count.
	/// </summary>
	internal static unsafe uint SetElementAt(GameObjects.ElementList* list, uint uiIndex, GameObjects.LocalTemplateManager** element) {
		if (uiIndex >= (uint)(*(int*)((nint)list + 12))) {
			ghn(list, (uint)(*(int*)((nint)list + 24)) + uiIndex);
		}
		gho(list, uiIndex, element);
		return uiIndex;
	}
	internal static unsafe void FreeArrayData(void* pArray) {
		hgr(hgs(), pArray);
	}
	internal static unsafe uint SetCacheDescAt(GameObjects.CacheDescList* list, uint uiIndex, LevelCacheDesc** element) {
		if (uiIndex >= (uint)(*(int*)((nint)list + 12))) {
			ghq(list, (uint)(*(int*)((nint)list + 24)) + uiIndex);
		}
		ghr(list, uiIndex, element);
		return uiIndex;
	}
	internal static unsafe void FreeCacheBuffer(void* pArray) {
		hgr(hgs(), pArray);
	}
	internal static unsafe GameObjects.LocalTemplateManager* GetNullTemplateManager() {
		return null;
	}
	internal static unsafe LevelCacheDesc* GetNullCacheDesc() {
		return null;
	}
	/// <summary>
	/// Requests four bytes per pointer slot through hgp with the hgs value, and the slots are not
	/// initialised here.
	/// </summary>
	internal static unsafe GameObjects.LocalTemplateManager** AllocateTemplatePointers(uint uiNumElements) {
		return (GameObjects.LocalTemplateManager**)hgp(hgs(), uiNumElements << 2);
	}
	internal static unsafe LevelCacheDesc** AllocateCacheDescPointers(uint uiNumElements) {
		return (LevelCacheDesc**)hgp(hgs(), uiNumElements << 2);
	}
	/// <summary>
	/// Passes the field at offset 124 and the new value to hjf; SetMusic uses offset 128 in the
	/// same way.
	/// </summary>
	internal static unsafe void SetAmbientSound(ecl.SoundVolumeTrigger* trigger, GameObjects.FixedString* ambientSound) {
		hjf((GameObjects.FixedString*)((nint)trigger + 124), ambientSound);
	}
	internal static unsafe void SetMusic(ecl.SoundVolumeTrigger* trigger, GameObjects.FixedString* music) {
		hjf((GameObjects.FixedString*)((nint)trigger + 128), music);
	}
	/// <summary>
	/// Lock and shroud-generation flags are adjacent single bytes at offsets 116 and 117.
	/// </summary>
	internal static unsafe void SetLockEnabled(ecl.RegionTrigger* trigger, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enableLock) {
		*(bool*)((nint)trigger + 116) = enableLock;
	}
	internal static unsafe void SetShroudGenEnabled(ecl.RegionTrigger* trigger, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enableShroudGen) {
		*(bool*)((nint)trigger + 117) = enableShroudGen;
	}
	/// <summary>
	/// Allocates 24 bytes from the default heap and builds the data from source through gie. The
	/// memory goes back to the heap through hja only when gie throws. A null allocation returns
	/// null.
	/// </summary>
	internal static unsafe GameObjects.ITriggerData* CreateSoundVolumeTriggerData(eoc.SoundVolumeTriggerData* source) {
		eoc.SoundVolumeTriggerData* result;
		GameObjects.DLHeap* heap = GetDefaultHeap();
		eoc.SoundVolumeTriggerData* memory = (eoc.SoundVolumeTriggerData*)hjb(24u, heap);
		bool constructed = false;
		try {
			if (memory != null) {
				result = gie(memory, source);
			} else {
				result = null;
			}
			constructed = true;
		} finally {
			if (!constructed) {
				hja((void*)memory, heap);
			}
		}
		return (GameObjects.ITriggerData*)result;
	}
	/// <summary>
	/// Looks up the trigger template for id in the current client level and refills its point-sound
	/// dummy positions from MTriggerManager. The same positions are then passed to the live
	/// trigger, if the factory has one for id. A null level, an empty id or a missing template ends
	/// the call with no change.
	/// </summary>
	internal static unsafe void UpdatePointSoundDummyPositions(GameObjects.FixedString* id) {
		EoCPlugin.MTriggerManager triggerManager = EoCPlugin.MTriggerManager.Instance;
		ecl.Level* level = hhz(Client);
		if (level != null) {
			GameObjects.LocalTemplateManager* templateManager = ihx((GameObjects.Level*)level);
			ecl.EoCTriggerFactory* factory = dkc;
			bool isEmpty;
			// An id whose first int equals eie counts as empty without calling GetFixedStringLength; any other id
			// is empty when GetFixedStringLength returns 0.
			if (*(int*)id != *(int*)eie) {
				isEmpty = GetFixedStringLength(id) == 0u;
			} else {
				isEmpty = true;
			}
			if (!isEmpty) {
				GameObjects.TriggerTemplate* template = (GameObjects.TriggerTemplate*)hnc(templateManager, id);
				if (template != null) {
					// The int at offset 28 of the data is zeroed before the position list at
					// offset 16 is handed to CollectSoundDummyPositions.
					eoc.PointSoundTriggerData* data = (eoc.PointSoundTriggerData*)iix(template);
					*(int*)((nint)data + 28) = 0;
					GameObjects.Position2* positions = (GameObjects.Position2*)((nint)data + 16);
					triggerManager.CollectSoundDummyPositions(id, positions);
					ecl.PointSoundTrigger* trigger = (ecl.PointSoundTrigger*)ijf((GameObjects.blc*)factory, id);
					// Without a live trigger, the template data is still updated; only ikn is
					// skipped.
					if (trigger != null) {
						ikn(trigger, positions);
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the first pointer-sized field of the entry.
	/// </summary>
	internal static unsafe PointRecord* GetHandle(GameObjects.ec* entry) {
		return *(PointRecord**)entry;
	}
	internal static unsafe ecl.EoCTriggerFactory* GetClientTriggerFactory() {
		return dkc;
	}
	internal static unsafe esv.EoCTriggerFactory* GetServerTriggerFactory() {
		return dkb;
	}
	/// <summary>
	/// Bucket index is the hjd result modulo the bucket count stored at offset 0, and a count of
	/// zero makes the uint remainder throw DivideByZeroException. With hash 37 and 16 buckets,
	/// bucket 5 is searched. Nodes chain through their first field and hold the key's first int at
	/// offset 4, so two keys match when their first ints are equal, the same test KeysEqual uses.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ContainsKey(GameObjects.HashTable* table, GameObjects.FixedString* kString) {
		uint bucketIndex = (uint)hjd(kString) % (uint)(*(int*)table);
		GameObjects.HashNode* node = (*(GameObjects.HashNode***)((nint)table + 4))[bucketIndex];
		int key = *(int*)kString;
		while (node != null) {
			if (key == *(int*)((nint)node + 4)) {
				return true;
			}
			node = *(GameObjects.HashNode**)node;
		}
		return false;
	}
	/// <summary>
	/// Reinterprets the pointer as the target type with no runtime type or null check; the same
	/// holds for the cast helpers down to AsSpectatorTriggerData.
	/// </summary>
	internal static unsafe GameObjects.TriggerTemplate* AsTriggerTemplate(GameObjects.GameObjectTemplate* parOriginalType) {
		return (GameObjects.TriggerTemplate*)parOriginalType;
	}
	internal static unsafe eoc.PointSoundTriggerData* AsPointSoundTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.PointSoundTriggerData*)parOriginalType;
	}
	internal static unsafe ecl.PointSoundTrigger* AsPointSoundTrigger(GameObjects.Trigger* parOriginalType) {
		return (ecl.PointSoundTrigger*)parOriginalType;
	}
	internal static unsafe GameObjects.Trigger* AsTrigger(GameObjects.IGameObject* parOriginalType) {
		return (GameObjects.Trigger*)parOriginalType;
	}
	internal static unsafe GameObjects.SpherePhysicsData* AsSpherePhysicsData(GameObjects.ITriggerPhysicsData* parOriginalType) {
		return (GameObjects.SpherePhysicsData*)parOriginalType;
	}
	internal static unsafe GameObjects.AreaTrigger* AsAreaTrigger(GameObjects.Trigger* parOriginalType) {
		return (GameObjects.AreaTrigger*)parOriginalType;
	}
	internal static unsafe GameObjects.SphereTriggerPhysics* AsSphereTriggerPhysics(GameObjects.AreaTriggerPhysics* parOriginalType) {
		return (GameObjects.SphereTriggerPhysics*)parOriginalType;
	}
	internal static unsafe GameObjects.BoxPhysicsData* AsBoxPhysicsData(GameObjects.ITriggerPhysicsData* parOriginalType) {
		return (GameObjects.BoxPhysicsData*)parOriginalType;
	}
	internal static unsafe GameObjects.BoxTriggerPhysics* AsBoxTriggerPhysics(GameObjects.AreaTriggerPhysics* parOriginalType) {
		return (GameObjects.BoxTriggerPhysics*)parOriginalType;
	}
	internal static unsafe GameObjects.PolyPhysicsData* AsPolyPhysicsData(GameObjects.ITriggerPhysicsData* parOriginalType) {
		return (GameObjects.PolyPhysicsData*)parOriginalType;
	}
	internal static unsafe GameObjects.PolyTriggerPhysics* AsPolyTriggerPhysics(GameObjects.AreaTriggerPhysics* parOriginalType) {
		return (GameObjects.PolyTriggerPhysics*)parOriginalType;
	}
	internal static unsafe eoc.KillTriggerData* AsKillTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.KillTriggerData*)parOriginalType;
	}
	internal static unsafe eoc.StartTriggerData* AsStartTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.StartTriggerData*)parOriginalType;
	}
	/// <summary>
	/// Keeps only the low eight bits in an unchecked context, so 300 becomes 44 and -1 becomes 255.
	/// </summary>
	internal static byte ToByte(int parOriginalVal) {
		return (byte)parOriginalVal;
	}
	internal static unsafe GameObjects.AtmosphereTriggerData* AsAtmosphereTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (GameObjects.AtmosphereTriggerData*)parOriginalType;
	}
	internal static unsafe GameObjects.AtmosphereTrigger* AsAtmosphereTrigger(GameObjects.Trigger* parOriginalType) {
		return (GameObjects.AtmosphereTrigger*)parOriginalType;
	}
	internal static unsafe eoc.RegionTriggerData* AsRegionTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.RegionTriggerData*)parOriginalType;
	}
	internal static unsafe ecl.RegionTrigger* AsRegionTrigger(GameObjects.Trigger* parOriginalType) {
		return (ecl.RegionTrigger*)parOriginalType;
	}
	internal static unsafe eoc.EventTriggerData* AsEventTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.EventTriggerData*)parOriginalType;
	}
	internal static unsafe esv.EventTrigger* AsEventTrigger(GameObjects.Trigger* parOriginalType) {
		return (esv.EventTrigger*)parOriginalType;
	}
	internal static unsafe eoc.PointSoundTriggerDummyData* AsPointSoundTriggerDummyData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.PointSoundTriggerDummyData*)parOriginalType;
	}
	internal static unsafe ecl.PointSoundTrigger* AsPointSoundTriggerFromObject(GameObjects.IGameObject* parOriginalType) {
		return (ecl.PointSoundTrigger*)parOriginalType;
	}
	internal static unsafe ecl.SpectatorCameraController* AsSpectatorCameraController(GameObjects.CameraController* parOriginalType) {
		return (ecl.SpectatorCameraController*)parOriginalType;
	}
	internal static unsafe ecl.SpectatorTrigger* AsSpectatorTrigger(GameObjects.IGameObject* parOriginalType) {
		return (ecl.SpectatorTrigger*)parOriginalType;
	}
	internal static unsafe eoc.SoundVolumeTriggerData* AsSoundVolumeTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.SoundVolumeTriggerData*)parOriginalType;
	}
	internal static unsafe ecl.SoundVolumeTrigger* AsSoundVolumeTrigger(GameObjects.IGameObject* parOriginalType) {
		return (ecl.SoundVolumeTrigger*)parOriginalType;
	}
	internal static unsafe eoc.SpectatorTriggerData* AsSpectatorTriggerData(GameObjects.ITriggerData* parOriginalType) {
		return (eoc.SpectatorTriggerData*)parOriginalType;
	}
	/// <summary>
	/// Same bucket formula as ContainsKey and GetHashBucketIndex, so all three pick the same bucket
	/// for a key.
	/// </summary>
	internal static unsafe uint GetBucketIndex(GameObjects.HashTable* table, GameObjects.FixedString* kString) {
		return (uint)hjd(kString) % (uint)(*(int*)table);
	}
	/// <summary>
	/// The table argument is unused, and only the first int of each key is compared.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool KeysEqual(GameObjects.HashTable* table, GameObjects.FixedString* kString1, GameObjects.FixedString* kString2) {
		return *(int*)kString1 == *(int*)kString2;
	}
	internal static unsafe uint GetOwCount(GameObjects.ow* list) {
		return (uint)(*(int*)((nint)list + 8));
	}
	internal static unsafe Vector32* GetOwData(GameObjects.ow* list) {
		return *(Vector32**)list;
	}
	/// <summary>
	/// Subtracts the int at offset 12 from the int at offset 16 and divides by the 28-byte item
	/// size; values 1000 and 1140 give 5, and integer division drops any remainder.
	/// </summary>
	internal static unsafe int GetItemCount(CDivinityItemList* list) {
		return (*(int*)((nint)list + 16) - *(int*)((nint)list + 12)) / 28;
	}
	internal static unsafe eoc.SkillPrototype* GetSkillPrototypeLink(eoc.SkillPrototype* prototype) {
		return *(eoc.SkillPrototype**)((nint)prototype + 80);
	}
	/// <summary>
	/// Returns the address of a table embedded at offset 8 instead of reading a pointer there; the
	/// wall-list getters at 540, 572 and 40 work the same way.
	/// </summary>
	internal static unsafe GameObjects.blu* GetSkillPrototypeTable(eoc.SkillPrototypeManager* manager) {
		return (GameObjects.blu*)((nint)manager + 8);
	}
	internal static unsafe eoc.SkillPrototypeManager* GetSkillPrototypeManager() {
		return dlp;
	}
	internal static unsafe uint GetHashBucketIndex(GameObjects.blx* table, GameObjects.FixedString* kString) {
		return (uint)hjd(kString) % (uint)(*(int*)table);
	}
	internal static unsafe GameObjects.awv* GetWallSideList(ecl.WallConstructionTemplate* template) {
		return (GameObjects.awv*)((nint)template + 540);
	}
	internal static unsafe GameObjects.awt* GetWallFaceList(ecl.WallConstructionTemplate* template) {
		return (GameObjects.awt*)((nint)template + 572);
	}
	internal static unsafe ecl.WallIntersectionList* AsWallIntersectionList(GameObjects.awn* list) {
		return (ecl.WallIntersectionList*)list;
	}
	internal static unsafe ecl.WallList* AsWallList(GameObjects.awo* list) {
		return (ecl.WallList*)list;
	}
	internal static unsafe void SetCustom(ecl.WallConstructionTemplate* template, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool custom) {
		*(bool*)((nint)template + 536) = custom;
	}
	/// <summary>
	/// Writes a single byte at offset 28 of the item.
	/// </summary>
	internal static unsafe void SetEnabledFlag(GameObjects.awm* item, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
		*(bool*)((nint)item + 28) = value;
	}
	/// <summary>
	/// Reads the pointer array at offset 8 and steps one pointer per index, with no bounds check.
	/// </summary>
	internal static unsafe ecl.WallConstructionStruct** GetWallConstructionAt(GameObjects.awq* list, uint uiIndex) {
		return *(ecl.WallConstructionStruct***)((nint)list + 8) + uiIndex;
	}
	/// <summary>
	/// A Z component larger than 0.5 in magnitude wins: Z = 0.8 gives -π/2 and Z = -0.9 gives +π/2.
	/// Otherwise only the sign of X matters, so X negative gives π and X zero or positive gives 0.
	/// A NaN X makes Math.Sign throw ArithmeticException.
	/// </summary>
	internal static float GetTileRotationFromDirection(AlnoTix.Vector3 dir) {
		if (System.Math.Abs(dir.Z) > 0.5f) {
			return (float)((float)(-System.Math.Sign(dir.Z)) * 3.1415927410125732 * 0.5);
		}
		float rotation;
		if (System.Math.Sign(dir.X) == -1) {
			rotation = 3.1415927f;
		} else {
			rotation = 0f;
		}
		return rotation;
	}
	/// <summary>
	/// True when the int at offset 640 is nonzero.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool HasRoofTemplate(ecl.WallConstructionTemplate* template) {
		return *(int*)((nint)template + 640) != 0;
	}
	internal static unsafe GameObjects.FixedString* GetWallConstructionName(ecl.WallConstructionTemplate* template) {
		return (GameObjects.FixedString*)((nint)template + 604);
	}
	internal static unsafe float GetWallWidth(ecl.WallConstructionTemplate* template) {
		return *(float*)((nint)template + 612);
	}
	internal static unsafe float GetWallHeight(ecl.WallConstructionTemplate* template) {
		return *(float*)((nint)template + 620);
	}
	internal static unsafe ecl.WallConstructionTemplate* GetWallConstructionTemplate(ecl.WallConstruction* construction) {
		return *(ecl.WallConstructionTemplate**)((nint)construction + 72);
	}
	internal static unsafe uint GetWallId(ecl.WallConstruction* construction) {
		return (uint)(*(int*)((nint)construction + 28));
	}
	internal static unsafe GameObjects.awv* GetWallConstructionList(ecl.WallConstruction* construction) {
		return (GameObjects.awv*)((nint)construction + 40);
	}
	/// <summary>
	/// Reads the same offset 68 that GetWallBaseComponent reads as a pointer, as an int, and tests
	/// it for zero.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool HasBaseComponent(ecl.WallConstruction* construction) {
		return *(int*)((nint)construction + 68) != 0;
	}
	internal static unsafe ecl.WallBaseComponent* GetWallBaseComponent(ecl.WallConstruction* construction) {
		return *(ecl.WallBaseComponent**)((nint)construction + 68);
	}
	internal static unsafe uint GetWallSegmentCount(ecl.Wall* wall) {
		return (uint)(*(int*)((nint)wall + 20));
	}
	/// <summary>
	/// Wraps to - from into [-π, π) by subtracting floor((delta + π) / 2π) whole turns, then tests
	/// for a positive result. From 0.1 to 6.2 the delta 6.1 wraps to about -0.18 and gives false.
	/// From 3.0 to -3.0 the delta -6 wraps to about 0.28 and gives true. A delta of exactly π wraps
	/// to -π and gives false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsAngleDeltaPositive(float from, float to) {
		double delta;
		float difference = (float)((double)to - (double)from);
		delta = difference;
		return delta - (float)System.Math.Floor((double)(float)((delta + 3.1415927410125732) / 6.2831854820251465)) * 6.2831854820251465 > 0d;
	}
	internal static unsafe ecl.WallConstructionTemplate.Roof* AsWallRoof(GameObjects.awp* roof) {
		return (ecl.WallConstructionTemplate.Roof*)roof;
	}
}
