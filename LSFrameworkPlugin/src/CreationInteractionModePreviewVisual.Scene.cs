/*
 * Keeps the creation preview's visuals as a list of native pointers whose visibility follows
 * whether a scene is attached. It also holds, in unmanaged memory allocated by the constructor,
 * the preview colour and a world transform built from position, Euler angles and uniform scale.
 * Setting or adding visuals is tracked with a flag that records whether the preview material has
 * been applied; clearing resets it. ReleaseNativeResources must run once at the end: it hides and
 * destroys the visuals, then frees the four unmanaged blocks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ls;

namespace DortaLor
{
    /// <summary>
    /// The see-through copy of the next object that follows the creation mode's cursor: its
    /// visuals, drawn with the preview material in the preview colour, at the world transform,
    /// while attached to a scene.
    /// </summary>
    public partial class CreationInteractionModePreviewVisual
    {
        /// <summary>
        /// The attached visuals as raw pointers; the index returned by AddAttachedVisual is a
        /// position in this list.
        /// </summary>
        private readonly List<IntPtr> m_Visuals = new List<IntPtr>();
        /// <summary>
        /// True once the preview material has been applied to a non-empty set of visuals; reset
        /// whenever the list is cleared.
        /// </summary>
        private bool m_PreviewMaterialApplied;

        /// <summary>
        /// Allocates the arrays, the colour and the transform in unmanaged memory; the colour
        /// starts at all zeros.
        /// </summary>
        public unsafe CreationInteractionModePreviewVisual()
        {
            m_AttachedVisuals = (VisualArray*)Marshal.AllocHGlobal(sizeof(VisualArray));
            m_Effects = (EffectArray*)Marshal.AllocHGlobal(sizeof(EffectArray));
            m_PreviewMaterialColor = (Vector4f*)Marshal.AllocHGlobal(sizeof(Vector4f));
            *m_PreviewMaterialColor = new Vector4f();
            m_WorldTransform = (Matrix4x4f*)Marshal.AllocHGlobal(sizeof(Matrix4x4f));
            // Zero position and rotation with scale 1 give the identity matrix.
            SetWorldTransform(0, 0, 0, 0, 0, 0, 1);
        }

        public int AttachedVisualCount
        {
            get { return m_Visuals.Count; }
        }

        public bool PreviewMaterialApplied
        {
            get { return m_PreviewMaterialApplied; }
        }

        /// <summary>
        /// Replaces the attached visuals with this one; returns its index.
        /// </summary>
        public unsafe int SetAttachedVisual(Visual* visual, bool doCleanup)
        {
            // With doCleanup the old visuals are destroyed; without it they are only dropped from
            // the list and the caller keeps them.
            RemoveAllAttachedVisuals(doCleanup);
            return AddAttachedVisual(visual);
        }

        public unsafe int AddAttachedVisual(Visual* visual)
        {
            m_Visuals.Add((IntPtr)visual);
            // A new visual is visible only while a scene is attached.
            ls.Globals.Visual_SetVisible(visual, m_Scene != null);
            // Returns the new position, so the third visual added gets 2.
            return m_Visuals.Count - 1;
        }

        public unsafe bool IsAttachedToScene()
        {
            return m_Scene != null;
        }

        public unsafe void AttachToScene(Scene* scene)
        {
            m_Scene = scene;
            // Shows every attached visual; DetachFromScene hides them all again.
            foreach (IntPtr visual in m_Visuals)
                ls.Globals.Visual_SetVisible((Visual*)visual, true);
        }

        public unsafe void DetachFromScene()
        {
            m_Scene = null;
            foreach (IntPtr visual in m_Visuals)
                ls.Globals.Visual_SetVisible((Visual*)visual, false);
        }

        /// <summary>
        /// Places the preview: position, rotation in degrees about X, Y and Z, and a uniform
        /// scale (row-major, translation in the last row).
        /// </summary>
        public unsafe void SetWorldTransform(float x, float y, float z, float rotX, float rotY, float rotZ, float scale)
        {
            // Degrees are converted to radians: 90° becomes π/2.
            double a = rotX * Math.PI / 180.0, b = rotY * Math.PI / 180.0, c = rotZ * Math.PI / 180.0;
            float ca = (float)Math.Cos(a), sa = (float)Math.Sin(a);
            float cb = (float)Math.Cos(b), sb = (float)Math.Sin(b);
            float cc = (float)Math.Cos(c), sc = (float)Math.Sin(c);
            float* m = m_WorldTransform->m;
            // Rotation X, then Y, then Z, scaled.
            m[0] = cb * cc * scale; m[1] = cb * sc * scale; m[2] = -sb * scale; m[3] = 0;
            m[4] = (sa * sb * cc - ca * sc) * scale; m[5] = (sa * sb * sc + ca * cc) * scale; m[6] = sa * cb * scale; m[7] = 0;
            m[8] = (ca * sb * cc + sa * sc) * scale; m[9] = (ca * sb * sc - sa * cc) * scale; m[10] = ca * cb * scale; m[11] = 0;
            m[12] = x; m[13] = y; m[14] = z; m[15] = 1;
        }

        /// <summary>
        /// The colour of the preview material, channels from 0 to 255.
        /// </summary>
        public unsafe void SetPreviewMaterialColor(byte a, byte r, byte g, byte b)
        {
            // x, y, z and w take red, green, blue and alpha mapped from 0–255 to 0–1: 255 gives
            // 1.0 and 128 about 0.502.
            m_PreviewMaterialColor->x = r / 255.0f;
            m_PreviewMaterialColor->y = g / 255.0f;
            m_PreviewMaterialColor->z = b / 255.0f;
            m_PreviewMaterialColor->w = a / 255.0f;
            // Pushes the new colour to the visuals that are already attached.
            PatchAttachedVisualsPreviewMaterialColor();
        }

        private unsafe void ClearVisualArray(VisualArray* visuals, EffectArray* effects, bool doCleanup)
        {
            if (doCleanup)
            {
                // Destroys the visuals only when asked; the list and the material flag are reset
                // in either case, so the material is applied again to later visuals.
                foreach (IntPtr visual in m_Visuals)
                    ls.Globals.Visual_Destroy((Visual*)visual);
            }
            m_Visuals.Clear();
            m_PreviewMaterialApplied = false;
        }

        private unsafe void AddPreviewMaterialToVisualArray(VisualArray* visuals)
        {
            // The flag is set only if at least one visual is attached.
            m_PreviewMaterialApplied = m_Visuals.Count > 0;
        }

        private unsafe void PatchVisualArrayPreviewMaterial(VisualArray* visuals, Vector4f* color)
        {
            // The material is added only once until the list is cleared.
            if (!m_PreviewMaterialApplied)
                AddPreviewMaterialToVisualArray(visuals);
        }

        private unsafe void ReleaseNativeResources()
        {
            // The visuals are hidden before they are destroyed.
            DetachFromScene();
            ClearVisualArray(m_AttachedVisuals, m_Effects, true);
            Marshal.FreeHGlobal((IntPtr)m_AttachedVisuals);
            Marshal.FreeHGlobal((IntPtr)m_Effects);
            Marshal.FreeHGlobal((IntPtr)m_PreviewMaterialColor);
            Marshal.FreeHGlobal((IntPtr)m_WorldTransform);
            // The pointers are set to null after freeing; FreeHGlobal on a zero pointer does
            // nothing.
            m_AttachedVisuals = null;
            m_Effects = null;
            m_PreviewMaterialColor = null;
            m_WorldTransform = null;
        }
    }
}
