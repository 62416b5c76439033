// Stand-in for the native helpers of the material editor's preview (the engine's scene,
// atmosphere, light, camera and shader compiler): they keep what the editor sets and hand it
// back; nothing is rendered or compiled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace LSMaterialPlugin
{
    /// <summary>
    /// Engine helpers for the material preview, grouped in one static class; everything stored
    /// through Part stays in one dictionary shared by every caller.
    /// </summary>
    internal static unsafe class Module1
    {
        // engine objects that hang off another one (a scene's atmosphere, a visual's bound ...)
        private static readonly Dictionary<(IntPtr, Type), IntPtr> s_Parts = new Dictionary<(IntPtr, Type), IntPtr>();

        /// <summary>
        /// Returns the one block of type T that belongs to an owner, keyed by the owner's address
        /// and T. The first request allocates and zeroes it, and later requests return the same
        /// pointer, so values persist between calls. For example, CameraSetClipPlanes and
        /// CameraSetFieldOfView fill different fields of the same CameraLens.
        /// </summary>
        private static T* Part<T>(void* owner) where T : unmanaged
        {
            IntPtr part;
            if (!s_Parts.TryGetValue(((IntPtr)owner, typeof(T)), out part))
            {
                part = Marshal.AllocHGlobal(sizeof(T));
                *(T*)part = default(T);
                s_Parts[((IntPtr)owner, typeof(T))] = part;
            }
            return (T*)part;
        }

        internal static ls.Atmosphere* SceneAtmosphere(ls.Scene* scene)
        {
            return Part<ls.Atmosphere>(scene);
        }

        internal static ls.PostProcess* AtmospherePostProcess(ls.Atmosphere* atmosphere)
        {
            return Part<ls.PostProcess>(atmosphere);
        }

        internal static void SetPostProcessActive(ls.PostProcess* postProcess, bool active)
        {
            postProcess->Active = active;
        }

        internal static void SetPostProcessEnabled(ls.PostProcess* postProcess, bool enabled)
        {
            postProcess->Enabled = enabled;
        }

        /// <summary>
        /// The value is stored as the atmosphere's float part, so any other float stored for the
        /// same atmosphere would share this slot.
        /// </summary>
        internal static void SetAtmosphereValue(ls.Atmosphere* atmosphere, float value)
        {
            *Part<float>(atmosphere) = value;
        }

        internal static ls.DirLight* AtmosphereDirLight(ls.Atmosphere* atmosphere)
        {
            return Part<ls.DirLight>(atmosphere);
        }

        internal static void SetDirLightIntensity(ls.DirLight* light, float intensity)
        {
            light->Intensity = intensity;
        }

        internal static void SetDirLightAngle(ls.DirLight* light, float angle)
        {
            light->Angle = angle;
        }

        /// <summary>
        /// A null camera is ignored here and in the other camera setters.
        /// </summary>
        internal static void CameraSetSpeed(ls.CameraController* camera, float speed)
        {
            if (camera != null)
                camera->SetSpeed(speed);
        }

        private struct CameraLens
        {
            public float Near;
            public float Far;
            public float FieldOfView;
        }

        internal static void CameraSetClipPlanes(ls.CameraController* camera, float nearPlane, float farPlane)
        {
            if (camera != null)
            {
                Part<CameraLens>(camera)->Near = nearPlane;
                Part<CameraLens>(camera)->Far = farPlane;
            }
        }

        internal static void CameraSetFieldOfView(ls.CameraController* camera, float fieldOfView)
        {
            if (camera != null)
                Part<CameraLens>(camera)->FieldOfView = fieldOfView;
        }

        internal static void CameraLookAt(ls.CameraController* camera, ls.Vector3 position, ls.Vector3 target)
        {
            if (camera != null)
                camera->LookAt(position, target);
        }

        /// <summary>
        /// A fresh bound is zeroed, so a zero radius is raised to 1 before returning. Any later
        /// call that finds the radius set back to 0 raises it again.
        /// </summary>
        internal static ls.Bound* MoveableObjectBounds(ls.MoveableObject* moveableObject)
        {
            ls.Bound* bound = Part<ls.Bound>(moveableObject);
            if (bound->Radius == 0.0f)
                bound->Radius = 1.0f;
            return bound;
        }

        internal static float BoundsRadius(ls.Bound* bound)
        {
            return bound->Radius;
        }

        internal static float* BoundsCenter(ls.Bound* bound)
        {
            return bound->Center;
        }

        internal static ls.Visual* CreateVisual(ls.Scene* scene, string resourceId)
        {
            ls.Visual* visual = ls.Globals.Visual_Create(resourceId);
            ls.Globals.Visual_SetVisible(visual, false);
            return visual;
        }

        /// <summary>
        /// Frees every part keyed to this visual, such as its texture slot, before destroying it.
        /// The keys are copied with ToList because removing entries while enumerating the
        /// dictionary's own key collection would throw. Parts owned by scenes, atmospheres or
        /// cameras are not freed here.
        /// </summary>
        internal static void DestroyVisual(ls.Visual* visual)
        {
            if (visual == null)
                return;
            foreach (var key in s_Parts.Keys.Where(k => k.Item1 == (IntPtr)visual).ToList())
            {
                Marshal.FreeHGlobal(s_Parts[key]);
                s_Parts.Remove(key);
            }
            ls.Globals.Visual_Destroy(visual);
        }

        /// <summary>
        /// A null id stores zero; any other id stores its string hash code in the visual's IntPtr
        /// part.
        /// </summary>
        internal static void SetVisualTexture(ls.Visual* visual, string textureId)
        {
            *Part<IntPtr>(visual) = textureId == null ? IntPtr.Zero : (IntPtr)textureId.GetHashCode();
        }

        /// <summary>
        /// The statistics the shader compiler reports for a generated effect (vertex and fragment
        /// shader text): instructions are counted as statements, samplers as texture declarations.
        /// </summary>
        internal static void GetShaderStatistics(string effectCode, out int vsInstructions, out int psInstructions, out int vsSamplers, out int psSamplers)
        {
            // A null effect counts as empty text, so all four counts come out zero.
            string code = effectCode ?? string.Empty;
            int split = code.IndexOf("[Fragment shader]", StringComparison.Ordinal);
            // The vertex part is the text before the marker and the fragment part runs from the
            // marker to the end. Without a marker, everything counts as vertex code and the
            // fragment counts are zero. For example, "a;\nb;\n[Fragment shader]\nc;" gives 2
            // vertex and 1 fragment instructions.
            string vertex = split < 0 ? code : code.Substring(0, split);
            string pixel = split < 0 ? string.Empty : code.Substring(split);

            vsInstructions = CountStatements(vertex);
            psInstructions = CountStatements(pixel);
            vsSamplers = CountSamplers(vertex);
            psSamplers = CountSamplers(pixel);
        }

        private static int CountStatements(string code)
        {
            // A line counts once if it ends in a semicolon after trailing whitespace (including
            // '\r') is trimmed, and it does not start with # or //. Two statements on one line
            // therefore count as one.
            return code.Split('\n').Count(line => line.TrimEnd().EndsWith(";") && !line.TrimStart().StartsWith("#") && !line.TrimStart().StartsWith("//"));
        }

        private static int CountSamplers(string code)
        {
            // Multiline makes ^ match at each line start, so each declaration line counts once.
            // The \b excludes longer names: "uniform sampler2D tex;" matches, but "sampler2DShadow
            // s;" does not.
            return Regex.Matches(code, @"^\s*(uniform\s+)?(Texture2D|TextureCube|texture2d|texturecube|sampler2D|samplerCube)\b", RegexOptions.Multiline).Count;
        }
    }
}
