/*
 * Raw pointer helpers over a 32-bit memory layout. Every address is cast to int, and each field is
 * read or written at a fixed byte offset. Most list headers keep an item pointer at offset 0, a
 * capacity at offset 4 and a count at offset 8. Item accessors add index times element size to
 * that stored pointer. The Init helpers allocate a buffer, or store null when the size is zero,
 * then set the capacity and clear the count, so a list must be initialised before it is read,
 * resized or freed. The Assign helpers copy a fixed number of bytes and return the target. The
 * matrix helpers move floats between row-major arrays of 3 or 4 floats per row.
 */
using System;

internal partial class Module1 {

    /// <summary>
    /// Reads the item base pointer stored in the first 4 bytes of the header and adds uiIndex*4,
    /// because each slot is one 4-byte pointer. For example, base 0x1000 with index 3 gives 0x100C.
    /// The caller must keep uiIndex below the count at offset 8.
    /// </summary>
    internal static unsafe CRPGStats_Object** GetArrayItemPointer(GameObjects.aer* array, uint uiIndex) { return (CRPGStats_Object**)((int)(((uiIndex * 4))) + *((int*)(array))); }
    internal static unsafe ecl.CursorControl* GetCursorControl() { return Module1.czs; }
    internal static unsafe ecl.WorldDragController* GetWorldDragController() { return Module1.czr; }
    /// <summary>
    /// The count is the int at offset 8 of the header, after the item pointer at 0 and the capacity
    /// at 4.
    /// </summary>
    internal static unsafe uint GetListCount(GameObjects.agk* list) { return *((uint*)(((int)(list)) + 8)); }
    /// <summary>
    /// Uses the same addressing as GetArrayItemPointer: the base pointer at offset 0 plus
    /// uiIndex*4.
    /// </summary>
    internal static unsafe esv.Character** GetCharacterPointer(GameObjects.agk* list, uint uiIndex) { return (esv.Character**)((int)(((uiIndex * 4))) + *((int*)(list))); }
    /// <summary>
    /// Plain reinterpretation of the pointer with no offset adjustment, so both types must start at
    /// the same address.
    /// </summary>
    internal static unsafe eoc.EoCGlobalSwitches* CastToGlobalSwitches(GameObjects.GlobalSwitches* parOriginalType) { return ((eoc.EoCGlobalSwitches*)(parOriginalType)); }
    /// <summary>
    /// Compares the pointed-to ints and returns one of the two pointers rather than a value. When
    /// the values are equal, _Left is returned. For example, 5 and 5 gives _Left, and 3 and 7 gives
    /// _Right.
    /// </summary>
    internal static unsafe int* MaxPointer(int* _Left, int* _Right) {
        int* larger;
        if ((*(_Left) < *(_Right))) {
            larger = _Right;
        }
        else {
            larger = _Left;
        }

        return larger;
    }
    internal static unsafe uint GetBufferCount(GameObjects.bad* buffer) { return *((uint*)(((int)(buffer)) + 8)); }
    /// <summary>
    /// Each DataPack element occupies 80 bytes. Index 2 with base 0x4000 therefore yields 0x40A0.
    /// </summary>
    internal static unsafe GameObjects.DataPack* GetDataPackPointer(GameObjects.bad* buffer, uint uiIndex) { return (GameObjects.DataPack*)((int)(((uiIndex * 80))) + *((int*)(buffer))); }
    /// <summary>
    /// The capacity goes to offset 4 and the count is cleared at offset 8. A zero size stores a
    /// null item pointer without calling fxl, so an empty list owns no buffer.
    /// </summary>
    internal static unsafe GameObjects.PathList* InitList(GameObjects.PathList* list, uint uiInitialSize) {
        if ((uiInitialSize > 0)) {
            *(((int*)(list))) = (int)fxl(uiInitialSize);
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    internal static unsafe void FreeList(GameObjects.PathList* list) {
        GameObjects.Path* items;
        items = (GameObjects.Path*)*(((int*)(list)));
        if ((items != null)) {
            // Only a non-null buffer is passed to hps, so freeing a list built with size zero
            // releases nothing.
            Module1.hps(items, 3);
        }

        *(((int*)(list))) = 0;
    }
    internal static unsafe void ResizeList(GameObjects.PathList* list, uint uiNewSize) {
        // Does nothing when the new size equals the current capacity at offset 4. The buffer is
        // reallocated only when the capacity actually changes.
        if (((int)(uiNewSize) != *(((int*)(((int)(list)) + 4))))) {
            int offset;
            uint index;
            GameObjects.Path* newItems;
            if ((uiNewSize > 0)) {
                newItems = fxl(uiNewSize);
                index = 0;
                // This guard keeps the do-while from running its body once on an empty list. With
                // count 0, nothing is copied.
                if ((0 < *(((uint*)(((int)(list)) + 8)))))
                {
                    offset = 0;
                    do {
                        // Copies the current count of elements, not the capacity, through
                        // CopySearchPath at the same byte offset in both buffers.
                        Module1.CopySearchPath((GameObjects.Path*)((offset + (int)newItems)), (GameObjects.Path*)((offset + *(((int*)(list))))));
                        index = (index + 1);
                        // 56 is the byte stride of one Path element. The third element starts at
                        // offset 112.
                        offset = (offset + 56);
                    }while((index < *(((uint*)(((int)(list)) + 8)))));
                }
            }
            else {
                // A new size of zero leaves the list with a null item pointer and capacity 0 once
                // the old buffer is released below.
                newItems = null;
            }

            GameObjects.Path* oldItems;
            // The old buffer is released only after its elements have been copied out, so
            // CopySearchPath always reads live memory.
            oldItems = (GameObjects.Path*)*(((int*)(list)));
            if ((oldItems != null)) {
                Module1.hps(oldItems, 3);
            }

            *(((int*)(list))) = (int)newItems;
            *(((int*)(((int)(list)) + 4))) = ((int)(uiNewSize));
        }

    }
    internal static unsafe ecl.GameStateEventManager* GetClientStateEvents() { return Module1.czp; }
    internal static unsafe esv.GameStateEventManager* GetServerStateEvents() { return Module1.czo; }
    /// <summary>
    /// Takes the value returned by hjd for the string and reduces it modulo the bucket count stored
    /// at offset 0 of the table. A value of 103 with 10 buckets gives bucket 3. A table whose first
    /// int is 0 makes the nuint modulo throw DivideByZeroException.
    /// </summary>
    internal static unsafe uint GetHashBucket(GameObjects.aew* table, GameObjects.FixedString* kString) { return ((uint)(((int)(((((nuint)(((void*)(Module1.hjd(kString)))))) % ((nuint)(((*(((int*)(table)))))))))))); }
    internal static unsafe void FreeArray(GameObjects.Path* pArray) {
        // A null pArray is ignored, so this can be called on a list that was initialised with size
        // zero.
        if ((pArray != null)) {
            Module1.hps(pArray, 3);
        }

    }
    /// <summary>
    /// Returns the address of a fixed string stored inline at offset 40 of the client, not a
    /// pointer read from there and not a copy.
    /// </summary>
    internal static unsafe GameObjects.FixedString* GetClientFixedString(ecl.EocClient* client) { return ((GameObjects.FixedString*)(((int)(client)) + 40)); }
    /// <summary>
    /// Unlike GetClientFixedString, this dereferences: the mod manager pointer is stored in the
    /// client at offset 128.
    /// </summary>
    internal static unsafe ecl.ModManagerClient* GetModManager(ecl.EocClient* client) { return (ecl.ModManagerClient*)*(((int*)(((int)(client)) + 128))); }
    /// <summary>
    /// Writes default values into the struct, which spans at least 40 bytes. These are ints at
    /// offsets 0 through 28, four single bytes at 32 to 35, and an int 1 at offset 36. Offsets 4, 8
    /// and 12 receive 32, 24 and 8.
    /// </summary>
    internal static unsafe GameObjects.InitAPIStruct* InitApiStruct(GameObjects.InitAPIStruct* settings) {
        *(((int*)(settings))) = 0;
        *(((int*)(((int)(settings)) + 4))) = 32;
        *(((int*)(((int)(settings)) + 8))) = 24;
        *(((int*)(((int)(settings)) + 12))) = 8;
        *(((int*)(((int)(settings)) + 16))) = 0;
        *(((int*)(((int)(settings)) + 20))) = 0;
        *(((int*)(((int)(settings)) + 24))) = 0;
        *(((int*)(((int)(settings)) + 28))) = 0;
        *(((sbyte*)(((int)(settings)) + 32))) = 0;
        *(((sbyte*)(((int)(settings)) + 33))) = 0;
        *(((sbyte*)(((int)(settings)) + 34))) = 0;
        *(((sbyte*)(((int)(settings)) + 35))) = 0;
        *(((int*)(((int)(settings)) + 36))) = 1;
        return settings;
    }
    /// <summary>
    /// Clears four ints at offsets 0 to 12 and two bytes at 16 and 17. Any bytes from offset 18
    /// onward are left as they were.
    /// </summary>
    internal static unsafe GameObjects.InitAppStruct* InitAppStruct(GameObjects.InitAppStruct* settings) {
        *(((int*)(settings))) = 0;
        *(((int*)(((int)(settings)) + 4))) = 0;
        *(((int*)(((int)(settings)) + 8))) = 0;
        *(((int*)(((int)(settings)) + 12))) = 0;
        *(((sbyte*)(((int)(settings)) + 16))) = 0;
        *(((sbyte*)(((int)(settings)) + 17))) = 0;
        return settings;
    }
    /// <summary>
    /// Copies only the first 4 bytes of other into target and returns target, so assignments can be
    /// chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe GameObjects.azp* AssignAzp(GameObjects.azp* target, GameObjects.azp* other) {
        *(((int*)(target))) = *(((int*)(other)));
        return target;
    }
    /// <summary>
    /// Each of these node conversions returns null whatever node is passed, so callers must treat
    /// the result as possibly null.
    /// </summary>
    internal static unsafe TiXmlDocument* NodeAsDocument(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlElement* NodeAsElement(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlComment* NodeAsComment(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlUnknown* NodeAsUnknown(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlText* NodeAsText(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlDeclaration* NodeAsDeclaration(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlDocument* NodeToDocumentOrNull(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlElement* NodeToElementOrNull(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlComment* NodeToCommentOrNull(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlUnknown* NodeToUnknownOrNull(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlText* NodeToTextOrNull(TiXmlNode* node) { return null; }
    internal static unsafe TiXmlDeclaration* NodeToDeclarationOrNull(TiXmlNode* node) { return null; }
    /// <summary>
    /// Returns the argument itself. No new object is created, even by the variants named Copy.
    /// </summary>
    internal static unsafe TiXmlText* PassThroughText(TiXmlText* text) { return text; }
    internal static unsafe TiXmlText* PassThroughTextCopy(TiXmlText* text) { return text; }
    internal static unsafe TiXmlUnknown* PassThroughUnknown(TiXmlUnknown* unknown) { return unknown; }
    internal static unsafe TiXmlUnknown* PassThroughUnknownCopy(TiXmlUnknown* unknown) { return unknown; }
    /// <summary>
    /// A TiXmlHandle assignment copies just the single 4-byte value at offset 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe TiXmlHandle* AssignTiXmlHandle(TiXmlHandle* target, TiXmlHandle* @ref) {
        *(((int*)(target))) = *(((int*)(@ref)));
        return target;
    }
    /// <summary>
    /// Copies the 2-byte half-precision value as a raw ushort, with no float conversion.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe D3DXFLOAT16* AssignFloat16(D3DXFLOAT16* target, D3DXFLOAT16* source) {
        *(((ushort*)(target))) = *(((ushort*)(source)));
        return target;
    }
    /// <summary>
    /// Copies ushorts at 16 and 18, one byte at 4, and ints at 8, 12, 0, 20, 24, 28 and 32. That
    /// covers offsets 0 to 35 except bytes 5 to 7.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe rf.RenderFrameDesc* AssignRenderFrameDesc(rf.RenderFrameDesc* target, rf.RenderFrameDesc* other) {
        *(((ushort*)(((int)(target)) + 16))) = *(((ushort*)(((int)(other)) + 16)));
        *(((ushort*)(((int)(target)) + 18))) = *(((ushort*)(((int)(other)) + 18)));
        *(((sbyte*)(((int)(target)) + 4))) = *(((sbyte*)(((int)(other)) + 4)));
        *(((int*)(((int)(target)) + 8))) = *(((int*)(((int)(other)) + 8)));
        *(((int*)(((int)(target)) + 12))) = *(((int*)(((int)(other)) + 12)));
        *(((int*)(target))) = *(((int*)(other)));
        *(((int*)(((int)(target)) + 20))) = *(((int*)(((int)(other)) + 20)));
        *(((int*)(((int)(target)) + 24))) = *(((int*)(((int)(other)) + 24)));
        *(((int*)(((int)(target)) + 28))) = *(((int*)(((int)(other)) + 28)));
        *(((int*)(((int)(target)) + 32))) = *(((int*)(((int)(other)) + 32)));
        return target;
    }
    /// <summary>
    /// Copies the int at offset 0 and the byte at offset 4. The bytes between are not copied.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe GameObjects.IEventRetVal* AssignEventRetVal(GameObjects.IEventRetVal* target, GameObjects.IEventRetVal* other) {
        *(((int*)(target))) = *(((int*)(other)));
        *(((sbyte*)(((int)(target)) + 4))) = *(((sbyte*)(((int)(other)) + 4)));
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe eoc.SurfaceTransition* AssignSurfaceTransition(eoc.SurfaceTransition* target, eoc.SurfaceTransition* other) {
        // The handle at the start of target goes through hfz first. Then icb takes other's handle
        // into it, before the three ints at offsets 4, 8 and 12 are copied.
        Module1.hfz((GameObjects.ObjectHandle*)(target));
        Module1.icb((GameObjects.ObjectHandle*)(target), (GameObjects.ObjectHandle*)(other));
        *(((int*)(((int)(target)) + 8))) = *(((int*)(((int)(other)) + 8)));
        *(((int*)(((int)(target)) + 4))) = *(((int*)(((int)(other)) + 4)));
        *(((int*)(((int)(target)) + 12))) = *(((int*)(((int)(other)) + 12)));
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Vector4Block* AssignBbi(Vector4Block* target, Vector4Block* parOther) {
        // memmove_s is given 16 as both destination size and count, so exactly 16 bytes move, and
        // overlapping target and source are handled.
        memmove_s(((void*)(target)), 16, ((void*)(parOther)), 16);
        return target;
    }
    /// <summary>
    /// Release helpers for these value blocks have empty bodies, so nothing is freed.
    /// </summary>
    internal static unsafe void DestroyBbi(Vector4Block* block) {
    }
    internal static unsafe void DestroyDg(Matrix3* matrix) {
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Matrix3x4Block* AssignBbj(Matrix3x4Block* target, Matrix3x4Block* parOther) {
        // Same 48-byte copy as the other matrix-sized blocks.
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    internal static unsafe void DestroyBbj(Matrix3x4Block* block) {
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Transform48* AssignBbf(Transform48* target, Transform48* parOther) {
        // A Transform48 assignment is a whole 48-byte memmove_s.
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    internal static unsafe void DestroyBbf(Transform48* transform) {
    }
    /// <summary>
    /// Copies two consecutive ints, 8 bytes in total.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe db* AssignDb(db* target, db* parOther) {
        *(((int*)(target))) = *(((int*)(parOther)));
        *(((int*)(((int)(target)) + 4))) = *(((int*)(((int)(parOther)) + 4)));
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Float3Block* AssignBbe(Float3Block* target, Float3Block* parOther) {
        *(((int*)(target))) = *(((int*)(parOther)));
        *(((int*)(((int)(target)) + 4))) = *(((int*)(((int)(parOther)) + 4)));
        *(((int*)(((int)(target)) + 8))) = *(((int*)(((int)(parOther)) + 8)));
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bcp* AssignBcp(Implem.bcp* target, Implem.bcp* parOther) {
        memmove_s(((void*)(target)), 16, ((void*)(parOther)), 16);
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bcq* AssignBcq(Implem.bcq* target, Implem.bcq* parOther) {
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bcr* AssignBcr(Implem.bcr* target, Implem.bcr* parOther) {
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe Implem.bcs* GetBcsSelf(Implem.bcs* self) { return self; }
    internal static unsafe void DestroyBcs(Implem.bcs* self) {
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bcy* AssignBcy(Implem.bcy* target, Implem.bcy* parOther) {
        memmove_s(((void*)(target)), 16, ((void*)(parOther)), 16);
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bcz* AssignBcz(Implem.bcz* target, Implem.bcz* parOther) {
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Implem.bda* AssignBda(Implem.bda* target, Implem.bda* parOther) {
        memmove_s(((void*)(target)), 48, ((void*)(parOther)), 48);
        return target;
    }
    internal static unsafe void DestroyBbe(Float3Block* block) {
    }
    internal static unsafe void InitApp(App* app) {
        // Passes the App pointer to iex as a BaseApp without any offset adjustment.
        Module1.iex(((BaseApp*)(app)));
    }
    internal static unsafe void ReleaseWrapperApp(EoCPlugin.EoCWrapperApp* app) {
    }
    internal static unsafe mon.EoCTriggerVisualizer* GetTriggerVisualizer() { return Module1.ddc; }
    internal static unsafe ecl.KeywordControl* GetKeywordControl2() { return Module1.ddl; }
    /// <summary>
    /// The distance is the float at offset 4 of the pick result.
    /// </summary>
    internal static unsafe float GetPickResultDistance(GameObjects.PickResult* pickResult) { return *(((float*)(((int)(pickResult)) + 4))); }
    /// <summary>
    /// Returns the constant 5 for any client object, without reading it.
    /// </summary>
    internal static unsafe uint GetClientObjectKind(eoc.IEocClientObject* clientObject) { return 5; }
    internal static unsafe GameObjects.ObjectHandle* GetSceneryHandle(ecl.Scenery* scenery, GameObjects.ObjectHandle* handle) {
        // hfz fills the caller's handle from the handle stored at offset 16 of the scenery. The
        // same caller-supplied pointer is returned.
        Module1.hfz(handle, ((GameObjects.ObjectHandle*)(((int)(scenery)) + 16)));
        return handle;
    }
    internal static unsafe void SetSceneryHandle(ecl.Scenery* scenery, GameObjects.ObjectHandle* handle) {
        // icb writes the given handle into the scenery's handle slot at offset 16, the slot
        // GetSceneryHandle reads.
        Module1.icb(((GameObjects.ObjectHandle*)(((int)(scenery)) + 16)), handle);
    }
    /// <summary>
    /// The body is empty, so the net id is not stored anywhere.
    /// </summary>
    internal static unsafe void SetSceneryNetId(ecl.Scenery* scenery, net.NetID netId) {
    }
    /// <summary>
    /// The template pointer is stored at offset 84 of the scenery. GetSceneryNameSlot reads the
    /// same field.
    /// </summary>
    internal static unsafe GameObjects.GameObjectTemplate* GetSceneryTemplate(ecl.Scenery* scenery) { return ((GameObjects.GameObjectTemplate*)(*(((int*)(((int)(scenery)) + 84))))); }
    internal static unsafe void SetSceneryId(ecl.Scenery* scenery, GameObjects.FixedString* id) {
        // hjf assigns the id into the fixed string held inline at offset 68. GetSceneryId returns
        // that same address.
        Module1.hjf(((GameObjects.FixedString*)(((int)(scenery)) + 68)), id);
    }
    internal static unsafe GameObjects.FixedString* GetSceneryId(ecl.Scenery* scenery) { return ((GameObjects.FixedString*)(((int)(scenery)) + 68)); }
    /// <summary>
    /// The setter discards the flag, and the getter below always returns false, so a set value is
    /// never read back.
    /// </summary>
    internal static unsafe void SetSceneryFlag(ecl.Scenery* scenery, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool flag) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetSceneryFlag(ecl.Scenery* scenery) { return false; }
    /// <summary>
    /// Ignores the scenery and returns the static byte ejf, so every scenery reports the same
    /// value.
    /// </summary>
    internal static unsafe byte GetSceneryByte(ecl.Scenery* scenery) { return Module1.ejf; }
    /// <summary>
    /// The sound object pointer is read from offset 80 of the scenery.
    /// </summary>
    internal static unsafe GameObjects.SoundObject* GetScenerySound(ecl.Scenery* scenery) { return ((GameObjects.SoundObject*)(*(((int*)(((int)(scenery)) + 80))))); }
    /// <summary>
    /// Always returns null, so callers must cope with scenery having no Ai.
    /// </summary>
    internal static unsafe eoc.Ai* GetSceneryAi(ecl.Scenery* scenery) { return null; }
    internal static unsafe void SetSceneryTemplate(ecl.Scenery* scenery, eoc.EoCGameObjectTemplate* gameObjectTemplate) {
    }
    internal static unsafe void ResetScenery(ecl.Scenery* scenery) {
    }
    /// <summary>
    /// Reads the template pointer at offset 84 and adds 500 bytes to it, giving a slot inside the
    /// template rather than inside the scenery.
    /// </summary>
    internal static unsafe GameObjects.FixedString* GetSceneryNameSlot(ecl.Scenery* scenery) { return (GameObjects.FixedString*)((*(((int*)(((int)(scenery)) + 84)))) + 500); }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSceneryActive(ecl.Scenery* scenery) { return true; }
    /// <summary>
    /// The wall keeps two fixed strings inline, at offsets 96 and 100, returned by address.
    /// </summary>
    internal static unsafe GameObjects.FixedString* GetWallNameA(ecl.WallBaseComponent* wall) { return ((GameObjects.FixedString*)(((int)(wall)) + 96)); }
    internal static unsafe GameObjects.FixedString* GetWallNameB(ecl.WallBaseComponent* wall) { return ((GameObjects.FixedString*)(((int)(wall)) + 100)); }
    internal static unsafe void ClearPickResultHandle(GameObjects.PickResult* pickResult) {
        // Treats the first bytes of the pick result as a FixedString and passes that to hjg.
        Module1.hjg(((GameObjects.FixedString*)(pickResult)));
    }
    /// <summary>
    /// Converts a 4x4 matrix into 16 floats laid out row by row, with 16 bytes per row.
    /// </summary>
    internal static unsafe void Mat4ToFloat4x4(AlnoTix.Matrix4 inMat, Matrix4* outMat) {
        Matrix4* rowPointer;
        AlnoTix.Vector4 row = new AlnoTix.Vector4();
        int rowIndex;
        float z;
        float y;
        float x;
        rowIndex = 0;
        // rowPointer starts 8 bytes in, so the writes at -2, -1, 0 and +1 floats land on offsets
        // 0, 4, 8 and 12 of each row. Row 2 therefore writes W at byte 32 + 12 = 44.
        rowPointer = ((Matrix4*)(((int)(outMat)) + 8));
        do {
            // The same Vector4 instance is refilled by GetRow for every row. Its components are
            // read out before the next iteration overwrites them.
            inMat.GetRow(rowIndex, row);
            x = row.X;
            y = row.Y;
            z = row.Z;
            *(((float*)(rowPointer)) - 2) = x;
            *(((float*)(rowPointer)) - 1) = y;
            *(((float*)(rowPointer))) = z;
            *(((float*)(rowPointer)) + 1) = row.W;
            rowIndex = (rowIndex + 1);
            rowPointer = ((Matrix4*)(((int)(rowPointer)) + 16));
        }while((rowIndex < 4));
    }
    /// <summary>
    /// Converts a 3x3 matrix into 9 floats, 12 bytes per row. rowPointer again starts 8 bytes in,
    /// so its -2, -1 and 0 float writes hit offsets 0, 4 and 8 of the row.
    /// </summary>
    internal static unsafe void Mat3ToFloat3x3(AlnoTix.Matrix3 inMat, Matrix3* outMat) {
        Matrix3* rowPointer;
        int rowIndex;
        AlnoTix.Vector3 row = new AlnoTix.Vector3();
        float y;
        float x;
        rowIndex = 0;
        rowPointer = ((Matrix3*)(((int)(outMat)) + 8));
        do {
            inMat.GetRow(rowIndex, row);
            x = row.X;
            y = row.Y;
            *(((float*)(rowPointer)) - 2) = x;
            *(((float*)(rowPointer)) - 1) = y;
            *(((float*)(rowPointer))) = row.Z;
            rowIndex = (rowIndex + 1);
            rowPointer = ((Matrix3*)(((int)(rowPointer)) + 12));
        }while((rowIndex < 3));
    }
    internal static unsafe eoc.EoCGameObjectTemplate* CastToGameObjectTemplate(GameObjects.GameObjectTemplate* parOriginalType) { return ((eoc.EoCGameObjectTemplate*)(parOriginalType)); }
    /// <summary>
    /// Same bucket formula as GetHashBucket: the hjd value modulo the first int of the table. A
    /// table whose first int is 0 throws DivideByZeroException.
    /// </summary>
    internal static unsafe uint GetNamedBucket(GameObjects.ye* table, GameObjects.FixedString* kString) { return ((uint)(((int)(((((nuint)(((void*)(Module1.hjd(kString)))))) % ((nuint)(((*(((int*)(table)))))))))))); }
    /// <summary>
    /// Treats the block as a flat float array, with element parIndex at byte parIndex*4.
    /// </summary>
    internal static unsafe float* GetMatrixElement(Implem.PointerPair* matrix, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(matrix)))); }
    /// <summary>
    /// Rows are 3 floats wide. Row 2 writes floats 6, 7 and 8, at bytes 24, 28 and 32 of the
    /// matrix.
    /// </summary>
    internal static unsafe void SetMatrixRow3(Implem.PointerEntry* matrix, Vector32* parRow, uint parIndex) {
        uint offset;
        offset = (parIndex * 3);
        *(((float*)(((int)(((offset * 4)))) + ((int)(matrix))))) = *(((float*)(parRow)));
        *(((float*)(((int)((((offset * 4)) + 4))) + ((int)(matrix))))) = *(((float*)(((int)(parRow)) + 4)));
        *(((float*)(((int)((((offset * 4)) + 8))) + ((int)(matrix))))) = *(((float*)(((int)(parRow)) + 8)));
    }
    internal static unsafe float* GetVectorElement(Implem.Matrix* matrix, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(matrix)))); }
    internal static unsafe float* GetMatrixElementAlt(Implem.PointerPair* matrix, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(matrix)))); }
    /// <summary>
    /// The row is zeroed first and then fully overwritten from the matrix, so the result equals a
    /// direct copy of the three floats of row parRow.
    /// </summary>
    internal static unsafe Vector32* GetMatrixRow3(Implem.PointerEntry* matrix, Vector32* row, uint parRow) {
        uint offset;
        *(((float*)(((int)(row)) + 8))) = 0;
        *(((float*)(((int)(row)) + 4))) = 0;
        *(((float*)(row))) = 0;
        offset = (parRow * 3);
        *(((float*)(row))) = *(((float*)(((int)(((offset * 4)))) + ((int)(matrix)))));
        *(((float*)(((int)(row)) + 4))) = *(((float*)(((int)((((offset * 4)) + 4))) + ((int)(matrix)))));
        *(((float*)(((int)(row)) + 8))) = *(((float*)(((int)((((offset * 4)) + 8))) + ((int)(matrix)))));
        return row;
    }
    /// <summary>
    /// Rows are 4 floats wide. Row 1 writes bytes 16, 20, 24 and 28 of the matrix.
    /// </summary>
    internal static unsafe void SetMatrixRow4(Implem.Matrix4Buffer* matrix, Vector42* parRow, uint parIndex) {
        uint offset;
        offset = ((parIndex * 4));
        *(((float*)(((int)(((offset * 4)))) + ((int)(matrix))))) = *(((float*)(parRow)));
        *(((float*)(((int)((((offset * 4)) + 4))) + ((int)(matrix))))) = *(((float*)(((int)(parRow)) + 4)));
        *(((float*)(((int)((((offset * 4)) + 8))) + ((int)(matrix))))) = *(((float*)(((int)(parRow)) + 8)));
        *(((float*)(((int)((((offset * 4)) + 12))) + ((int)(matrix))))) = *(((float*)(((int)(parRow)) + 12)));
    }
    /// <summary>
    /// Clears all four components and returns the same pointer.
    /// </summary>
    internal static unsafe Vector42* ZeroVector4(Vector42* vector) {
        *(((float*)(((int)(vector)) + 12))) = 0;
        *(((float*)(((int)(vector)) + 8))) = 0;
        *(((float*)(((int)(vector)) + 4))) = 0;
        *(((float*)(vector))) = 0;
        return vector;
    }
    internal static unsafe float* AsFloatPointer(Vector42* vector) { return ((float*)(vector)); }
    internal static unsafe float* AsHandleFloatPointer(Implem.hh* values) { return ((float*)(values)); }
    internal static unsafe float* GetHandleElement(Implem.hh* values, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(values)))); }
    internal static unsafe float* GetVxElement(Implem.VectorFloats* values, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(values)))); }
    /// <summary>
    /// Reads row parRow of a 4-wide row-major matrix. Row 3 comes from bytes 48 to 60.
    /// </summary>
    internal static unsafe Vector42* GetMatrixRow4(Implem.Matrix4Buffer* matrix, Vector42* row, uint parRow) {
        uint offset;
        *(((float*)(((int)(row)) + 12))) = 0;
        *(((float*)(((int)(row)) + 8))) = 0;
        *(((float*)(((int)(row)) + 4))) = 0;
        *(((float*)(row))) = 0;
        offset = ((parRow * 4));
        *(((float*)(row))) = *(((float*)(((int)(((offset * 4)))) + ((int)(matrix)))));
        *(((float*)(((int)(row)) + 4))) = *(((float*)(((int)((((offset * 4)) + 4))) + ((int)(matrix)))));
        *(((float*)(((int)(row)) + 8))) = *(((float*)(((int)((((offset * 4)) + 8))) + ((int)(matrix)))));
        *(((float*)(((int)(row)) + 12))) = *(((float*)(((int)((((offset * 4)) + 12))) + ((int)(matrix)))));
        return row;
    }
    /// <summary>
    /// Copies x, y and z and sets the fourth component to 1. For example, (2, 3, 4) becomes (2, 3,
    /// 4, 1).
    /// </summary>
    internal static unsafe Vector42* ConvertVec3ToVec4(Vector32* source, Vector42* result) {
        float z;
        float y;
        float x;
        x = *(((float*)(source)));
        y = *(((float*)(((int)(source)) + 4)));
        z = *(((float*)(((int)(source)) + 8)));
        *(((float*)(result))) = x;
        *(((float*)(((int)(result)) + 4))) = y;
        *(((float*)(((int)(result)) + 8))) = z;
        *(((float*)(((int)(result)) + 12))) = 1;
        return result;
    }
    internal static unsafe float* GetVxElementAlt(Implem.VectorFloats* values, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(values)))); }
    internal static unsafe float* AsFloatPointerAlt(Vector42* vector) { return ((float*)(vector)); }
    internal static unsafe float* AsHandleFloatPointerAlt(Implem.hh* values) { return ((float*)(values)); }
    internal static unsafe float* GetHandleElementAlt(Implem.hh* values, uint parIndex) { return ((float*)(((int)(((parIndex * 4)))) + ((int)(values)))); }
    /// <summary>
    /// Rounds up through double and back to float. For example, 1.2 gives 2 and -1.2 gives -1.
    /// </summary>
    internal static float CeilingFloat(float _X) { return ((float)(System.Math.Ceiling(((double)(_X))))); }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRotateEqual(Matrix3* rot1, Matrix3* rot2, float epsilon) {
        Matrix3* cell;
        int column;
        Matrix3* rowStart;
        int row;
        int distance;
        row = 0;
        // Stores the byte distance from rot2 to rot1. While cell walks through rot2, cell plus
        // distance addresses the matching element of rot1, so one pointer serves both matrices.
        distance = ((int)(((int)(rot1)) - ((int)(rot2))));
        rowStart = rot2;
        while ((row < 3)) {
            column = 0;
            cell = rowStart;
            while ((column < 3)) {
                // Fails on the first element whose absolute difference exceeds epsilon. A
                // difference exactly equal to epsilon still counts as equal.
                if (((float)(System.Math.Abs(((float)(((*(((float*)(((int)(distance)) + ((int)(cell)))))) - *(((float*)(cell))))))))) > epsilon) {
                    return false;
                }

                column = (column + 1);
                cell = ((Matrix3*)(((int)(cell)) + 4));
            }

            row = (row + 1);
            // Rows are 12 bytes apart, three floats. After row 2 the loop ends, having checked all
            // 9 cells.
            rowStart = ((Matrix3*)(((int)(rowStart)) + 12));
        }

        return true;
    }
    /// <summary>
    /// The offset is (row*3 + col)*4 bytes. Row 1, column 2 gives element 5, at byte 20.
    /// </summary>
    internal static unsafe float* GetMatrixCell(Implem.PointerEntry* matrix, uint parRow, uint parCol) { return ((float*)(((int)((((((parRow * 3)) + parCol)) * 4))) + ((int)(matrix)))); }
    internal static unsafe uint GetBjqCount(GameObjects.bjq* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    internal static unsafe GameObjects.IGameObject** GetBjqItemPointer(GameObjects.bjq* list, uint uiIndex) { return (GameObjects.IGameObject**)((int)(((uiIndex * 4))) + *((int*)(list))); }
    /// <summary>
    /// Only the count at offset 8 is cleared. The item buffer and capacity stay, so the list can be
    /// refilled without reallocating.
    /// </summary>
    internal static unsafe void ClearBjqCount(GameObjects.bjq* list) { *(((int*)(((int)(list)) + 8))) = 0; }
    /// <summary>
    /// Sums the squares in double and casts the result to float. For example, (1, 2, 2) gives 9,
    /// not the length 3.
    /// </summary>
    internal static unsafe float GetVectorLengthSquared(Vector32* parVec) {
        float lengthSquared;
        double x;
        double y;
        double z;
        x = *(((float*)(parVec)));
        y = *(((float*)(((int)(parVec)) + 4)));
        z = *(((float*)(((int)(parVec)) + 8)));
        lengthSquared = ((float)(((float)(((float)((x * x) + 0)) + (y * y))) + (z * z)));
        return lengthSquared;
    }
    /// <summary>
    /// Returns 1 when the two stored pointers differ and 0 when they match. It tests equality only
    /// and gives no ordering.
    /// </summary>
    internal static unsafe int CompareGameObjectPointers(GameObjects.IGameObject** left, GameObjects.IGameObject** right) {
        int result;
        if ((*(((int*)(left))) != *(((int*)(right))))) {
            result = 1;
        }
        else {
            result = 0;
        }

        return result;
    }
    internal static unsafe GameObjects.bjq* InitGameObjectList(GameObjects.bjq* list, uint uiInitialSize) {
        uint byteCount;
        if ((uiInitialSize > 0)) {
            // 1073741823 is the largest count whose byte size, count*4, fits in a uint. A larger
            // count asks for 4294967295 bytes instead of letting the product wrap; for example,
            // 1073741824*4 would wrap to 0.
            if ((uiInitialSize <= 1073741823)) {
                byteCount = (uiInitialSize * 4);
            }
            else {
                byteCount = 4294967295;
            }

            *(((int*)(list))) = (int)Module1.AllocateFromHeap(byteCount, Module1.GetDefaultHeap());
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    internal static unsafe void FreeGameObjectList(GameObjects.bjq* list) {
        // Only the item pointer is released and cleared. The capacity and count keep their old
        // values.
        Module1.Free(((void*)(*(((int*)(list))))));
        *(((int*)(list))) = 0;
    }
    /// <summary>
    /// Applies the same overflow clamp as InitGameObjectList before allocating a raw array of
    /// pointers.
    /// </summary>
    internal static unsafe GameObjects.IGameObject** AllocGameObjectArray2(uint uiNumElements) {
        uint byteCount;
        if ((uiNumElements <= 1073741823)) {
            byteCount = (uiNumElements * 4);
        }
        else {
            byteCount = 4294967295;
        }

        return ((GameObjects.IGameObject**)(Module1.AllocateFromHeap(byteCount, Module1.GetDefaultHeap())));
    }
    internal static unsafe void FreeGameObjectArray(GameObjects.IGameObject** pArray) {
        Module1.Free(((void*)(pArray)));
    }
    /// <summary>
    /// The text count is read from the int at offset 80 of the keyword text.
    /// </summary>
    internal static unsafe uint GetKeywordTextCount(eoc.KeywordText* text) { return ((uint)(((int)(*(((int*)(((int)(text)) + 80))))))); }
    /// <summary>
    /// Returns the address of a value embedded at offset 64 of the node. Likewise, the dialog's
    /// value sits at offset 12.
    /// </summary>
    internal static unsafe GameObjects.bjx* GetKeywordNodeValue(eoc.KeywordNode* node) { return ((GameObjects.bjx*)(((int)(node)) + 64)); }
    internal static unsafe GameObjects.ahk* GetKeywordDialogValue(eoc.KeywordDialog* dialog) { return ((GameObjects.ahk*)(((int)(dialog)) + 12)); }
    internal unsafe static void* ReleaseModel(rf.Model* model, uint flags) {
        // ihd runs on every call. hja with 100 is added only when bit 0 of flags is set. The model
        // pointer is returned either way.
        Module1.ihd(model);
        if (((flags & 1) != 0)) {
            Module1.hja(((void*)(model)), 100);
        }

        return ((void*)(model));
    }
    internal static unsafe Matrix4* CopyMatrixPair(Matrix4* left, Matrix4* result, Matrix4* parOther) {
        // Despite its name, this calls MultiplyMatrices with result, parOther and left in that
        // order, and returns result.
        Module1.MultiplyMatrices(result, parOther, left);
        return result;
    }
    internal static unsafe uint GetBkaCount(GameObjects.bka* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    internal static unsafe eoc.KeywordText** GetBkaItemPointer(GameObjects.bka* list, uint uiIndex) { return (eoc.KeywordText**)((int)(((uiIndex * 4))) + *((int*)(list))); }
    internal static unsafe uint GetAksCount(GameObjects.NodeList* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    internal static unsafe eoc.KeywordNode** GetAksItemPointer(GameObjects.NodeList* list, uint uiIndex) { return (eoc.KeywordNode**)((int)(((uiIndex * 4))) + *((int*)(list))); }
    internal static unsafe void DestroyBkb(GameObjects.bkb* map) {
        void* buckets;
        // gdd runs on the map first. The bucket array pointer at offset 4 is then released through
        // hgr on the heap from hgs.
        Module1.gdd(map);
        buckets = ((void*)(*(((int*)(((int)(map)) + 4)))));
        Module1.hgr(Module1.hgs(), buckets);
    }
    internal static unsafe void DestroyBkc(GameObjects.bkc* map) {
        void* buckets;
        // Same teardown order as DestroyBkb, but the map goes through gdm before its buckets are
        // released.
        Module1.gdm(map);
        buckets = ((void*)(*(((int*)(((int)(map)) + 4)))));
        Module1.hgr(Module1.hgs(), buckets);
    }
    /// <summary>
    /// Resets only the count at offset 8. The stored items are neither released nor cleared.
    /// </summary>
    internal static unsafe void ResetBai(GameObjects.bai* list) { *(((int*)(((int)(list)) + 8))) = 0; }
    internal static unsafe void ResetGq(GameObjects.GameObjectVector* list) { *(((int*)(((int)(list)) + 8))) = 0; }
    internal static unsafe uint GetEgCount(GameObjects.HandleList* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    internal static unsafe GameObjects.ObjectHandle* GetEgItemPointer(GameObjects.HandleList* list, uint uiIndex) { return (GameObjects.ObjectHandle*)((int)(((uiIndex * 4))) + *((int*)(list))); }
    /// <summary>
    /// Removes an element by moving the last element into its slot, so the order of the list is not
    /// kept.
    /// </summary>
    internal static unsafe void RemoveEgItemAt(GameObjects.HandleList* list, uint uiIndex) {
        int items;
        uint lastIndex;
        *(((int*)(((int)(list)) + 8))) = ((*(((int*)(((int)(list)) + 8)))) - 1);
        lastIndex = ((uint)(((int)(*(((int*)(((int)(list)) + 8)))))));
        items = *(((int*)(list)));
        // icb copies the handle. Removing the last element copies it onto itself, and the old
        // value stays in memory beyond the count.
        Module1.icb(((GameObjects.ObjectHandle*)(((int)(((uiIndex * 4)))) + items)), ((GameObjects.ObjectHandle*)(((int)(((lastIndex * 4)))) + items)));
    }
    internal static unsafe void ClearEg(GameObjects.HandleList* list) { *(((int*)(((int)(list)) + 8))) = 0; }
    /// <summary>
    /// Scans linearly with ihv and returns the first matching index, or -1 when there is no match
    /// or the list is empty.
    /// </summary>
    internal static unsafe int FindEgItemIndex(GameObjects.HandleList* list, GameObjects.ObjectHandle* element) {
        uint index;
        index = 0;
        while ((index < *(((uint*)(((int)(list)) + 8))))) {
            if (Module1.ihv(((GameObjects.ObjectHandle*)(((int)(((index * 4)))) + *(((int*)(list))))), element)) {
                return ((int)(index));
            }

            index = (index + 1);
        }

        return -1;
    }
    internal static unsafe ecl.HUB* GetHub() { return Module1.dhi; }
    internal static unsafe uint GetBfxCount(GameObjects.BufferHandle* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    internal static unsafe GameObjects.RenderableObject** GetBfxItemPointer(GameObjects.BufferHandle* list, uint uiIndex) { return (GameObjects.RenderableObject**)((int)(((uiIndex * 4))) + *((int*)(list))); }
    internal static unsafe void ClearBfx(GameObjects.BufferHandle* list) { *(((int*)(((int)(list)) + 8))) = 0; }
    internal static unsafe uint GetBkgCount(GameObjects.bkg* list) { return ((uint)(*(((int*)(((int)(list)) + 8))))); }
    /// <summary>
    /// Elements are single bytes, so uiIndex is added without scaling.
    /// </summary>
    internal static unsafe sbyte* GetBkgBytePointer(GameObjects.bkg* list, uint uiIndex) { return (sbyte*)(*(((int*)(list))) + ((int)(uiIndex))); }
    /// <summary>
    /// The reset helpers for these two pools have empty bodies, so size is ignored.
    /// </summary>
    internal static unsafe void ResetBkh(GameObjects.bkh* pool, uint size) {
    }
    internal static unsafe void ResetBki(GameObjects.bki* pool, uint size) {
    }
    /// <summary>
    /// Returns 0 when ihv reports the handles as matching and 1 otherwise, matching
    /// CompareGameObjectPointers.
    /// </summary>
    internal unsafe static int CompareObjectHandles(GameObjects.ObjectHandle* left, GameObjects.ObjectHandle* right) {
        int result;
        if (!Module1.ihv(left, right)) {
            result = 1;
        }
        else {
            result = 0;
        }

        return result;
    }
    internal static unsafe GameObjects.BufferHandle* InitBfxList(GameObjects.BufferHandle* list, uint uiInitialSize) {
        if ((uiInitialSize > 0)) {
            *(((int*)(list))) = (int)Module1.hgp(Module1.hgs(), (uiInitialSize * 4));
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    internal static unsafe GameObjects.HandleList* InitEgList(GameObjects.HandleList* list, uint uiInitialSize) {
        if ((uiInitialSize > 0)) {
            *(((int*)(list))) = (int)Module1.AllocateObjectHandles(uiInitialSize);
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    internal static unsafe void SetBkbEntry(GameObjects.bkb* map, GameObjects.bkk* pkItem, GameObjects.ObjectHandle* key, GameObjects.RenderObject* val) {
        // An entry stores its key handle at offset 4, written with icb, and its value pointer at
        // offset 8. The map argument is not read.
        Module1.icb(((GameObjects.ObjectHandle*)(((int)(pkItem)) + 4)), key);
        *(((int*)(((int)(pkItem)) + 8))) = (int)val;
    }
    internal static unsafe void ResetBkbEntry(GameObjects.bkb* map, GameObjects.bkk* pkItem) {
    }
    /// <summary>
    /// Free entries are taken from the pool at offset 8 of the map, with gfp here and gfr for the
    /// bkc map.
    /// </summary>
    internal static unsafe GameObjects.bkk* GetBkbFreeItem(GameObjects.bkb* map) { return Module1.gfp(((GameObjects.bkh*)(((int)(map)) + 8)));
    }
    internal static unsafe void FreeBkbItem(GameObjects.bkb* map, GameObjects.bkk* pkItem) {
        // Entries are released with delete, one by one, not returned to the pool at offset 8.
        delete(((void*)(pkItem)));
    }
    /// <summary>
    /// The size is passed as a byte count, with no per-element scaling.
    /// </summary>
    internal static unsafe sbyte* AllocBytes(uint uiNumElements) { return ((sbyte*)(Module1.hgp(Module1.hgs(), uiNumElements))); }
    /// <summary>
    /// Same entry layout as SetBkbEntry: key handle at +4 and value pointer at +8.
    /// </summary>
    internal static unsafe void SetBkcEntry(GameObjects.bkc* map, GameObjects.bkl* pkItem, GameObjects.ObjectHandle* key, GameObjects.BkdBuffer* val) {
        Module1.icb(((GameObjects.ObjectHandle*)(((int)(pkItem)) + 4)), key);
        *(((int*)(((int)(pkItem)) + 8))) = (int)val;
    }
    internal static unsafe void ResetBkcEntry(GameObjects.bkc* map, GameObjects.bkl* pkItem) {
    }
    internal static unsafe GameObjects.bkl* GetBkcFreeItem(GameObjects.bkc* map) { return Module1.gfr(((GameObjects.bki*)(((int)(map)) + 8)));
    }
    internal static unsafe void FreeBkcItem(GameObjects.bkc* map, GameObjects.bkl* pkItem) {
        delete(((void*)(pkItem)));
    }
    internal static unsafe GameObjects.bai* InitBaiList(GameObjects.bai* list, uint uiInitialSize) {
        if ((uiInitialSize > 0)) {
            *(((int*)(list))) = (int)Module1.gft(uiInitialSize);
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    /// <summary>
    /// The Resource part lies 4 bytes into a MaterialResource, so subtracting 4 gives the
    /// containing object; for example, 0x2004 becomes 0x2000. Null is kept as null instead of
    /// becoming address -4.
    /// </summary>
    internal static unsafe GameObjects.MaterialResource* CastToMaterialResource(GameObjects.Resource* parOriginalType) {
        int address;
        if ((parOriginalType != null)) {
            address = (((int)(parOriginalType)) - 4);
        }
        else {
            address = 0;
        }

        return ((GameObjects.MaterialResource*)(address));
    }
    internal static unsafe GameObjects.bkg* InitBkgList(GameObjects.bkg* list, uint uiInitialSize) {
        // A bkg list stores bytes, so uiInitialSize is the byte count passed to hgp.
        if ((uiInitialSize > 0)) {
            *(((int*)(list))) = (int)Module1.hgp(Module1.hgs(), uiInitialSize);
        }
        else {
            *(((int*)(list))) = 0;
        }

        *(((int*)(((int)(list)) + 4))) = ((int)(uiInitialSize));
        *(((int*)(((int)(list)) + 8))) = 0;
        return list;
    }
    internal static unsafe void FreeBkgList(GameObjects.bkg* list) {
        void* items;
        items = ((void*)(*(((int*)(list)))));
        // The buffer is returned to the heap from hgs, the one that InitBkgList allocated from,
        // and the item pointer is then cleared.
        Module1.hgr(Module1.hgs(), items);
        *(((int*)(list))) = 0;
    }
    internal static unsafe GameObjects.RenderableObject** AllocRenderableArray(uint uiNumElements) {
        // Each element is a 4-byte pointer, so uiNumElements*4 bytes are requested.
        return ((GameObjects.RenderableObject**)(Module1.hgp(Module1.hgs(), (uiNumElements * 4))));
    }
    internal static unsafe void FreeBkhItem(GameObjects.bkh* pool, GameObjects.bkk* item) {
        // Pool items are released with delete. The pool argument is not read.
        delete(((void*)(item)));
    }
    internal static unsafe void FreeBkiItem(GameObjects.bki* pool, GameObjects.bkl* item) {
        delete(((void*)(item)));
    }
    /// <summary>
    /// Same allocation as AllocBytes: uiNumElements bytes from the heap returned by hgs.
    /// </summary>
    internal static unsafe sbyte* AllocBytesRaw(uint uiNumElements) { return ((sbyte*)(Module1.hgp(Module1.hgs(), uiNumElements))); }
}
