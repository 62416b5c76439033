/*
 * Holds one timed segment of an effect and saves it to, or loads it from, an XML "object" element
 * that has a nested "data" element. Timing is relative: a phase stores only its Duration, and
 * Start and End come from its position in the parent effect's Phases list. Load needs the parent's
 * PropertyDefinitionContainer to be set, because it looks up PhaseDefinition by DefinitionId
 * there.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer
{
	public class Phase
	{
		private Effect Parent { get; set; }

		public Phase(Effect effect)
		{
			Parent = effect;
			Class = string.Empty;
			Assembly = string.Empty;
		}

		public string Class { get; set; }
		public Guid ClassId { get; set; }
		public string Assembly { get; set; }
		public Guid Id { get; set; }
		public float Duration { get; set; }
		public int PlayCount { get; set; }
		public Guid DefinitionId { get; set; }
		public float Start { get { return End - Duration; } }
		/// <summary>
		/// Adds up the durations of the phases ahead of this one, compared by reference, then adds
		/// its own Duration. With durations 2, 3 and 5, the third phase ends at 10 and starts at 5.
		/// </summary>
		public float End { get { return Parent.Phases.TakeWhile(p => p != this).Sum(p => p.Duration) + Duration; } }
		public PhaseDefinition PhaseDefinition { get; set; }
		public bool IsSelected { get; set; }

		public static PhaseType ConvertStringToPhaseType(string phaseName)
		{
			var phaseType = PhaseType.LeadIn;

			// Matching ignores case and surrounding spaces, so " LOOP " gives Loop; any text that
			// matches no case stays LeadIn.
			switch (phaseName.ToLower().Trim())
			{
				case "lead in":
					phaseType = PhaseType.LeadIn;
					break;
				case "loop":
					phaseType = PhaseType.Loop;
					break;
				case "lead out":
					phaseType = PhaseType.LeadOut;
					break;
			}

			return phaseType;
		}
		
		public static string ConvertPhaseTypeToString(PhaseType phaseType)
		{
			string phaseTypeString = null;

			switch (phaseType)
			{
				case PhaseType.LeadIn:
					phaseTypeString = "Lead In";
					break;
				case PhaseType.Loop:
					phaseTypeString = "Loop";
					break;
				case PhaseType.LeadOut:
					phaseTypeString = "Lead Out";
					break;
			}

			// Null for any value outside the three enum members.
			return phaseTypeString;
		}

		public Phase Load(XElement item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			Class = item.Attribute("class").Value;
			ClassId = new Guid(item.Attribute("classid").Value);
			Assembly = item.Attribute("assembly").Value;

			Id = new Guid(item.Element("data").Attribute("id").Value);
			// Uses the same number format that Save writes with, so the duration round-trips.
			Duration = float.Parse(item.Element("data").Attribute("duration").Value, GlobalizationHelper.NumberFormatInfo);
			PlayCount = int.Parse(item.Element("data").Attribute("playcount").Value);
			DefinitionId = new Guid(item.Element("data").Attribute("definitionid").Value);

            // Null when no definition has the stored id; DefinitionId keeps its value either way.
            PhaseDefinition = Parent.PropertyDefinitionContainer.ComponentDefinition.PhaseDefinitions.FirstOrDefault(pd => pd.Id == DefinitionId);
			
			return this;
		}

		public XElement Save()
		{
			return new XElement("object",
				new XAttribute("class", Class),
				new XAttribute("classid", ClassId.ToString()),
				new XAttribute("assembly", Assembly),
				new XElement("data",
					new XAttribute("id", Id.ToString()),
					new XAttribute("duration", Duration.ToString(GlobalizationHelper.NumberFormatInfo)),
					new XAttribute("playcount", PlayCount.ToString()),
					new XAttribute("definitionid", DefinitionId.ToString())));
		}

		public enum PhaseType
		{
			LeadIn,
			Loop,
			LeadOut
		}
	}
}
