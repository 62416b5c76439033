/*
 * An input is a named, id-tagged value slot whose stored type class decides both its default value
 * and the property type it matches. Load checks and copies four attributes, and Save writes them
 * back unchanged. DefaultValue, InputType and IsCompatible all branch on the class name that
 * ClassNameHelper.GetOuterClassName returns for the stored type class.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer
{
	using QuaroDex.DataLayer.Property.Types;

	public class Input
    {
        #region Static
        
        /// <summary>
        /// Fixed id exposed read-only through TargetVisualId; nothing else in this class uses it.
        /// </summary>
        private static readonly Guid targetVisualId = new Guid("44CB2A1D-6F34-4685-9E48-FA5F96948D35");

        public static Guid TargetVisualId
        {
        	get { return targetVisualId; }
        }

		#endregion


		#region Constructors and finalizers

		/// <summary>
		/// A new input gets a fresh id and a placeholder name, but its type fields stay null until
		/// Load. Because XAttribute rejects a null value, Save needs Load to have run first.
		/// </summary>
		public Input()
		{
			Name = "New Input";
			Id = Guid.NewGuid();
		}

		#endregion


		#region Methods

		public Input Load(XElement item)
		{
			// All four attributes must be present, and only typeclass must also be non-empty. The
			// type fields are assigned before that check, so a rejected empty typeclass still
			// overwrites them.
			if (item.Attribute("typeclass") != null && item.Attribute("name") != null && item.Attribute("id") != null && item.Attribute("typeclassid") != null)
			{
				typeAttributeValue = item.Attribute("typeclass").Value;
				typeClassIdAttributeValue = item.Attribute("typeclassid").Value;
				if (typeAttributeValue != string.Empty)
				{
					Name = item.Attribute("name").Value;
					Id = new Guid(item.Attribute("id").Value);
				}
				else
				{
					throw new FormatException("Incorrect format of 'input' tag. 'typeclass' attribute could not be empty");
				}
			}
            else
			{
				throw new FormatException("Incorrect format of 'input' tag. Attributes 'typeclass', 'typeclassid', 'name' and 'id' are necessary");
			}
			return this;
		}

		public XElement Save()
		{
			return new XElement("input", new[]
			                             	{
			                             		new XAttribute("name", Name),
			                             		new XAttribute("id", Id.ToString()),
												new XAttribute("typeclass",typeAttributeValue),
												new XAttribute("typeclassid", typeClassIdAttributeValue)
			                             	});
		}
		#endregion


		#region Properties

		public string Name { get; set; }

		public Guid Id { get; set; }

		#region For Serialization/Deserialization only
		private string typeAttributeValue;

		private string typeClassIdAttributeValue;
		#endregion


		public object DefaultValue
		{
			get 
			{
				object defaultValue = null;
				// Class names not listed here leave the result null. GuidProperty defaults to an
				// empty string rather than a Guid, and the vector and color ramp defaults are
				// zero-filled arrays of 3 and 4 floats.
				switch (ClassNameHelper.GetOuterClassName(typeAttributeValue))
				{
					case "Vector3Property":
						defaultValue = new float[] {0, 0, 0};
						break;
					case "FloatProperty":
						defaultValue = 0.0f;
						break;
					case "StringProperty":
					case "FixedStringProperty":
					case "GuidProperty":
						defaultValue = string.Empty;
						break;
					case "IntegerProperty":
						defaultValue = 0;
						break;
					case "ColorRampProperty":
						defaultValue = new float[] { 0, 0, 0, 0 };
						break;
				}
				return defaultValue;
			}
		}

		public Type InputType
		{
			get 
			{ 
				// Class names outside the seven cases fall back to typeof(object), which
				// IsCompatible matches only against a property type of object.
				var result = typeof(Object);
				switch (ClassNameHelper.GetOuterClassName(typeAttributeValue))
				{
					case "Vector3Property":
						result = typeof(Vector3Property);
						break;
					case "FloatProperty":
						result = typeof(FloatProperty);
						break;
					case "StringProperty":
						result = typeof(StringProperty);
						break;
					case "FixedStringProperty":
						result = typeof(FixedStringProperty);
						break;
					case "GuidProperty":
						result = typeof(GuidProperty);
						break;
					case "IntegerProperty":
						result = typeof(IntegerProperty);
						break;
					case "ColorRampProperty":
						result = typeof(ColorRampProperty);
						break;
				}
				return result;
			}
		}

		public bool IsCompatible(Type propertyType)
		{
			if (InputType == propertyType)
				return true;
			// This is the only cross-type match: a FloatProperty input also fits a
			// FloatRampProperty, and every other pair must be identical.
			if ((InputType == typeof(FloatProperty)) && (propertyType == typeof(FloatRampProperty)))
				return true;
			return false;
		}
		#endregion
    }
}
