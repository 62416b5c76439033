/*
 * An effect gathers phases, a color palette and track groups whose tracks hold the components, and
 * reads and writes all of them as one XML element. Load clears the current content, reads the
 * version attributes, the id and an optional level-of-details category, then rebuilds phases,
 * colors and track groups; phases and groups receive the effect itself when they are created. Save
 * writes the same parts back. Every component-based property is recomputed on each read by
 * flattening track groups into tracks into components, so callers get a fresh list, and changing
 * that list does not change the effect.
 */
namespace QuaroDex.DataLayer
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using System.Drawing;
	using QuaroDex.DataLayer.Module;
	using QuaroDex.DataLayer.Property.Definitions;
	using QuaroDex.DataLayer.Property;

	public class Effect
	{
		#region Constructors and finalizers

		/// <summary>
		/// Both definitions are required. Version starts at 0.0 and effect version at 1.0.0 until
		/// Load replaces them, and the module definition is later handed to each loaded track
		/// group.
		/// </summary>
		public Effect(PropertyDefinitionContainer propertyDefinitionContainer, ModuleDefinition moduleDefinition)
		{
			if (propertyDefinitionContainer == null)
				throw new ArgumentNullException("propertyDefinitionContainer");
			if (moduleDefinition == null)
				throw new ArgumentNullException("moduleDefinition");
			
			Version = new Version(0, 0);
			EffectVersion = new Version(1, 0, 0);
			PropertyDefinitionContainer = propertyDefinitionContainer;
			this.moduleDefinition = moduleDefinition;
		}

		#endregion

		#region Methods
		public Effect Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// Clearing first makes a second Load replace the content rather than add to it. A
			// missing version, effectversion or id attribute throws when its Value is read.
			Clear();
			Version = new Version(item.Attribute("version").Value);
			EffectVersion = new Version(item.Attribute("effectversion").Value); 
			Id = new Guid(item.Attribute("id").Value);
			var lodAttribute = item.Attribute("lodcategory");
			if (lodAttribute!=null)
			{
				// The category is resolved by id through the container's component definition. The
				// lodcategory attribute is optional, and when it is absent the category stays null
				// from Clear.
				LevelOfDetailsCategory = PropertyDefinitionContainer.ComponentDefinition.LevelsOfDetailsManager.FindCategory(new Guid(lodAttribute.Value));
			}

			item.Element("phases").Elements("object").ToList().ForEach(e => Phases.Add(new Phase(this).Load(e)));
			// Colors are stored as the signed decimal of Color.ToArgb, so opaque red is written
			// and read back as -65536.
			item.Element("colors").Elements("color").ToList().ForEach(e => Colors.Add(Color.FromArgb(int.Parse(e.Value))));
			// The object initializer sets both definitions before Load runs, so the group can use
			// them while it reads. Descendants finds trackgroup elements at any depth, including
			// those inside the trackgroups element.
			item.Descendants("trackgroup").ToList().ForEach(g => TrackGroups.Add(new TrackGroup(this){PropertyDefinitionContainer = PropertyDefinitionContainer, ModuleDefinition = moduleDefinition}.Load(g)));
		
			return this;
		}

		public XElement Save()
		{
			var trackGroupsElement = new XElement("trackgroups");
			TrackGroups.ForEach(g => trackGroupsElement.Add(g.Save()));
			var colorsElement = new XElement("colors");
			Colors.ForEach(c => colorsElement.Add(new XElement("color", c.ToArgb().ToString())));
			var phasesElement = new XElement("phases");
			Phases.ForEach(p => phasesElement.Add(p.Save()));
			
			// XElement skips null content, so the lodcategory attribute is written only when a
			// category is set.
			return new XElement("effect", new object[] { new XAttribute("version", Version), new XAttribute("effectversion", EffectVersion), new XAttribute("id", Id.ToString()), phasesElement, colorsElement, trackGroupsElement,
		LevelOfDetailsCategory != null?new XAttribute("lodcategory",LevelOfDetailsCategory.Id.ToString()):null});
		}

		public void Clear()
		{
			TrackGroups.Clear();
			Colors.Clear();
			Phases.Clear();
			LevelOfDetailsCategory = null;
		}
		#endregion

		#region Properties

		public Version Version { get; set; }

		public Version EffectVersion { get; set; }

		public List<TrackGroup> TrackGroups
		{
			get { return trackGroups; }
		}

		public List<Color> Colors
		{
			get { return colors; }
		}

		public List<Phase> Phases
		{
			get { return phases; }
		}

        public PropertyDefinitionContainer PropertyDefinitionContainer { get; set; }

		public Guid Id { get; set; }

		public LodCategory LevelOfDetailsCategory { get; set; }

		public float Duration
		{
			get
			{
				// DefaultIfEmpty yields one null when there are no components, which maps to 0
				// instead of letting Max throw. For example, components ending at 3.5 and 7 with
				// phases of 2 and 4 give max(7, 6) = 7.
				return Math.Max(Components.DefaultIfEmpty().Max((c) => c != null ? c.End : 0), Phases.Aggregate(0.0f, (seed, item) => seed + item.Duration));
			}
		}

		public List<Input> Inputs
		{
			get
			{
				// Input does not override equality, so Distinct removes only repeated references
				// to the same Input object.
				return Components
					.SelectMany(c => c.Properties.Properties.Values)
					.Where(p => p.Input != null)
					.Select(p => p.Input)
					.Distinct().ToList();
			}
		}

		public List<Component> Components
		{
			get
			{
				return TrackGroups.SelectMany(list => list.Tracks.SelectMany(track => track.Components)).ToList();
			}
		}

		public List<Component> NonMutedComponents
		{
			get
			{
				return TrackGroups.SelectMany(list => list.Tracks.Where(t => !t.Muted).SelectMany(track => track.Components)).ToList();
			}
		}

		public List<Component> NonMutedForPreviewComponents
		{
			get
			{
				// Keeps every track whose override is not Muted. ForceNonMutedForPreviewComponents
				// keeps only tracks whose override is Unmuted, and NonMutedComponents checks each
				// track's own Muted flag instead.
				return TrackGroups.SelectMany(list => list.Tracks.Where(t => t.MuteStateOverride != MuteStateOverride.Muted).SelectMany(track => track.Components)).ToList();
			}
		}

		public List<Component> ForceNonMutedForPreviewComponents
		{
			get
			{
				return TrackGroups.SelectMany(list => list.Tracks.Where(t => t.MuteStateOverride == MuteStateOverride.Unmuted).SelectMany(track => track.Components)).ToList();
			}
		}

		public string FreeTrackGroupId
		{
			get
			{
				// The search starts at the group count plus one and steps up until no group's Ids
				// contain the candidate. With two groups, one of which already has id 3, the
				// result is 4.
				var id = TrackGroups.Count + 1;
				while (TrackGroups.Any(tg => tg.Ids.Contains(id.ToString())))
					id++;
				return id.ToString();
			}
		}

		public int LastTrackGroupIndex
		{
			// Returns -1 when there are no track groups.
			get { return this.trackGroups.Count - 1; }
		}
		#endregion

		public TrackGroup FindTrackGroup(Track track)
		{
			// Relies on each track holding its own parent group, so the effect's lists are not
			// searched.
			return track.Parent;
		}

		#region Fields
		private readonly List<TrackGroup> trackGroups = new List<TrackGroup>();
		private readonly List<Color> colors = new List<Color>();
		private readonly List<Phase> phases = new List<Phase>();
		private readonly ModuleDefinition moduleDefinition;
		#endregion
	}
}
