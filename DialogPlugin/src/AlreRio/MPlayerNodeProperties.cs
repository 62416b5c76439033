/*
 * Node properties for player dialog nodes, built on MSimpleTextNodeProperties. Three things differ
 * from the base: a copy made by Clone is forced into input transition mode, setting Speaker also
 * sets Owner to the same value, and attaching a property grid hides its TransitionMode row.
 * Serialization and disposal forward to the base.
 */
using System;
using System.ComponentModel;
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
	public class MPlayerNodeProperties : MSimpleTextNodeProperties
	{
		/// <summary>
		/// Clone uses this constructor, so every clone ends up in MODE_INPUT whatever mode the
		/// source had.
		/// </summary>
		protected MPlayerNodeProperties(MPlayerNodeProperties src) : base(src)
		{
			TransitionMode = ETransitionMode.MODE_INPUT;
		}

		protected MPlayerNodeProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// Only the setter is replaced; the getter is inherited. For example, setting Speaker to 3
		/// makes both Speaker and Owner 3.
		/// </summary>
		public override int Speaker
		{
			set
			{
				base.Speaker = value;
				this.Owner = value;
			}
		}

		public override object Clone()
		{
			return new MPlayerNodeProperties(this);
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		[Browsable(false)]
		public override System.Windows.Forms.Control ParentPropertyGrid
		{
			// The base assignment runs first so that m_PropertyGrid holds the new control. The
			// loop then walks from FirstProperty to RightBound and hides the first property named
			// TransitionMode, plus its parent row if it has one, then stops. If no such property
			// exists, nothing is hidden.
			set
			{
				base.ParentPropertyGrid = value;

				System.Windows.Forms.Control control = m_PropertyGrid;
				if (control != null)
				{
					PropertyGrid propertyGrid = (PropertyGrid)control;
					PropertyEnumerator propertyEnumerator = propertyGrid.FirstProperty;
					while (propertyEnumerator != propertyGrid.RightBound)
					{
						if (propertyEnumerator.Property.Name == "TransitionMode")
						{
							propertyGrid.ShowProperty(propertyEnumerator, false);
							if (propertyEnumerator.HasParent)
							{
								propertyGrid.ShowProperty(propertyEnumerator.Parent, false);
							}
							break;
						}
						propertyEnumerator.MoveNext();
					}
				}
			}
		}

		/// <summary>
		/// Local cleanup is empty; the finally block still makes sure the base disposes when
		/// disposing is true.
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
