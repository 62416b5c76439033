/*
 * Native-memory helpers that read and write fixed-layout structures through raw pointers and byte
 * offsets. They cover callbacks for a transition hash map, growable arrays of transforms, fixed
 * strings, visuals and handles, owning char buffers, multibyte-to-UTF-16 conversion, and small
 * float vector and 4x4 matrix math. Growable arrays keep their data pointer at offset 0 or 8,
 * followed by capacity and count ints, and each Add method grows storage before writing at the old
 * count, which it returns as the new index. Allocation and release go in matched pairs: dge/dgf on
 * dgg(), crp/dxv for transform blocks, and delete for map items and char buffers.
 */
using System;
using System.Collections.Generic;

internal partial class Module1
{
    internal static unsafe bool TransitionMapIsKeyEqual(ls.abi* map, ls.FixedString* key1, ls.FixedString* key2)
    {
        // Keys count as equal when their first four bytes match as an int; the map argument is not
        // consulted.
        return *(int*)key1 == *(int*)key2;
    }

    internal static unsafe void TransitionMapSetValue(ls.abi* map, ls.abl* item, ls.FixedString* key, ls.TransitionWrapper* value)
    {
        // A map item stores its key at byte offset 4, copied in through dha, and the value pointer
        // at offset 8, stored as-is without copying the wrapper.
        dha((ls.FixedString*)((byte*)item + 4), key);
        *(ls.TransitionWrapper**)((byte*)item + 8) = value;
    }

    internal static unsafe void TransitionMapClearValue(ls.abi* map, ls.abl* item)
    {
    }

    internal static unsafe ls.abl* TransitionMapNewItem(ls.abi* map)
    {
        // New items come from cqd, called on the structure found 8 bytes into the map.
        return cqd((ls.abj*)((byte*)map + 8));
    }

    internal static unsafe void TransitionMapDeleteItem(ls.abi* map, ls.abl* item)
    {
        // A null item is ignored; otherwise the key at offset 4 goes through dea before the item
        // memory is deleted, so the key never outlives its item.
        if (item != null)
        {
            dea((ls.FixedString*)((byte*)item + 4));
            delete((void*)item);
        }
    }

    internal static unsafe void DeleteChainedAnimationArray(ls.ChainedAnimation* array)
    {
        if (array != null)
        {
            // Non-null arrays are released with dwf and flag value 3; null is skipped.
            dwf(array, 3u);
        }
    }

    internal static unsafe ls.TransitionWrapper** AllocateTransitionArray(uint count)
    {
        // Each slot takes 4 bytes, so count 5 requests 20 bytes; shifting by 2 wraps for counts of
        // 2^30 and above. Release with FreeTransitionArray, which uses the same dgg() allocator.
        return (ls.TransitionWrapper**)dge(dgg(), count << 2);
    }

    internal static unsafe void FreeTransitionArray(void* array)
    {
        dgf(dgg(), array);
    }

    internal static unsafe void TransitionPoolDeleteItem(ls.abj* pool, ls.abl* item)
    {
        if (item != null)
        {
            dea((ls.FixedString*)((byte*)item + 4));
            delete((void*)item);
        }
    }

    /// <summary>
    /// The key at offset 4 always goes through dea, while bit 0 of flags decides whether the item
    /// memory is deleted too. The same pointer is returned in both cases.
    /// </summary>
    internal static unsafe void* DestroyTransitionMapItem(ls.abl* item, uint flags)
    {
        dea((ls.FixedString*)((byte*)item + 4));
        if ((flags & 1u) != 0u)
        {
            delete((void*)item);
        }
        return (void*)item;
    }

    internal static unsafe void DestructTransitionMapItem(ls.abl* item)
    {
        // Only the key is processed; the item memory stays allocated.
        dea((ls.FixedString*)((byte*)item + 4));
    }

    internal static unsafe void DestroyEntryPointer(ls.abe** pointer)
    {
    }

    /// <summary>
    /// Has no effect; the wrapper the slot points to is left untouched.
    /// </summary>
    internal static unsafe void DestroyTransitionPointer(ls.TransitionWrapper** pointer)
    {
    }

    internal static unsafe ls.VisualResource.ObjectDesc* GetResourceObjectDesc(ls.lo* list, uint index)
    {
        // Descriptors are 16 bytes apart, so index 3 sits 48 bytes past the data pointer; no
        // bounds check is made.
        return (ls.VisualResource.ObjectDesc*)(*(byte**)list + index * 16u);
    }

