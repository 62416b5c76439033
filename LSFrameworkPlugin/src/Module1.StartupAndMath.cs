/*
 * Decides, from the native DllMain and vcclrit reason fields and several startup flags, whether
 * this mixed native and managed module needs setting up or tearing down. InitializeModule, Cleanup
 * and DomainUnload share the interlocked counter akr, so only the last teardown runs bwr. GCHandle
 * helpers keep a phase message in a handle slot before each step that can fail, so a failure
 * report can name the step. A reference-counted Monitor lock backs the managed atexit tables, and
 * facet nodes form a linked list that a callback registered on first use frees. The remaining
 * helpers copy, fill, add and rotate small float arrays through raw pointers and step index
 * iterators with bounds checks.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        // uint.MaxValue means no DllMain call is being recorded; any other value is a reason code
        // that has been stored.
        return __native_dllmain_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        // In the Windows DllMain convention, reason 1 is process attach and reason 0, checked
        // below, is process detach.
        return __native_dllmain_reason == 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInVcclrit()
    {
        return __native_vcclrit_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        // True when no DllMain call is in flight, when a vcclrit call is in flight, or when the
        // reason is neither attach (1) nor detach (0). For example, reason 2 gives true and reason
        // 1 alone gives false.
        return (__native_dllmain_reason == uint.MaxValue)
               || (__native_vcclrit_reason != uint.MaxValue)
               || ((__native_dllmain_reason != 1) && (__native_dllmain_reason != 0));
    }

    internal unsafe static int DoNothing(void* cookie)
    {
        // The cookie is ignored and the result is always 0.
        GC.KeepAlive(0x7FFFFFFF);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // True either when bvw() holds and ako is clear, or when bvx() holds, akq is clear and
        // native startup is still __uninitialized. ProcessExitCleanup clears ako and akq and can
        // reset the state, so after it this can report true again.
        return ((bvw() && !ako)
                || (bvx() && !akq && (__native_startup_state == __enative_startup_state.__uninitialized)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUninitialization()
    {
        return akp;
    }

    internal static void ResetInitialized()
    {
        // DomainUnload acts only while akg is nonzero, so after this reset it does nothing.
        akg = 0;
    }

    internal static void ResetUninitialized()
    {
        // ajw is the one-shot latch that DomainUnload sets with Interlocked.Exchange; clearing it
        // lets the next unload run its body again.
        ajw = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        akb = false;
    }

    internal static void ResetVtablesState()
    {
        // Each of these resets returns a single progress field to idle and leaves the counters akr
        // and aom untouched.
        akj = d.Progress.State.idle;
    }

    internal static void ResetNativeState()
    {
        ake = d.Progress.State.idle;
    }

    internal static void ResetPerProcessState()
    {
        akm = d.Progress.State.idle;
    }

    internal static void ResetPerAppDomainState()
    {
        ajz = d.Progress.State.idle;
    }

    internal static unsafe void InitializeDefaultAppDomain(d.LanguageSupport* b)
    {
        // The message is stored before bwa runs, so a handler that reads it with GetHandleTarget
        // can name this phase. AllocHandle, through Construct, must already have run on b, or the
        // handle read here is invalid.
        SetHandleTarget((k*)b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        bwa();
    }

    [DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(d.LanguageSupport* b)
    {
        SetHandleTarget((k*)b, "The C++ module failed to load during registration for the unload events.\n");
        // Registers DomainUnload through dcw; the message set just before it describes this
        // registration step.
        dcw(new EventHandler(DomainUnload));
    }

    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    internal unsafe static int ProcessExitCleanup(void* cookie)
    {
        // The exit callback runs first. _cexit runs only while akz is set, and it also puts native
        // startup back to __uninitialized so that NeedsInitialization can report true again.
        _exit_callback();
        ako = false;
        if (akz)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            akz = false;
        }
        akq = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // The body needs akg to be nonzero. The exchange lets only the first caller through until
        // ResetUninitialized clears ajw, even when unload events repeat or race.
        if ((akg != 0) && (Interlocked.Exchange(ref ajw, 1) == 0))
        {
            // akr counts modules that have been initialized. Only the decrement that reaches 0
            // calls bwr, and it does so after the app exit callback.
            bool b = Interlocked.Decrement(ref akr) == 0;
            _app_exit_callback();
            if (b)
            {
                bwr();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void Cleanup(d.LanguageSupport* b, Exception innerException)
    {
        try
        {
            // Runs the same decrement, callback and bwr sequence as DomainUnload, but without the
            // akg and ajw guards.
            bool isLast = Interlocked.Decrement(ref akr) == 0;
            RunAppExitCallback();
            if (isLast)
            {
                bwr();
            }
        }
        catch (RuntimeWrappedException)
        {
            // A non-Exception throw passes null as the second argument to dcv; any other exception
            // is passed on together with innerException.
            dcv(innerException, null);
        }
        catch (Exception ex)
        {
            dcv(innerException, ex);
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void InitializeModule(d.LanguageSupport* b)
    {
        bool b2 = false;
        // The increment sits in the finally of an empty try, so an asynchronous abort cannot land
        // between the increment and setting b2. b2 then tells each handler whether Cleanup must
        // undo the count.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((k*)b, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref akr);
                b2 = true;
            }
            // If bwo throws, the handle still holds "failed to load" unless bwo stored a more
            // specific message.
            bwo(b);
        }
        catch (RuntimeWrappedException)
        {
            // Cleanup undoes the count only if it was taken. dct then receives whichever phase
            // message was stored last.
            if (b2)
            {
                Cleanup(b, null);
            }
            dct(GetHandleTarget((k*)b), null);
        }
        catch (Exception exceptionObject)
        {
            if (b2)
            {
                Cleanup(b, exceptionObject);
            }
            dct(GetHandleTarget((k*)b), exceptionObject);
        }
    }

    internal static unsafe d.LanguageSupport* Construct(d.LanguageSupport* b)
    {
        // Construct and Destroy must pair one to one: the first allocates the handle slot at b,
        // the second frees it.
        AllocHandle((k*)b);
        return b;
    }

    internal static unsafe void Destroy(d.LanguageSupport* b)
    {
        FreeHandle((k*)b);
    }

    [DebuggerStepThrough]
    internal unsafe static k* AllocHandle(k* b)
    {
        // Allocates a normal handle with no target and writes its value into the first
        // pointer-sized field of b, where the other handle helpers read it back.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(void**)b = intPtr.ToPointer();
        return b;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeHandle(k* b)
    {
        // The field is set to null after Free, so the slot no longer holds the freed handle value.
        IntPtr intPtr = new IntPtr(*(void**)b);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(void**)b = null;
    }

    [DebuggerStepThrough]
    internal unsafe static k* SetHandleTarget(k* b, string t)
    {
        IntPtr intPtr = new IntPtr(*(void**)b);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Only the target changes; the handle value stored at b stays the same.
        gCHandle.Target = t;
        return b;
    }

    internal unsafe static string GetHandleTarget(k* b)
    {
        IntPtr intPtr = new IntPtr(*(void**)b);
        GCHandle gCHandle = (GCHandle)intPtr;
        // A null target returns null; a target that is not a string throws InvalidCastException.
        return (string)gCHandle.Target;
    }

    [SpecialName]
    internal static unsafe std._Container_base_aux* Assign(std._Container_base_aux* b, std._Container_base_aux* c)
    {
        // Returns b without reading c.
        return b;
    }

    internal static unsafe sbyte* What(std.logic_error* b)
    {
        // Both What overloads hand ddb the sub-object that starts 12 bytes past b.
        return ddb((std.am*)((byte*)b + 12));
    }

    internal static unsafe sbyte* What(std.runtime_error* b)
    {
        return ddb((std.am*)((byte*)b + 12));
    }

    internal unsafe static void _AtModuleExit_m(delegate*<void> pf)
    {
        // Any nonzero result from registration calls abort, so a failed registration ends the
        // process rather than being ignored.
        if (_atexit_m_appdomain(pf) != 0)
            abort();
    }

    internal unsafe static std._Fac_node* Construct(std._Fac_node* b, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
    {
        *(std._Fac_node**)b = _Nextarg;
        *(std.locale.facet**)((byte*)b + 4) = _Facptrarg;
        // Node layout: the next pointer is at offset 0 and the facet pointer at offset 4, 8 bytes
        // in all, the size RegisterFacet allocates.
        return b;
    }

    internal unsafe static void _Fac_tidy_m()
    {
        int num;
        bool flag = false;
        num = 0;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // ddd(0) runs inside a finally, so it cannot be cut off before flag is set. The outer
            // finally calls dde(0) only when flag shows that ddd ran, which keeps the pair
            // balanced even if the walk throws.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                ddd(num);
                flag = true;
            }
            // Pops from the head until the list is empty. amv moves to the next node before the
            // old node is destroyed, so the head never points at freed memory.
            while (amv != null)
            {
                std._Fac_node* f_Fac_node = amv;
                amv = *(std._Fac_node**)amv;
                DeletingDestroy(f_Fac_node, 1u);
            }
        }
        finally
        {
            if (flag)
            {
                dde(num);
            }
        }
    }

    internal unsafe static void* DeletingDestroy(std._Fac_node* b, uint c)
    {
        // bxu always runs. Memory is freed only when bit 0 of c is set: c = 1 runs bxu and
        // deletes, c = 0 runs bxu only. b is returned in both cases.
        bxu(b);
        if ((c & 1u) != 0)
        {
            delete(b);
        }
        return b;
    }

    internal static unsafe void RegisterFacet(std.locale.facet* b)
    {
        // Only a registration that finds the list empty schedules _Fac_tidy_m. After the tidy
        // empties the list, the next registration schedules it again.
        if (amv == null)
        {
            _AtModuleExit_m(&_Fac_tidy_m);
        }
        // 8 bytes holds the two 4-byte pointers laid out above.
        std._Fac_node* ptr = (std._Fac_node*)@new(8u);
        std._Fac_node* ptr2 = null;
        bool flag = false;
        try
        {
            // The new node goes to the front: its next field takes the current head and its facet
            // slot takes b.
            if (ptr != null)
            {
                *(std._Fac_node**)ptr = amv;
                *(std.locale.facet**)((byte*)ptr + 4) = b;
                ptr2 = ptr;
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            // Both branches set flag, so the delete runs only if an exception escapes before flag
            // is set.
            if (!flag)
            {
                delete(ptr);
            }
        }
        amv = ptr2;
    }

    [SpecialName]
    internal static unsafe std.bh* Assign(std.bh* b, std.bh* c)
    {
        return b;
    }

    [DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle()
    {
        // aol holds a raw GCHandle value; a non-null value is turned back into a GCHandle and
        // boxed, and null gives null.
        if (aol != null)
        {
            IntPtr intPtr = new IntPtr(aol);
            return (ValueType)GCHandle.FromIntPtr(intPtr);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal unsafe static void SetLockObject(object value)
    {
        aol = null;
        byb(value);
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return byc() != null;
    }

    [DebuggerStepThrough]
    internal unsafe static void AddLockReference()
    {
        // The first reference, when byc() returns null, stores a fresh object and sets the count
        // to 0, so the increment below leaves it at 1. Later calls only increment.
        if (!IsLockInitialized())
        {
            aol = null;
            byb(new object());
            aom = 0;
        }
        aom++;
    }

    [DebuggerStepThrough]
    internal static void RemoveLockReference()
    {
        // byd runs only on the decrement that brings the count to exactly 0.
        aom--;
        if (aom == 0)
        {
            byd();
        }
    }

    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        // Must be matched by ExitLock on the same thread. Monitor.Enter throws
        // ArgumentNullException if byc() returns null.
        Monitor.Enter(byc());
    }

    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        Monitor.Exit(byc());
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool result = false;
        // The Try variants enter or exit only while a lock object exists; false means nothing was
        // done.
        if (IsLockInitialized())
        {
            Monitor.Enter(byc());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool result = false;
        if (IsLockInitialized())
        {
            Monitor.Exit(byc());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        // Takes one reference, then reports whether a lock object now exists. Each successful call
        // needs a later ReleaseLock or RemoveLockReference.
        AddLockReference();
        return IsLockInitialized();
    }

    [DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        // Uses the same count and threshold as RemoveLockReference.
        aom--;
        if (aom == 0)
        {
            byd();
        }
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        if (InitializeLock())
        {
            // 128 bytes at 4 bytes per slot gives the 32 entries recorded in aoi.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            void* pv = intPtr.ToPointer();
            // The buffer is stored encoded. Begin and end start out equal, which marks an empty
            // list. The result is 1 only when lock setup succeeded and 0 otherwise.
            aoj = (delegate*<void>*)_encode_pointer(pv);
            aok = aoj;
            aoi = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Same setup as _initatexit_m but for the app-domain exit list. The result is 1 whether or
        // not the lock was set up.
        if (InitializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            void* pv = intPtr.ToPointer();
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(pv);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(d.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        // The pointer argument's value is used as a metadata method token, resolved within this
        // module and turned into a native entry pointer.
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    internal static unsafe ct* Construct(ct* b, float parX, float parY, float parZ)
    {
        // Writes three consecutive floats at b in x, y, z order.
        float* v = (float*)b;
        v[0] = parX;
        v[1] = parY;
        v[2] = parZ;
        return b;
    }

    internal static unsafe Implem.dd* Construct(Implem.dd* b)
    {
        return b;
    }

    internal static unsafe void Destroy(Implem.dd* b)
    {
    }

    internal static unsafe void Destroy(ct* b)
    {
    }

    internal static unsafe void* DeletingDestroy(rf.Line* b, uint c)
    {
        ddj(b);
        if ((c & 1u) != 0)
        {
            // ddj runs first, and the 40-byte block is released only when bit 0 of c is set.
            ddi(b, 40u);
        }
        return b;
    }

    internal static unsafe ct* Add(ct* b, ct* parL, ct* parR)
    {
        // Copies left, then adds right, so (1,2,3) + (4,5,6) gives (5,7,9). b must not be the same
        // address as parR: result[0] = left[0] would overwrite right[0] before it is added, so
        // (1,2,3) would give (2,4,6).
        float* result = (float*)b;
        float* left = (float*)parL;
        float* right = (float*)parR;
        result[0] = left[0];
        result[1] = left[1];
        result[2] = left[2];
        result[0] += right[0];
        result[1] += right[1];
        result[2] += right[2];
        return b;
    }

    internal static unsafe ct* AddAssign(Implem.dd* b, ct* parOther)
    {
        // Adds in place to the three floats at b and returns the same address under the other
        // pointer type.
        float* v = (float*)b;
        float* other = (float*)parOther;
        v[0] += other[0];
        v[1] += other[1];
        v[2] += other[2];
        return (ct*)b;
    }

    internal static unsafe float* Data(ct* b)
    {
        // Data and ConstData return the start of the float storage in place without copying.
        return (float*)b;
    }

    internal static unsafe float* ConstData(ct* b)
    {
        return (float*)b;
    }

    internal static unsafe float* Data(Implem.dd* b)
    {
        return (float*)b;
    }

    [SpecialName]
    internal static unsafe ct* Assign(ct* b, ct* parOther)
    {
        float* v = (float*)b;
        float* other = (float*)parOther;
        v[0] = other[0];
        v[1] = other[1];
        v[2] = other[2];
        return b;
    }

    internal static unsafe ct* Construct(ct* b, float parInit)
    {
        float* v = (float*)b;
        v[0] = parInit;
        v[1] = parInit;
        v[2] = parInit;
        return b;
    }

    internal static unsafe void Destroy(dq* b)
    {
    }

    internal static unsafe Implem.dr* Construct(Implem.dr* b)
    {
        return b;
    }

    internal static unsafe void Destroy(Implem.dr* b)
    {
    }

    internal static unsafe dq* Construct(dq* b, float parX, float parY, float parZ, float parW)
    {
        float* q = (float*)b;
        q[0] = parX;
        q[1] = parY;
        q[2] = parZ;
        q[3] = parW;
        return b;
    }

    internal static unsafe ct* Construct(ct* b)
    {
        float* v = (float*)b;
        v[2] = 0f;
        v[1] = 0f;
        v[0] = 0f;
        return b;
    }

    internal static unsafe void* DeletingDestroy(ct* b, uint c)
    {
        if ((c & 1u) != 0)
        {
            delete(b);
        }
        return b;
    }

    internal static unsafe cs* ConstructRotationY(cs* b, float parAngle)
    {
        // Row-major 3×3 (index = row*3 + col, as in SetElement). The matrix is zeroed, made
        // identity, then m[0], m[2], m[6], m[8] get cos, sin, −sin, cos. At angle π/2 that gives
        // row 0 = (0,0,1) and row 2 = (−1,0,0).
        float num = (float)Math.Cos(parAngle);
        float num2 = (float)Math.Sin(parAngle);
        float* m = (float*)b;
        m[0] = 0f;
        m[1] = 0f;
        m[2] = 0f;
        m[3] = 0f;
        m[4] = 0f;
        m[5] = 0f;
        m[6] = 0f;
        m[7] = 0f;
        m[8] = 0f;
        m[0] = 1f;
        m[4] = 1f;
        m[8] = 1f;
        m[0] = num;
        m[2] = num2;
        m[6] = 0f - num2;
        m[8] = num;
        return b;
    }

    internal static unsafe ct* Multiply(ct* b, cs* parLeft, ct* parRight)
    {
        float* result = (float*)b;
        float* m = (float*)parLeft;
        float* v = (float*)parRight;
        result[2] = 0f;
        result[1] = 0f;
        result[0] = 0f;
        // Each component is the dot product of one matrix row with v. With the π/2 matrix above
        // and v = (1,0,0), the result is (0,0,−1). b must not alias parRight, because result[0] is
        // written before rows 1 and 2 read v.
        result[0] = m[1] * v[1] + m[0] * v[0] + m[2] * v[2];
        result[1] = m[4] * v[1] + m[3] * v[0] + m[5] * v[2];
        result[2] = m[7] * v[1] + m[6] * v[0] + m[8] * v[2];
        return b;
    }

    internal static unsafe cs* Construct(cs* b)
    {
        return b;
    }

    /// <summary>
    /// Element (row, col) lives at row*3 + col, so (1,2) maps to index 5. parRow and parCol must
    /// each be 0 to 2.
    /// </summary>
    internal static unsafe void SetElement(Implem.ds* b, uint parRow, uint parCol, float parValue)
    {
        ((float*)b)[parRow * 3 + parCol] = parValue;
    }

    internal static unsafe float* Data(Implem.dt* b)
    {
        return (float*)b;
    }

    internal static unsafe Implem.ds* Construct(Implem.ds* b)
    {
        return b;
    }

    internal static unsafe Implem.dt* Construct(Implem.dt* b)
    {
        return b;
    }

    internal static unsafe cs* SetIdentity(cs* parMatrix)
    {
        float* m = (float*)parMatrix;
        // Zeroes all nine entries, then sets 1 at indices 0, 4 and 8. The same pointer is
        // returned.
        m[0] = 0f;
        m[1] = 0f;
        m[2] = 0f;
        m[3] = 0f;
        m[4] = 0f;
        m[5] = 0f;
        m[6] = 0f;
        m[7] = 0f;
        m[8] = 0f;
        m[0] = 1f;
        m[4] = 1f;
        m[8] = 1f;
        return parMatrix;
    }

    internal static unsafe void Fill(Implem.dt* b, float parValue)
    {
        float* m = (float*)b;
        // Every one of the nine entries gets parValue.
        m[0] = parValue;
        m[1] = parValue;
        m[2] = parValue;
        m[3] = parValue;
        m[4] = parValue;
        m[5] = parValue;
        m[6] = parValue;
        m[7] = parValue;
        m[8] = parValue;
    }

    internal static unsafe void SetDiagonal(Implem.ds* b, ct* parDiag)
    {
        float* m = (float*)b;
        float* diag = (float*)parDiag;
        // Indices 0, 4 and 8 are the diagonal (row*3 + row); off-diagonal entries keep their
        // values.
        m[0] = diag[0];
        m[4] = diag[1];
        m[8] = diag[2];
    }

    internal static unsafe float* ConstData(Implem.dd* b)
    {
        return (float*)b;
    }

    internal static unsafe float* Element(Implem.dd* b, uint parIndex)
    {
        // Both Element overloads return a pointer parIndex floats past b, with no range check
        // here, so callers keep the index within the storage.
        return (float*)b + parIndex;
    }

    internal static unsafe float* Element(Implem.dt* b, uint parIndex)
    {
        return (float*)b + parIndex;
    }

    internal unsafe static float* IteratorBase(stdext.cr* b)
    {
        // Iterator layout: base pointer at offset 0, current index at 4 and size at 8. The result
        // is base plus index.
        return *(float**)b + *(int*)((byte*)b + 4);
    }

    internal unsafe static stdext.cr* Advance(stdext.cr* b, int _Off)
    {
        // The unsigned comparison turns a negative position into a large value, so moving below 0
        // or past size are both caught, while index == size (one past the end) is allowed. With
        // size 3 and index 2: _Off 1 passes, _Off 2 gives 4 and fails, _Off −3 gives −1 and fails.
        if ((uint)(_Off + *(int*)((byte*)b + 4)) > (uint)*(int*)((byte*)b + 8))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)((byte*)b + 4) += _Off;
        return b;
    }

    internal unsafe static float* Dereference(stdext.cr* b)
    {
        // Dereferencing needs index < size, so the end position is rejected: size 3 with index 3
        // fails.
        if ((uint)*(int*)((byte*)b + 4) >= (uint)*(int*)((byte*)b + 8))
        {
            _invalid_parameter_noinfo();
        }
        return *(float**)b + *(int*)((byte*)b + 4);
    }

    internal unsafe static std._Scalar_ptr_iterator_tag PointerCategory(float** b, stdext.cr* c)
    {
        std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
        return result;
    }

    internal unsafe static std.random_access_iterator_tag* IteratorCategory(std.random_access_iterator_tag* b, float** c, stdext.cr* e)
    {
        return b;
    }

    internal unsafe static stdext.cr* Construct(stdext.cr* b, float* _Cont, uint _S, uint _Index)
    {
        // _Index may equal _S, the end position, but may not exceed it.
        if (_Index > _S)
        {
            _invalid_parameter_noinfo();
        }
        *(float**)b = _Cont;
        *(int*)((byte*)b + 8) = (int)_S;
        *(int*)((byte*)b + 4) = (int)_Index;
        return b;
    }

    /// <summary>
    /// This overload always starts the iterator at index 0.
    /// </summary>
    internal unsafe static stdext.cr* Construct(stdext.cr* b, float* _Ptr, uint _Size)
    {
        *(float**)b = _Ptr;
        *(int*)((byte*)b + 8) = (int)_Size;
        *(int*)((byte*)b + 4) = 0;
        return b;
    }

    internal unsafe static float* CheckedBase(float** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        // Both CheckedBase overloads return the raw pointer stored in the iterator variable.
        return *_It;
    }

    internal unsafe static float* CheckedBase(float** _It)
    {
        return *_It;
    }

    [SpecialName]
    internal static unsafe Implem.dt* Assign(Implem.dt* b, Implem.dt* parOther)
    {
        // 36 bytes is nine 4-byte floats, the 3×3 layout used above. memmove_s copies correctly
        // even when the ranges overlap.
        memmove_s(b, 36u, parOther, 36u);
        return b;
    }

    [SpecialName]
    internal static unsafe Implem.ds* Assign(Implem.ds* b, Implem.ds* parOther)
    {
        memmove_s(b, 36u, parOther, 36u);
        return b;
    }

    [SpecialName]
    internal static unsafe cs* Assign(cs* b, cs* parOther)
    {
        memmove_s(b, 36u, parOther, 36u);
        return b;
    }

    internal static float sinf(float _X)
    {
        // These four forward to Math through double and round the result to float.
        return (float)Math.Sin(_X);
    }

    internal static float sin(float _X)
    {
        return (float)Math.Sin(_X);
    }

    internal static float cosf(float _X)
    {
        return (float)Math.Cos(_X);
    }

    internal static float cos(float _X)
    {
        return (float)Math.Cos(_X);
    }

    [SpecialName]
    internal static unsafe dq* Assign(dq* b, dq* parOther)
    {
        float* q = (float*)b;
        float* other = (float*)parOther;
        // Copies four floats, matching the four-value Construct overload.
        q[0] = other[0];
        q[1] = other[1];
        q[2] = other[2];
        q[3] = other[3];
        return b;
    }

    internal static unsafe void Destroy(cs* b)
    {
    }

    [SpecialName]
    internal static unsafe Implem.en* Assign(Implem.en* b, Implem.en* parOther)
    {
        // Copies 64 bytes, sixteen 4-byte values, for each of these three types.
        memmove_s(b, 64u, parOther, 64u);
        return b;
    }

    [SpecialName]
    internal static unsafe Implem.eg* Assign(Implem.eg* b, Implem.eg* parOther)
    {
        memmove_s(b, 64u, parOther, 64u);
        return b;
    }

    [SpecialName]
    internal static unsafe dv* Assign(dv* b, dv* parOther)
    {
        memmove_s(b, 64u, parOther, 64u);
        return b;
    }

    internal static unsafe void Destroy(dv* b)
    {
    }

    internal static float fabsf(float _X)
    {
        // Math.Abs has a float overload, so the cast changes nothing; fabs does the same.
        return (float)Math.Abs(_X);
    }

    internal static float fabs(float _X)
    {
        return (float)Math.Abs(_X);
    }

    internal static unsafe TiXmlDocument* ToDocument(TiXmlNode* b)
    {
        // Every conversion that takes the base node type returns null. Only the overloads that
        // take the matching derived type return their argument.
        return null;
    }

    internal static unsafe TiXmlElement* ToElement(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlComment* ToComment(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlUnknown* ToUnknown(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlText* ToText(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlDeclaration* ToDeclaration(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlDocument* ToDocumentConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlElement* ToElementConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlComment* ToCommentConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlUnknown* ToUnknownConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlText* ToTextConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlDeclaration* ToDeclarationConst(TiXmlNode* b)
    {
        return null;
    }

    internal static unsafe TiXmlText* ToText(TiXmlText* b)
    {
        // The typed overloads return the same pointer unchanged.
        return b;
    }

    internal static unsafe TiXmlText* ToTextConst(TiXmlText* b)
    {
        return b;
    }

    internal static unsafe TiXmlUnknown* ToUnknown(TiXmlUnknown* b)
    {
        return b;
    }

    internal static unsafe TiXmlUnknown* ToUnknownConst(TiXmlUnknown* b)
    {
        return b;
    }

    /// <summary>
    /// Copies only the first pointer-sized field.
    /// </summary>
    [SpecialName]
    internal static unsafe TiXmlHandle* Assign(TiXmlHandle* b, TiXmlHandle* @ref)
    {
        *(void**)b = *(void**)@ref;
        return b;
    }

    /// <summary>
    /// Copies the int at offset 0 and the single byte at offset 4; bytes 5 to 7 are left as they
    /// were.
    /// </summary>
    [SpecialName]
    internal static unsafe ls.IEventRetVal* Assign(ls.IEventRetVal* b, ls.IEventRetVal* other)
    {
        *(int*)b = *(int*)other;
        *((byte*)b + 4) = *((byte*)other + 4);
        return b;
    }

    [SpecialName]
    internal unsafe static rf.RenderFrameDesc* Assign(rf.RenderFrameDesc* b, rf.RenderFrameDesc* other)
    {
        // Copies field by field: int at 0, byte at 4, ints at 8 and 12, ushorts at 16 and 18, ints
        // at 20 to 32. Bytes 5 to 7 are not copied.
        byte* target = (byte*)b;
        byte* source = (byte*)other;
        *(ushort*)(target + 16) = *(ushort*)(source + 16);
        *(ushort*)(target + 18) = *(ushort*)(source + 18);
        *(target + 4) = *(source + 4);
        *(int*)(target + 8) = *(int*)(source + 8);
        *(int*)(target + 12) = *(int*)(source + 12);
        *(int*)target = *(int*)source;
        *(int*)(target + 20) = *(int*)(source + 20);
        *(int*)(target + 24) = *(int*)(source + 24);
        *(int*)(target + 28) = *(int*)(source + 28);
        *(int*)(target + 32) = *(int*)(source + 32);
        return b;
    }

    [SpecialName]
    internal static unsafe fz* Assign(fz* b, fz* parOther)
    {
        // Copies 16 bytes in one block.
        memmove_s(b, 16u, parOther, 16u);
        return b;
    }

    internal static unsafe void Destroy(fz* b)
    {
    }

    /// <summary>
    /// Copies the first two floats.
    /// </summary>
    [SpecialName]
    internal static unsafe fu* Assign(fu* b, fu* parOther)
    {
        *(float*)b = *(float*)parOther;
        *((float*)b + 1) = *((float*)parOther + 1);
        return b;
    }

    [SpecialName]
    internal static unsafe ga* Assign(ga* b, ga* parOther)
    {
        // Copies 48 bytes in one block, the same size used for fy below.
        memmove_s(b, 48u, parOther, 48u);
        return b;
    }

    internal static unsafe void Destroy(ga* b)
    {
    }

    [SpecialName]
    internal static unsafe fy* Assign(fy* b, fy* parOther)
    {
        memmove_s(b, 48u, parOther, 48u);
        return b;
    }

    internal static unsafe void Destroy(fy* b)
    {
    }

    /// <summary>
    /// Copies only the int at offset 0.
    /// </summary>
    [SpecialName]
    internal unsafe static ls.gv* Assign(ls.gv* b, ls.gv* other)
    {
        *(int*)b = *(int*)other;
        return b;
    }

    [SpecialName]
    internal static unsafe fv* Assign(fv* b, fv* parOther)
    {
        int* target = (int*)b;
        int* source = (int*)parOther;
        // Copies two ints; the fw overload below copies three.
        target[0] = source[0];
        target[1] = source[1];
        return b;
    }

    [SpecialName]
    internal static unsafe fw* Assign(fw* b, fw* parOther)
    {
        int* target = (int*)b;
        int* source = (int*)parOther;
        target[0] = source[0];
        target[1] = source[1];
        target[2] = source[2];
        return b;
    }

    [SpecialName]
    internal static unsafe Implem.ik* Assign(Implem.ik* b, Implem.ik* parOther)
    {
        // Copies 16 bytes in one block, the same size used for fz.
        memmove_s(b, 16u, parOther, 16u);
        return b;
    }
}
