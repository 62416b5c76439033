/*
 * Static helpers that let managed code work with native game and editor memory by reading and
 * writing fields at fixed byte offsets. Growable arrays are kept as a {buffer pointer, capacity,
 * count} header in 4-byte slots at offsets 0, 4 and 8. Each array kind has its own Init, Resize,
 * Add or Copy, and Destroy routine, and the buffer must be released with the routine that matches
 * its allocator. There are also bounds-checked float iterators, fixed-size block copies, vector
 * math, bit-packed visual and color indices, and offset accessors for character templates and
 * characters.
 */
using System;
using System.Windows.Forms;
using GameObjects;
using Implem;
using AlnoTix;
using eoc;
using std;
using stdext;

internal partial class Module1
{
	/// <summary>
	/// Reallocates the buffer to exactly uiNewSize elements and does nothing if that already equals
	/// the capacity at offset 4. The first count elements (offset 8) are copied with hkl at a
	/// 28-byte stride. The old buffer is then passed to hkg, and only after that are the new
	/// pointer and capacity stored. The count is left unchanged. A size of 0 frees the buffer and
	/// leaves a null pointer with capacity 0.
	/// </summary>
	internal unsafe static void ResizeStringVector(StdStringArray* vector, uint uiNewSize)
	{
		if ((int)uiNewSize != *(int*)((byte*)vector + 4))
		{
			STDString* array;
			if (uiNewSize > 0U)
			{
				array = Module1.fag(uiNewSize);
				uint index = 0U;
				if (index < (uint)(*(int*)((byte*)vector + 8)))
				{
					int offset = 0;
					do
					{
						// offset advances by 28 each pass, so element i lives at byte i*28 in both
						// the old and the new buffer; index 2 is at byte 56.
						Module1.hkl((STDString*)((byte*)array + offset), (STDString*)(offset + *(int*)vector));
						index += 1U;
						offset += 28;
					}
					while (index < (uint)(*(int*)((byte*)vector + 8)));
				}
			}
			else
			{
				array = null;
			}
			STDString* ptr = (STDString*)(*(int*)vector);
			if (ptr != null)
			{
				Module1.hkg(ptr, 3U);
			}
			*(int*)vector = (int)array;
			*(int*)((byte*)vector + 4) = (int)uiNewSize;
		}
	}

	/// <summary>
	/// Gives the one-past-the-end address, base + size*4. There is no check here because the end
	/// position is never read through.
	/// </summary>
	internal unsafe static float* GetEndPointer(ContainerIterator* iterator)
	{
		return (float*)(*(int*)((byte*)iterator + 4) * 4 + *(int*)iterator);
	}

