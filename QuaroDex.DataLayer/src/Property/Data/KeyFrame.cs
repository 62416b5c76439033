using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// How a ramp channel joins its keys. The value is also the frame type byte that the compiler
	/// writes.
	/// </summary>
	public enum RampChannelType
	{
		Linear,
		Spline,
		FreeTangentSpline,
		Float,
		SplineFloat
	}

	/// <summary>
	/// One key of a ramp channel, saved as a 'keyframe' element. Time runs from 0 to 1.
	/// </summary>
	public abstract class KeyFrame
	{
		protected KeyFrame()
		{
			CanChangeTime = true;
		}

		public float Time { get; set; }

		public virtual float Value { get; set; }

		/// <summary>
		/// A tangent handle of a free tangent spline rather than a key.
		/// </summary>
		public bool IsControlPoint { get; set; }

		/// <summary>
		/// Not saved: a channel pins its first and last keys when it loads.
		/// </summary>
		public bool CanChangeTime { get; set; }

		public virtual XElement Save()
		{
			return new XElement("keyframe",
				new XAttribute("time", Time.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("value", Value.ToString(GlobalizationHelper.NumberFormatInfo)),
				IsControlPoint ? new XAttribute("controlpoint", IsControlPoint.ToString()) : null);
		}

		public virtual KeyFrame Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			Time = float.Parse(item.Attribute("time").Value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
			if (item.Attribute("value") != null)
				Value = float.Parse(item.Attribute("value").Value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
			IsControlPoint = item.Attribute("controlpoint") != null && bool.Parse(item.Attribute("controlpoint").Value);
			return this;
		}

		public KeyFrame Clone()
		{
			return (KeyFrame)MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			var keyFrame = obj as KeyFrame;
			return keyFrame != null && keyFrame.GetType() == GetType() && Time == keyFrame.Time && Value == keyFrame.Value && IsControlPoint == keyFrame.IsControlPoint;
		}

		public override int GetHashCode()
		{
			return Time.GetHashCode() ^ Value.GetHashCode();
		}

		public override string ToString()
		{
			return Time.ToString(GlobalizationHelper.NumberFormatInfo) + ":" + Value.ToString(GlobalizationHelper.NumberFormatInfo);
		}
	}

	public class FloatKeyFrame : KeyFrame
	{
	}

	/// <summary>
	/// Key of a colour ramp. Value is the alpha of ValueColor, from 0 to 255.
	/// </summary>
	public class ColorKeyFrame : KeyFrame
	{
		public ColorKeyFrame()
		{
			ValueColor = Color.White;
		}

		public Color ValueColor { get; set; }

		public override float Value
		{
			get { return ValueColor.A; }
			set { ValueColor = Color.FromArgb((int)MathHelper.Clamp(Math.Round(value), 0, 255), ValueColor); }
		}

		public override XElement Save()
		{
			var element = base.Save();
			element.Add(new XAttribute("color", ValueColor.ToArgb().ToString()));
			return element;
		}

		public override KeyFrame Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("color") != null)
				ValueColor = Color.FromArgb(int.Parse(item.Attribute("color").Value));
			return base.Load(item);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj) && ((ColorKeyFrame)obj).ValueColor.ToArgb() == ValueColor.ToArgb();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ ValueColor.ToArgb();
		}

		public override string ToString()
		{
			return base.ToString() + ":" + ValueColor.ToArgb();
		}
	}

	/// <summary>
	/// A sample of a Bezier ramp segment: time, curve parameter and slope there.
	/// </summary>
	public class BezierPoint
	{
		public BezierPoint(float x, float percentage, float slope)
		{
			X = x;
			Percentage = percentage;
			Slope = slope;
		}

		public float X { get; private set; }

		public float Percentage { get; private set; }

		public float Slope { get; private set; }
	}
}
