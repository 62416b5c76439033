internal partial class Module1
{
    internal static unsafe Implem.il* cch(Implem.il* self)
    {
        return self;
    }

    internal static unsafe void cci(Implem.il* self)
    {
        return;
    }

    /// <summary>
    /// Copies all 48 bytes of parOther over self with memmove_s and returns self, so assignments
    /// can be chained. Because memmove is used, the copy is still correct when both pointers name
    /// the same object.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe Implem.im* ccj(Implem.im* self, Implem.im* parOther)
    {
        memmove_s((void*)self, 48U, (void*)parOther, 48U);
        return self;
    }

    /// <summary>
    /// Does the same 48-byte copy-and-return as ccj, on io.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe Implem.io* cck(Implem.io* self, Implem.io* parOther)
    {
        memmove_s((void*)self, 48U, (void*)parOther, 48U);
        return self;
    }

    internal static unsafe Implem.ip* ccl(Implem.ip* self)
    {
        return self;
    }

    internal static unsafe void ccm(Implem.ip* self)
    {
        return;
    }

    internal static unsafe Implem.iq* ccn(Implem.iq* self)
    {
        return self;
    }

    internal static unsafe void cco(Implem.iq* self)
    {
        return;
    }

    internal static unsafe void ccp(fu* self)
    {
        return;
    }

    /// <summary>
    /// Does the same copy-and-return on ix, which is 16 bytes wide.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe Implem.ix* ccq(Implem.ix* self, Implem.ix* parOther)
    {
        memmove_s((void*)self, 16U, (void*)parOther, 16U);
        return self;
    }

    /// <summary>
    /// Does the same 48-byte copy-and-return on iy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe Implem.iy* ccr(Implem.iy* self, Implem.iy* parOther)
    {
        memmove_s((void*)self, 48U, (void*)parOther, 48U);
        return self;
    }

    /// <summary>
    /// Does the same 48-byte copy-and-return on iz.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe Implem.iz* ccs(Implem.iz* self, Implem.iz* parOther)
    {
        memmove_s((void*)self, 48U, (void*)parOther, 48U);
        return self;
    }

    internal static unsafe void cct(fv* self)
    {
        return;
    }

    internal static unsafe void ccu(fw* self)
    {
        return;
    }

    /// <summary>
    /// Returns the enum's underlying numeric value unchanged. There is no range check, so any
    /// FORMAT value, named or not, passes straight through.
    /// </summary>
    internal static uint ccv(FORMAT parOriginalVal)
    {
        return (uint)parOriginalVal;
    }

    /// <summary>
    /// Runs a linear search over anims and returns the first animation whose Name equals name by
    /// ordinal string equality. With duplicate names the earliest wins. An empty list or no match
    /// gives null.
    /// </summary>
    internal static DortaLor.Animation cdc(System.Collections.Generic.List<DortaLor.Animation> anims, string name)
    {
        foreach (var animation in anims)
        {
            if (animation.Name == name)
            {
                return animation;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true only when the native text-key block holds the same keys that dgl accepts from
    /// the managed list. The counts must be equal first. Then each accepted managed key needs a
    /// native entry with an equal track byte, a timestamp and length each within about 0.0001, and
    /// an identical name.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] internal static unsafe bool cdd(ls.wb* textKeys, System.Collections.Generic.List<DortaLor.AnimationTextKey> mtextKeys)
    {
        // The first pass counts the managed keys whose event type dgl accepts. That count drives
        // the size check and bounds the native search below.
        uint customCount = 0;
        foreach (var key in mtextKeys)
        {
            if (dgl((ls.TextKeyType)key.Properties.GetEventType()))
            {
                customCount += 1U;
            }
        }

        // The int at byte 12 of textKeys is compared as the native entry count. A mismatch returns
        // false before any entry is read.
        if ((int)customCount != *(int*)((byte*)textKeys + 12))
        {
            return false;
        }

        // In the second pass, each accepted key must find its own match, and the first key without
        // one returns false. Matches are not marked as used, so two identical managed keys can
        // both match one native entry.
        foreach (var key in mtextKeys)
        {
            if (dgl((ls.TextKeyType)key.Properties.GetEventType()))
            {
                bool found = false;
                // The int at byte 4 holds the address of the first entry. Entries are 16 bytes
                // apart, so entry 3 starts 48 bytes past that address.
                int* entries = (int*)((byte*)textKeys + 4);
                // The loop ends as soon as found is set, so no entries after the first match are
                // examined.
                for (uint index = 0U; index < customCount && !found; index++)
                {
                    ls.ActionTemplate.SimpleTextKey* entry = (ls.ActionTemplate.SimpleTextKey*)(*entries + (int)(index * 16U));
                    // In each entry, byte 12 is compared with the track, the float at byte 4 with
                    // the timestamp, and the float at byte 8 with the length.
                    if (*((byte*)entry + 12) == key.m_Track)
                    {
                        float timeStamp = key.m_TimeStamp;
                        // Exact float equality is not required. For example, a native 1.50003 and
                        // a managed 1.5 differ by 0.00003, which is under the tolerance, so they
                        // match.
                        if (System.Math.Abs(*(float*)((byte*)entry + 4) - timeStamp) < 9.999999747378752E-05)
                        {
                            float length = key.m_Length;
                            if (System.Math.Abs(*(float*)((byte*)entry + 8) - length) < 9.999999747378752E-05)
                            {
                                // Both names are compared as zero-terminated byte strings. One
                                // comes from the managed name through MStringConverter, the other
                                // from the entry through dgz.
                                sbyte* expected = new AlnoTix.MStringConverter(key.m_Name).GetChar();
                                sbyte* actual = dgz((ls.FixedString*)entry);
                                // Walks both strings while their bytes agree. A shared zero byte
                                // means equal content and length. Any differing byte leaves the
                                // loop with found still false; for example, "Hit" against "Hits"
                                // stops at the zero facing 's'.
                                while (*actual == *expected)
                                {
                                    if (*actual == 0)
                                    {
                                        found = true;
                                        break;
                                    }

                                    actual++;
                                    expected++;
                                }
                            }
                        }
                    }
                }

                if (!found)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The FixedString sits 4 bytes into wd, and the Bone sits at byte 8.
    /// </summary>
    internal static unsafe ls.FixedString* cde(ls.wd* self)
    {
        return (ls.FixedString*)((byte*)self + 4);
    }

    internal static unsafe ls.ActionMap.Bone* cdf(ls.wd* self)
    {
        return (ls.ActionMap.Bone*)((byte*)self + 8);
    }

    /// <summary>
    /// we keeps its element count at byte 8, and its element base address in the int at byte 0 (see
    /// cdh).
    /// </summary>
    internal static unsafe uint cdg(ls.we* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    /// <summary>
    /// The element address is the stored base plus uiIndex × 16. Nothing checks uiIndex against
    /// cdg's count, so the caller keeps it below that count.
    /// </summary>
    internal static unsafe ls.ActionTemplate.SimpleTextKey* cdh(ls.we* self, uint uiIndex)
    {
        return (ls.ActionTemplate.SimpleTextKey*)(*(int*)self + (int)(uiIndex * 16U));
    }

    /// <summary>
    /// wi uses the same layout as we: the count at byte 8 and the base address at byte 0.
    /// </summary>
    internal static unsafe uint cdk(ls.wi* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    /// <summary>
    /// Elements are 4 bytes wide, so index 5 resolves to base + 20.
    /// </summary>
    internal static unsafe int* cdl(ls.wi* self, uint uiIndex)
    {
        return (int*)(*(int*)self + (int)(uiIndex * 4U));
    }

    /// <summary>
    /// wk keeps its count at byte 16 and its base address at byte 8, unlike the other arrays here,
    /// which use 8 and 0.
    /// </summary>
    internal static unsafe uint cdp(ls.wk* self)
    {
        return (uint)(*(int*)((byte*)self + 16));
    }

    internal static unsafe ls.ActionTemplate** cdq(ls.wk* self, uint uiIndex)
    {
        return (ls.ActionTemplate**)(*(int*)((byte*)self + 8) + (int)(uiIndex * 4U));
    }

    /// <summary>
    /// Sets up wi's header: the base address at byte 0, uiInitialSize at byte 4, and a count of 0
    /// at byte 8. A nonzero size asks dge for uiInitialSize × 4 bytes, so size 10 asks for 40. A
    /// size of zero stores 0 as the base without calling dge.
    /// </summary>
    internal static unsafe ls.wi* cdw(ls.wi* self, uint uiInitialSize)
    {
        if (uiInitialSize > 0U)
        {
            *(int*)self = (int)dge(dgg(), uiInitialSize << 2);
        }
        else
        {
            *(int*)self = 0;
        }

        *(int*)((byte*)self + 4) = (int)uiInitialSize;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Hands the stored base address to dgf, then zeroes it. The fields at bytes 4 and 8 keep their
    /// values.
    /// </summary>
    internal static unsafe void cdx(ls.wi* self)
    {
        void* data = (void*)(*(int*)self);
        dgf(dgg(), data);
        *(int*)self = 0;
    }

    /// <summary>
    /// Passes pArray straight to dgf together with dgg()'s result, the same pair the other array
    /// helpers use.
    /// </summary>
    internal static unsafe void cdz(void* pArray)
    {
        dgf(dgg(), pArray);
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    internal static unsafe ls.ActionTemplate* cea()
    {
        return null;
    }

    /// <summary>
    /// The shift by 2 turns an element count into a byte count. uint arithmetic wraps by default,
    /// so counts of 1073741824 or more give a smaller byte count.
    /// </summary>
    internal static unsafe int* ceb(uint uiNumElements)
    {
        return (int*)dge(dgg(), uiNumElements << 2);
    }

    internal static unsafe void cec(void* pArray)
    {
        dgf(dgg(), pArray);
    }

    /// <summary>
    /// Computes the same byte count as ceb, typed as an array of ActionTemplate pointers.
    /// </summary>
    internal static unsafe ls.ActionTemplate** ced(uint uiNumElements)
    {
        return (ls.ActionTemplate**)dge(dgg(), uiNumElements << 2);
    }

    /// <summary>
    /// Performs the same first-match search by Name as cdc, and returns null when no animation
    /// matches.
    /// </summary>
    internal static DortaLor.Animation cee(System.Collections.Generic.List<DortaLor.Animation> anims, string name)
    {
        foreach (var animation in anims)
        {
            if (animation.Name == name)
            {
                return animation;
            }
        }

        return null;
    }

    /// <summary>
    /// oc keeps its count at byte 8. ceg reads the int at byte 0 as the base of a pointer array.
    /// </summary>
    internal static unsafe uint cef(ls.oc* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    internal static unsafe osi.BaseOsirisObject** ceg(ls.oc* self)
    {
        return (osi.BaseOsirisObject**)*(int*)self;
    }

    /// <summary>
    /// The result points 40 bytes into the manager itself, so it remains valid only as long as that
    /// manager does.
    /// </summary>
    internal static unsafe ls.le* ceh(osi.OsirisManager* self)
    {
        return (ls.le*)((byte*)self + 40);
    }

    /// <summary>
    /// Writes parX at byte 0 and parY at byte 4, then returns self.
    /// </summary>
    internal static unsafe fu* cby(fu* self, float parX, float parY)
    {
        *(float*)self = parX;
        *(float*)((byte*)self + 4) = parY;
        return self;
    }

    /// <summary>
    /// Reads parLeft as 16 floats in row-major order and parRight as 4 floats. Each output element
    /// i is the dot product of row i (elements 4i to 4i+3) with the vector, summed in double and
    /// rounded once to float. With the identity layout built by cfe, the output equals parRight.
    /// </summary>
    internal static unsafe dq* bzm(dq* self, dv* parLeft, dq* parRight)
    {
        float* result = (float*)self;
        float* left = (float*)parLeft;
        float* right = (float*)parRight;
        // These zero writes happen before any input is read, so self must not share memory with
        // parLeft or parRight.
        result[3] = 0f;
        result[2] = 0f;
        result[1] = 0f;
        result[0] = 0f;
        result[0] = (float)((double)left[0] * right[0] + (double)left[1] * right[1] + (double)left[2] * right[2] + (double)left[3] * right[3]);
        result[1] = (float)((double)left[4] * right[0] + (double)left[5] * right[1] + (double)left[6] * right[2] + (double)left[7] * right[3]);
        result[2] = (float)((double)left[8] * right[0] + (double)left[9] * right[1] + (double)left[10] * right[2] + (double)left[11] * right[3]);
        result[3] = (float)((double)left[12] * right[0] + (double)left[13] * right[1] + (double)left[14] * right[2] + (double)left[15] * right[3]);
        return self;
    }

    /// <summary>
    /// Divides all four floats in place. A zero divisor gives infinities or NaN under IEEE rules,
    /// not an exception.
    /// </summary>
    internal static unsafe dq* cei(Implem.dr* self, float parOther)
    {
        *(float*)self /= parOther;
        *(float*)((byte*)self + 4) /= parOther;
        *(float*)((byte*)self + 8) /= parOther;
        *(float*)((byte*)self + 12) /= parOther;
        return (dq*)self;
    }

    /// <summary>
    /// Returns the first float's address so callers can index the four components directly.
    /// </summary>
    internal static unsafe float* cej(Implem.dr* self)
    {
        return (float*)self;
    }

    internal static unsafe float* cek(dq* self)
    {
        return (float*)self;
    }

    internal static unsafe float* ffq(dq* self)
    {
        return (float*)self;
    }

    internal static unsafe float* cel(Implem.en* self)
    {
        return (float*)self;
    }

    /// <summary>
    /// Zeroes the four floats, highest offset first, and returns self.
    /// </summary>
    internal static unsafe dq* bzj(dq* self)
    {
        *(float*)((byte*)self + 12) = 0f;
        *(float*)((byte*)self + 8) = 0f;
        *(float*)((byte*)self + 4) = 0f;
        *(float*)self = 0f;
        return self;
    }

    /// <summary>
    /// Fills the description with fixed defaults: DirectX9 in the first int, false at byte 4, 640
    /// and 480 at bytes 8 and 12, two shorts at bytes 16 and 18, and ints at bytes 20 through 32.
    /// </summary>
    internal static unsafe rf.RenderFrameDesc* cbh(rf.RenderFrameDesc* self)
    {
        *(int*)self = (int)rf.RenderApi.DirectX9;
        *(bool*)((byte*)self + 4) = false;
        *(int*)((byte*)self + 8) = 640;
        *(int*)((byte*)self + 12) = 480;
        *(short*)((byte*)self + 16) = 1;
        *(short*)((byte*)self + 18) = 60;
        *(int*)((byte*)self + 20) = 32;
        *(int*)((byte*)self + 24) = 24;
        *(int*)((byte*)self + 28) = 8;
        *(int*)((byte*)self + 32) = 0;
        return self;
    }

    /// <summary>
    /// Computes the componentwise difference parL − parR over three floats; for example, (5,2,1) −
    /// (1,1,1) gives (4,1,0). parL is copied into self before parR is read.
    /// </summary>
    internal static unsafe ct* cen(ct* self, ct* parL, ct* parR)
    {
        *(float*)self = *(float*)parL;
        *(float*)((byte*)self + 4) = *(float*)((byte*)parL + 4);
        *(float*)((byte*)self + 8) = *(float*)((byte*)parL + 8);
        *(float*)self -= *(float*)parR;
        *(float*)((byte*)self + 4) -= *(float*)((byte*)parR + 4);
        *(float*)((byte*)self + 8) -= *(float*)((byte*)parR + 8);
        return self;
    }

    /// <summary>
    /// Copies parL, then divides each component by parR. A zero parR produces infinities or NaN.
    /// </summary>
    internal static unsafe ct* ceo(ct* self, ct* parL, float parR)
    {
        *(float*)self = *(float*)parL;
        *(float*)((byte*)self + 4) = *(float*)((byte*)parL + 4);
        *(float*)((byte*)self + 8) = *(float*)((byte*)parL + 8);
        *(float*)self /= parR;
        *(float*)((byte*)self + 4) /= parR;
        *(float*)((byte*)self + 8) /= parR;
        return self;
    }

    /// <summary>
    /// Copies parL, then scales each of the three components by parR.
    /// </summary>
    internal static unsafe ct* cep(ct* self, ct* parL, float parR)
    {
        *(float*)self = *(float*)parL;
        *(float*)((byte*)self + 4) = *(float*)((byte*)parL + 4);
        *(float*)((byte*)self + 8) = *(float*)((byte*)parL + 8);
        *(float*)self *= parR;
        *(float*)((byte*)self + 4) *= parR;
        *(float*)((byte*)self + 8) *= parR;
        return self;
    }

    /// <summary>
    /// Subtracts parOther from self in place and returns the same memory viewed as ct.
    /// </summary>
    internal static unsafe ct* ceq(Implem.dd* self, ct* parOther)
    {
        *(float*)self -= *(float*)parOther;
        *(float*)((byte*)self + 4) -= *(float*)((byte*)parOther + 4);
        *(float*)((byte*)self + 8) -= *(float*)((byte*)parOther + 8);
        return (ct*)self;
    }

    /// <summary>
    /// Scales self in place by parOther, with the same in-place pattern as ceq.
    /// </summary>
    internal static unsafe ct* cer(Implem.dd* self, float parOther)
    {
        *(float*)self *= parOther;
        *(float*)((byte*)self + 4) *= parOther;
        *(float*)((byte*)self + 8) *= parOther;
        return (ct*)self;
    }

    /// <summary>
    /// Divides self in place. Division by zero follows IEEE rules.
    /// </summary>
    internal static unsafe ct* ces(Implem.dd* self, float parOther)
    {
        *(float*)self /= parOther;
        *(float*)((byte*)self + 4) /= parOther;
        *(float*)((byte*)self + 8) /= parOther;
        return (ct*)self;
    }

    /// <summary>
    /// Byte offset is parIndex × 4; no bound is checked.
    /// </summary>
    internal static unsafe float* fff(Implem.dd* self, uint parIndex)
    {
        return (float*)((byte*)self + (int)(parIndex * 4U));
    }

    internal static unsafe float* ffg(Implem.dt* self, uint parIndex)
    {
        return (float*)((byte*)self + (int)(parIndex * 4U));
    }

    /// <summary>
    /// Copies row parRow of a row-major block with 3-wide rows into result. Row 2 starts at float
    /// 6, which is byte 24. The zeroing above is fully overwritten by the copy.
    /// </summary>
    internal static unsafe ct* cet(Implem.ds* self, ct* result, uint parRow)
    {
        *(float*)((byte*)result + 8) = 0f;
        *(float*)((byte*)result + 4) = 0f;
        *(float*)result = 0f;
        uint start = parRow * 3U;
        byte* row = (byte*)self + (int)(start * 4U);
        *(float*)result = *(float*)row;
        *(float*)((byte*)result + 4) = *(float*)(row + 4);
        *(float*)((byte*)result + 8) = *(float*)(row + 8);
        return result;
    }

    /// <summary>
    /// Does the reverse of cet: writes parRow's three floats into row parIndex, so index 1 fills
    /// floats 3 to 5.
    /// </summary>
    internal static unsafe void ceu(Implem.ds* self, ct* parRow, uint parIndex)
    {
        uint start = parIndex * 3U;
        byte* row = (byte*)self + (int)(start * 4U);
        *(float*)row = *(float*)parRow;
        *(float*)(row + 4) = *(float*)((byte*)parRow + 4);
        *(float*)(row + 8) = *(float*)((byte*)parRow + 8);
    }

    /// <summary>
    /// Copies the ints at bytes 0, 4 and 40, plus the 32 bytes from byte 8. Together these cover
    /// bytes 0 through 43 of the iterator.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe ls.Node.Iterator* cev(ls.Node.Iterator* self, ls.Node.Iterator* other)
    {
        *(int*)self = *(int*)other;
        *(int*)((byte*)self + 4) = *(int*)((byte*)other + 4);
        *(int*)((byte*)self + 40) = *(int*)((byte*)other + 40);
        memcpy_s((void*)((byte*)self + 8), 32U, (void*)((byte*)other + 8), 32U);
        return self;
    }

    /// <summary>
    /// Steps back 4 bytes from the Resource address to the start of the enclosing MaterialResource.
    /// A null input stays null and never becomes the address −4.
    /// </summary>
    internal static unsafe ls.MaterialResource* cex(ls.Resource* parOriginalType)
    {
        byte* result;
        if (null != parOriginalType)
        {
            result = (byte*)parOriginalType - 4;
        }
        else
        {
            result = null;
        }

        return (ls.MaterialResource*)result;
    }

    /// <summary>
    /// Forwards to memcpy_s and returns its status code unchanged.
    /// </summary>
    internal static unsafe int cey(void* dest, uint destSize, void* src, uint count)
    {
        return memcpy_s(dest, destSize, src, count);
    }

    /// <summary>
    /// Copies three floats into result and sets its fourth slot to 1. Reading into locals first
    /// keeps the result correct even when result overlaps self.
    /// </summary>
    internal static unsafe dq* cez(ct* self, dq* result)
    {
        float x = *(float*)self;
        float y = *(float*)((byte*)self + 4);
        float z = *(float*)((byte*)self + 8);
        *(float*)result = x;
        *(float*)((byte*)result + 4) = y;
        *(float*)((byte*)result + 8) = z;
        *(float*)((byte*)result + 12) = 1f;
        return result;
    }

    /// <summary>
    /// Writes parValue into all 16 floats, at byte offsets 0 to 60.
    /// </summary>
    internal static unsafe void cfa(Implem.en* self, float parValue)
    {
        uint index = 0U;
        do
        {
            *(float*)((byte*)self + (int)(index * 4U)) = parValue;
            index++;
        }
        while (index < 16U);
        return;
    }

    /// <summary>
    /// Sets all four floats to parInit and returns self.
    /// </summary>
    internal static unsafe dq* bzj(dq* self, float parInit)
    {
        *(float*)self = parInit;
        *(float*)((byte*)self + 4) = parInit;
        *(float*)((byte*)self + 8) = parInit;
        *(float*)((byte*)self + 12) = parInit;
        return self;
    }

    /// <summary>
    /// Returns the address of float parIndex of the 16-float block, without a bound check.
    /// </summary>
    internal static unsafe float* cfb(Implem.en* self, uint parIndex)
    {
        return (float*)((byte*)self + (int)(parIndex * 4U));
    }

    internal static unsafe float* ffp(Implem.dr* self)
    {
        return (float*)self;
    }

    internal static unsafe float* cfc(Implem.dr* self, uint parIndex)
    {
        return (float*)((byte*)self + (int)(parIndex * 4U));
    }

    /// <summary>
    /// Writes the four floats of parDiag onto the diagonal of a 4×4 block: byte offsets 0, 20, 40
    /// and 60, which are elements 0, 5, 10 and 15. The other twelve elements are left as they were.
    /// </summary>
    internal static unsafe void cfd(Implem.eg* self, dq* parDiag)
    {
        *(float*)self = *(float*)parDiag;
        *(float*)((byte*)self + 20) = *(float*)((byte*)parDiag + 4);
        *(float*)((byte*)self + 40) = *(float*)((byte*)parDiag + 8);
        *(float*)((byte*)self + 60) = *(float*)((byte*)parDiag + 12);
        return;
    }

    /// <summary>
    /// Zeroes all 16 floats, then sets elements 0, 5, 10 and 15 to 1, the identity layout under
    /// bzm's row-major reading. It returns the same pointer.
    /// </summary>
    internal static unsafe dv* cfe(dv* parMatrix)
    {
        uint index = 0U;
        do
        {
            *(float*)((byte*)parMatrix + (int)(index * 4U)) = 0f;
            index++;
        }
        while (index < 16U);
        *(float*)parMatrix = 1f;
        *(float*)((byte*)parMatrix + 20) = 1f;
        *(float*)((byte*)parMatrix + 40) = 1f;
        *(float*)((byte*)parMatrix + 60) = 1f;
        return parMatrix;
    }

    internal static unsafe Implem.en* can(Implem.en* self)
    {
        return self;
    }

    internal static unsafe Implem.eg* cao(Implem.eg* self)
    {
        return self;
    }

    internal static unsafe dv* cap(dv* self)
    {
        return self;
    }

    /// <summary>
    /// Returns true unless the float at byte 4 equals one of two sentinels: the smallest positive
    /// normal float or the largest finite float. The second test is done in double, and float's
    /// maximum widens to exactly that value.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] internal static unsafe bool cfg(ls.PickResult* self)
    {
        float distance = *(float*)((byte*)self + 4);
        return distance != 1.1754944E-38f && distance != 3.4028234663852886E+38;
    }

    internal static unsafe float cfh(ls.PickResult* self)
    {
        return *(float*)((byte*)self + 4);
    }

    /// <summary>
    /// Treats the PickResult as a FixedString at offset 0 and hands it to dea.
    /// </summary>
    internal static unsafe void cfi(ls.PickResult* self)
    {
        dea((ls.FixedString*)self);
    }

    /// <summary>
    /// Copies the FixedString part at offset 0 through dha, then copies the float at byte 4, and
    /// returns self.
    /// </summary>
    internal static unsafe ls.PickResult* cfj(ls.PickResult* self, ls.PickResult* other)
    {
        dha((ls.FixedString*)self, (ls.FixedString*)other);
        *(float*)((byte*)self + 4) = *(float*)((byte*)other + 4);
        return self;
    }

    /// <summary>
    /// ObjectDesc elements are 8 bytes wide, so index 3 is at base + 24.
    /// </summary>
    internal static unsafe ls.Visual.ObjectDesc* cfk(ls.yd* self, uint uiIndex)
    {
        return (ls.Visual.ObjectDesc*)(*(int*)self + (int)(uiIndex * 8U));
    }

    /// <summary>
    /// ne uses the same layout as wi: the count at byte 8 and the base address at byte 0.
    /// </summary>
    internal static unsafe uint cfm(ls.ne* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    internal static unsafe ls.RenderableObject** cfn(ls.ne* self, uint uiIndex)
    {
        return (ls.RenderableObject**)(*(int*)self + (int)(uiIndex * 4U));
    }

    /// <summary>
    /// Sets up ne's header exactly as cdw does for wi: the base address, uiInitialSize at byte 4,
    /// and a count of 0 at byte 8.
    /// </summary>
    internal static unsafe ls.ne* cfo(ls.ne* self, uint uiInitialSize)
    {
        if (uiInitialSize > 0U)
        {
            *(int*)self = (int)dge(dgg(), uiInitialSize << 2);
        }
        else
        {
            *(int*)self = 0;
        }

        *(int*)((byte*)self + 4) = (int)uiInitialSize;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Asks dge for uiNumElements × 4 bytes, one pointer slot per element.
    /// </summary>
    internal static unsafe ls.RenderableObject** cfp(uint uiNumElements)
    {
        return (ls.RenderableObject**)dge(dgg(), uiNumElements << 2);
    }

    internal static unsafe void cfr(void* pArray)
    {
        dgf(dgg(), pArray);
    }

    /// <summary>
    /// Releases ne's element block through dgf and then zeroes the stored base. The capacity and
    /// count fields keep their values.
    /// </summary>
    internal static unsafe void cfs(ls.ne* self)
    {
        void* data = (void*)(*(int*)self);
        dgf(dgg(), data);
        *(int*)self = 0;
    }

    /// <summary>
    /// Copies the first three floats of self into result; the fourth float is not read.
    /// </summary>
    internal static unsafe ct* cfv(dq* self, ct* result)
    {
        float x = *(float*)self;
        float y = *(float*)((byte*)self + 4);
        float z = *(float*)((byte*)self + 8);
        *(float*)result = x;
        *(float*)((byte*)result + 4) = y;
        *(float*)((byte*)result + 8) = z;
        return result;
    }

    /// <summary>
    /// Writes the translation into float indices 3, 7 and 11, the last column of rows 0 to 2 in the
    /// row-major layout bzm reads.
    /// </summary>
    internal static unsafe void cfx(dv* parMatrix, ct* parTranslation)
    {
        *(float*)((byte*)parMatrix + 12) = *(float*)parTranslation;
        *(float*)((byte*)parMatrix + 28) = *(float*)((byte*)parTranslation + 4);
        *(float*)((byte*)parMatrix + 44) = *(float*)((byte*)parTranslation + 8);
        return;
    }

    /// <summary>
    /// Passes the matrix as bzm's left operand, which yields matrix × vector. self must not share
    /// memory with either input.
    /// </summary>
    internal static unsafe dq* cfy(dq* self, dq* parVector, dv* parMatrix)
    {
        bzm(self, parMatrix, parVector);
        return self;
    }

    /// <summary>
    /// Indexes a row-major block with 3-wide rows: row 1, column 2 is index 5, at byte 20.
    /// </summary>
    internal static unsafe float* cga(Implem.ds* self, uint parRow, uint parCol)
    {
        return (float*)((byte*)self + (int)((parRow * 3U + parCol) * 4U));
    }

    /// <summary>
    /// Indexes with 4-wide rows, so row 2, column 3 is index 11, at byte 44.
    /// </summary>
    internal static unsafe void cgb(Implem.eg* self, uint parRow, uint parCol, float parValue)
    {
        *(float*)((byte*)self + (int)((parRow * 4U + parCol) * 4U)) = parValue;
        return;
    }

    /// <summary>
    /// Zeroes nine floats (36 bytes). If parInit is nonzero, it then sets indices 0, 4 and 8, the
    /// diagonal of the 3×3 block. Because −0 compares equal to 0, −0 also leaves the block all
    /// zero.
    /// </summary>
    internal static unsafe cs* bzn(cs* self, float parInit)
    {
        float* current;
        float* end = (float*)((byte*)self + 36);
        current = (float*)self;
        if ((float*)self != end)
        {
            do
            {
                *current = 0f;
                current++;
            }
            while (current != end);
        }

        if (0f != parInit)
        {
            *(float*)self = parInit;
            *(float*)((byte*)self + 16) = parInit;
            *(float*)((byte*)self + 32) = parInit;
        }

        return self;
    }

    /// <summary>
    /// Computes a 3×3 row-major product: result[3r+c] is the sum over k of left[3r+k] ×
    /// right[3k+c]. Each element is written right away, so self must not share memory with either
    /// input.
    /// </summary>
    internal static unsafe cs* cgc(cs* self, cs* parLeft, cs* parRight)
    {
        float* result = (float*)self;
        float* left = (float*)parLeft;
        float* right = (float*)parRight;
        result[0] = (float)((double)left[0] * right[0] + (double)left[1] * right[3] + (double)left[2] * right[6]);
        result[1] = (float)((double)left[0] * right[1] + (double)left[1] * right[4] + (double)left[2] * right[7]);
        result[2] = (float)((double)left[0] * right[2] + (double)left[1] * right[5] + (double)left[2] * right[8]);
        result[3] = (float)((double)left[3] * right[0] + (double)left[4] * right[3] + (double)left[5] * right[6]);
        result[4] = (float)((double)left[3] * right[1] + (double)left[4] * right[4] + (double)left[5] * right[7]);
        result[5] = (float)((double)left[3] * right[2] + (double)left[4] * right[5] + (double)left[5] * right[8]);
        result[6] = (float)((double)left[6] * right[0] + (double)left[7] * right[3] + (double)left[8] * right[6]);
        result[7] = (float)((double)left[6] * right[1] + (double)left[7] * right[4] + (double)left[8] * right[7]);
        result[8] = (float)((double)left[6] * right[2] + (double)left[7] * right[5] + (double)left[8] * right[8]);
        return self;
    }

    /// <summary>
    /// Fills all nine floats with parInit, unlike bzn, which sets only the diagonal.
    /// </summary>
    internal static unsafe Implem.ds* bzq(Implem.ds* self, float parInit)
    {
        float* current;
        float* end = (float*)((byte*)self + 36);
        current = (float*)self;
        if ((float*)self != end)
        {
            do
            {
                *current = parInit;
                current++;
            }
            while (current != end);
        }

        return self;
    }

    internal static unsafe float* ffe(Implem.dt* self)
    {
        return (float*)self;
    }

    /// <summary>
    /// Fills all nine floats of dt with parInit, the same way bzq does for ds.
    /// </summary>
    internal static unsafe Implem.dt* bzr(Implem.dt* self, float parInit)
    {
        float* current;
        float* end = (float*)((byte*)self + 36);
        current = (float*)self;
        if ((float*)self != end)
        {
            do
            {
                *current = parInit;
                current++;
            }
            while (current != end);
        }

        return self;
    }

    /// <summary>
    /// Copies *_Val into each float from _First up to but not including _Last. Equal pointers write
    /// nothing.
    /// </summary>
    internal static unsafe void cgd(float* _First, float* _Last, float* _Val)
    {
        for (float* current = _First; current != _Last; current++)
        {
            *current = *_Val;
        }

        return;
    }

    /// <summary>
    /// Reads the int stored at _It and returns it as a float address.
    /// </summary>
    internal static unsafe float* cge(float** _It)
    {
        return (float*)*(int*)_It;
    }

    /// <summary>
    /// Fills the same half-open range as cgd by advancing _First itself.
    /// </summary>
    internal static unsafe void cgf(float* _First, float* _Last, float* _Val)
    {
        while (_First != _Last)
        {
            *_First = *_Val;
            _First++;
        }

        return;
    }

    /// <summary>
    /// The tag parameter is not used, and the result matches the one-argument overload.
    /// </summary>
    internal static unsafe float* cge(float** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        return (float*)*(int*)_It;
    }

    /// <summary>
    /// Walks the tree depth-first. In each directory it appends the .gr2 paths, then the .lsm
    /// paths, then recurses into each subdirectory. Exceptions from the Directory calls propagate
    /// and end the walk, leaving any files already found in foundFiles.
    /// </summary>
    internal static void DirSearch(string sDir, System.Collections.Generic.List<string> foundFiles)
    {
        foreach (string text in System.IO.Directory.GetFiles(sDir, "*.gr2"))
        {
            foundFiles.Add(text);
        }
        foreach (string file in System.IO.Directory.GetFiles(sDir, "*.lsm"))
        {
            foundFiles.Add(file);
        }
        foreach (string text2 in System.IO.Directory.GetDirectories(sDir))
        {
            DirSearch(text2, foundFiles);
        }
    }

    /// <summary>
    /// Searches in pre-order: each node's Text is tested before its children, and the first match
    /// in tree order is returned, or null if none matches. name.Equals is ordinal and
    /// case-sensitive, and a null name throws.
    /// </summary>
    internal static System.Windows.Forms.TreeNode FindTreeNode(System.Windows.Forms.TreeNodeCollection nodes, string name)
    {
        foreach (object obj in nodes)
        {
            System.Windows.Forms.TreeNode treeNode = (System.Windows.Forms.TreeNode)obj;
            if (name.Equals(treeNode.Text))
            {
                return treeNode;
            }

            if (treeNode.Nodes != null)
            {
                System.Windows.Forms.TreeNode treeNode2 = FindTreeNode(treeNode.Nodes, name);
                if (treeNode2 != null)
                {
                    return treeNode2;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Copies the single byte of other into self and returns self.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] internal static unsafe ls.zk* cgg(ls.zk* self, ls.zk* other)
    {
        *(byte*)self = *(byte*)other;
        return self;
    }

    /// <summary>
    /// zm keeps its count at byte 8, and cgk reads 4-byte pointer slots from the base address at
    /// byte 0.
    /// </summary>
    internal static unsafe uint cgj(ls.zm* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    internal static unsafe ls.TextKeyEvent** cgk(ls.zm* self, uint uiIndex)
    {
        return (ls.TextKeyEvent**)(*(int*)self + (int)(uiIndex * 4U));
    }

    /// <summary>
    /// DataPack elements are 80 bytes wide, so index 2 is at base + 160.
    /// </summary>
    internal static unsafe ls.DataPack* cgn(ls.os* self, uint uiIndex)
    {
        return (ls.DataPack*)(*(int*)self + (int)(uiIndex * 80U));
    }

    /// <summary>
    /// nw keeps its count at byte 8 and its base address at byte 0.
    /// </summary>
    internal static unsafe uint cgo(ls.nw* self)
    {
        return (uint)(*(int*)((byte*)self + 8));
    }

    /// <summary>
    /// Path elements are 56 bytes wide, so index 3 is at base + 168.
    /// </summary>
    internal static unsafe ls.Path* cgp(ls.nw* self, uint uiIndex)
    {
        return (ls.Path*)(*(int*)self + (int)(uiIndex * 56U));
    }

    /// <summary>
    /// Runs chd on self first, and only then passes the address stored at byte 4 to dgf. chd
    /// therefore still sees that block before it is handed off.
    /// </summary>
    internal static unsafe void cgr(ls.zp* self)
    {
        chd(self);
        dgf(dgg(), (void*)*(int*)((byte*)self + 4));
        return;
    }
}