	/// <summary>
	/// Moves the index at offset 4 by _Off. The sum is compared as unsigned against the size at
	/// offset 8, so landing exactly on the end is allowed. Moving before 0 wraps to a huge value
	/// and also reaches _invalid_parameter_noinfo. Example: size 10, index 7: _Off 3 gives 10
	/// (accepted), _Off 4 gives 11 (rejected).
	/// </summary>
	internal unsafe static ContainerIterator* AdvanceIterator(ContainerIterator* iterator, int _Off)
	{
		if ((uint)(_Off + *(int*)((byte*)iterator + 4)) > (uint)(*(int*)((byte*)iterator + 8)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + _Off;
		return iterator;
	}

	/// <summary>
	/// Only an index strictly below the size may be read. Index == size is the end position and
	/// goes to the invalid-parameter handler, unlike GetEndPointer.
	/// </summary>
	internal unsafe static float* GetCurrentPointer(ContainerIterator* iterator)
	{
		if ((uint)(*(int*)((byte*)iterator + 4)) >= (uint)(*(int*)((byte*)iterator + 8)))
		{
			Module1._invalid_parameter_noinfo();
		}
		return (float*)(*(int*)((byte*)iterator + 4) * 4 + *(int*)iterator);
	}

	/// <summary>
	/// Ignores both arguments and always returns a default-initialised tag value.
	/// </summary>
	internal unsafe static _Scalar_ptr_iterator_tag GetScalarIteratorTag(float** pointer, ContainerIterator* iterator)
	{
		_Scalar_ptr_iterator_tag result = default(_Scalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static random_access_iterator_tag* GetRandomAccessTag(random_access_iterator_tag* tag, float** pointer, ContainerIterator* iterator)
	{
		return tag;
	}

	/// <summary>
	/// Checks that _Index is at most _S (the end position is allowed) and then fills the three
	/// slots: base at 0, index at 4, size at 8.
	/// </summary>
	internal unsafe static ContainerIterator* InitIteratorWithIndex(ContainerIterator* iterator, float* _Cont, uint _S, uint _Index)
	{
		if (_Index > _S)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = (int)_Cont;
		*(int*)((byte*)iterator + 8) = (int)_S;
		*(int*)((byte*)iterator + 4) = (int)_Index;
		return iterator;
	}

	/// <summary>
	/// Same layout as InitIteratorWithIndex, but the index always starts at 0 and there is no
	/// check, because 0 is valid for any size.
	/// </summary>
	internal unsafe static ContainerIterator* InitIterator(ContainerIterator* iterator, float* _Ptr, uint _Size)
	{
		*(int*)iterator = (int)_Ptr;
		*(int*)((byte*)iterator + 8) = (int)_Size;
		*(int*)((byte*)iterator + 4) = 0;
		return iterator;
	}

	internal unsafe static float* UncheckedBase(float** _It, _Unchanged_checked_iterator_base_type_tag tag)
	{
		return (float*)(*(int*)_It);
	}

	internal unsafe static float* GetIteratorBase(float** _It)
	{
		return (float*)(*(int*)_It);
	}

	/// <summary>
	/// This copy and the next two move exactly 36 bytes with memmove_s, so the source and target
	/// may overlap. Both pointers must have at least 36 bytes behind them.
	/// </summary>
	internal unsafe static PointerPair* CopyPp(PointerPair* target, PointerPair* parOther)
	{
		Module1.memmove_s((void*)target, 36U, (void*)parOther, 36U);
		return target;
	}

	internal unsafe static PointerEntry* CopyPe(PointerEntry* target, PointerEntry* parOther)
	{
		Module1.memmove_s((void*)target, 36U, (void*)parOther, 36U);
		return target;
	}

	internal unsafe static Matrix3* CopyDg(Matrix3* target, Matrix3* parOther)
	{
		Module1.memmove_s((void*)target, 36U, (void*)parOther, 36U);
		return target;
	}

	/// <summary>
	/// Allocates capacity with fag only for a non-zero size; a size of 0 leaves a null buffer. The
	/// count always starts at 0, so the slots are reserved but hold no elements yet.
	/// </summary>
	internal unsafe static StdStringArray* InitStringVector(StdStringArray* vector, uint uiInitialSize)
	{
		if (uiInitialSize > 0U)
		{
			*(int*)vector = (int)Module1.fag(uiInitialSize);
		}
		else
		{
			*(int*)vector = 0;
		}
		*(int*)((byte*)vector + 4) = (int)uiInitialSize;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Null is skipped, so this is a no-op on an empty array.
	/// </summary>
	internal unsafe static void DestroyStringElement(STDString* pArray)
	{
		if (pArray != null)
		{
			Module1.hkg(pArray, 3U);
		}
	}

	/// <summary>
	/// Frees the buffer and nulls the pointer, but leaves the capacity and count slots as they
	/// were. Reinitialise the header before reusing it.
	/// </summary>
	internal unsafe static void ClearStringVector(StdStringArray* vector)
	{
		STDString* ptr = (STDString*)(*(int*)vector);
		if (ptr != null)
		{
			Module1.hkg(ptr, 3U);
		}
		*(int*)vector = 0;
	}

	/// <summary>
	/// Plain numeric reinterpretation of the enum value; nothing is range-checked.
	/// </summary>
	internal static uint FormatToUint(FORMAT parOriginalVal)
	{
		return (uint)parOriginalVal;
	}

	/// <summary>
	/// These three copies move 64 bytes each with memmove_s, so overlapping source and target are
	/// handled.
	/// </summary>
	internal unsafe static VectorFloats* CopyVx(VectorFloats* target, VectorFloats* parOther)
	{
		Module1.memmove_s((void*)target, 64U, (void*)parOther, 64U);
		return target;
	}

	internal unsafe static Matrix4Buffer* CopyVg(Matrix4Buffer* target, Matrix4Buffer* parOther)
	{
		Module1.memmove_s((void*)target, 64U, (void*)parOther, 64U);
		return target;
	}

	internal unsafe static Matrix4* CopyMn(Matrix4* target, Matrix4* parOther)
	{
		Module1.memmove_s((void*)target, 64U, (void*)parOther, 64U);
		return target;
	}

	/// <summary>
	/// Empty body: the matrix memory is left untouched.
	/// </summary>
	internal unsafe static void ResetMn(Matrix4* matrix)
	{
	}

	/// <summary>
	/// Returns the address of the embedded member at byte 36, not a copy, so writes through it
	/// change the manager.
	/// </summary>
	internal unsafe static GameObjects.Path* GetTerrainPath(ecl.TerrainManager* manager)
	{
		return (GameObjects.Path*)((byte*)manager + 36);
	}

	/// <summary>
	/// Copies only the first 2 bytes of the cell.
	/// </summary>
	internal unsafe static ShortCell* CopyUShortValue(ShortCell* cell, ShortCell* other)
	{
		*(ushort*)cell = *(ushort*)other;
		return cell;
	}

	internal unsafe static ShortCell* SetUShortValue(ShortCell* cell, ushort val)
	{
		*(ushort*)cell = val;
		return cell;
	}

	/// <summary>
	/// Reads the element count from offset 8; the capacity at offset 4 may be larger.
	/// </summary>
	internal unsafe static uint GetGameObjectCount(GameObjectVector* vector)
	{
		return (uint)(*(int*)((byte*)vector + 8));
	}

	/// <summary>
	/// The slots are 4 bytes wide. No bounds check is made, so uiIndex must be below
	/// GetGameObjectCount.
	/// </summary>
	internal unsafe static IGameObject** GetGameObjectAt(GameObjectVector* vector, uint uiIndex)
	{
		return (IGameObject**)((int)(uiIndex * 4U) + *(int*)vector);
	}

	internal unsafe static uint GetLayerSettingCount(TerrainLayerSettingVector* vector)
	{
		return (uint)(*(int*)((byte*)vector + 8));
	}

	/// <summary>
	/// Rebuilds vector as a copy of source. It first sets the count to 0 and resizes the capacity
	/// to the source count, so the growth branch inside the loop is not reached for a source of at
	/// least one element. Each element is then written with hmo into slot count*8 and the count is
	/// bumped. Example: source count 3 gives capacity 3, and slots 0, 8 and 16 are filled.
	/// </summary>
	internal unsafe static void CopyLayerSettings(TerrainLayerSettingVector* vector, TerrainLayerSettingVector* source)
	{
		*(int*)((byte*)vector + 8) = 0;
		uint count = Module1.GetLayerSettingCount(source);
		Module1.ResizeLayerSettings(vector, count);
		uint index = 0U;
		uint capacity;
		if (index < count)
		{
			do
			{
				TerrainLayerSetting* ptr = (TerrainLayerSetting*)((int)(index * 8U) + *(int*)source);
				capacity = (uint)(*(int*)((byte*)vector + 4));
				if (*(int*)((byte*)vector + 8) == (int)capacity)
				{
					uint newCapacity;
					if (capacity > 0U)
					{
						newCapacity = (capacity << 1);
					}
					else
					{
						newCapacity = 1U;
					}
					Module1.ResizeLayerSettings(vector, newCapacity);
				}
				Module1.hmo((TerrainLayerSetting*)(*(int*)((byte*)vector + 8) * 8 + *(int*)vector), ptr);
				*(int*)((byte*)vector + 8) = *(int*)((byte*)vector + 8) + 1;
				index += 1U;
			}
			while (index < count);
		}
	}

	/// <summary>
	/// Takes uiInitialSize*4 bytes from hgp using the handle hgs returns. This storage must be
	/// released through DestroyGameObjectVector or FreeRawBuffer, which use the matching hgr, not
	/// hkg or hmp.
	/// </summary>
	internal unsafe static GameObjectVector* InitGameObjectVector(GameObjectVector* vector, uint uiInitialSize)
	{
		if (uiInitialSize > 0U)
		{
			*(int*)vector = (int)Module1.hgp(Module1.hgs(), uiInitialSize << 2);
		}
		else
		{
			*(int*)vector = 0;
		}
		*(int*)((byte*)vector + 4) = (int)uiInitialSize;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Hands the current pointer to hgr without a null check and clears only the pointer slot.
	/// </summary>
	internal unsafe static void DestroyGameObjectVector(GameObjectVector* vector)
	{
		void* ptr = (void*)(*(int*)vector);
		Module1.hgr(Module1.hgs(), ptr);
		*(int*)vector = 0;
	}

	/// <summary>
	/// Layer-setting buffers come from fcb and are later freed with hmp. The count starts at 0 with
	/// uiInitialSize slots of 8 bytes reserved.
	/// </summary>
	internal unsafe static TerrainLayerSettingVector* InitLayerSettingVector(TerrainLayerSettingVector* vector, uint uiInitialSize)
	{
		if (uiInitialSize > 0U)
		{
			*(int*)vector = (int)Module1.fcb(uiInitialSize);
		}
		else
		{
			*(int*)vector = 0;
		}
		*(int*)((byte*)vector + 4) = (int)uiInitialSize;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Null buffers are skipped. The capacity and count slots are not reset, only the pointer.
	/// </summary>
	internal unsafe static void DestroyLayerSettingVector(TerrainLayerSettingVector* vector)
	{
		TerrainLayerSetting* ptr = (TerrainLayerSetting*)(*(int*)vector);
		if (ptr != null)
		{
			Module1.hmp(ptr, 3U);
		}
		*(int*)vector = 0;
	}

	/// <summary>
	/// Elements are 8 bytes apart; no bounds check.
	/// </summary>
	internal unsafe static TerrainLayerSetting* GetLayerSettingAt(TerrainLayerSettingVector* vector, uint uiIndex)
	{
		return (TerrainLayerSetting*)((int)(uiIndex * 8U) + *(int*)vector);
	}

	/// <summary>
	/// Appends one element and returns the index it was stored at. When count equals capacity, the
	/// capacity doubles first, and an empty vector grows to 1. Example: capacities run 0 to 1 to 2
	/// to 4, so the fifth append resizes 4 to 8 and returns 4.
	/// </summary>
	internal unsafe static uint AddLayerSetting(TerrainLayerSettingVector* vector, TerrainLayerSetting* element)
	{
		uint capacity = (uint)(*(int*)((byte*)vector + 4));
		if (*(int*)((byte*)vector + 8) == (int)capacity)
		{
			uint newCapacity;
			if (capacity > 0U)
			{
				newCapacity = (capacity << 1);
			}
			else
			{
				newCapacity = 1U;
			}
			Module1.ResizeLayerSettings(vector, newCapacity);
		}
		uint index = (uint)(*(int*)((byte*)vector + 8));
		Module1.hmo((TerrainLayerSetting*)((int)(index * 8U) + *(int*)vector), element);
		*(int*)((byte*)vector + 8) = *(int*)((byte*)vector + 8) + 1;
		return index;
	}

	/// <summary>
	/// Only the count is reset. The buffer and capacity stay, so later appends reuse the memory
	/// without reallocating.
	/// </summary>
	internal unsafe static void ClearLayerSettings(TerrainLayerSettingVector* vector)
	{
		*(int*)((byte*)vector + 8) = 0;
	}

	/// <summary>
	/// Mirrors ResizeStringVector: it is a no-op when the size equals the capacity. Otherwise it
	/// allocates with fcb, copies the count elements with hmo at 8 bytes each, frees the old block
	/// with hmp, and stores the new pointer and capacity. A size of 0 leaves a null buffer.
	/// </summary>
	internal unsafe static void ResizeLayerSettings(TerrainLayerSettingVector* vector, uint uiNewSize)
	{
		if ((int)uiNewSize != *(int*)((byte*)vector + 4))
		{
			TerrainLayerSetting* ptr;
			if (uiNewSize > 0U)
			{
				ptr = Module1.fcb(uiNewSize);
				uint index = 0U;
				if (index < (uint)(*(int*)((byte*)vector + 8)))
				{
					do
					{
						int offset = (int)index * 8;
						Module1.hmo((TerrainLayerSetting*)((byte*)ptr + offset), (TerrainLayerSetting*)(offset + *(int*)vector));
						index += 1U;
					}
					while (index < (uint)(*(int*)((byte*)vector + 8)));
				}
			}
			else
			{
				ptr = null;
			}
			TerrainLayerSetting* previous = (TerrainLayerSetting*)(*(int*)vector);
			if (previous != null)
			{
				Module1.hmp(previous, 3U);
			}
			*(int*)vector = (int)ptr;
			*(int*)((byte*)vector + 4) = (int)uiNewSize;
		}
	}

	/// <summary>
	/// Raw 4-byte-per-element storage from the same hgp/hgs pair as InitGameObjectVector; release
	/// it with FreeRawBuffer.
	/// </summary>
	internal unsafe static IGameObject** AllocGameObjectArray(uint uiNumElements)
	{
		return (IGameObject**)Module1.hgp(Module1.hgs(), uiNumElements << 2);
	}

	internal unsafe static void FreeRawBuffer(void* pArray)
	{
		Module1.hgr(Module1.hgs(), pArray);
	}

	internal unsafe static void FreeLayerSettingArray(TerrainLayerSetting* pArray)
	{
		if (pArray != null)
		{
			Module1.hmp(pArray, 3U);
		}
	}

	/// <summary>
	/// The name is embedded at byte 304 of the template. The layer list is a pointer at 348 with
	/// its count at 356.
	/// </summary>
	internal unsafe static FixedString* GetTemplateName(TerrainTemplate* terrainTemplate)
	{
		return (FixedString*)((byte*)terrainTemplate + 304);
	}

	internal unsafe static uint GetTemplateLayerCount(TerrainTemplate* terrainTemplate)
	{
		return (uint)(*(int*)((byte*)terrainTemplate + 356));
	}

	internal unsafe static TerrainLayerSetting* GetTemplateLayerAt(TerrainTemplate* terrainTemplate, uint index)
	{
		// Reads the array pointer stored at offset 348 and steps 8 bytes per element. The index
		// must be below GetTemplateLayerCount.
		return (TerrainLayerSetting*)((int)(index * 8U) + *(int*)((byte*)terrainTemplate + 348));
	}

	/// <summary>
	/// This and the following As* helpers only reinterpret the pointer. No type check is made, so
	/// the caller must already know the real type.
	/// </summary>
	internal unsafe static FixedString* AsFixedString(FixedStringBase* value)
	{
		return (FixedString*)value;
	}

	internal unsafe static TerrainTemplate.LayerSettingList* AsLayerSettingList(LayerSettingListBase* list)
	{
		return (TerrainTemplate.LayerSettingList*)list;
	}

	internal unsafe static TerrainTemplate.LayerSettingList* AsLayerSettingListAlt(LayerSettingListBase* list)
	{
		return (TerrainTemplate.LayerSettingList*)list;
	}

	internal unsafe static TerrainLayerSetting* GetLayerSettingRef(TerrainLayerSettingVector* vector, uint uiIndex)
	{
		return (TerrainLayerSetting*)((int)(uiIndex * 8U) + *(int*)vector);
	}

	internal unsafe static TerrainObject* AsTerrainObject(IGameObject* parOriginalType)
	{
		return (TerrainObject*)parOriginalType;
	}

	/// <summary>
	/// Writes four consecutive floats at offsets 0, 4, 8 and 12 and returns the same pointer, so
	/// calls can be chained.
	/// </summary>
	internal unsafe static Vector42* SetVector4(Vector42* vector, float parX, float parY, float parZ, float parW)
	{
		*(float*)vector = parX;
		*(float*)((byte*)vector + 4) = parY;
		*(float*)((byte*)vector + 8) = parZ;
		*(float*)((byte*)vector + 12) = parW;
		return vector;
	}

	/// <summary>
	/// Empty body: the vector is left unchanged.
	/// </summary>
	internal unsafe static void ResetVector4(Vector42* vector)
	{
	}

	/// <summary>
	/// Always runs fcy on the cursor. The memory itself is released with delete only when bit 0 of
	/// flags is set, so a caller passing 0 keeps the storage. The pointer is returned either way.
	/// </summary>
	internal unsafe static void* DeleteTerrainSlopeCursor(EoCPlugin.TerrainSlopeCursor* cursor, uint flags)
	{
		Module1.fcy(cursor);
		if ((flags & 1U) != 0U)
		{
			Module1.@delete((void*)cursor);
		}
		return cursor;
	}

	/// <summary>
	/// Creates a fresh form on every call and shows it modeless, owned by the tool's main window
	/// and kept on top. It returns true at once without waiting for the user to close it.
	/// </summary>
	internal static bool ShowCreateTerrainForm()
	{
		EoCPlugin.CreateTerrainForm createTerrainForm = new EoCPlugin.CreateTerrainForm();
		createTerrainForm.TopMost = true;
		createTerrainForm.Show((IWin32Window)ToolFramework.Instance.MainForm);
		return true;
	}

	/// <summary>
	/// Same pattern as DeleteTerrainSlopeCursor: hov always runs, and the 40-byte block goes to hja
	/// only when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteLineBuffer(rf.Line* line, uint flags)
	{
		Module1.hov(line);
		if ((flags & 1U) != 0U)
		{
			Module1.hja((void*)line, 40U);
		}
		return line;
	}

	/// <summary>
	/// Stores the width directly into the float at byte 24 of the cursor.
	/// </summary>
	internal unsafe static void SetSlopeCursorWidth(EoCPlugin.TerrainSlopeCursor* cursor, float width)
	{
		*(float*)((byte*)cursor + 24) = width;
	}

	/// <summary>
	/// Copies the three floats first and then calls fdg on the target, so the target may differ
	/// from the source after the call.
	/// </summary>
	internal unsafe static Vector32* CopyVector3(Vector32* target, Vector32* parVec)
	{
		*(float*)target = *(float*)parVec;
		*(float*)((byte*)target + 4) = *(float*)((byte*)parVec + 4);
		*(float*)((byte*)target + 8) = *(float*)((byte*)parVec + 8);
		Module1.fdg(target);
		return target;
	}

	/// <summary>
	/// Right-handed cross product computed in double and stored as float. Example: (1,0,0) ×
	/// (0,1,0) gives (0, 0, 1·1 − 0·0) = (0,0,1).
	/// </summary>
	internal unsafe static Vector32* CrossProduct(Vector32* result, Vector32* parL, Vector32* parR)
	{
		float* left = (float*)parL;
		float* right = (float*)parR;
		float* output = (float*)result;
		output[0] = (float)((double)left[1] * right[2] - (double)left[2] * right[1]);
		output[1] = (float)((double)left[2] * right[0] - (double)left[0] * right[2]);
		output[2] = (float)((double)right[1] * left[0] - (double)right[0] * left[1]);
		return result;
	}

	/// <summary>
	/// Euclidean length sqrt(x²+y²+z²), rounded to float after each term. Example: (3,4,0) gives
	/// sqrt(25) = 5.
	/// </summary>
	internal unsafe static float VectorLength(Vector32* parVec)
	{
		float x = *(float*)parVec;
		float y = *(float*)((byte*)parVec + 4);
		float z = *(float*)((byte*)parVec + 8);
		float lengthSquared = (float)((float)((float)((double)x * x) + (double)y * y) + (double)z * z);
		return Module1.SquareRootFloat(lengthSquared);
	}

	/// <summary>
	/// The math object is not read; the result comes only from parNumber.
	/// </summary>
	internal unsafe static float SquareRoot(NumberMath* math, float parNumber)
	{
		return Module1.SquareRootFloat(parNumber);
	}

	/// <summary>
	/// Goes through double Math.Sqrt, so a negative input yields NaN rather than an exception.
	/// </summary>
	internal static float SquareRootFloat(float _X)
	{
		return (float)Math.Sqrt((double)_X);
	}

	internal static float SquareRoot(float _X)
	{
		return Module1.SquareRootFloat(_X);
	}

	internal unsafe static float* AsFloatPointer(Matrix* matrix)
	{
		return (float*)matrix;
	}

	/// <summary>
	/// Indexes floats from the start of the matrix with no bound; parIndex 5 gives byte 20.
	/// </summary>
	internal unsafe static float* GetMatrixElement(Matrix* matrix, uint parIndex)
	{
		return (float*)((byte*)matrix + (int)(parIndex * 4U));
	}

	/// <summary>
	/// Returns the same constant for every input; the argument is ignored.
	/// </summary>
	internal static float GetEpsilon(float value)
	{
		return 1E-07f;
	}

	/// <summary>
	/// All bits set means every packed field reads as its maximum: 15 for a 4-bit visual field and
	/// 7 for a 3-bit color field. That is the same state the Clear functions write.
	/// </summary>
	internal unsafe static CharacterVisualSetRandom* ResetVisualSetRandom(CharacterVisualSetRandom* visualSet)
	{
		*(int*)visualSet = -1;
		return visualSet;
	}

	/// <summary>
	/// Visual field n occupies 4 bits starting at bit n*4, and bits of index above the low 4 are
	/// masked away. Example: visualIndex 2, index 5 gives shift 8 and mask 0xF00, so 0x500 replaces
	/// those bits and all other bits are kept.
	/// </summary>
	internal unsafe static void SetVisualIndex(CharacterVisualSetRandom* visualSet, EVisualSetVisualIndex visualIndex, uint index)
	{
		int shift = (int)visualIndex * 4;
		uint mask = 15U << shift;
		*(int*)visualSet = (int)index << shift & (int)mask | (~(int)mask & *(int*)visualSet);
	}

	/// <summary>
	/// Color field n occupies 3 bits starting at bit 16 + n*3, above the 16 bits that visual fields
	/// 0 to 3 use. Example: colorIndex 1, index 5 gives shift 19, so 5&lt;&lt;19 goes into bits 19
	/// to 21.
	/// </summary>
	internal unsafe static void SetColorIndex(CharacterVisualSetRandom* visualSet, EVisualSetColorIndex colorIndex, uint index)
	{
		int shift = (int)colorIndex * 3;
		uint mask = 458752U << shift;
		*(int*)visualSet = (int)index << shift + 16 & (int)mask | (~(int)mask & *(int*)visualSet);
	}

	/// <summary>
	/// Sets every bit of the 4-bit field to 1, so GetVisualIndex then returns 15 and
	/// IsVisualIndexFull returns true.
	/// </summary>
	internal unsafe static void ClearVisualIndex(CharacterVisualSetRandom* visualSet, EVisualSetVisualIndex index)
	{
		uint mask = 15U << ((int)index << 2);
		*(int*)visualSet = (~(int)mask & *(int*)visualSet) | (int)mask;
	}

	/// <summary>
	/// Writes 7 (all three bits) into the color field, matching what IsColorIndexFull tests for.
	/// </summary>
	internal unsafe static void ClearColorIndex(CharacterVisualSetRandom* visualSet, EVisualSetColorIndex index)
	{
		int shift = (int)index * 3;
		uint mask = 458752U << shift;
		*(int*)visualSet = 7 << shift + 16 & (int)mask | (~(int)mask & *(int*)visualSet);
	}

	/// <summary>
	/// Unlike the other template accessors, this one dereferences: it returns the pointer value
	/// stored at offset 724, not an address inside the template.
	/// </summary>
	internal unsafe static CharacterVisualSet* GetVisualSet(CharacterTemplate* characterTemplate)
	{
		return (CharacterVisualSet*)(*(int*)((byte*)characterTemplate + 724));
	}

	internal unsafe static CharacterVisualSet** AsVisualSetPointer(CharacterVisualSetPointerArray* pointerArray)
	{
		return (CharacterVisualSet**)pointerArray;
	}

	/// <summary>
	/// True only when every bit in flags is set in the first byte; a flags value of 0 is therefore
	/// always true.
	/// </summary>
	internal unsafe static bool HasFlags(ObjectFlags* objectFlags, byte flags)
	{
		return (byte)(*(byte*)objectFlags & flags) == flags;
	}

	internal unsafe static uint GetAttachmentCount(VisualAttachmentVector* attachments)
	{
		return (uint)(*(int*)((byte*)attachments + 8));
	}

	internal unsafe static Visual.Attachment* GetAttachmentAt(VisualAttachmentVector* attachments, uint uiIndex)
	{
		return (Visual.Attachment*)((int)(uiIndex * 8U) + *(int*)attachments);
	}

	/// <summary>
	/// Reinterprets the bits, so -1 becomes 4294967295.
	/// </summary>
	internal static uint IntToUint(int parOriginalVal)
	{
		return (uint)parOriginalVal;
	}

	internal unsafe static AnimatableObject* AsAnimatableObject(RenderableObject* parOriginalType)
	{
		return (AnimatableObject*)parOriginalType;
	}

	/// <summary>
	/// The byte count is elements*4, but any count above 1073741823 is replaced by uint.MaxValue.
	/// This stops the shift from wrapping around to a small size; 0x40000000&lt;&lt;2 would wrap to
	/// 0.
	/// </summary>
	internal unsafe static IntVector* InitIntVector(IntVector* vector, uint uiInitialSize)
	{
		if (uiInitialSize > 0U)
		{
			uint size;
			if (uiInitialSize <= 1073741823U)
			{
				size = (uiInitialSize << 2);
			}
			else
			{
				size = uint.MaxValue;
			}
			*(int*)vector = (int)Module1.AllocateFromHeap(size, Module1.GetDefaultHeap());
		}
		else
		{
			*(int*)vector = 0;
		}
		*(int*)((byte*)vector + 4) = (int)uiInitialSize;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// The pointer is passed to Free even when null, and only the pointer slot is cleared
	/// afterwards.
	/// </summary>
	internal unsafe static void DestroyIntVector(IntVector* vector)
	{
		Module1.Free((void*)(*(int*)vector));
		*(int*)vector = 0;
	}

	/// <summary>
	/// Compares the pointed-to values and returns the pointer, not the value. On a tie _Left is
	/// returned, and MinPointer below also returns _Left on a tie.
	/// </summary>
	internal unsafe static uint* MaxPointer(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Left < *_Right)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	internal unsafe static uint* MinPointer(uint* _Left, uint* _Right)
	{
		uint* result;
		if (*_Right < *_Left)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// Uses the same overflow clamp as InitIntVector; pair it with FreeUintArray.
	/// </summary>
	internal unsafe static uint* AllocUintArray(uint uiNumElements)
	{
		uint size;
		if (uiNumElements <= 1073741823U)
		{
			size = (uiNumElements << 2);
		}
		else
		{
			size = uint.MaxValue;
		}
		return (uint*)Module1.AllocateFromHeap(size, Module1.GetDefaultHeap());
	}

	internal unsafe static void FreeUintArray(uint* pArray)
	{
		Module1.Free((void*)pArray);
	}

	/// <summary>
	/// Counts bytes up to the first zero byte; an empty string gives 0. The pointer must not be
	/// null.
	/// </summary>
	internal unsafe static uint CStringLength(sbyte* @string)
	{
		sbyte* ptr = @string;
		if (*@string != 0)
		{
			do
			{
				ptr += 1;
			}
			while (*ptr != 0);
		}
		return (uint)(ptr - @string);
	}

	/// <summary>
	/// Counts 2-byte units before a zero unit, so the result is a character count, not a byte
	/// count.
	/// </summary>
	internal unsafe static uint WideStringLength(char* @string)
	{
		char* ptr = @string;
		if (*(short*)@string != 0)
		{
			do
			{
				ptr += 1;
			}
			while (*(short*)ptr != 0);
		}
		return (uint)(ptr - @string);
	}

	internal unsafe static int CompareStringIgnoreCase(sbyte* string1, sbyte* string2)
	{
		return Module1.stricmp(string1, string2);
	}

	internal unsafe static int CompareWideIgnoreCase(char* string1, char* string2)
	{
		return Module1.wcsicmp(string1, string2);
	}

	/// <summary>
	/// strtok and wcstok keep their position between calls: pass the string on the first call and
	/// null afterwards. That hidden state is shared by every caller on the thread.
	/// </summary>
	internal unsafe static sbyte* NextStringToken(sbyte* @string, sbyte* delimiter)
	{
		return Module1.strtok(@string, delimiter);
	}

	internal unsafe static char* NextWideToken(char* @string, char* delimiter)
	{
		return Module1.wcstok(@string, delimiter);
	}

	/// <summary>
	/// Reads back the 4-bit field written by SetVisualIndex. After ResetVisualSetRandom every field
	/// reads 15.
	/// </summary>
	internal unsafe static uint GetVisualIndex(CharacterVisualSetRandom* visualSet, EVisualSetVisualIndex index)
	{
		return *(uint*)visualSet >> ((int)index << 2) & 15U;
	}

	/// <summary>
	/// Reads the 3-bit color field at bit 16 + n*3; a value of 7 marks a cleared field.
	/// </summary>
	internal unsafe static uint GetColorIndex(CharacterVisualSetRandom* visualSet, EVisualSetColorIndex index)
	{
		return *(uint*)visualSet >> (int)index * 3 + 16 & 7U;
	}

	internal unsafe static bool IsVisualIndexFull(CharacterVisualSetRandom* visualSet, EVisualSetVisualIndex index)
	{
		return (*(uint*)visualSet >> ((int)index << 2) & 15U) == 15U;
	}

	internal unsafe static bool IsColorIndexFull(CharacterVisualSetRandom* visualSet, EVisualSetColorIndex index)
	{
		return (*(uint*)visualSet >> (int)index * 3 + 16 & 7U) == 7U;
	}

	internal unsafe static void DestroyNetGuid(net.NetGUID* guid)
	{
		Module1.hkf((STDString*)guid);
	}

	internal unsafe static void DestroySkillBarItemId(ecl.SkillBarItem* item)
	{
		Module1.hjg((FixedString*)((byte*)item + 4));
	}

	/// <summary>
	/// Changes only bit 6 of byte 344. The XOR–AND–XOR form copies that bit from value and keeps
	/// the other bits from the old byte. Example: old 0x41, value false gives (0^0x41)&amp;0x40 =
	/// 0x40, then 0x40^0x41 = 0x01.
	/// </summary>
	internal unsafe static void SetClientCharacterFlag344(ecl.Character* character, bool value)
	{
		byte* flags = (byte*)character + 344;
		*(sbyte*)flags = (sbyte)((((value ? 1 : 0) << 6) ^ *flags) & 64 ^ *flags);
	}

	/// <summary>
	/// Same bit-merge pattern as above, applied to bit 2 of byte 104.
	/// </summary>
	internal unsafe static void SetHasDialog(esv.Character* character, bool hasDialog)
	{
		byte* flags = (byte*)character + 104;
		*(sbyte*)flags = (sbyte)((((hasDialog ? 1 : 0) << 2) ^ *flags) & 4 ^ *flags);
	}

	internal unsafe static void SetGroupId(esv.Character* character, FixedString* groupID)
	{
		Module1.hjf((FixedString*)((byte*)character + 220), groupID);
	}

	internal unsafe static void SetGender(esv.Character* character, EGender gender)
	{
		*(int*)((byte*)character + 328) = (int)gender;
	}

	/// <summary>
	/// Copies 30 bytes field by field: an int, six floats, then two single bytes at 28 and 29.
	/// </summary>
	internal unsafe static esv.CombatFormationData* CopyCombatFormationData(esv.CombatFormationData* target, esv.CombatFormationData* other)
	{
		*(int*)target = *(int*)other;
		*(float*)((byte*)target + 4) = *(float*)((byte*)other + 4);
		*(float*)((byte*)target + 8) = *(float*)((byte*)other + 8);
		*(float*)((byte*)target + 12) = *(float*)((byte*)other + 12);
		*(float*)((byte*)target + 16) = *(float*)((byte*)other + 16);
		*(float*)((byte*)target + 20) = *(float*)((byte*)other + 20);
		*(float*)((byte*)target + 24) = *(float*)((byte*)other + 24);
		*(sbyte*)((byte*)target + 28) = *(sbyte*)((byte*)other + 28);
		*((byte*)target + 29) = *((byte*)other + 29);
		return target;
	}

	/// <summary>
	/// The accessors from here to GetField796 return addresses inside the template, so writes
	/// through them change the template itself. The GetFlag functions read one byte each and treat
	/// any non-zero value as true.
	/// </summary>
	internal unsafe static FixedString* GetField508(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 508);
	}

	internal unsafe static FixedString* GetField516(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 516);
	}

	internal unsafe static FixedString* GetField524(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 524);
	}

	internal unsafe static FixedString* GetField532(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 532);
	}

	internal unsafe static FixedString* GetField540(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 540);
	}

	internal unsafe static CharacterTemplateRef* GetField548(CharacterTemplate* characterTemplate)
	{
		return (CharacterTemplateRef*)((byte*)characterTemplate + 548);
	}

	internal unsafe static FixedString* GetField568(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 568);
	}

	internal unsafe static FixedString* GetField576(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 576);
	}

	internal unsafe static FixedString* GetField584(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 584);
	}

	internal unsafe static FixedString* GetField740(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 740);
	}

