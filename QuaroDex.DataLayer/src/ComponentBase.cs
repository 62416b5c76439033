using System;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property;

namespace QuaroDex.DataLayer
{
	/// <summary>
	/// Base class for component
	/// </summary>
	public abstract class ComponentBase
	{
		/// <summary>
		/// Name of component
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Properties of component
		/// </summary>
		public abstract PropertyContainer Properties { get;}
		// Module container
		protected readonly ModuleContainer moduleContainer;
		/// <summary>
		/// Collection of modules
		/// </summary>
		public ModuleContainer Modules
		{
			// Fixed when the instance is built; it is never replaced, only cleared or reloaded.
			get
			{
				return moduleContainer;
			}
		}
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="moduleDefinition"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public ComponentBase(ModuleDefinition moduleDefinition)
		{
			if (moduleDefinition == null)
			{
				throw new ArgumentNullException("moduleDefinition");
			}
			// The container gets a back reference to its owner, so it is built here for every
			// subclass.
			moduleContainer = new ModuleContainer(this, moduleDefinition);
		}
	}
}
