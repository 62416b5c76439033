/*
 * A level-of-details container stores a distance band and a list of float positions for one
 * platform, and reads and writes them as a lodcontainer element. Load checks for the platform id,
 * both distances and the positions element, then parses each position in document order. It throws
 * FormatException on any missing or unparsable value. Save formats every float with the same
 * GlobalizationHelper number format that Load parses with, so a saved container loads back to the
 * same values. Range is derived from the band on each read rather than stored.
 */
namespace QuaroDex.DataLayer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using BelraLor.Helpers;
	using System.Xml.Linq;

	public class LodContainer
    {
        #region Constructors and finalizers

        public LodContainer()
		{
            // The default band runs from 0 to 1000, so Range starts at 1000.
            MinimumDistance = 0.0f;
            MaximumDistance = 1000.0f;
		}
		#endregion

		#region Methods

        public LodContainer Load(XElement item)
        {
            var positionsElement = item.Element("positions");
            if ((item.Attribute("platformid") != null) && (item.Attribute("minimumdistance") != null) && (item.Attribute("maximumdistance") != null) && positionsElement != null)
            {
                float minimumDistance, maximumDistance;
                // Both distances are parsed before any property changes, so a bad distance leaves
                // the platform and band as they were.
                if (float.TryParse(item.Attribute("minimumdistance").Value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out minimumDistance) && float.TryParse(item.Attribute("maximumdistance").Value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out maximumDistance))
                {
                    PlatformId = new Guid(item.Attribute("platformid").Value);
                    MinimumDistance = minimumDistance;
                    MaximumDistance = maximumDistance;
                    // Positions are appended in document order. A position that lacks a value or
                    // holds text that is not a float throws, and any earlier positions stay added.
                    foreach (var positionElement in positionsElement.Elements("position"))
                    {
                        if (positionElement.Attribute("value") != null)
                        {
                            float position;
                            if (float.TryParse(positionElement.Attribute("value").Value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out position))
                            {
                                positions.Add(position); 
                            }
                            else
                            {
                                throw new FormatException("Incorrect format of 'position' tag. Type of 'value' attribute should be float");
                            }
                        }
                        else
                        {
                            throw new FormatException("Incorrect format of 'position' tag. Each tag should have attribute which called 'value'");
                        }
                    }
                }
                else
                {
                    throw new FormatException("Incorrect format of 'lodcontainer' tag. Type of 'minimumdistance' and 'maximumdistance' attributes should be float");
                }
            }
            else
            {
                throw new FormatException("Incorrect format of 'lodcontainer' tag. Attributes 'platformid', 'minimumdistance', 'maximumdistance' and inner tag 'positions' are necessary");
            }
            return this;
        }

        public XElement Save()
        {
            // Positions are written inside a positions element in list order, which is the layout
            // Load expects.
            return new XElement("lodcontainer", new object[]
                                                {
                                                    new XAttribute("platformid", PlatformId.ToString()),
                                                    new XAttribute("minimumdistance", MinimumDistance.ToString(GlobalizationHelper.NumberFormatInfo)),
													new XAttribute("maximumdistance", MaximumDistance.ToString(GlobalizationHelper.NumberFormatInfo)),
                                                    new XElement("positions", positions.Select(p => new XElement("position", new XAttribute("value", p.ToString(GlobalizationHelper.NumberFormatInfo)))).ToArray())
                                                });
        }
        #endregion

        #region Properties

        public Guid PlatformId { get; set; }

        public float MinimumDistance { get; set; }

        public float MaximumDistance { get; set; }

        /// <summary>
        /// Computed on each read with no ordering check. For example, a band from 10 to 250 gives
        /// 240, and a maximum below the minimum gives a negative range.
        /// </summary>
        public float Range {get { return MaximumDistance - MinimumDistance; }}

        public List<float> Positions
        {
            get { return positions;}
        }
        #endregion

        #region Fields
        /// <summary>
        /// Capacity 2 is only an initial size; the list grows as positions are added.
        /// </summary>
        private readonly List<float> positions = new List<float>(2); 
        #endregion
    }
}
