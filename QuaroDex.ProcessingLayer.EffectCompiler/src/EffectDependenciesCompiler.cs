/*
 * Builds a "region" element that lists each distinct Guid referenced by the effect's GUID-typed
 * properties. Compile walks the effect's non-muted components and picks their GuidPropertyType
 * properties. For each one it takes the first StringPropertyData, skips null or empty values and
 * parses the rest into Guids. It then adds one EffectDependencyCompiler result per distinct Guid
 * under the children element of a "root" node. One unparseable value aborts the whole compile with
 * an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using BelraLor.Helpers;


namespace QuaroDex.ProcessingLayer.EffectCompiler
{
	internal sealed class EffectDependenciesCompiler : BaseCompiler
	{
		private readonly Effect effect;

		private const string RegionTag = "region";
		private const string RootNodeName = "root";
		private const string ReferencesRegionName = "Dependencies";

		public EffectDependenciesCompiler(Effect effect) 
		{
			this.effect = effect;
		}

		public override XElement Compile()
		{
			var regionElement = new XElement(RegionTag, new XAttribute(IdTag, ReferencesRegionName));
			var rootNodeElement = new XElement(Tag, new XAttribute(IdTag, RootNodeName));
			var childrenItem = new XElement(ChildrenTag);
			rootNodeElement.Add(childrenItem);
			
			var idList = new List<Guid>();
			Guid id = default(Guid);
            string resourceName = null;

			// Muted components are left out, so their GUID references never become dependencies.
			var properties = effect.NonMutedComponents
            .SelectMany(component => component.Properties.PropertiesForCompilation.Values
                .Where(property => property.PropertyDefinition.PropertyType is GuidPropertyType));

            var values = properties
                .Select(property => property.PropertyData.OfType<StringPropertyData>().FirstOrDefault())
                .Where(data => !string.IsNullOrEmpty(data?.Value))
                .Select(data => data.Value);

			foreach (var value in values)
            {
                // A value is first tried in the resource-name-and-id form; only if that fails is
                // it parsed as a plain Guid string.
                if (!PropertyDataHelper.ParseResourceNameAndId(value, out resourceName, out id) && !Guid.TryParse(value, out id))
				{
					throw new ArgumentException(string.Format("Cannot parse guid from value: '{0}'", value));
			    }

				idList.Add(id);
			}

			// Duplicates collapse here, so a Guid referenced by several properties yields a single
			// dependency element.
			idList.Distinct().ToList().ForEach(guid => 
				{
					childrenItem.Add(new EffectDependencyCompiler(guid).Compile());
				});
						
			regionElement.Add(rootNodeElement);
			return regionElement;
		}
	}
}
