/*
 * Static helpers that read and write fields of the engine's spline templates directly through
 * pointers, convert its fixed strings to characters, and allocate or free unmanaged memory with
 * Marshal's HGlobal calls. The pointers are passed through as given, and callers must pass live
 * structures.
 */
using System;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// Reads and writes of the engine's spline templates, node properties and shapes.
    /// </summary>
    internal static unsafe class Core
    {
        /// <summary>
        /// Allocated on the first call to GetShapeManager and returned on every later call.
        /// </summary>
        private static ls.ShapeManager* s_ShapeManager;

        internal static bool GetSplineLooping(ls.SplineTemplate* template)
        {
            return template->Looping;
        }

        internal static void SetSplineLooping(ls.SplineTemplate* template, bool looping)
        {
            template->Looping = looping;
        }

        internal static float GetSplineSpeed(ls.SplineTemplate* template)
        {
            return template->Speed;
        }

        internal static void SetSplineSpeed(ls.SplineTemplate* template, float speed)
        {
            template->Speed = speed;
        }

        internal static float GetSplineFOV(ls.SplineTemplate* template)
        {
            return template->FOV;
        }

        internal static void SetSplineFOV(ls.SplineTemplate* template, float fov)
        {
            template->FOV = fov;
        }

        /// <summary>
        /// Returns a pointer into the template itself, so it stays valid only as long as the
        /// template does.
        /// </summary>
        internal static ls.FixedString* GetSplineTarget(ls.SplineTemplate* template)
        {
            return &template->Target;
        }

        internal static void SetSplineTarget(ls.SplineTemplate* template, string target)
        {
            // Copies the text into newly allocated unmanaged ANSI memory; a null target is stored
            // as an empty string.
            template->Target.mData = (sbyte*)Marshal.StringToHGlobalAnsi(target ?? string.Empty);
        }

        /// <summary>
        /// The characters of the string; an empty string for an unset one.
        /// </summary>
        internal static char[] GetFixedStringChars(ls.FixedString* value)
        {
            // A null pointer or unset data gives an empty array instead of throwing.
            if (value == null || value->mData == null)
                return new char[0];
            // new string(sbyte*) reads bytes up to the first zero byte.
            return new string(value->mData).ToCharArray();
        }

        internal static void DestroySplineNodeProperties(ls.SplineNodeProperties* properties)
        {
            ls.SplineNodeProperties.Free(properties);
        }

        internal static void Delete(void* memory, uint size)
        {
            // Releases memory allocated with AllocHGlobal.
            Marshal.FreeHGlobal((IntPtr)memory);
        }

        internal static ls.ShapeManager* GetShapeManager()
        {
            if (s_ShapeManager == null)
                s_ShapeManager = (ls.ShapeManager*)Marshal.AllocHGlobal(sizeof(ls.ShapeManager));
            return s_ShapeManager;
        }

        internal static void DestroyShape(ls.ShapeManager* manager, ls.Shape* shape)
        {
            // Frees the shape's memory with FreeHGlobal.
            Marshal.FreeHGlobal((IntPtr)shape);
        }
    }
}
