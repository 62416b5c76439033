/*
 * Gives managed code direct access to native engine memory, with four groups of helpers. The first
 * binds native heap, path-copy and sine exports. The second reads counts and elements out of
 * native arrays at fixed byte offsets, and sets up and releases arrays of 4-byte element pointers.
 * The third builds and applies row-major 4x4 float matrices and small vectors in place. The fourth
 * compares and casts action-data records by the type code at offset 4, and translates surface and
 * inventory enums between two enum families.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using ecl;
using eoc;
using GameObjects;
using Implem;

internal partial class Module1
{
  /// <summary>
  /// Native release call used by DisposeRenderableArray, DisposeVisualArray and the Free*Array
  /// helpers for blocks that came from AllocateFromHeap.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", EntryPoint = "??3@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern unsafe void Free(void* p0);

  /// <summary>
  /// Takes a byte count and a heap. Every allocation in this file passes the heap returned by
  /// GetDefaultHeap.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", EntryPoint = "??2@YAPAXIPAVDLHeap@ls@@@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern unsafe void* AllocateFromHeap(uint p0, DLHeap* p1);

  /// <summary>
  /// Supplies the heap argument for every AllocateFromHeap call made here.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", EntryPoint = "?DLHeap_Unknown@ls@@YAPAVDLHeap@1@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern unsafe DLHeap* GetDefaultHeap();

  /// <summary>
  /// Takes both the block and its heap. The dispose and free helpers in this file call Free
  /// instead.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", EntryPoint = "??_U@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern unsafe void FreeToHeap(void* p0, DLHeap* p1);

  /// <summary>
  /// Uses thiscall, so p0 is the native this pointer and receives the copy while p1 is the source,
  /// as SetWallManagerPath uses it.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", EntryPoint = "??4Path@ls@@QAEAAT01@ABT01@@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern unsafe Path* CopySearchPath(Path* p0, Path* p1);

  [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  public static extern unsafe void* Allocate(uint p0);

  /// <summary>
  /// Native double-precision binding. The float overloads further down call Math.Sin instead and do
  /// not route through it.
  /// </summary>
  [DllImport("EoCPlugin.bin.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
  public static extern double sin(double p0);

  /// <summary>
  /// Object, intersection and wall-piece arrays share one layout: the element buffer pointer is at
  /// offset 8 and the element count is at offset 16.
  /// </summary>
  internal static unsafe uint GetObjectArrayCount(ObjectArray* array)
  {
    return (uint) *((int*)((nint) array + 16L));
  }

  /// <summary>
  /// Element address is the buffer base plus uiIndex * 4, so elements are 4-byte pointers and
  /// addresses are handled as 32-bit ints. No bounds check is made, so the caller must keep uiIndex
  /// below GetObjectArrayCount.
  /// </summary>
  internal static unsafe Wall** GetObjectArrayItem(ObjectArray* array, uint uiIndex)
  {
    return (Wall**) ((int) uiIndex * 4 + *(int*) ((nint) array + 8L));
  }

  internal static unsafe uint GetIntersectionArrayCount(IntersectionArray* array)
  {
    return (uint) *((int*)((nint) array + 16L));
  }

  /// <summary>
  /// Same addressing as GetObjectArrayItem. uiIndex must stay below GetIntersectionArrayCount.
  /// </summary>
  internal static unsafe WallIntersection** GetIntersectionArrayItem(IntersectionArray* array, uint uiIndex)
  {
    return (WallIntersection**) ((int) uiIndex * 4 + *(int*) ((nint) array + 8L));
  }

  internal static unsafe uint GetWallPieceArrayCount(WallPieceArray* array)
  {
    return (uint) *((int*)((nint) array + 16L));
  }

  /// <summary>
  /// Same addressing as GetObjectArrayItem. uiIndex must stay below GetWallPieceArrayCount.
  /// </summary>
  internal static unsafe WallPiece** GetWallPieceArrayItem(WallPieceArray* array, uint uiIndex)
  {
    return (WallPiece**) ((int) uiIndex * 4 + *(int*) ((nint) array + 8L));
  }

  /// <summary>
  /// Renderable and visual arrays use the layout written by InitRenderableArray: buffer at offset
  /// 0, capacity at 4, count at 8.
  /// </summary>
  internal static unsafe uint GetRenderableArrayCount(RenderableArray* array)
  {
    return (uint) *((int*)((nint) array + 8L));
  }

  /// <summary>
  /// Reads the buffer pointer at offset 0 and steps 4 bytes per element, without a bounds check.
  /// </summary>
  internal static unsafe RenderableObject** GetRenderableArrayItem(RenderableArray* array, uint uiIndex)
  {
    return (RenderableObject**) ((int) uiIndex * 4 + *(int*) array);
  }

  internal static unsafe uint GetVisualArrayCount(VisualArray* array)
  {
    return (uint) *((int*)((nint) array + 8L));
  }

  /// <summary>
  /// Same addressing as GetRenderableArrayItem, applied to a visual array.
  /// </summary>
  internal static unsafe Visual** GetVisualArrayItem(VisualArray* array, uint uiIndex)
  {
    return (Visual**) ((int) uiIndex * 4 + *(int*) ((nint) array));
  }

  /// <summary>
  /// The list handle holds its buffer pointer at offset 0. uiIndex is not checked against any size.
  /// </summary>
  internal static unsafe RenderableObject** GetRenderableListItem(BufferHandle* list, uint uiIndex)
  {
    return (RenderableObject**) ((int) uiIndex * 4 + *(int*) list);
  }

  /// <summary>
  /// Builds a full rigid transform from a 3x3 rotation and a translation.
  /// </summary>
  internal static unsafe void SetMatrixFromRotationAndTranslation(Matrix4* parMatrix, Matrix3* parRotation, Vector32* parTranslation)
  {
    // Must run before the translation writes, because SetMatrixRotation zeroes the translation
    // column at offsets 12, 28 and 44.
    Module1.SetMatrixRotation(parMatrix, parRotation);
    *((float*) ((nint) parMatrix + 12L)) = *(float*) parTranslation;
    *((float*) ((nint) parMatrix + 28L)) = *((float*) ((nint) parTranslation + 4L));
    *((float*) ((nint) parMatrix + 44L)) = *((float*) ((nint) parTranslation + 8L));
  }

  /// <summary>
  /// Row-major addressing: byte offset = (row * 4 + col) * 4. For example, row 2, col 3 gives (8 +
  /// 3) * 4 = 44, the same cell that SetMatrixTranslation writes for the third translation
  /// component.
  /// </summary>
  internal static unsafe void SetMatrixElement(Implem.Matrix4Buffer* matrix, uint parRow, uint parCol, float parValue)
  {
    *((float*) ((nint) (((int) parRow * 4 + (int) parCol) * 4) + (nint) matrix)) = parValue;
  }

  /// <summary>
  /// Allocates room for uiInitialSize pointers and writes capacity = uiInitialSize and count = 0.
  /// With a size of 0 the buffer pointer is set to 0 and nothing is allocated.
  /// </summary>
  internal static unsafe RenderableArray* InitRenderableArray(
    RenderableArray* array,
    uint uiInitialSize)
  {
    if (uiInitialSize > 0U)
    {
      // Each element takes 4 bytes. Above 1073741823 elements, shifting left by 2 would wrap past
      // 32 bits (1073741824 << 2 = 0), so the request is raised to uint.MaxValue instead. A size
      // of 10 asks for 40 bytes.
      uint byteCount = uiInitialSize > 1073741823U ? uint.MaxValue : uiInitialSize << 2;
      *(int*) array = (int) Module1.AllocateFromHeap(byteCount, Module1.GetDefaultHeap());
    }
    else
      *(int*) array = 0;
    *((int*) ((nint) array + 4L)) = (int) uiInitialSize;
    *((int*) ((nint) array + 8L)) = 0;
    // Returns the same pointer that was passed in, so the call can be chained.
    return array;
  }

  /// <summary>
  /// Releases the buffer and clears the pointer at offset 0. Capacity and count at offsets 4 and 8
  /// are left unchanged.
  /// </summary>
  internal static unsafe void DisposeRenderableArray(RenderableArray* array)
  {
    Module1.Free(*(void**) array);
    *(int*) array = 0;
  }

  /// <summary>
  /// Same layout and size capping as InitRenderableArray, for Visual pointers.
  /// </summary>
  internal static unsafe VisualArray* InitVisualArray(VisualArray* array, uint uiInitialSize)
  {
    if (uiInitialSize > 0U)
    {
      uint byteCount = uiInitialSize > 1073741823U ? uint.MaxValue : uiInitialSize << 2;
      *(int*) array = (int) Module1.AllocateFromHeap(byteCount, Module1.GetDefaultHeap());
    }
    else
      *(int*) array = 0;
    *((int*) ((nint) array + 4L)) = (int) uiInitialSize;
    *((int*) ((nint) array + 8L)) = 0;
    return array;
  }

  /// <summary>
  /// Same release steps as DisposeRenderableArray.
  /// </summary>
  internal static unsafe void DisposeVisualArray(VisualArray* array)
  {
    Module1.Free(*(void**) array);
    *(int*) array = 0;
  }

  /// <summary>
  /// Turns a 4x4 matrix into a pure rotation. The 3x3 source rows are copied into the upper-left
  /// block, column 3 of rows 0 to 2 and the first three cells of row 3 are zeroed, and cell (3,3)
  /// is set to 1.
  /// </summary>
  internal static unsafe void SetMatrixRotation(Matrix4* parMatrix, Matrix3* parRotation)
  {
    // Both cursors start at column 2 of row 0 so each iteration can reach columns 0 and 1 at -8
    // and -4 bytes.
    Matrix3* destinationRow = (Matrix3*) ((nint) parMatrix + 8L);
    Matrix3* sourceRow = (Matrix3*) ((nint) parRotation + 8L);
    uint rowsLeft = 3;
    do
    {
      *((float*) ((nint) destinationRow - 8L)) = *((float*) ((nint) sourceRow - 8L));
      *((float*) ((nint) destinationRow - 4L)) = *((float*) ((nint) sourceRow - 4L));
      *(float*) destinationRow = *(float*) sourceRow;
      // The source is 3x3, so its rows are 12 bytes apart. The destination rows are 16 bytes
      // apart.
      sourceRow = (Matrix3*) ((nint) sourceRow + 12L);
      destinationRow = (Matrix3*) ((nint) destinationRow + 16L);
    }
    while (--rowsLeft > 0U);
    // Offset 12 is cell (0,3). A 16-byte step walks down column 3 through offsets 28 and 44.
    Matrix4* translationCell = (Matrix4*) ((nint) parMatrix + 12L);
    uint translationCellsLeft = 3;
    do
    {
      *(float*) translationCell = 0.0f;
      translationCell = (Matrix4*) ((nint) translationCell + 16L);
    }
    while (--translationCellsLeft > 0U);
    // Offset 48 is cell (3,0). A 4-byte step covers (3,1) and (3,2). Cell (3,3) at offset 60 is
    // then set to 1.
    Matrix4* bottomRowCell = (Matrix4*) ((nint) parMatrix + 48L);
    uint bottomRowCellsLeft = 3;
    do
    {
      *(float*) bottomRowCell = 0.0f;
      bottomRowCell = (Matrix4*) ((nint) bottomRowCell + 4L);
    }
    while (--bottomRowCellsLeft > 0U);
    *((float*) ((nint) parMatrix + 60L)) = 1f;
  }

  /// <summary>
  /// Writes only column 3 of rows 0 to 2 and leaves the rotation block and the bottom row as they
  /// are.
  /// </summary>
  internal static unsafe void SetMatrixTranslation(Matrix4* parMatrix, Vector32* parTranslation)
  {
    *((float*) ((nint) parMatrix + 12L)) = *(float*) parTranslation;
    *((float*) ((nint) parMatrix + 28L)) = *((float*) ((nint) parTranslation + 4L));
    *((float*) ((nint) parMatrix + 44L)) = *((float*) ((nint) parTranslation + 8L));
  }

  /// <summary>
  /// Multiplies all 16 elements of parLeft by *parRight into result. The work runs as two passes of
  /// eight floats: the first covers byte offsets 0 to 28, the second 32 to 60.
  /// </summary>
  internal static unsafe Matrix4* ScaleMatrix(Matrix4* result, Matrix4* parLeft, float* parRight)
  {
    Matrix4* destination = (Matrix4*) ((nint) result + 4L);
    Matrix4* source = (Matrix4*) ((nint) parLeft + 12L);
    // The byte distance between the two matrices lets element 1 of each pass be read as
    // destination + leftOffset, which is parLeft at the same index.
    int leftOffset = (int) ((nint) parLeft - (nint) result);
    // The first pass fills result offsets 0 to 28. The 32-byte advance then starts the second pass
    // at offsets 32 to 60.
    uint blocksLeft = 2;
    do
    {
      *((float*) ((nint) destination - 4L)) = *((float*) ((nint) source - 12L)) * *parRight;
      *(float*) destination = *((float*) ((nint) destination + (nint) leftOffset)) * *parRight;
      *((float*) ((nint) destination + 4L)) = *((float*) ((nint) source - 4L)) * *parRight;
      *((float*) ((nint) destination + 8L)) = *(float*) source * *parRight;
      *((float*) ((nint) destination + 12L)) = *((float*) ((nint) source + 4L)) * *parRight;
      *((float*) ((nint) destination + 16L)) = *((float*) ((nint) source + 8L)) * *parRight;
      *((float*) ((nint) destination + 20L)) = *((float*) ((nint) source + 12L)) * *parRight;
      *((float*) ((nint) destination + 24L)) = *((float*) ((nint) source + 16L)) * *parRight;
      destination = (Matrix4*) ((nint) destination + 32L);
      source = (Matrix4*) ((nint) source + 32L);
    }
    while (--blocksLeft > 0U);
    return result;
  }

  /// <summary>
  /// Allocates an uninitialized block for uiNumElements pointers with the same cap as
  /// InitRenderableArray. Release it with FreeRenderableArray.
  /// </summary>
  internal static unsafe RenderableObject** AllocateRenderableArray(uint uiNumElements)
  {
    return (RenderableObject**) Module1.AllocateFromHeap(uiNumElements > 1073741823U ? uint.MaxValue : uiNumElements << 2, Module1.GetDefaultHeap());
  }

  internal static unsafe void FreeRenderableArray(RenderableObject** pArray) => Module1.Free((void*) pArray);

  /// <summary>
  /// Same sizing as AllocateRenderableArray, for Visual pointers. Release it with FreeVisualArray.
  /// </summary>
  internal static unsafe Visual** AllocateVisualArray(uint uiNumElements)
  {
    return (Visual**) Module1.AllocateFromHeap(uiNumElements > 1073741823U ? uint.MaxValue : uiNumElements << 2, Module1.GetDefaultHeap());
  }

  internal static unsafe void FreeVisualArray(Visual** pArray) => Module1.Free((void*) pArray);

  /// <summary>
  /// Takes the first and third floats (byte offsets 0 and 8) of the 4-component vector, skipping
  /// the second, and writes them as the two point components.
  /// </summary>
  internal static unsafe PointRecord* CopyVector2(Vector42* vector, PointRecord* result)
  {
    float first = *(float*) vector;
    float third = *((float*) ((nint) vector + 8L));
    *(float*) result = first;
    *((float*) ((nint) result + 4L)) = third;
    return result;
  }

  /// <summary>
  /// Applies parMatrix to parVector as a column vector. The argument order differs from
  /// MultiplyVector4ByMatrix, which takes the matrix before the vector.
  /// </summary>
  internal static unsafe Vector42* TransformVector4(Vector42* result, Vector42* parVector, Matrix4* parMatrix)
  {
    Module1.MultiplyVector4ByMatrix(result, parMatrix, parVector);
    return result;
  }

  /// <summary>
  /// parL is copied into result before parR is added. result may therefore be the same as parL, but
  /// not the same as parR alone, because the copy would overwrite parR's components before they are
  /// read.
  /// </summary>
  internal static unsafe PointRecord* AddVector2(PointRecord* result, PointRecord* parL, PointRecord* parR)
  {
    *(float*) result = *(float*) parL;
    *((float*) ((nint) result + 4L)) = *((float*) ((nint) parL + 4L));
    *(float*) result += *(float*) parR;
    *((float*) ((nint) result + 4L)) += *((float*) ((nint) parR + 4L));
    return result;
  }

  /// <summary>
  /// Adds parOther into vector in place and returns the same memory viewed as a PointRecord.
  /// </summary>
  internal static unsafe PointRecord* AccumulateVector2(Implem.Vector2Data* vector, PointRecord* parOther)
  {
    *(float*) vector += *(float*) parOther;
    *((float*) ((nint) vector + 4L)) += *((float*) ((nint) parOther + 4L));
    return (PointRecord*) vector;
  }

  /// <summary>
  /// Computes result[i] = sum over j of M[i][j] * v[j] for a row-major matrix, accumulating in
  /// double before narrowing to float. The four result components are cleared before parRight is
  /// read, so result must not be the same memory as parRight.
  /// </summary>
  internal static unsafe Vector42* MultiplyVector4ByMatrix(Vector42* result, Matrix4* parLeft, Vector42* parRight)
  {
    *((float*) ((nint) result + 12L)) = 0.0f;
    *((float*) ((nint) result + 8L)) = 0.0f;
    *((float*) ((nint) result + 4L)) = 0.0f;
    *(float*) result = 0.0f;
    *(float*) result = (float) ((double) *((float*) ((nint) parLeft + 4L)) * (double) *((float*) ((nint) parRight + 4L)) + (double) *(float*) parLeft * (double) *(float*) parRight + (double) *((float*) ((nint) parLeft + 8L)) * (double) *((float*) ((nint) parRight + 8L)) + (double) *((float*) ((nint) parLeft + 12L)) * (double) *((float*) ((nint) parRight + 12L)));
    *((float*) ((nint) result + 4L)) = (float) ((double) *((float*) ((nint) parLeft + 20L)) * (double) *((float*) ((nint) parRight + 4L)) + (double) *((float*) ((nint) parLeft + 16L)) * (double) *(float*) parRight + (double) *((float*) ((nint) parLeft + 24L)) * (double) *((float*) ((nint) parRight + 8L)) + (double) *((float*) ((nint) parLeft + 28L)) * (double) *((float*) ((nint) parRight + 12L)));
    *((float*) ((nint) result + 8L)) = (float) ((double) *((float*) ((nint) parLeft + 36L)) * (double) *((float*) ((nint) parRight + 4L)) + (double) *((float*) ((nint) parLeft + 32L)) * (double) *(float*) parRight + (double) *((float*) ((nint) parLeft + 40L)) * (double) *((float*) ((nint) parRight + 8L)) + (double) *((float*) ((nint) parLeft + 44L)) * (double) *((float*) ((nint) parRight + 12L)));
    *((float*) ((nint) result + 12L)) = (float) ((double) *((float*) ((nint) parLeft + 52L)) * (double) *((float*) ((nint) parRight + 4L)) + (double) *((float*) ((nint) parLeft + 48L)) * (double) *(float*) parRight + (double) *((float*) ((nint) parLeft + 56L)) * (double) *((float*) ((nint) parRight + 8L)) + (double) *((float*) ((nint) parLeft + 60L)) * (double) *((float*) ((nint) parRight + 12L)));
    return result;
  }

  /// <summary>
  /// Runs in double through Math.Sin and narrows the result back to float.
  /// </summary>
  internal static float sinf(float _X) => (float) Math.Sin((double) _X);

  internal static float sin(float _X) => (float) Math.Sin((double) _X);

  /// <summary>
  /// The manager keeps its search path at offset 28. The native copy routine writes dataRoot into
  /// that field.
  /// </summary>
  internal static unsafe void SetWallManagerPath(WallManager* manager, Path* dataRoot)
  {
    void* pathField = (void*) ((nint) manager + 28L);
    Module1.CopySearchPath((Path*) pathField, dataRoot);
  }

  /// <summary>
  /// Returns the address of the field inside the manager, so writes through it change the manager's
  /// own path.
  /// </summary>
  internal static unsafe Path* GetWallManagerPath(WallManager* manager) => (Path*) ((nint) manager + 28L);

  /// <summary>
  /// Same addressing as GetIntersectionArrayItem.
  /// </summary>
  internal static unsafe WallIntersection** GetWallIntersectionPointer(IntersectionArray* array, uint uiIndex)
  {
    return (WallIntersection**) ((int) uiIndex * 4 + *(int*) ((nint) array + 8L));
  }

  /// <summary>
  /// Uses the offset-8 buffer layout with 4-byte int elements. No bounds check is made.
  /// </summary>
  internal static unsafe int* GetIntArrayItem(IntArray* array, uint uiIndex)
  {
    return (int*) ((int) uiIndex * 4 + *(int*) ((nint) array + 8L));
  }

  /// <summary>
  /// Matches the whole string with case-sensitive comparisons. For example, "l" and "Corner" do not
  /// match. Any unmatched string, including null, yields eWallPiece_Type_Max, which callers can
  /// treat as "no type".
  /// </summary>
  internal static EoCPlugin.WallPieceType GetTypeFromString(string str)
  {
    if (str == "L")
      return EoCPlugin.WallPieceType.eWallPiece_Corner;
    if (str == "D")
      return EoCPlugin.WallPieceType.eWallPiece_DoorFrame;
    if (str == "E")
      return EoCPlugin.WallPieceType.eWallPiece_End;
    if (str == "T")
      return EoCPlugin.WallPieceType.eWallPiece_T;
    if (str == "A")
      return EoCPlugin.WallPieceType.eWallPiece_Arch;
    return str == "Wall" ? EoCPlugin.WallPieceType.eWallPiece_Straight : (str == "Pillar" ? EoCPlugin.WallPieceType.eWallPiece_Pillar : (str == "X" ? EoCPlugin.WallPieceType.eWallPiece_Cross : EoCPlugin.WallPieceType.eWallPiece_Type_Max));
  }

  /// <summary>
  /// The U1 marshalling hands the bool to native callers as a single byte.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ActionDataEquals(IActionData* data, IActionData* other)
  {
    // Two records are equal when other is non-null and both carry the same type code at offset 4.
    // data itself is not null-checked.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L));
  }

  /// <summary>
  /// Ignores both arguments and accepts every visitor.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool VisitAlwaysMatches(IActionData* data, ObjectVisitor* visitor) => true;

  /// <summary>
  /// Each type-specific comparison checks the type code first. Because &amp;&amp; short-circuits,
  /// fields beyond offset 8 of other are read only after its type matches data's.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool BookActionDataEquals(BookActionData* data, IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TeleportActionDataEquals(TeleportActionData* data, IActionData* other)
  {
    // After the type code, both ints at offsets 12 and 16 must also match.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && *((int*) ((nint) other + 16L)) == *((int*) ((nint) data + 16L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CreateSurfaceActionDataEquals(
    CreateSurfaceActionData* data,
    IActionData* other)
  {
    // Float fields are compared after widening to double, which keeps float equality exactly: NaN
    // never equals anything, and 0 equals -0. The byte at offset 24 is checked before the float at
    // 20.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && (double) *((float*) ((nint) other + 16L)) == (double) *((float*) ((nint) data + 16L)) && *((byte*) ((nint) other + 24L)) == *((byte*) ((nint) data + 24L)) && (double) *((float*) ((nint) other + 20L)) == (double) *((float*) ((nint) data + 20L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CreatePuddleActionDataEquals(
    CreatePuddleActionData* data,
    IActionData* other)
  {
    // Compares the type code, then in order: the int at 12, floats at 16 and 20, ints at 24 and
    // 28, the byte at 36, and the float at 32.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && (double) *((float*) ((nint) other + 16L)) == (double) *((float*) ((nint) data + 16L)) && (double) *((float*) ((nint) other + 20L)) == (double) *((float*) ((nint) data + 20L)) && *((int*) ((nint) other + 24L)) == *((int*) ((nint) data + 24L)) && *((int*) ((nint) other + 28L)) == *((int*) ((nint) data + 28L)) && *((byte*) ((nint) other + 36L)) == *((byte*) ((nint) data + 36L)) && (double) *((float*) ((nint) other + 32L)) == (double) *((float*) ((nint) data + 32L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DestroyParametersDataEquals(
    DestroyParametersData* data,
    IActionData* other)
  {
    // Type code plus the ints at offsets 12 and 16.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && *((int*) ((nint) other + 16L)) == *((int*) ((nint) data + 16L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ConsumeActionDataEquals(ConsumeActionData* data, IActionData* other)
  {
    // Type code plus the int at offset 12.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool UseSkillActionDataEquals(
    UseSkillActionData* data,
    IActionData* other)
  {
    // Type code, the int at 12, and the byte at 16. SkillBookActionDataEquals applies the same
    // checks.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && *((byte*) ((nint) other + 16L)) == *((byte*) ((nint) data + 16L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool SkillBookActionDataEquals(
    SkillBookActionData* data,
    IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *((int*) ((nint) other + 12L)) == *((int*) ((nint) data + 12L)) && *((byte*) ((nint) other + 16L)) == *((byte*) ((nint) data + 16L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool SitActionDataEquals(SitActionData* data, IActionData* other)
  {
    // Type code plus the float at offset 12. LyingActionDataEquals applies the same checks.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && (double) *((float*) ((nint) data + 12L)) == (double) *((float*) ((nint) other + 12L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool LyingActionDataEquals(LyingActionData* data, IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && (double) *((float*) ((nint) data + 12L)) == (double) *((float*) ((nint) other + 12L));
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IdentifyActionDataEquals(
    IdentifyActionData* data,
    IActionData* other)
  {
    // Type code plus the signed byte at offset 9. The repair, lockpick and disarm-trap comparisons
    // below use the same two fields.
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *(sbyte*) ((nint) other + 9L) == *(sbyte*) ((nint) data + 9L);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool RepairActionDataEquals(RepairActionData* data, IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *(sbyte*) ((nint) other + 9L) == *(sbyte*) ((nint) data + 9L);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool LockpickActionDataEquals(
    LockpickActionData* data,
    IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *(sbyte*) ((nint) other + 9L) == *(sbyte*) ((nint) data + 9L);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DisarmTrapActionDataEquals(
    DisarmTrapActionData* data,
    IActionData* other)
  {
    return other != null && *((int*) ((nint) data + 4L)) == *((int*) ((nint) other + 4L)) && *(sbyte*) ((nint) other + 9L) == *(sbyte*) ((nint) data + 9L);
  }

  /// <summary>
  /// The As* helpers reinterpret the pointer without checking anything. Check GetActionType before
  /// calling one, or fields will be read under the wrong layout.
  /// </summary>
  internal static unsafe BookActionData* AsBookActionData(IActionData* parOriginalType)
  {
    return (BookActionData*) parOriginalType;
  }

  internal static unsafe TeleportActionData* AsTeleportActionData(IActionData* parOriginalType)
  {
    return (TeleportActionData*) parOriginalType;
  }

  internal static unsafe CreateSurfaceActionData* AsCreateSurfaceActionData(IActionData* parOriginalType)
  {
    return (CreateSurfaceActionData*) parOriginalType;
  }

  internal static unsafe CreatePuddleActionData* AsCreatePuddleActionData(IActionData* parOriginalType)
  {
    return (CreatePuddleActionData*) parOriginalType;
  }

  internal static unsafe DestroyParametersData* AsDestroyParametersData(IActionData* parOriginalType)
  {
    return (DestroyParametersData*) parOriginalType;
  }

  internal static unsafe ConsumeActionData* AsConsumeActionData(IActionData* parOriginalType)
  {
    return (ConsumeActionData*) parOriginalType;
  }

  internal static unsafe UseSkillActionData* AsUseSkillActionData(IActionData* parOriginalType)
  {
    return (UseSkillActionData*) parOriginalType;
  }

  internal static unsafe SkillBookActionData* AsSkillBookActionData(IActionData* parOriginalType)
  {
    return (SkillBookActionData*) parOriginalType;
  }

  internal static unsafe SitActionData* AsSitActionData(IActionData* parOriginalType)
  {
    return (SitActionData*) parOriginalType;
  }

  internal static unsafe LyingActionData* AsLyingActionData(IActionData* parOriginalType)
  {
    return (LyingActionData*) parOriginalType;
  }

  internal static unsafe IdentifyActionData* AsIdentifyActionData(IActionData* parOriginalType)
  {
    return (IdentifyActionData*) parOriginalType;
  }

  internal static unsafe RepairActionData* AsRepairActionData(IActionData* parOriginalType)
  {
    return (RepairActionData*) parOriginalType;
  }

  internal static unsafe LockpickActionData* AsLockpickActionData(IActionData* parOriginalType)
  {
    return (LockpickActionData*) parOriginalType;
  }

  /// <summary>
  /// Last of the unchecked reinterpreting casts. It has the same precondition as AsBookActionData.
  /// </summary>
  internal static unsafe DisarmTrapActionData* AsDisarmTrapActionData(IActionData* parOriginalType)
  {
    return (DisarmTrapActionData*) parOriginalType;
  }

  /// <summary>
  /// Reads the type code at offset 4, the same field every equality helper compares first.
  /// </summary>
  internal static unsafe EActionType GetActionType(IActionData* data) => (EActionType) *((int*) ((nint) data + 4L));

  /// <summary>
  /// Maps each of the 14 named surface types to the same-named game value. Electrified maps to the
  /// game enum's member spelled Elecrified.
  /// </summary>
  internal static EoCPlugin.ESurfaceType ToGameSurfaceType(ESurfaceType eSurfaceType)
  {
    switch (eSurfaceType)
    {
      case ESurfaceType.Water:
        return EoCPlugin.ESurfaceType.Water;
      case ESurfaceType.Ice:
        return EoCPlugin.ESurfaceType.Ice;
      case ESurfaceType.Ooze:
        return EoCPlugin.ESurfaceType.Ooze;
      case ESurfaceType.Fire:
        return EoCPlugin.ESurfaceType.Fire;
      case ESurfaceType.Electrified:
        return EoCPlugin.ESurfaceType.Elecrified;
      case ESurfaceType.Oil:
        return EoCPlugin.ESurfaceType.Oil;
      case ESurfaceType.Lava:
        return EoCPlugin.ESurfaceType.Lava;
      case ESurfaceType.Blood:
        return EoCPlugin.ESurfaceType.Blood;
      case ESurfaceType.Blood_Frozen:
        return EoCPlugin.ESurfaceType.Blood_Frozen;
      case ESurfaceType.Blood_Electrified:
        return EoCPlugin.ESurfaceType.Blood_Electrified;
      case ESurfaceType.CloudPoison:
        return EoCPlugin.ESurfaceType.CloudPoison;
      case ESurfaceType.CloudStatic:
        return EoCPlugin.ESurfaceType.CloudStatic;
      case ESurfaceType.CloudSteam:
        return EoCPlugin.ESurfaceType.CloudSteam;
      case ESurfaceType.CloudSmoke:
        return EoCPlugin.ESurfaceType.CloudSmoke;
      // None and any value without a case collapse to None.
      default:
        return EoCPlugin.ESurfaceType.None;
    }
  }

  /// <summary>
  /// Reverse mapping of ToGameSurfaceType. For the 14 listed types a round trip returns the
  /// starting value, while any other value comes back as None.
  /// </summary>
  internal static ESurfaceType ToEoCSurfaceType(EoCPlugin.ESurfaceType eSurfaceType)
  {
    switch (eSurfaceType)
    {
      case EoCPlugin.ESurfaceType.Water:
        return ESurfaceType.Water;
      case EoCPlugin.ESurfaceType.Ice:
        return ESurfaceType.Ice;
      case EoCPlugin.ESurfaceType.Ooze:
        return ESurfaceType.Ooze;
      case EoCPlugin.ESurfaceType.Fire:
        return ESurfaceType.Fire;
      case EoCPlugin.ESurfaceType.Elecrified:
        return ESurfaceType.Electrified;
      case EoCPlugin.ESurfaceType.Oil:
        return ESurfaceType.Oil;
      case EoCPlugin.ESurfaceType.Lava:
        return ESurfaceType.Lava;
      case EoCPlugin.ESurfaceType.Blood:
        return ESurfaceType.Blood;
      case EoCPlugin.ESurfaceType.Blood_Frozen:
        return ESurfaceType.Blood_Frozen;
      case EoCPlugin.ESurfaceType.Blood_Electrified:
        return ESurfaceType.Blood_Electrified;
      case EoCPlugin.ESurfaceType.CloudPoison:
        return ESurfaceType.CloudPoison;
      case EoCPlugin.ESurfaceType.CloudStatic:
        return ESurfaceType.CloudStatic;
      case EoCPlugin.ESurfaceType.CloudSteam:
        return ESurfaceType.CloudSteam;
      case EoCPlugin.ESurfaceType.CloudSmoke:
        return ESurfaceType.CloudSmoke;
      default:
        return ESurfaceType.None;
    }
  }

  /// <summary>
  /// One-way mapping of 19 inventory kinds to same-named plugin values. This file has no reverse
  /// mapping.
  /// </summary>
  internal static EoCPlugin.EInventoryType ToGameInventoryType(ItemTemplate.EInventory eInventoryType)
  {
    switch (eInventoryType)
    {
      case ItemTemplate.EInventory.Barrel:
        return EoCPlugin.EInventoryType.Barrel;
      case ItemTemplate.EInventory.Crate:
        return EoCPlugin.EInventoryType.Crate;
      case ItemTemplate.EInventory.Basket:
        return EoCPlugin.EInventoryType.Basket;
      case ItemTemplate.EInventory.Chest:
        return EoCPlugin.EInventoryType.Chest;
      case ItemTemplate.EInventory.Sack:
        return EoCPlugin.EInventoryType.Sack;
      case ItemTemplate.EInventory.Beehive:
        return EoCPlugin.EInventoryType.Beehive;
      case ItemTemplate.EInventory.Bones:
        return EoCPlugin.EInventoryType.Bones;
      case ItemTemplate.EInventory.Corpse:
        return EoCPlugin.EInventoryType.Corpse;
      case ItemTemplate.EInventory.Wood:
        return EoCPlugin.EInventoryType.Wood;
      case ItemTemplate.EInventory.Vase:
        return EoCPlugin.EInventoryType.Vase;
      case ItemTemplate.EInventory.Backpack:
        return EoCPlugin.EInventoryType.Backpack;
      case ItemTemplate.EInventory.Bloodstone:
        return EoCPlugin.EInventoryType.Bloodstone;
      case ItemTemplate.EInventory.Dung:
        return EoCPlugin.EInventoryType.Dung;
      case ItemTemplate.EInventory.Hole:
        return EoCPlugin.EInventoryType.Hole;
      case ItemTemplate.EInventory.Nest:
        return EoCPlugin.EInventoryType.Nest;
      case ItemTemplate.EInventory.Treetrunk:
        return EoCPlugin.EInventoryType.Treetrunk;
      case ItemTemplate.EInventory.SpiderCorpse:
        return EoCPlugin.EInventoryType.SpiderCorpse;
      case ItemTemplate.EInventory.WebCorpse:
        return EoCPlugin.EInventoryType.WebCorpse;
      case ItemTemplate.EInventory.Stone:
        return EoCPlugin.EInventoryType.Stone;
      // Inventory kinds without a case map to None, so the result cannot tell them apart from a
      // true None.
      default:
        return EoCPlugin.EInventoryType.None;
    }
  }
}
