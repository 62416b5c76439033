/*
 * Describes a kind of phase (name, color, default duration and play count, tooltip) and loads it
 * from, or saves it to, an XML "object" element. Load is strict. The three object attributes and
 * the data attributes id, name, color, initialduration and tooltip must be present and must parse,
 * or it throws FormatException; only initialplaycount may be left out. The object attributes are
 * kept as raw text and written back unchanged by Save. Color travels as a signed ARGB integer.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer
{
	public class PhaseDefinition
	{
		/// <summary>
		/// Raw text of the object element's attributes, kept only so that Save can write it back;
		/// each stays empty until Load succeeds.
		/// </summary>
		private string classAttributeValue;
		private string assemblyAttributeValue;
		private string classIdAttributeValue;

		public PhaseDefinition()
		{
			classAttributeValue = string.Empty;
			assemblyAttributeValue = string.Empty;
			classIdAttributeValue = string.Empty;

			// Load replaces every one of these defaults, except InitialPlayCount, which it
			// replaces only when that attribute is present.
			Name = "New phase";
			Color = Color.LightBlue;
			InitialDuration = 5;
			InitialPlayCount = 1;
			ToolTip = string.Empty;
		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public Color Color { get; set; }
		public float InitialDuration { get; set; }
		public int InitialPlayCount { get; set; }
		public string ToolTip { get; set; }

		public PhaseDefinition Load(XElement item)
		{
			// The three attributes are checked together; if any one is missing, nothing is read
			// and the outer else throws.
			if (item.Attribute("assembly") != null && item.Attribute("class") != null &&
				item.Attribute("classid") != null)
			{
				assemblyAttributeValue = item.Attribute("assembly").Value;
				classIdAttributeValue = item.Attribute("classid").Value;
				classAttributeValue = item.Attribute("class").Value;

				var dataElement = item.Element("data");
				if (dataElement != null)
				{
					if (dataElement.Attribute("id") != null)
					{
						// The Guid constructor throws FormatException itself when the text is not
						// a valid Guid.
						Id = new Guid(dataElement.Attribute("id").Value);
					}
					else
					{
						throw new FormatException(
							"Incorrect format of 'data' tag (phase definition). Attribute 'id' is necessary");
					}

					if (dataElement.Attribute("name") != null)
					{
						Name = dataElement.Attribute("name").Value;
					}
					else
					{
						throw new FormatException(
							"Incorrect format of 'data' tag (phase definition). Attribute 'name' is necessary");
					}

					if (dataElement.Attribute("color") != null)
					{
						int colorArgb;
						// This is the signed 32-bit value that Save writes with ToArgb, so opaque
						// colors are negative; opaque black, for example, is -16777216.
						if (int.TryParse(dataElement.Attribute("color").Value, out colorArgb))
						{
							Color = Color.FromArgb(colorArgb);
						}
						else
						{
							throw new FormatException(
								"Incorrect format of 'data' tag (phase definition). Attribute 'color' should be integer");
						}
					}
					else
					{
						throw new FormatException(
							"Incorrect format of 'data' tag (phase definition). Attribute 'color' is necessary");
					}

					if (dataElement.Attribute("initialduration") != null)
					{
						float initialDuration;
						// Parsed with the same GlobalizationHelper format that Save writes with,
						// so the saved text reads back to the same value.
						if (float.TryParse(dataElement.Attribute("initialduration").Value, NumberStyles.Float | NumberStyles.AllowThousands,
							GlobalizationHelper.NumberFormatInfo, out initialDuration))
						{
							InitialDuration = initialDuration;
						}
						else
						{
							throw new FormatException(
								"Incorrect format of 'data' tag (phase definition). Attribute 'initialduration' should be float");
						}
					}
					else
					{
						throw new FormatException(
							"Incorrect format of 'data' tag (phase definition). Attribute 'initialduration' is necessary");
					}

					if (dataElement.Attribute("initialplaycount") != null)
					{
						int initialPlayCount;
						// Parsed with the current culture, unlike initialduration. When the
						// attribute is missing, the earlier value stays, which is 1 on a new
						// instance.
						if (int.TryParse(dataElement.Attribute("initialplaycount").Value, out initialPlayCount))
						{
							InitialPlayCount = initialPlayCount;
						}
						else
						{
							throw new FormatException(
								"Incorrect format of 'data' tag (phase definition). Attribute 'initialplaycount' should be integer");
						}
					}
				}
				else
				{
					throw new FormatException(
						"Incorrect format of 'data' tag (phase definition). Attribute 'initialplaycount' is necessary");
				}
				// Only reached when a data element exists, because the branch above throws
				// otherwise.
				if (dataElement.Attribute("tooltip") != null)
				{
					ToolTip = dataElement.Attribute("tooltip").Value;
				}
				else
				{
					throw new FormatException(
						"Incorrect format of 'data' tag (phase definition). Attribute 'tooltip' is necessary");
				}
			}
			else
			{
				throw new FormatException(
					"Incorrect format of 'object' tag (phase). Attributes 'assembly', 'classid' and 'class' are necessary");
			}

			return this;
		}

		public XElement Save()
		{
			return new XElement("object",
				new XAttribute("class", classAttributeValue),
				new XAttribute("classid", classIdAttributeValue),
				new XAttribute("assembly", assemblyAttributeValue),

				new XElement("data",
					new XAttribute("id", Id.ToString()),
					new XAttribute("name", Name),
					new XAttribute("color", Color.ToArgb().ToString()),
					new XAttribute("initialduration", InitialDuration.ToString(GlobalizationHelper.NumberFormatInfo)),
					new XAttribute("initialplaycount", InitialPlayCount.ToString()),
					new XAttribute("tooltip", ToolTip)));
		}
	}
}
