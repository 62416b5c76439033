using System;
using BelraLor;
using BelraLor.Helpers;

namespace AlnoTix
{
    /// <summary>
    /// Angle conversions and the ray constructions the gizmo modes drag along. The shared ones are
    /// MathHelper's; RotateAboutAxis is the rotate mode's own.
    /// </summary>
    public static class Helpers
    {
        public static float Deg2Rad(float degrees)
        {
            return MathHelper.Deg2Rad(degrees);
        }

        public static float Rad2Deg(float radians)
        {
            return MathHelper.Rad2Deg(radians);
        }

        public static Vector3 Deg2Rad(Vector3 degrees)
        {
            return MathHelper.Deg2Rad(degrees);
        }

        public static Vector3 Rad2Deg(Vector3 radians)
        {
            return MathHelper.Rad2Deg(radians);
        }

        public static Vector3 TranslateOnAxis(Vector3 start, Vector3 axis, Vector3 origin, Vector3 direction)
        {
            return MathHelper.TranslateOnAxis(start, axis, origin, direction);
        }

        public static Vector3 TranslateOnPlane(Vector3 start, Vector3 normal, Vector3 origin, Vector3 direction)
        {
            return MathHelper.TranslateOnPlane(start, normal, origin, direction);
        }

        /// <summary>
        /// Angle in radians, measured from tangent towards bitangent, of the point where the ray
        /// meets the plane through center with normal axis; 0 when the ray runs parallel to it.
        /// </summary>
        public static float RotateAboutAxis(Vector3 center, Vector3 axis, Vector3 tangent, Vector3 bitangent, Vector3 origin, Vector3 direction)
        {
            double denom = axis.Dot(direction);
            if (Math.Abs(denom) < 1e-9)
                return 0.0f;
            double s = axis.Dot(center - origin) / denom;
            Vector3 v = origin + direction * (float)s - center;
            return (float)Math.Atan2(v.Dot(bitangent), v.Dot(tangent));
        }

        /// <summary>
        /// Reports an error on the error output, which the unattended build logs; also in the
        /// message panel when postMessage is set, and in a message box when showDialog is set and
        /// no unattended build is running.
        /// </summary>
        public static void Error(string message, bool postMessage = false, bool showDialog = false)
        {
            Console.Error.WriteLine(message);
            if (postMessage)
                ToolFramework.Instance.MessageService.PostErrorMessage(message);
            if (showDialog && !ToolFramework.Instance.BuildModeActive)
                System.Windows.Forms.MessageBox.Show(message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
