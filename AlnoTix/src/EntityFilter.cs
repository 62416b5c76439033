using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoTix
{
	/// <summary>
	/// Entity filter base class.
	/// </summary>
	public abstract class EntityFilter : EditableObjectFilter
	{
		#region Public Methods

		/// <summary>
		/// Filter an input Entity.
		/// </summary>
		/// <param name="obj">Object to filter.</param>
		/// <returns>Filtered result.</returns>
		public abstract Entity Filter(Entity obj);
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		protected EntityFilter(string name, string description, bool enabled, Image icon)
			: base(name, description, enabled, icon)
		{
		}

		protected EntityFilter()
		{
		}
		#endregion
	}
}
