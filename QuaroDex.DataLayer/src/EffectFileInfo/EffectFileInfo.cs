using System;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.EffectFileInfo
{
	/// <summary>
	/// One effect listed in an EffectFileInfoContainer, saved as an 'effect' element.
	/// </summary>
	public sealed class EffectFileInfo
	{
		public string EffectName { get; set; }

		public XElement Save()
		{
			return new XElement("effect", new XAttribute("name", EffectName));
		}

		public EffectFileInfo Load(XElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			EffectName = element.Attribute("name").Value;
			return this;
		}
	}
}
