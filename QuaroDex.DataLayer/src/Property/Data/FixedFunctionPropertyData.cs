using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
	public enum FixedFunctionType
	{
		Linear,
		Quadratic,
		Sinusoidal
	}

	/// <summary>
	/// A function of normalised time drawn through control points. Control points are in 0..1 on
	/// both axes; Minimum and Maximum map their Y onto values. FunctionValues hold what the game
	/// evaluates: Linear gives the values at time 0 and 1, Quadratic the a, b, c of
	/// a*t*t + b*t + c, Sinusoidal the frequency, peak-to-peak amplitude and centre value.
	/// </summary>
	public class FixedFunctionPropertyData : PropertyData
	{
		/// <summary>
		/// Zoom steps of the graph; ScaleFactor indexes this table.
		/// </summary>
		public static float[] ScaleRatios = { 1.0f, 1.25f, 1.5f, 2.0f, 3.0f, 4.0f, 6.0f, 8.0f };

		private FixedFunctionType functionType;
		private float minimum;
		private float maximum = 1.0f;

		public FixedFunctionPropertyData(Property owner) : base(owner)
		{
			FunctionValues = new float[3];
			ControlPoints = new List<Vector2>();
			FunctionType = FixedFunctionType.Linear;
		}

		public int ScaleFactor;
		public float OffsetX;
		public float OffsetY;

		/// <summary>
		/// Setting a type puts the control points back to that type's default layout.
		/// </summary>
		public FixedFunctionType FunctionType
		{
			get { return functionType; }
			set
			{
				functionType = value;
				ControlPoints.Clear();
				ControlPoints.AddRange(GetDefaultControlPoints(value));
				RegenerateFunctionValues();
			}
		}

		public List<Vector2> ControlPoints { get; private set; }

		public float[] FunctionValues { get; private set; }

		/// <summary>
		/// Shift of a sinusoid as a fraction of its period, 0..1.
		/// </summary>
		public float Phase { get; set; }

		public float Minimum
		{
			get { return minimum; }
			set
			{
				minimum = value;
				RegenerateFunctionValues();
			}
		}

		public float Maximum
		{
			get { return maximum; }
			set
			{
				maximum = value;
				RegenerateFunctionValues();
			}
		}

		private static IEnumerable<Vector2> GetDefaultControlPoints(FixedFunctionType type)
		{
			switch (type)
			{
				case FixedFunctionType.Quadratic:
					return new[] { new Vector2(0, 0), new Vector2(0.5f, 1), new Vector2(1, 0) };
				case FixedFunctionType.Sinusoidal:
					return new[] { new Vector2(0, 0), new Vector2(0.5f, 1) };
				default:
					return new[] { new Vector2(0, 0), new Vector2(1, 1) };
			}
		}

		/// <summary>
		/// Recomputes FunctionValues from the control points, Minimum and Maximum.
		/// </summary>
		public void RegenerateFunctionValues()
		{
			var range = Maximum - Minimum;
			var x = ControlPoints.Select(cp => cp.X).ToArray();
			var v = ControlPoints.Select(cp => Minimum + cp.Y * range).ToArray();
			Array.Clear(FunctionValues, 0, FunctionValues.Length);
			switch (FunctionType)
			{
				case FixedFunctionType.Linear:
					if (ControlPoints.Count >= 2)
					{
						var slope = x[1] != x[0] ? (v[1] - v[0]) / (x[1] - x[0]) : 0.0f;
						FunctionValues[0] = v[0] - slope * x[0];
						FunctionValues[1] = FunctionValues[0] + slope;
					}
					break;
				case FixedFunctionType.Quadratic:
					if (ControlPoints.Count >= 3 && x[0] != x[1] && x[0] != x[2] && x[1] != x[2])
					{
						// Lagrange form of the parabola through the three points.
						float d0 = v[0] / ((x[0] - x[1]) * (x[0] - x[2]));
						float d1 = v[1] / ((x[1] - x[0]) * (x[1] - x[2]));
						float d2 = v[2] / ((x[2] - x[0]) * (x[2] - x[1]));
						FunctionValues[0] = d0 + d1 + d2;
						FunctionValues[1] = -(d0 * (x[1] + x[2]) + d1 * (x[0] + x[2]) + d2 * (x[0] + x[1]));
						FunctionValues[2] = d0 * x[1] * x[2] + d1 * x[0] * x[2] + d2 * x[0] * x[1];
					}
					break;
				case FixedFunctionType.Sinusoidal:
					if (ControlPoints.Count >= 2)
					{
						// ControlPoints[1].X is the period, clamped as the graph draws it.
						FunctionValues[0] = 1.0f / MathHelper.Clamp(x[1], 0.001f, 0.999f);
						FunctionValues[1] = Math.Abs(v[1] - v[0]);
						FunctionValues[2] = (v[0] + v[1]) / 2.0f;
					}
					break;
			}
		}

		public override PropertyData Clone(Property owner)
		{
			var data = new FixedFunctionPropertyData(owner)
			{
				IsExposed = IsExposed,
				ScaleFactor = ScaleFactor,
				OffsetX = OffsetX,
				OffsetY = OffsetY,
			};
			data.Load(SaveAsXElement());
			return data;
		}

		public override object Save()
		{
			return new object[]
			{
				new XAttribute("functiontype", FunctionType.ToString()),
				new XAttribute("minimum", Minimum.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("maximum", Maximum.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("phase", Phase.ToString(GlobalizationHelper.NumberFormatInfo)),
				ControlPoints.Select(cp => new XElement("controlpoint",
					new XAttribute("x", cp.X.ToString(GlobalizationHelper.NumberFormatInfo)),
					new XAttribute("y", cp.Y.ToString(GlobalizationHelper.NumberFormatInfo)))).ToArray()
			};
		}

		/// <summary>
		/// A 'datum' element holding this data, as Load reads it.
		/// </summary>
		public XElement SaveAsXElement()
		{
			return new XElement("datum", IsExposed ? new XAttribute("is_exposed", IsExposed.ToString()) : null, Save());
		}

		/// <summary>
		/// Attributes that are absent keep their current values; control points are replaced only
		/// when the element has some.
		/// </summary>
		public override PropertyData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("functiontype") != null)
				FunctionType = (FixedFunctionType)Enum.Parse(typeof(FixedFunctionType), item.Attribute("functiontype").Value, true);
			if (item.Attribute("minimum") != null)
				minimum = ParseFloat(item.Attribute("minimum").Value);
			if (item.Attribute("maximum") != null)
				maximum = ParseFloat(item.Attribute("maximum").Value);
			if (item.Attribute("phase") != null)
				Phase = ParseFloat(item.Attribute("phase").Value);
			var controlPoints = item.Elements("controlpoint").ToList();
			if (controlPoints.Count > 0)
			{
				ControlPoints.Clear();
				controlPoints.ForEach(e => ControlPoints.Add(new Vector2(ParseFloat(e.Attribute("x").Value), ParseFloat(e.Attribute("y").Value))));
			}
			if (item.Attribute("is_exposed") != null)
				IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
			RegenerateFunctionValues();
			return this;
		}

		private static float ParseFloat(string value)
		{
			return float.Parse(value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
		}

		public override bool Equals(object obj)
		{
			var data = obj as FixedFunctionPropertyData;
			return data != null && data.FunctionType == FunctionType && data.Minimum == Minimum && data.Maximum == Maximum
				&& data.Phase == Phase && data.ControlPoints.Count == ControlPoints.Count
				&& data.ControlPoints.Zip(ControlPoints, (a, b) => a.X == b.X && a.Y == b.Y).All(b => b);
		}

		public override int GetHashCode()
		{
			return (int)FunctionType ^ ControlPoints.Count;
		}
	}
}
