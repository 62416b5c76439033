/*
 * Builds a "Properties" element with a children element holding one compiled element per property,
 * in list order. Each property's compiler comes from PropertyCompilerFactory, and properties for
 * which the factory returns null are skipped silently.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Property;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class PropertiesCompiler : BaseCompiler
	{
		private readonly DataLayer.Component component;
		private readonly List<DataLayer.Property.Property> properties;

		public PropertiesCompiler(DataLayer.Component component,
                                    List<DataLayer.Property.Property> properties)
			: base("Properties")
		{
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}

			// component is not null-checked here. It is handed to every property compiler, whose
			// Compile reads it.
			this.component = component;
			this.properties = properties;
		}

		public override XElement Compile()
		{
			var result = base.Compile();

			var childrenItem = new XElement(ChildrenTag);
				
			result.Add(childrenItem);

			properties.ForEach(property => 
					{
						var compiler = PropertyCompilerFactory.Create(property);
						
						if (compiler != null)
						{
							// Component must be set before Compile, because
							// PropertyCompiler.Compile reads the full name and the exposed modules
							// through it.
							compiler.Component = component;
							childrenItem.Add(compiler.Compile());
						}
						
					});
			return result;
		}
	}
}
