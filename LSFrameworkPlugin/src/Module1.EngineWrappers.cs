/*
 * Engine-side helpers for a tools plugin that work directly on unmanaged engine objects through
 * raw pointers and fixed byte offsets, so each helper depends on the exact memory layout of the
 * struct it touches. Containers follow one pattern: a buffer pointer at offset 0, a capacity at 4
 * and an element count at 8, with a fixed stride per element. The text-key handler reads sound,
 * effect and footstep properties from an event and forwards them to the resource manager's sound
 * manager or to the preview panel's effect player. The remaining math, hashing and allocation
 * helpers supply their arithmetic and heap calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using ls;

using DortaLor;
using AlnoTix;

using Animation = DortaLor.Animation;

internal partial class Module1 {
	[SpecialName()]
	internal static unsafe LightDesc* ls_LightDescMemberwiseClone(LightDesc* b, LightDesc* c)
	{
		// Copies a 76-byte record field by field: 17 floats (68 bytes), then 4 single bytes at
		// offset 68, then one int at 72. Returns the destination so calls can be chained.
		float* destFloats = (float*)b;
		float* srcFloats = (float*)c;
		for (int i = 0; i < 17; i++)
			destFloats[i] = srcFloats[i];

		byte* destFlags = (byte*)b + 68;
		byte* srcFlags = (byte*)c + 68;
		for (int i = 0; i < 4; i++)
			destFlags[i] = srcFlags[i];

		*(int*)((byte*)b + 72) = *(int*)((byte*)c + 72);
		return b;
	}

	internal static float tan(float _X)
	{
		return (float)Math.Tan(_X);
	}

	internal static float tanf(float _X)
	{
		return (float)Math.Tan(_X);
	}

	/// <summary>
	/// Runs the destructor, then frees the 64-byte block only when bit 0 of c is set; with c = 0
	/// the object is destroyed but its memory stays with the caller. The pointer is returned in
	/// both cases.
	/// </summary>
	internal static unsafe void* ls_LocalTemplateManagerDeletingDtor(LocalTemplateManager* b, uint c)
	{
		LocalTemplateManagerDestroy(b);
		if ((c & 1u) != 0u)
			DeleteSized(b, 64u);
		return b;
	}

	internal static unsafe uint ls_LevelObjsLength(LevelObjs* b)
	{
		return *(uint*)((byte*)b + 16);
	}

	internal static unsafe LocalTemplateManager** ls_LevelObjsGetItem(LevelObjs* b, uint uiIndex)
	{
		// The item array pointer lives at offset 8 and the length at 16; the index is added as a
		// pointer offset, so one step is one element and no bounds check is made.
		return *(LocalTemplateManager***)((byte*)b + 8) + uiIndex;
	}

	internal static unsafe uint ls_LevelCachesLength(LevelCaches* b)
	{
		return *(uint*)((byte*)b + 16);
	}

	internal static unsafe LevelCacheDesc** ls_LevelCachesGetItem(LevelCaches* b, uint uiIndex)
	{
		return *(LevelCacheDesc***)((byte*)b + 8) + uiIndex;
	}

	internal static unsafe void ls_LocalTemplateManagerArrayFree(void* pArray)
	{
		DLHeapFree(GetGlobalDLHeap(), pArray);
	}

	internal static unsafe void ls_LevelDescArrayFree(void* pArray)
	{
		DLHeapFree(GetGlobalDLHeap(), pArray);
	}

	internal static unsafe void ls_LevelCacheDescArrayFree(void* pArray)
	{
		DLHeapFree(GetGlobalDLHeap(), pArray);
	}

	internal static unsafe LocalTemplateManager* ls_LocalTemplateManagerPtrDefault()
	{
		return null;
	}

	internal static unsafe ls.LevelDesc* ls_LevelDescPtrDefault()
	{
		return null;
	}

	internal static unsafe LevelCacheDesc* ls_LevelCacheDescPtrDefault()
	{
		return null;
	}

	internal static unsafe LocalTemplateManager** ls_DlHeapOwnerAllocLocalTemplateManagerArray(uint uiNumElements)
	{
		// Each element gets four bytes, so 10 elements request 40 bytes from the global heap; the
		// memory is not zeroed here and is released with the matching ArrayFree helper.
		return (LocalTemplateManager**)DLHeapAlloc(GetGlobalDLHeap(), uiNumElements << 2);
	}

	internal static unsafe ls.LevelDesc** ls_DlHeapOwnerAllocLevelDescArray(uint uiNumElements)
	{
		return (ls.LevelDesc**)DLHeapAlloc(GetGlobalDLHeap(), uiNumElements << 2);
	}

	internal static unsafe LevelCacheDesc** ls_DlHeapOwnerAllocLevelCacheDescArray(uint uiNumElements)
	{
		return (LevelCacheDesc**)DLHeapAlloc(GetGlobalDLHeap(), uiNumElements << 2);
	}

	internal static unsafe Transform* ls_TransformSeqGetItem(TransformSeq* b, uint uiIndex)
	{
		// Elements are 128 bytes apart, so index 3 resolves to buffer + 384.
		return (Transform*)(*(byte**)b + uiIndex * 128u);
	}

	internal static unsafe void ls_TransformSeqCopy(TransformSeq* b, TransformSeq* source)
	{
		// The destination size is reset first, so the old items are overwritten instead of
		// appended to.
		uint* size = (uint*)((byte*)b + 8);
		uint* capacity = (uint*)((byte*)b + 4);
		*size = 0u;
		uint count = *(uint*)((byte*)source + 8);
		// Reserving the full source count up front normally makes the growth branch below
		// unneeded; it still doubles the capacity when full, e.g. 0 becomes 1 and 4 becomes 8.
		TransformSeqReserve(b, count);
		for (uint i = 0u; i < count; i++)
		{
			Transform* item = (Transform*)(*(byte**)source + i * 128u);
			if (*size == *capacity)
				TransformSeqReserve(b, *capacity > 0u ? *capacity << 1 : 1u);
			// Each element is assigned with TransformAssign rather than copied as raw bytes, so
			// the element type's own copy logic runs.
			TransformAssign((Transform*)(*(byte**)b + *size * 128u), item);
			*size = *size + 1u;
		}
	}

	internal static unsafe FixedString* ls_FixedStringSeqGetItem(FixedStringSeq* b, uint uiIndex)
	{
		return (FixedString*)(*(byte**)b + uiIndex * 4u);
	}

	internal static unsafe void ls_FixedStringSeqCopy(FixedStringSeq* b, FixedStringSeq* source)
	{
		uint* size = (uint*)((byte*)b + 8);
		uint* capacity = (uint*)((byte*)b + 4);
		*size = 0u;
		uint count = *(uint*)((byte*)source + 8);
		FixedStringSeqReserve(b, count);
		for (uint i = 0u; i < count; i++)
		{
			FixedString* item = (FixedString*)(*(byte**)source + i * 4u);
			if (*size == *capacity)
				FixedStringSeqReserve(b, *capacity > 0u ? *capacity << 1 : 1u);
			// Same copy scheme as the transform sequence but with a 4-byte stride, matching the
			// handle-sized FixedString.
			FixedStringAssign((FixedString*)(*(byte**)b + *size * 4u), item);
			*size = *size + 1u;
		}
	}

	/// <summary>
	/// Only the count is zeroed; the buffer and capacity are kept for reuse, so clearing does not
	/// free memory.
	/// </summary>
	internal static unsafe void ls_FixedStringSeqClear(FixedStringSeq* b)
	{
		*(uint*)((byte*)b + 8) = 0u;
	}

	internal static unsafe uint ls_TransformSeqLength(TransformSeq* b)
	{
		return *(uint*)((byte*)b + 8);
	}

	internal static unsafe void ls_TransformSeqClear(TransformSeq* b)
	{
		*(uint*)((byte*)b + 8) = 0u;
	}

	internal static unsafe Matrix3x4* ls_Matrix3x4Construct(Matrix3x4* b)
	{
		return b;
	}

	internal static unsafe Implem.Matrix3x4* Implem_Matrix3x4Construct(Implem.Matrix3x4* b)
	{
		return b;
	}

	internal static unsafe Implem.Matrix3x4Storage* Implem_Matrix3x4StorageConstruct(Implem.Matrix3x4Storage* b)
	{
		return b;
	}

	internal static unsafe Matrix3x4* ls_Matrix3x4SetIdentity(Matrix3x4* parMatrix)
	{
		// Treats the matrix as 12 floats, four rows of three. Indices 0, 4 and 8 are the diagonal
		// of the first 3x3 block, and the last row is left at zero.
		float* elements = (float*)parMatrix;
		for (uint i = 0u; i < 12u; i++)
			elements[i] = 0f;
		elements[0] = 1f;
		elements[4] = 1f;
		elements[8] = 1f;
		return parMatrix;
	}

	internal static unsafe float ls_Vector3Length(Vector3* parVec)
	{
		float* v = (float*)parVec;
		float lengthSquared = v[0] * v[0] + v[1] * v[1] + v[2] * v[2];
		return (float)Math.Sqrt(lengthSquared);
	}

	internal static unsafe Vector3* ls_Vector3Cross(Vector3* b, Vector3* parL, Vector3* parR)
	{
		float* result = (float*)b;
		float* l = (float*)parL;
		float* r = (float*)parR;
		// Standard cross product l × r; e.g. (1,0,0) × (0,1,0) gives (0·0−0·1, 0·0−1·0, 1·1−0·0) =
		// (0,0,1).
		result[0] = l[1] * r[2] - l[2] * r[1];
		result[1] = l[2] * r[0] - l[0] * r[2];
		result[2] = r[1] * l[0] - r[0] * l[1];
		return b;
	}

	internal static unsafe float ls_Vector3Dot(Vector3* parL, Vector3* parR)
	{
		float* l = (float*)parL;
		float* r = (float*)parR;
		return l[0] * r[0] + l[1] * r[1] + l[2] * r[2];
	}

	internal static unsafe float Implem_MathUtilSqrt(Implem.MathUtil* b, float parNumber)
	{
		return (float)Math.Sqrt(parNumber);
	}

	internal static unsafe uint ls_FixedStringHashSetHashKey(FixedStringHashSet* b, FixedString* kString)
	{
		// The bucket is the uint conversion of FixedStringGetString's result modulo the divisor
		// stored in the set's first field.
		return (uint)FixedStringGetString(kString) % *(uint*)b;
	}

	internal static unsafe void ls_Matrix3x4StorageFill(Implem.Matrix3x4Storage* b, float parValue)
	{
		float* elements = (float*)b;
		for (uint i = 0u; i < 12u; i++)
			elements[i] = parValue;
	}

	internal static unsafe void Implem_Matrix3x4SetDiagonal(Implem.Matrix3x4* b, Vector3* parDiag)
	{
		float* elements = (float*)b;
		float* diag = (float*)parDiag;
		elements[0] = diag[0];
		elements[4] = diag[1];
		elements[8] = diag[2];
	}

	/// <summary>
	/// Row-major rotation about the X axis. Angle 0 yields the identity; angle π/2 gives rows
	/// (1,0,0), (0,0,−1), (0,1,0).
	/// </summary>
	internal static unsafe Matrix3* ls_Matrix3SetRotationX(Matrix3* b, float parAngle)
	{
		float cos = (float)Math.Cos(parAngle);
		float sin = (float)Math.Sin(parAngle);
		float* m = (float*)b;
		for (int i = 0; i < 9; i++)
			m[i] = 0f;
		m[0] = 1f;
		m[4] = 1f;
		m[8] = 1f;
		m[4] = cos;
		m[5] = -sin;
		m[7] = sin;
		m[8] = cos;
		return b;
	}

	/// <summary>
	/// Row-major rotation about the Z axis, filling the upper-left 2x2 block with cos/−sin and
	/// sin/cos; the third row and column stay (0,0,1).
	/// </summary>
	internal static unsafe Matrix3* ls_Matrix3SetRotationZ(Matrix3* b, float parAngle)
	{
		float cos = (float)Math.Cos(parAngle);
		float sin = (float)Math.Sin(parAngle);
		float* m = (float*)b;
		for (int i = 0; i < 9; i++)
			m[i] = 0f;
		m[0] = 1f;
		m[4] = 1f;
		m[8] = 1f;
		m[0] = cos;
		m[1] = -sin;
		m[3] = sin;
		m[4] = cos;
		return b;
	}

	internal static float sqrtf(float _X)
	{
		return (float)Math.Sqrt(_X);
	}

	internal static float sqrt(float _X)
	{
		return (float)Math.Sqrt(_X);
	}

	internal static float ls_GetEpsilon(float b)
	{
		// The argument is ignored; the same constant is returned for every input.
		return 1e-07f;
	}

	internal static unsafe float* ls_Matrix3x4StorageGetItem(Implem.Matrix3x4Storage* b, uint parIndex)
	{
		return (float*)b + parIndex;
	}

	internal static unsafe void ls_Matrix3x4SetRow(Implem.Matrix3x4* b, Vector3* parRow, uint parIndex)
	{
		// Rows are three floats wide, so row 2 starts at float 6.
		float* row = (float*)b + parIndex * 3u;
		float* source = (float*)parRow;
		row[0] = source[0];
		row[1] = source[1];
		row[2] = source[2];
	}

	internal static float acosf(float _X)
	{
		return (float)Math.Acos(_X);
	}

	internal static float acos(float _X)
	{
		return (float)Math.Acos(_X);
	}

	/// <summary>
	/// Exponentiation by squaring on the absolute exponent. For x = 2, y = 5 (binary 101): result
	/// 2, x becomes 4; bit clear, x becomes 16; bit set, result 32, exponent 0, stop. A negative
	/// exponent returns the reciprocal, so y = −2 gives 1/x². y = 0 exits on the first pass with 1.
	/// </summary>
	internal static float ls_PowInt(float _X, int _Y)
	{
		uint exponent = _Y >= 0 ? (uint)_Y : (uint)(-_Y);
		float result = 1f;
		while (true)
		{
			if ((exponent & 1u) != 0u)
				result = result * _X;
			exponent = exponent >> 1;
			if (exponent == 0u)
				break;
			_X = _X * _X;
		}
		return _Y < 0 ? 1f / result : result;
	}

	internal static float pow(float _X, int _Y)
	{
		return ls_PowInt(_X, _Y);
	}

	internal static unsafe uint ls_Vector2SeqLength(Vector2Seq* b)
	{
		return *(uint*)((byte*)b + 8);
	}

	internal static unsafe Vector2* ls_Vector2SeqGetBuffer(Vector2Seq* b)
	{
		return *(Vector2**)b;
	}

	internal static unsafe void ls_Vector2SeqClear(Vector2Seq* b)
	{
		*(uint*)((byte*)b + 8) = 0u;
	}

	internal static unsafe float ls_Vector3LengthSquared(Vector3* parVec)
	{
		float* v = (float*)parVec;
		return v[0] * v[0] + v[1] * v[1] + v[2] * v[2];
	}

	internal static unsafe void ls_Matrix4SetRotation(Matrix4* parMatrix, Matrix3* parRotation)
	{
		float* dest = (float*)parMatrix;
		float* src = (float*)parRotation;
		// Copies the 3x3 rotation into the upper-left of a 4-wide row-major matrix. Column 3 and
		// row 3 are not written, so the existing translation and bottom row survive.
		for (uint row = 0u; row < 3u; row++)
		{
			dest[row * 4u] = src[row * 3u];
			dest[row * 4u + 1u] = src[row * 3u + 1u];
			dest[row * 4u + 2u] = src[row * 3u + 2u];
		}
	}

	internal static unsafe Vector2* ls_Vector2Construct(Vector2* b)
	{
		*(float*)((byte*)b + 4) = 0f;
		*(float*)b = 0f;
		return b;
	}

	internal static unsafe float* Implem_Matrix3StorageGetElement(Implem.Matrix3Storage* b, uint parRow, uint parCol)
	{
		return (float*)b + (parRow * 3u + parCol);
	}

	internal static unsafe Matrix4* ls_Matrix4MultiplyScalar(Matrix4* b, Matrix4* parLeft, float* parRight)
	{
		float* result = (float*)b;
		float* left = (float*)parLeft;
		for (int i = 0; i < 16; i++)
			result[i] = left[i] * *parRight;
		return b;
	}

	internal static unsafe int* Min(int* _Left, int* _Right)
	{
		// Returns a pointer to the smaller value; on a tie the left pointer is returned, and Max
		// below also prefers the left pointer on a tie.
		return *_Right < *_Left ? _Right : _Left;
	}

	internal static unsafe int* Max(int* _Left, int* _Right)
	{
		return *_Left < *_Right ? _Right : _Left;
	}

	/// <summary>
	/// The handler keeps its scene at offset 4, visual at 8 and effects manager at 12; these
	/// setters only store the pointers, and OnTextKeyEvent relies on them being set before events
	/// arrive.
	/// </summary>
	internal static unsafe void ls_AnimationPreviewPanelEventHandlerSetScene(AnimationPreviewPanelEventHandler* b, Scene* scene)
	{
		*(Scene**)((byte*)b + 4) = scene;
	}

	internal static unsafe void ls_AnimationPreviewPanelEventHandlerSetEffectsManager(AnimationPreviewPanelEventHandler* b, EffectsManager* man)
	{
		*(EffectsManager**)((byte*)b + 12) = man;
	}

	internal static unsafe void ls_AnimationPreviewPanelEventHandlerSetVisual(AnimationPreviewPanelEventHandler* b, Visual* visual)
	{
		*(Visual**)((byte*)b + 8) = visual;
	}

	internal static unsafe void ls_AnimationPreviewPanelEventHandlerDestroy(AnimationPreviewPanelEventHandler* b)
	{
		TextKeyEventHandlerDestroy((ITextKeyEventHandler*)b);
	}

	internal static unsafe void ls_AnimationPreviewPanelEventHandlerOnTextKeyEvent(AnimationPreviewPanelEventHandler* b, TextKeyEvent* textEvent)
	{
		// The event type decides which properties layout is read; events of any other type are
		// ignored.
		TextKeyType type = GetTextKeyType(textEvent);
		if (type == TextKeyType.Sound)
		{
			FixedString* soundName = (FixedString*)((byte*)GetTextKeyProperties(textEvent) + 8);
			// A sound plays only when its name handle differs from the null fixed string and has
			// nonzero length, so an unset or blank name triggers nothing.
			if (*(int*)soundName != *(int*)NullFixedString && FixedStringLength(soundName) != 0u)
			{
				ls.ResourceManager* resourceManager = GetResourceManager();
				SoundManagerPlay(ResourceManagerGetSoundManager(resourceManager), ResourceManagerGetSound(resourceManager, soundName), 0);
			}
		}
		else if (type == TextKeyType.Effect)
		{
			TextKeyEffectTypeProperties* effect = (TextKeyEffectTypeProperties*)GetTextKeyProperties(textEvent);
			// Effect keys carry the effect name at +8, the bone name at +12 and a hard-attach flag
			// byte at +16; the float at event offset 12 is passed as the fourth argument to the
			// play call.
			bool hardAttach = *((byte*)effect + 16) != 0;
			AnimationPreviewPanelEventHandlerPlayEffect(b,
				FixedStringGetString((FixedString*)((byte*)effect + 8)),
				FixedStringGetString((FixedString*)((byte*)effect + 12)),
				*(float*)((byte*)textEvent + 12),
				hardAttach);
		}
		else if (type == TextKeyType.FootStep)
		{
			TextKeyFootStepTypeProperties* footStep = (TextKeyFootStepTypeProperties*)GetTextKeyProperties(textEvent);
			// Footstep keys keep their sound name at +76, effect string at +40 and bone name at
			// +72. The sound is gated like the Sound case, but the effect is always requested and
			// never hard attached.
			FixedString* soundName = (FixedString*)((byte*)footStep + 76);
			if (*(int*)soundName != *(int*)NullFixedString && FixedStringLength(soundName) != 0u)
			{
				ls.ResourceManager* resourceManager = GetResourceManager();
				SoundManagerPlay(ResourceManagerGetSoundManager(resourceManager), ResourceManagerGetSound(resourceManager, soundName), 0);
			}
			AnimationPreviewPanelEventHandlerPlayEffect(b,
				StdStringCStr((STDString*)((byte*)footStep + 40)),
				FixedStringGetString((FixedString*)((byte*)footStep + 72)),
				*(float*)((byte*)textEvent + 12),
				false);
		}
	}

	internal static unsafe Vector3* ls_Matrix4GetTranslation(Vector3* b, Matrix4* parMatrix)
	{
		float* m = (float*)parMatrix;
		// In a row-major 4x4 matrix the translation is the last column of the first three rows,
		// i.e. elements 3, 7 and 11.
		float x = m[3];
		float y = m[7];
		float z = m[11];
		float* result = (float*)b;
		result[0] = x;
		result[1] = y;
		result[2] = z;
		return b;
	}

	internal static unsafe Vector3* ls_Vector3GetNormalized(Vector3* b, Vector3* parVec)
	{
		float* result = (float*)b;
		float* source = (float*)parVec;
		// The source is copied into the result before normalizing in place, so the input vector is
		// left unchanged when the two pointers differ.
		result[0] = source[0];
		result[1] = source[1];
		result[2] = source[2];
		Vector3Normalize(b);
		return b;
	}

	internal static unsafe STDString* ls_TextKeyFootStepGetEffect(TextKeyFootStepTypeProperties* b)
	{
		return (STDString*)((byte*)b + 40);
	}

	internal static unsafe FixedString* ls_TextKeyFootStepGetBoneName(TextKeyFootStepTypeProperties* b)
	{
		return (FixedString*)((byte*)b + 72);
	}

	internal static unsafe FixedString* ls_TextKeyEffectGetEffectName(TextKeyEffectTypeProperties* b)
	{
		return (FixedString*)((byte*)b + 8);
	}

	internal static unsafe FixedString* ls_TextKeyEffectGetBoneName(TextKeyEffectTypeProperties* b)
	{
		return (FixedString*)((byte*)b + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ls_TextKeyEffectGetHardAttach(TextKeyEffectTypeProperties* b)
	{
		return *((byte*)b + 16) != 0;
	}

	/// <summary>
	/// Pointer reinterpretation only, with no runtime type check; the caller must already know the
	/// properties really are effect properties.
	/// </summary>
	internal static unsafe TextKeyEffectTypeProperties* ls_TextKeyTypePropertiescastToTextKeyEffectTypeProperties(TextKeyTypeProperties* parOriginalType)
	{
		return (TextKeyEffectTypeProperties*)parOriginalType;
	}

	internal static byte ToByte(int parOriginalVal)
	{
		return (byte)parOriginalVal;
	}

	internal static unsafe double* Max(double* _Left, double* _Right)
	{
		return *_Left < *_Right ? _Right : _Left;
	}

	internal static unsafe byte* Min(byte* _Left, byte* _Right)
	{
		return *_Right < *_Left ? _Right : _Left;
	}

	internal static Animation GetAnimationByName(List<Animation> anims, string name)
	{
		string aname;
		// Linear search returning the first animation whose Name equals the requested string by
		// ordinal comparison, or null if none matches.
		foreach (Animation i in anims)
		{
			aname = i.Name;
			if (aname == name)
				return i;
		}

		return null;
	}

	internal static unsafe STDString* ls_TextKeyFootStepGetSlideEffect(TextKeyFootStepTypeProperties* b)
	{
		return (STDString*)((byte*)b + 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ls_TextKeyFootStepGetSlide(TextKeyFootStepTypeProperties* b)
	{
		// The slide flag is one byte at offset 68; any nonzero byte reads as true.
		return *((byte*)b + 68) != 0;
	}

	internal static unsafe void ls_TextKeyFootStepSetEffect(TextKeyFootStepTypeProperties* b, STDString* effect)
	{
		// Assigned through StdStringAssign so the string's own copy semantics apply instead of a
		// raw overwrite.
		StdStringAssign((STDString*)((byte*)b + 40), effect);
	}

	internal static unsafe void ls_TextKeyFootStepSetSlideEffect(TextKeyFootStepTypeProperties* b, STDString* effect)
	{
		StdStringAssign((STDString*)((byte*)b + 12), effect);
	}

	internal static unsafe void ls_TextKeyFootStepSetSlide(TextKeyFootStepTypeProperties* b, [MarshalAs(UnmanagedType.U1)] bool slide)
	{
		*(bool*)((byte*)b + 68) = slide;
	}

	internal static unsafe void ls_TextKeyFootStepSetBoneName(TextKeyFootStepTypeProperties* b, FixedString* boneName)
	{
		FixedStringAssign((FixedString*)((byte*)b + 72), boneName);
	}

	internal static unsafe void ls_TextKeyEffectSetHardAttach(TextKeyEffectTypeProperties* b, [MarshalAs(UnmanagedType.U1)] bool hardAttach)
	{
		*(bool*)((byte*)b + 16) = hardAttach;
	}

	internal static unsafe void ls_TextKeyEffectSetBoneName(TextKeyEffectTypeProperties* b, FixedString* boneName)
	{
		FixedStringAssign((FixedString*)((byte*)b + 12), boneName);
	}

	internal static unsafe void ls_TextKeyEffectSetEffectName(TextKeyEffectTypeProperties* b, FixedString* effectName)
	{
		FixedStringAssign((FixedString*)((byte*)b + 8), effectName);
	}

	internal static unsafe uint ls_ModuleSeqLength(ModuleSeq* b)
	{
		return *(uint*)((byte*)b + 8);
	}

	internal static unsafe ls.Module* ls_ModuleSeqGetItem(ModuleSeq* b, uint uiIndex)
	{
		// Modules are 256 bytes apart in the sequence buffer.
		return (ls.Module*)(*(byte**)b + uiIndex * 256u);
	}

	internal static unsafe uint ls_ModuleInfoSeqLength(ModuleInfoSeq* b)
	{
		return *(uint*)((byte*)b + 8);
	}

	internal static unsafe void* ls_ScratchBufferDeletingDtor(ScratchBuffer* b, uint c)
	{
		ScratchBufferDestroy(b);
		if ((c & 1u) != 0u)
			DeleteSized(b, 20u);
		return b;
	}

	internal static unsafe void ls_ScratchBufferWrite(ScratchBuffer* b, int* data)
	{
		// Writes the four raw bytes of the value to the scratch buffer; the float overload below
		// does the same.
		ScratchBufferWriteBytes(b, data, 4u);
	}

	internal static unsafe void ls_ScratchBufferWrite(ScratchBuffer* b, float* data)
	{
		ScratchBufferWriteBytes(b, data, 4u);
	}

	internal static unsafe void* ls_ObjectVisitorDeletingDtor(ObjectVisitor* b, uint c)
	{
		ObjectVisitorDestroy(b);
		if ((c & 1u) != 0u)
			DeleteSized(b, 120u);
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShowCreateObjectWizard()
	{
		// The wizard is shown modeless, owned by the main form, so the call returns at once and
		// the result is always false without waiting for the user.
		new CreateObjectWizard().Show(ToolFramework.Instance.MainForm);
		return false;
	}

	internal static unsafe ls.Path* ls_PathSeqGetItem(PathSeq* b, uint uiIndex)
	{
		return (ls.Path*)(*(byte**)b + uiIndex * 56u);
	}

	internal static unsafe void ls_TranslatedStringMapDestroy(TranslatedStringMap* b)
	{
		// Nodes are cleared first while the bucket array is still valid; after that the array at
		// offset 4 is returned to the global heap.
		TranslatedStringMapClear(b);
		DLHeapFree(GetGlobalDLHeap(), *(void**)((byte*)b + 4));
	}

	internal static unsafe uint ls_TranslatedStringMapCount(TranslatedStringMap* b)
	{
		return *(uint*)((byte*)b + 8);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ls_TranslatedStringMapContainsKey(TranslatedStringMap* b, FixedString* kString)
	{
		// Hashes like the other fixed-string containers, then walks the bucket's chain. Each node
		// holds its next pointer at offset 0 and its key handle at offset 4, and keys are compared
		// by their 4-byte handle alone.
		uint bucket = (uint)FixedStringGetString(kString) % *(uint*)b;
		TranslatedStringMapNode* node = (*(TranslatedStringMapNode***)((byte*)b + 4))[bucket];
		while (node != null)
		{
			if (*(int*)kString == *(int*)((byte*)node + 4))
				return true;
			node = *(TranslatedStringMapNode**)node;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ls_TranslatedStringMapTryGetValue(TranslatedStringMap* b, FixedString* kString, TranslatedString* val)
	{
		uint bucket = (uint)FixedStringGetString(kString) % *(uint*)b;
		TranslatedStringMapNode* node = (*(TranslatedStringMapNode***)((byte*)b + 4))[bucket];
		while (node != null)
		{
			if (*(int*)kString == *(int*)((byte*)node + 4))
			{
				// The value sits at node offset 8 and is copied into val only on a hit; on a miss
				// val is left as it was.
				TranslatedStringAssign(val, (TranslatedString*)((byte*)node + 8));
				return true;
			}
			node = *(TranslatedStringMapNode**)node;
		}
		return false;
	}

	internal static unsafe void ls_TranslatedStringMapAllocatorReserve(TranslatedStringMapAllocator* b, uint c)
	{
	}

	internal static unsafe uint ls_TranslatedStringMapHashKey(TranslatedStringMap* b, FixedString* kString)
	{
		return (uint)FixedStringGetString(kString) % *(uint*)b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ls_TranslatedStringMapKeysEqual(TranslatedStringMap* b, FixedString* kString1, FixedString* kString2)
	{
		return *(int*)kString1 == *(int*)kString2;
	}

	internal static unsafe void ls_TranslatedStringMapFreeNode(TranslatedStringMap* b, TranslatedStringMapNode* pkItem)
	{
	}

	internal static unsafe TranslatedStringMapNode* ls_TranslatedStringMapNewNode(TranslatedStringMap* b)
	{
		DLHeap* heap = GetDLHeap();
		// Nodes are 140 bytes taken from the heap returned by GetDLHeap. If the constructor
		// throws, the finally block returns the memory before the exception continues; a null
		// allocation yields null without construction.
		TranslatedStringMapNode* node = (TranslatedStringMapNode*)DLHeapNew(140u, heap);
		TranslatedStringMapNode* result;
		bool constructed = false;
		try
		{
			result = node != null ? TranslatedStringMapNodeConstruct(node) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
				DLHeapDelete(node, heap);
		}
		return result;
	}

	internal static unsafe TranslatedStringMapNode* ls_TranslatedStringMapAllocatorNewNode(TranslatedStringMapAllocator* b)
	{
		DLHeap* heap = GetDLHeap();
		TranslatedStringMapNode* node = (TranslatedStringMapNode*)DLHeapNew(140u, heap);
		TranslatedStringMapNode* result;
		bool constructed = false;
		try
		{
			result = node != null ? TranslatedStringMapNodeConstruct(node) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
				DLHeapDelete(node, heap);
		}
		return result;
	}

	internal static unsafe void ls_TranslatedStringDtor(TranslatedString* b)
	{
	}

	internal static unsafe Text3DTemplate* ls_GameObjectTemplatecastToText3DTemplate(GameObjectTemplate* parOriginalType)
	{
		return (Text3DTemplate*)parOriginalType;
	}

	internal static unsafe Text3D* ls_IGameObjectcastToText3D(IGameObject* parOriginalType)
	{
		return (Text3D*)parOriginalType;
	}

	internal static unsafe void ls_ReflectionActorReferenceSetActorId(ReflectionActorReference* b, FixedString* id)
	{
		FixedStringAssign((FixedString*)((byte*)b + 8), id);
	}

	internal static unsafe FixedString* ls_ReflectionActorReferenceGetActorId(ReflectionActorReference* b)
	{
		return (FixedString*)((byte*)b + 8);
	}

	internal static unsafe Vector2* ls_ReflectionActorReferenceGetActorData(ReflectionActorReference* b)
	{
		return (Vector2*)((byte*)b + 16);
	}

	internal static unsafe ReferenceTemplate* ls_GameObjectTemplatecastToReferenceTemplate(GameObjectTemplate* parOriginalType)
	{
		return (ReferenceTemplate*)parOriginalType;
	}

	internal static unsafe ReferenceTemplate* ls_ReferenceTemplatecastToReferenceTemplate(ReferenceTemplate* parOriginalType)
	{
		return parOriginalType;
	}

	internal static unsafe ReflectionActorReference* ls_ReferenceDatacastToReflectionActorReference(ReferenceData* parOriginalType)
	{
		return (ReflectionActorReference*)parOriginalType;
	}

	internal static unsafe bool* ls_BoolArrayGetItem(BoolArray* b, uint uiIndex)
	{
		return *(bool**)b + uiIndex;
	}

	internal static unsafe uint ls_FixedStringIndexMapHashKey(FixedStringIndexMap* b, FixedString* kString)
	{
		return (uint)FixedStringGetString(kString) % *(uint*)b;
	}

	internal static unsafe BoolArray* ls_BoolArrayConstruct(BoolArray* b, uint uiInitialSize)
	{
		// Layout is data pointer at 0, capacity at 4 and count at 8. A size of zero allocates
		// nothing and stores null, while the count always starts at zero.
		if (uiInitialSize > 0u)
			*(void**)b = DLHeapAlloc(GetGlobalDLHeap(), uiInitialSize);
		else
			*(void**)b = null;
		*(uint*)((byte*)b + 4) = uiInitialSize;
		*(uint*)((byte*)b + 8) = 0u;
		return b;
	}

	internal static unsafe void ls_BoolArrayDestroy(BoolArray* b)
	{
		// The data pointer is set to null after freeing, so a second destroy passes null rather
		// than the stale block; the size fields are left untouched.
		void* data = *(void**)b;
		DLHeapFree(GetGlobalDLHeap(), data);
		*(void**)b = null;
	}

	internal static unsafe bool* ls_DlHeapOwnerAllocBoolArray(uint uiNumElements)
	{
		return (bool*)DLHeapAlloc(GetGlobalDLHeap(), uiNumElements);
	}

	internal static unsafe void ls_BoolArrayFree(void* pArray)
	{
		DLHeapFree(GetGlobalDLHeap(), pArray);
	}

	internal static int round(float x)
	{
		// Rounds half away from zero: 2.5 becomes 3, −2.5 becomes −3 and 0 becomes (int)(−0.5) =
		// 0. The addition is done in double before truncation.
		if (x > 0)
			return (int)(x + 0.5);
		else
			return (int)(x - 0.5);
	}

	internal static unsafe int DeleteFile(char* lpFileName)
	{
		// Forwards to the wide-character Win32 call, which returns nonzero on success and zero on
		// failure.
		return DeleteFileW(lpFileName);
	}

	internal static unsafe TextureAtlas** ls_TextureAtlasOwnerGetAtlas(TextureAtlasOwner* b)
	{
		// Returns the address of the atlas field at offset 60 rather than its value, so callers
		// can read or replace the stored pointer.
		return (TextureAtlas**)((byte*)b + 60);
	}

}
