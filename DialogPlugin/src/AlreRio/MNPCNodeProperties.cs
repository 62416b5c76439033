/*
 * Node properties for NPC dialog nodes that add no state or behaviour of their own. Every member
 * shown forwards to MSimpleTextNodeProperties, so structure checks, copying, serialization and
 * disposal all behave as in the base class.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace AlreRio
{
	using System;
	using System.Runtime.Serialization;

	using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
	using SortedCategoryAttribute = VisualHint.SmartPropertyGrid.SortedCategoryAttribute;
	using PropertyValueDisplayedAsAttribute = VisualHint.SmartPropertyGrid.PropertyValueDisplayedAsAttribute;
	using PropertyEnumerator = VisualHint.SmartPropertyGrid.PropertyEnumerator;

	[Serializable]
	public class MNPCNodeProperties : MSimpleTextNodeProperties
	{
		public override string EvaluateStructure()
		{
			return base.EvaluateStructure();
		}

		/// <summary>
		/// Copy constructor that Clone calls; all copying is done by the base constructor.
		/// </summary>
		protected MNPCNodeProperties(MNPCNodeProperties src) : base(src)
		{
		}

		/// <summary>
		/// Deserialization constructor that hands the stored data to the base, matching what
		/// GetObjectData writes through the base.
		/// </summary>
		protected MNPCNodeProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// Returns an MNPCNodeProperties rather than a base instance, so a cloned node keeps its
		/// NPC type.
		/// </summary>
		public override object Clone()
		{
			return new MNPCNodeProperties(this);
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// With disposing true, the empty local cleanup runs first and the finally block makes sure
		/// base disposal still runs if it throws; with false, only the base runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				base.Dispose(disposing);
			}
			else
				try
				{
					this.ReleaseResources();
				}
				finally
				{
					base.Dispose(true);
				}
		}
	}
}
