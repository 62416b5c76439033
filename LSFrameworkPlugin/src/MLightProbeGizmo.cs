/*
 * Entity gizmo that reports the light-probe gizmo type, a fixed visual ID and a display name, and
 * holds no managed resources of its own.
 */
using ls;
using AlnoTix;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DortaLor
{
	public class MLightProbeGizmo : MEntityGizmo
	{
		public static string GizmoVisualID => "cdeb1969-42b2-417e-8800-4c9e7e96494e";

		public MLightProbeGizmo(Entity entity)
			: base(entity)
		{
		}

		private void ReleaseManaged()
		{
		}

		public override void Hide()
		{
			base.Hide();
		}

        public override EGizmoType GizmoType => EGizmoType.eGizmoType_LightProbe;

        /// <summary>
        /// Returns the same identifier as the static GizmoVisualID.
        /// </summary>
        public override string VisualID => "cdeb1969-42b2-417e-8800-4c9e7e96494e";

        public override string Name => "LightProbe Gizmo";

        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block makes base cleanup run even if ReleaseManaged throws.
				try
				{
					ReleaseManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