	internal unsafe static float GetField592Float(CharacterTemplate* characterTemplate)
	{
		return *(float*)((byte*)characterTemplate + 592);
	}

	internal unsafe static float GetField600Float(CharacterTemplate* characterTemplate)
	{
		return *(float*)((byte*)characterTemplate + 600);
	}

	internal unsafe static bool GetFlag608(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 608) != 0;
	}

	internal unsafe static bool GetFlag610(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 610) != 0;
	}

	internal unsafe static bool GetFlag612(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 612) != 0;
	}

	internal unsafe static CharacterVisualSetRandom* GetRandomVisualSet(CharacterTemplate* characterTemplate)
	{
		return (CharacterVisualSetRandom*)((byte*)characterTemplate + 732);
	}

	internal unsafe static EEquipmentClass GetEquipmentClass(CharacterTemplate* characterTemplate)
	{
		return (EEquipmentClass)(*(int*)((byte*)characterTemplate + 632));
	}

	internal unsafe static CharacterTemplateRefList* GetField660(CharacterTemplate* characterTemplate)
	{
		return (CharacterTemplateRefList*)((byte*)characterTemplate + 660);
	}

	internal unsafe static ESurfaceType GetSurfaceType(CharacterTemplate* characterTemplate)
	{
		return (ESurfaceType)(*(int*)((byte*)characterTemplate + 680));
	}

	internal unsafe static FixedString* GetField688(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 688);
	}

	internal unsafe static FixedString* GetField696(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 696);
	}

	internal unsafe static ScriptDataList* GetScriptData(CharacterTemplate* characterTemplate)
	{
		return (ScriptDataList*)((byte*)characterTemplate + 704);
	}

	internal unsafe static CharacterTemplateFlags* GetField640(CharacterTemplate* characterTemplate)
	{
		return (CharacterTemplateFlags*)((byte*)characterTemplate + 640);
	}

	internal unsafe static FixedString* GetField748(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 748);
	}

	internal unsafe static bool GetFlag614(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 614) != 0;
	}

	internal unsafe static bool GetFlag616(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 616) != 0;
	}

	internal unsafe static bool GetFlag618(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 618) != 0;
	}

	internal unsafe static bool GetFlag620(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 620) != 0;
	}

	internal unsafe static bool GetFlag622(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 622) != 0;
	}

	internal unsafe static bool GetFlag624(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 624) != 0;
	}

	internal unsafe static bool GetFlag626(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 626) != 0;
	}

	internal unsafe static bool GetFlag628(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 628) != 0;
	}

	internal unsafe static FixedString* GetField756(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 756);
	}

	internal unsafe static int GetField764Int(CharacterTemplate* characterTemplate)
	{
		return *(int*)((byte*)characterTemplate + 764);
	}

	internal unsafe static EGender GetGender(CharacterTemplate* characterTemplate)
	{
		return (EGender)(*(int*)((byte*)characterTemplate + 772));
	}

	internal unsafe static FixedString* GetField780(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 780);
	}

	internal unsafe static FixedString* GetField788(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 788);
	}

	internal unsafe static FixedString* GetField796(CharacterTemplate* characterTemplate)
	{
		return (FixedString*)((byte*)characterTemplate + 796);
	}

	internal unsafe static bool GetFlag804(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 804) != 0;
	}

	internal unsafe static bool GetFlag806(CharacterTemplate* characterTemplate)
	{
		return *(sbyte*)((byte*)characterTemplate + 806) != 0;
	}

	/// <summary>
	/// Male maps to Male and Female maps to the value 1. Any other native value falls to the value
	/// 0.
	/// </summary>
	internal static EoCPlugin.EManagedGender ToManagedGender(EGender gender)
	{
		EoCPlugin.EManagedGender result;
		if (gender != EGender.Male)
		{
			int managed;
			if (gender == EGender.Female)
			{
				managed = 1;
			}
			else
			{
				managed = 0;
			}
			result = (EoCPlugin.EManagedGender)managed;
		}
		else
		{
			result = EoCPlugin.EManagedGender.Male;
		}
		return result;
	}

	/// <summary>
	/// Only Female maps to EGender.Female; Male and every other managed value become EGender.Male.
	/// </summary>
	internal static EGender ToNativeGender(EoCPlugin.EManagedGender gender)
	{
		EGender result;
		if (gender != EoCPlugin.EManagedGender.Male)
		{
			if (gender == EoCPlugin.EManagedGender.Female)
			{
				result = EGender.Female;
			}
			else
			{
				result = EGender.Male;
			}
		}
		else
		{
			result = EGender.Male;
		}
		return result;
	}

	/// <summary>
	/// These final helpers only reinterpret the buffer address as the element type; no data is
	/// converted or copied.
	/// </summary>
	internal unsafe static int* AsIntPointer(IntBuffer* buffer)
	{
		return (int*)buffer;
	}

	internal unsafe static FixedString* AsFixedStringPointer(FixedStringBase* buffer)
	{
		return (FixedString*)buffer;
	}

	internal unsafe static bool* AsBoolPointer(BoolBuffer* buffer)
	{
		return (bool*)buffer;
	}

	internal unsafe static float* AsFloatBufferPointer(FloatBuffer* buffer)
	{
		return (float*)buffer;
	}

	internal unsafe static EoCGameObjectTemplate.ActionDataList* AsActionDataList(GameObjectTemplateBuffer* buffer)
	{
		return (EoCGameObjectTemplate.ActionDataList*)buffer;
	}
}