    internal static unsafe uint HashKeyIndex(ls.kw* table, ls.FixedString* key)
    {
        // Bucket index is the key hash from dgz taken modulo the bucket count stored in the
        // table's first int, e.g. hash 23 with 8 buckets gives 7. A zero bucket count makes the
        // uint modulo throw DivideByZeroException.
        return (uint)dgz(key) % (uint)(*(int*)table);
    }

    internal static unsafe ls.SoundObjectInfo* InitSoundObjectInfo(ls.SoundObjectInfo* info)
    {
        // Layout written here: int 0 at offset 0, three zero bytes at 4 to 6 with byte 7
        // untouched, then ten floats at offsets 8, 12 … 44, all set to -1.
        byte* bytes = (byte*)info;
        *(int*)bytes = 0;
        bytes[4] = 0;
        bytes[5] = 0;
        bytes[6] = 0;
        for (int offset = 8; offset <= 44; offset += 4)
        {
            *(float*)(bytes + offset) = -1f;
        }
        return info;
    }

    /// <summary>
    /// These Assign overloads copy or set the 4-byte value and return the target so calls can be
    /// chained.
    /// </summary>
    internal static unsafe ls.abu* Assign(ls.abu* target, ls.abu* other)
    {
        *(int*)target = *(int*)other;
        return target;
    }

    internal static unsafe ls.abt* Assign(ls.abt* target, ls.abt* other)
    {
        *(int*)target = *(int*)other;
        return target;
    }

    internal static unsafe ls.abu* Assign(ls.abu* target, uint value)
    {
        *(uint*)target = value;
        return target;
    }

    internal static unsafe ls.abt* Assign(ls.abt* target, uint value)
    {
        *(uint*)target = value;
        return target;
    }

