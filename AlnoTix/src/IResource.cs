using System;
using System.Runtime.InteropServices;

namespace AlnoTix
{
	/// <summary>
	/// Abstract editable resource whose identity is the Guid passed to EditableObject.
	/// </summary>
	public abstract class IResource : EditableObject
	{
		//! Creates a new Resource.
		public IResource(Guid id) : base(id) {}
	}
}
