/*
 * Models one timeline track inside a track group: its name, its mute and lock flags, a mute state
 * override, and its components. Load builds components through the component definition reached
 * from PropertyDefinitionContainer, so that property must be set before Load. Elements whose class
 * has no registered factory are skipped. Clone returns a track with no parent, which the caller
 * must attach to a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer
{
	public class Track
	{
		private readonly List<Component> components = new List<Component>();

		public Track(TrackGroup parentGroup)
		{
			Parent = parentGroup;
		}
		public string Name { get; set; }
		public bool Muted { get; set; }
        public MuteStateOverride MuteStateOverride { get; set; }
		public bool Locked { get; set; }
		public bool Selected { get; set; }
		/// <summary>
		/// Position within the parent group's Tracks, or -1 when absent; Parent must not be null.
		/// </summary>
		public int Index { get { return Parent.Tracks.IndexOf(this); } }
		public List<Component> Components { get { return components; } }
		public PropertyDefinitionContainer PropertyDefinitionContainer { get; set; }
        public ModuleDefinition ModuleDefinition { get; set; }
		public TrackGroup Parent { get; set; }

		public Track Load(XElement item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

            // Selection is reset on load and is never saved.
            Components.Clear();
			Selected = false;

			Name = item.Attribute("name").Value;
			// bool.Parse accepts the "True"/"False" text that Save writes, in any letter case.
			Muted = bool.Parse(item.Attribute("muted").Value);
			Locked = bool.Parse(item.Attribute("locked").Value);

		    const string mutedForPreviewAttributeName = "mutedforpreview";

		    var attribute = item.Attribute(mutedForPreviewAttributeName);
            if (attribute != null)
            {
                // backwards-compatible loading
                var stateSetInProjectBeforeV11 = bool.Parse(attribute.Value);
                // When this attribute is present, it takes precedence over mutestateoverride.
                MuteStateOverride = stateSetInProjectBeforeV11 ? MuteStateOverride.Muted : MuteStateOverride.Normal;
            }
            else
            {
                var stateSetInProjectSinceV11 = item.Attribute("mutestateoverride");
                // Parsed by enum member name, which matches the ToString text that Save writes. An
                // unknown name makes Enum.Parse throw ArgumentException; a missing attribute means
                // Normal.
                MuteStateOverride = stateSetInProjectSinceV11 != null ? (MuteStateOverride)Enum.Parse(typeof(MuteStateOverride), stateSetInProjectSinceV11.Value) : MuteStateOverride.Normal;
            }

			// The results are discarded; a null result means that element was skipped.
			item.Elements("component").ToList().ForEach(e => CreateAndLoadComponent(e));

			return this;
		}

		private Component CreateComponent(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("Component name is null or empty");
			}

			var component = PropertyDefinitionContainer.ComponentDefinition.CreateComponent(name);
			component.Track = this;
			return component;
		}

		private Component CreateAndLoadComponent(XElement item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			var className = item.Attribute("class").Value;

			if (PropertyDefinitionContainer.ComponentDefinition.ContainsComponentFactory(className))
			{
				return CreateComponent(className).Load(item);
			}

			// No factory exists for this class name, so the element is skipped instead of failing
			// the whole load.
			return null;
		}

		public XElement Save()
		{
			var track = new XElement("track",
				new XAttribute("name", Name),
				new XAttribute("muted", Muted.ToString()),
				new XAttribute("locked", Locked.ToString()),
				new XAttribute("mutestateoverride", MuteStateOverride.ToString()));

			Components.ForEach(c => track.Add(c.Save()));

			return track;
		}

		public Track Clone()
		{
			// The clone starts without a parent; TrackGroup.Clone assigns one, which Index needs.
			var clonedTrack = new Track(null)
			{
				PropertyDefinitionContainer = PropertyDefinitionContainer,
				ModuleDefinition = ModuleDefinition,
				Name = Name,
				Muted = Muted,
				Locked = Locked
			};

			Components.ForEach(c => c.Clone().Track = clonedTrack);

			return clonedTrack;
		}
	}
}