    internal static unsafe uint GetWideCharCount(sbyte* str, uint count)
    {
        if (count > int.MaxValue)
        {
            // The limit exists because the count is passed on as a signed int.
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // Code page 3 is passed, and a null output buffer with size 0 asks only for the required
        // UTF-16 length.
        uint length = (uint)MultiByteToWideChar(3u, 0u, str, (int)count, null, 0);
        // A zero result is an error only for non-empty input, so an empty string still returns 1.
        if (length == 0u && count != 0u)
        {
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        // One extra slot is added for the terminator that ConvertToWideChars writes, so a 5-char
        // result asks for 6.
        return length + 1u;
    }

    internal static unsafe void ConvertToWideChars(char* dest, uint size, sbyte* src, uint count)
    {
        if (size > int.MaxValue || count > int.MaxValue)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        uint written = (uint)MultiByteToWideChar(3u, 0u, src, (int)count, dest, (int)size);
        // The terminator needs a free slot, so written must stay below size. With size 6 and
        // written 5, dest[5] becomes '\0', while written 6 throws. Zero chars written is accepted
        // only when size is 1, leaving just the terminator.
        if (written >= size || (written == 0u && size != 1u))
        {
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        dest[written] = '\0';
    }

    /// <summary>
    /// These buffer wrappers hold one owned pointer in their first field; the Destroy methods
    /// delete it.
    /// </summary>
    internal static unsafe std.acz* InitWideCharBuffer(std.acz* buffer, char* pointer)
    {
        *(char**)buffer = pointer;
        return buffer;
    }

    internal static unsafe void DestroyWideCharBuffer(std.acz* buffer)
    {
        delete((void*)*(char**)buffer);
    }

    internal static unsafe char* GetWideCharBuffer(std.acz* buffer)
    {
        return *(char**)buffer;
    }

    internal static unsafe std.ada* InitCharBuffer(std.ada* buffer, sbyte* pointer)
    {
        *(sbyte**)buffer = pointer;
        return buffer;
    }

    internal static unsafe void DestroyCharBuffer(std.ada* buffer)
    {
        delete((void*)*(sbyte**)buffer);
    }

    internal static unsafe sbyte* GetCharBuffer(std.ada* buffer)
    {
        return *(sbyte**)buffer;
    }

    internal static unsafe sbyte* ReleaseCharBuffer(std.ada* buffer)
    {
        // Hands ownership to the caller and clears the slot, so a later DestroyCharBuffer does not
        // delete the returned pointer.
        sbyte* pointer = *(sbyte**)buffer;
        *(sbyte**)buffer = null;
        return pointer;
    }

    internal static unsafe uint AddTransform(ls.adb* array, ls.Transform* element)
    {
        // Layout: data pointer at offset 0, capacity at 4, count at 8, with each Transform 128
        // bytes wide.
        uint capacity = (uint)(*(int*)((byte*)array + 4));
        if (*(int*)((byte*)array + 8) == (int)capacity)
        {
            // Growth doubles capacity, or starts at 1 when empty, e.g. 0→1→2→4; it runs only when
            // count has reached capacity.
            ResizeTransformArray(array, capacity > 0u ? capacity << 1 : 1u);
        }
        uint index = (uint)(*(int*)((byte*)array + 8));
        // The element is copied through dxu into the slot at the old count, and only then is the
        // count raised.
        dxu((ls.Transform*)(*(byte**)array + index * 128u), element);
        *(int*)((byte*)array + 8) += 1;
        return index;
    }

    internal static unsafe string ToManagedString(sbyte* str)
    {
        if (str == null)
        {
            return null;
        }
        // Scans to the terminating zero byte so cqw gets the byte length excluding it; a null
        // pointer yields null rather than an empty string.
        sbyte* end = str;
        while (*end != 0)
        {
            end++;
        }
        return cqw(str, (uint)(end - str));
    }

    internal static unsafe uint AddFixedString(ls.np* array, ls.FixedString* element)
    {
        // Same layout and doubling rule as AddTransform, but slots are 4-byte FixedStrings copied
        // with dha and growth goes through crl.
        uint capacity = (uint)(*(int*)((byte*)array + 4));
        if (*(int*)((byte*)array + 8) == (int)capacity)
        {
            crl(array, capacity > 0u ? capacity << 1 : 1u);
        }
        uint index = (uint)(*(int*)((byte*)array + 8));
        dha((ls.FixedString*)(*(byte**)array + index * 4u), element);
        *(int*)((byte*)array + 8) += 1;
        return index;
    }

    internal static unsafe ls.adb* InitTransformArray(ls.adb* array, uint initialSize)
    {
        *(ls.Transform**)array = initialSize > 0u ? crp(initialSize) : null;
        *(uint*)((byte*)array + 4) = initialSize;
        *(int*)((byte*)array + 8) = 0;
        return array;
    }

    internal static unsafe void DestroyTransformArray(ls.adb* array)
    {
        ls.Transform* data = *(ls.Transform**)array;
        if (data != null)
        {
            // The whole block is released with dxv and flag value 3, then the pointer is nulled;
            // capacity and count are left as they were.
            dxv(data, 3u);
        }
        *(ls.Transform**)array = null;
    }

    internal static unsafe void ResizeTransformArray(ls.adb* array, uint newSize)
    {
        // Asking for the current capacity does nothing, so no copy or reallocation happens.
        if ((int)newSize == *(int*)((byte*)array + 4))
        {
            return;
        }
        ls.Transform* newData = null;
        if (newSize > 0u)
        {
            newData = crp(newSize);
            // Existing elements up to count are copied one by one with dxu into the new block
            // before the old block is released.
            for (uint i = 0u; i < (uint)(*(int*)((byte*)array + 8)); i++)
            {
                dxu((ls.Transform*)((byte*)newData + i * 128u), (ls.Transform*)(*(byte**)array + i * 128u));
            }
        }
        ls.Transform* oldData = *(ls.Transform**)array;
        if (oldData != null)
        {
            dxv(oldData, 3u);
        }
        *(ls.Transform**)array = newData;
        *(uint*)((byte*)array + 4) = newSize;
    }

    internal static unsafe void DeleteTransformArray(ls.Transform* array)
    {
        if (array != null)
        {
            dxv(array, 3u);
        }
    }

    internal static DortaLor.Animation TakeAnimationByName(List<DortaLor.Animation> anims, string name)
    {
        // Returns straight after Remove, so the list is never enumerated again after being
        // changed. Only the first animation with a matching name is taken, and null comes back
        // when none matches.
        foreach (DortaLor.Animation anim in anims)
        {
            if (anim.Name == name)
            {
                anims.Remove(anim);
                return anim;
            }
        }
        return null;
    }

    internal static unsafe ls.VisualTemplate** GetVisualTemplateAt(ls.eh* array, uint index)
    {
        // Slots are 4 bytes apart from the data pointer at offset 0; no bounds check is made.
        return (ls.VisualTemplate**)(*(byte**)array + index * 4u);
    }

    internal static unsafe float* MaxOf(float* left, float* right)
    {
        // Returns a pointer, not a value. Ties, and a NaN on the left, yield left.
        return *left < *right ? right : left;
    }

    internal static unsafe void DestroyLightDesc(ls.LightDesc* desc)
    {
    }

    internal static unsafe void* DestroyModel(rf.Model* model, uint flags)
    {
        dzm(model);
        if ((flags & 1u) != 0u)
        {
            // Bit 0 of flags decides whether ddi runs after dzm, with the size argument 100; the
            // pointer is returned either way.
            ddi((void*)model, 100u);
        }
        return (void*)model;
    }

    internal static unsafe float* GetFloatAt(ls.lq* array, uint index)
    {
        // This array keeps its data pointer at offset 8, with 4-byte float slots.
        return (float*)(*(byte**)((byte*)array + 8) + index * 4u);
    }

    internal static unsafe uint GetObjectDescCount(ls.yd* array)
    {
        return (uint)(*(int*)((byte*)array + 8));
    }

    internal static unsafe uint GetVisualCount(ls.adw* array)
    {
        // Visual and handle arrays share one layout: data at 8, capacity at 12, count at 16,
        // growth step at 24.
        return (uint)(*(int*)((byte*)array + 16));
    }

    internal static unsafe ls.Visual** GetVisualAt(ls.adw* array, uint index)
    {
        return (ls.Visual**)(*(byte**)((byte*)array + 8) + index * 4u);
    }

    internal static unsafe uint AddVisual(ls.adw* array, ls.Visual** element)
    {
        uint count = (uint)(*(int*)((byte*)array + 16));
        // When full, capacity grows to the growth step plus count, e.g. step 4 and count 8 give
        // 12. ctg then writes the element at the old count, which is returned as its index.
        if (count >= (uint)(*(int*)((byte*)array + 12)))
        {
            csv(array, (uint)(*(int*)((byte*)array + 24)) + count);
        }
        ctg(array, count, element);
        return count;
    }

    internal static unsafe uint GetHandleCount(ls.adx* array)
    {
        return (uint)(*(int*)((byte*)array + 16));
    }

    internal static unsafe ls.ObjectHandle* GetHandleAt(ls.adx* array, uint index)
    {
        return (ls.ObjectHandle*)(*(byte**)((byte*)array + 8) + index * 4u);
    }

    internal static unsafe uint AddHandle(ls.adx* array, ls.ObjectHandle* element)
    {
        // Same growth rule as AddVisual, using cta to resize and cti to store.
        uint count = (uint)(*(int*)((byte*)array + 16));
        if (count >= (uint)(*(int*)((byte*)array + 12)))
        {
            cta(array, (uint)(*(int*)((byte*)array + 24)) + count);
        }
        cti(array, count, element);
        return count;
    }

    internal static unsafe void ClearHandles(ls.adx* array)
    {
        // ctc runs first, then cta resizes to zero.
        ctc(array);
        cta(array, 0u);
    }

    internal static unsafe ls.RenderableObject** GetRenderableAt(ls.ne* array, uint index)
    {
        return (ls.RenderableObject**)(*(byte**)array + index * 4u);
    }

    internal static unsafe void ClearRenderables(ls.ne* array)
    {
        *(int*)((byte*)array + 8) = 0;
    }

    internal static unsafe uint SetVisualAt(ls.adw* array, uint index, ls.Visual** element)
    {
        // Writing past capacity first grows to the growth step plus index, so index 10 with step 4
        // reserves 14 slots.
        if (index >= (uint)(*(int*)((byte*)array + 12)))
        {
            csv(array, (uint)(*(int*)((byte*)array + 24)) + index);
        }
        ctg(array, index, element);
        return index;
    }

    internal static unsafe void FreeVisualArray(void* array)
    {
        dgf(dgg(), array);
    }

    internal static unsafe uint SetHandleAt(ls.adx* array, uint index, ls.ObjectHandle* element)
    {
        if (index >= (uint)(*(int*)((byte*)array + 12)))
        {
            cta(array, (uint)(*(int*)((byte*)array + 24)) + index);
        }
        cti(array, index, element);
        return index;
    }

    internal static unsafe void FreeHandleArray(void* array)
    {
        dgf(dgg(), array);
    }

    internal static unsafe ls.Visual* NullVisual()
    {
        return null;
    }

    internal static unsafe ls.ObjectHandle* InitObjectHandle(ls.ObjectHandle* handle)
    {
        // The handle is initialised through dnv with 0 before being returned.
        dnv(handle, 0u);
        return handle;
    }

    internal static unsafe ls.Visual** AllocateVisualArray(uint count)
    {
        // Same 4-bytes-per-slot sizing as AllocateTransitionArray; pair with FreeVisualArray or
        // FreeHandleArray.
        return (ls.Visual**)dge(dgg(), count << 2);
    }

    internal static unsafe ls.ObjectHandle* AllocateHandleArray(uint count)
    {
        return (ls.ObjectHandle*)dge(dgg(), count << 2);
    }

    internal static float abs(float value)
    {
        // Goes through double and back, which leaves the magnitude unchanged for any float.
        return (float)Math.Abs((double)value);
    }

    internal static unsafe uint HashKeyIndex(ls.aee* table, ls.FixedString* key)
    {
        return (uint)dgz(key) % (uint)(*(int*)table);
    }

    internal static unsafe uint GetTableCount(ls.aee* table)
    {
        return (uint)(*(int*)((byte*)table + 8));
    }

    internal static unsafe fx.Effect* GetPreviewEffect(fx.FxPreview* preview)
    {
        // The effect pointer is read from byte offset 192 of the preview.
        return *(fx.Effect**)((byte*)preview + 192);
    }

    internal static unsafe ct* MultiplyComponents(ct* result, ct* left, ct* right)
    {
        float* values = (float*)result;
        float* l = (float*)left;
        float* r = (float*)right;
        // Result must not alias either input, since it is zeroed before the inputs are read. Each
        // product is formed in double and rounded, e.g. (1,2,3)×(4,5,6) gives (4,10,18).
        values[2] = 0f;
        values[1] = 0f;
        values[0] = 0f;
        for (int i = 0; i < 3; i++)
        {
            values[i] = (float)((double)l[i] * (double)r[i]);
        }
        return result;
    }

    internal static unsafe dv* InitTranslationMatrix(dv* matrix, ct* translation)
    {
        float* values = (float*)matrix;
        float* t = (float*)translation;
        for (uint i = 0u; i < 16u; i++)
        {
            values[i] = 0f;
        }
        // The identity diagonal sits at indices 0, 5, 10 and 15. Translation lands in the last
        // column (indices 3, 7, 11), so row r, column c is index r*4+c.
        values[0] = 1f;
        values[5] = 1f;
        values[10] = 1f;
        values[15] = 1f;
        values[3] = t[0];
        values[7] = t[1];
        values[11] = t[2];
        return matrix;
    }

    internal static unsafe dq* ToVector4(ct* vector, dq* result)
    {
        float* v = (float*)vector;
        float* values = (float*)result;
        float x = v[0];
        float y = v[1];
        float z = v[2];
        values[0] = x;
        values[1] = y;
        values[2] = z;
        // The fourth component is set to 0, not 1.
        values[3] = 0f;
        return result;
    }

    internal static unsafe float* MatrixElementAt(Implem.eg* matrix, uint row, uint col)
    {
        return (float*)matrix + (row * 4u + col);
    }

    internal static unsafe dq* GetMatrixColumn(Implem.eg* matrix, dq* result, uint col)
    {
        float* m = (float*)matrix;
        float* values = (float*)result;
        for (uint i = 0u; i < 4u; i++)
        {
            // Column col is gathered with a stride of 4, e.g. column 1 reads indices 1, 5, 9 and
            // 13.
            values[i] = m[i * 4u + col];
        }
        return result;
    }

    internal static unsafe float Dot4(dq* left, dq* right)
    {
        float* l = (float*)left;
        float* r = (float*)right;
        float sum = 0f;
        for (int i = 0; i < 4; i++)
        {
            // Each step adds in double and rounds back to float, e.g. (1,2,3,4)·(1,1,1,1) gives
            // 10.
            sum = (float)((double)l[i] * (double)r[i] + sum);
        }
        return sum;
    }

    internal static unsafe float* VectorElementAt(Implem.dr* vector, uint index)
    {
        return (float*)vector + index;
    }

    internal static unsafe float* VectorElementAt(Implem.en* vector, uint index)
    {
        return (float*)vector + index;
    }

    internal static unsafe dq* GetMatrixRow(Implem.eg* matrix, dq* result, uint row)
    {
        // Row r starts at float index r*4, so row 2 covers indices 8 to 11.
        float* m = (float*)matrix + (row << 2);
        float* values = (float*)result;
        for (uint i = 0u; i < 4u; i++)
        {
            values[i] = m[i];
        }
        return result;
    }

    internal static unsafe void SetMatrixRow(Implem.eg* matrix, dq* row, uint index)
    {
        float* m = (float*)matrix + (index << 2);
        float* values = (float*)row;
        for (uint i = 0u; i < 4u; i++)
        {
            m[i] = values[i];
        }
    }

    internal static unsafe void ToNativeMatrix3(AlnoTix.Matrix3 source, cs* target)
    {
        // A single vector is reused: GetRow refills it for each row before its components are
        // written into the nine row-major floats of the target.
        BelraLor.Vector3 row = new BelraLor.Vector3();
        float* values = (float*)target;
        source.GetRow(0, row);
        values[0] = row.X;
        values[1] = row.Y;
        values[2] = row.Z;
        source.GetRow(1, row);
        values[3] = row.X;
        values[4] = row.Y;
        values[5] = row.Z;
        source.GetRow(2, row);
        values[6] = row.X;
        values[7] = row.Y;
        values[8] = row.Z;
    }

    internal static unsafe dv* MultiplyMatrix(dv* matrix, dv* result, dv* other)
    {
        // Arguments are passed so that result equals other multiplied by matrix, with other on the
        // left.
        MatrixProduct(result, other, matrix);
        return result;
    }

    internal static unsafe ls.aev* InitInvalidIndex(ls.aev* index)
    {
        *(ushort*)index = 0xFFFF;
        return index;
    }

    internal static unsafe ls.aev* Assign(ls.aev* target, ls.aev* other)
    {
        *(ushort*)target = *(ushort*)other;
        return target;
    }

    internal static unsafe ls.Visual.ObjectDesc* GetVisualObjectDesc(ls.yd* array, uint index)
    {
        // Visual descriptors are 8 bytes apart, unlike the 16-byte resource descriptors.
        return (ls.Visual.ObjectDesc*)(*(byte**)array + index * 8u);
    }

    internal static unsafe bool VectorsDiffer(ct* left, ct* right)
    {
        float* l = (float*)left;
        float* r = (float*)right;
        for (int i = 0; i < 3; i++)
        {
            // Exact comparison, so a NaN component always counts as a difference.
            if (l[i] != r[i])
            {
                return true;
            }
        }
        return false;
    }

    internal static unsafe float* VectorData(Implem.en* vector)
    {
        return (float*)vector;
    }

    internal static unsafe dv* MatrixProduct(dv* result, dv* left, dv* right)
    {
        float* values = (float*)result;
        float* l = (float*)left;
        float* r = (float*)right;
        for (int row = 0; row < 4; row++)
        {
            for (int col = 0; col < 4; col++)
            {
                double sum = 0d;
                for (int k = 0; k < 4; k++)
                {
                    // Row-major product: element (row, col) sums l[row][k]·r[k][col] in double,
                    // e.g. (0,1) = l00·r01 + l01·r11 + l02·r21 + l03·r31. Result must not alias an
                    // input, because it is written while both are still being read.
                    sum += (double)l[row * 4 + k] * (double)r[k * 4 + col];
                }
                values[row * 4 + col] = (float)sum;
            }
        }
        return result;
    }

    internal static unsafe ls.aev* Assign(ls.aev* target, ushort value)
    {
        *(ushort*)target = value;
        return target;
    }

    internal static unsafe ls.GameObjectTemplate** GetGameObjectTemplateAt(ls.kx* array, uint index)
    {
        // Template pointers sit in 4-byte slots from the data pointer, and the count is stored at
        // offset 8.
        return (ls.GameObjectTemplate**)(*(byte**)array + index * 4u);
    }

    internal static unsafe uint GetGameObjectTemplateCount(ls.kx* array)
    {
        return (uint)(*(int*)((byte*)array + 8));
    }

    internal static unsafe ls.LightDesc* InitLightDesc(ls.LightDesc* desc)
    {
        float* values = (float*)desc;
        // Seventeen floats are written at indices 0 to 16, ending at byte 68, which is where the
        // four flag bytes begin; the int at offset 72 follows them.
        values[0] = 0f;
        values[1] = 0f;
        values[2] = 0f;
        values[3] = 1f;
        values[4] = 1f;
        values[5] = 1f;
        values[6] = 0f;
        values[7] = 0f;
        values[8] = 0f;
        values[9] = 35f;
        values[10] = 45f;
        values[11] = 1f;
        values[12] = 1f;
        values[13] = 0f;
        values[14] = 1f;
        values[15] = 0f;
        values[16] = 0f;
        byte* bytes = (byte*)desc;
        bytes[68] = 0;
        bytes[69] = 0;
        bytes[70] = 0;
        bytes[71] = 1;
        *(int*)(bytes + 72) = 0;
        return desc;
    }
}
