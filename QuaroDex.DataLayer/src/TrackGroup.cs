/*
 * Groups tracks of an effect so they can be named, muted, locked, saved and cloned together.
 * Group-level Muted and Locked read true only when every track has that flag, and setting either
 * one writes the value to each track. Load gives each new Track the group's
 * PropertyDefinitionContainer and ModuleDefinition, so both must be set on the group beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer
{
	public class TrackGroup
	{
		public readonly List<Track> Tracks = new List<Track>();
		public readonly Effect Effect;
		public readonly List<string> Ids = new List<string>();

		public TrackGroup(Effect effect)
		{
			if (effect == null)
			{
				throw new ArgumentNullException("effect");
			}

			Effect = effect;
		}

		public string Name { get; set; }
		public PropertyDefinitionContainer PropertyDefinitionContainer { get; set; }
		public ModuleDefinition ModuleDefinition { get; set; }
		public bool IsCollapsed { get; set; }
		/// <summary>
		/// All returns true for an empty list, so a group with no tracks reads as muted and locked.
		/// </summary>
		public bool Muted { get { return Tracks.All(t => t.Muted); } set { Tracks.ForEach(t => t.Muted = value); } }
        public bool MutedForPreview { get { return Tracks.All(t => t.MuteStateOverride == MuteStateOverride.Muted); } }
        public bool ForceNonMutedForPreview { get { return Tracks.All(t => t.MuteStateOverride == MuteStateOverride.Unmuted); } }
		public bool Locked { get { return Tracks.All(t => t.Locked); } set { Tracks.ForEach(t => t.Locked = value); } }
		public bool Selected { get; set; }
		public int Index { get { return Effect.TrackGroups.IndexOf(this); } }
		/// <summary>
		/// -1 when the group has no tracks.
		/// </summary>
		public int LastTrackIndex { get { return Tracks.Count - 1; } }

		public TrackGroup Load(XElement item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			Selected = false;

			Tracks.Clear();
			Name = item.Attribute("name").Value;
			item.Elements("track").ToList().ForEach(
				e =>
				Tracks.Add(new Track(this)
				{
					PropertyDefinitionContainer = PropertyDefinitionContainer,
					ModuleDefinition = ModuleDefinition,
				}.Load(e)));

			var idsItem = item.Element("ids");
			if (idsItem != null)
			{
				// Each id element's value attribute is appended to Ids; a missing attribute throws
				// NullReferenceException.
				idsItem.Elements("id").ToList().ForEach(id => Ids.Add(id.Attribute("value").Value));
			}

			return this;
		}

		public XElement Save()
		{
			var ids = new XElement("ids");
			// The ids element is added first, so it comes before the track elements in the output
			// even though it is filled later. With no ids, it is written empty.
			var trackGroup = new XElement("trackgroup", new XAttribute("name", Name), ids);

			Tracks.ForEach(t => trackGroup.Add(t.Save()));
			Ids.ForEach(id => ids.Add(new XElement("id", new XAttribute("value", id))));

			return trackGroup;
		}

		public TrackGroup Clone()
		{
			var clonedTrackGroup = new TrackGroup(Effect)
			{
				PropertyDefinitionContainer = PropertyDefinitionContainer,
				ModuleDefinition = ModuleDefinition,
				Name = Name
			};

			Tracks.ForEach(t =>
								{
									var clonedTrack = t.Clone();
									clonedTrack.Parent = clonedTrackGroup;
									clonedTrackGroup.Tracks.Add(clonedTrack);
								});

			// Copies the id strings, so the two groups' lists are independent afterward.
			clonedTrackGroup.Ids.AddRange(Ids);

			return clonedTrackGroup;
		}
	}
}
