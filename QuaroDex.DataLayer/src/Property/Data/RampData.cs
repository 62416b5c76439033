using QuaroDex.DataLayer.Property.Definitions;
using System;
using System.Xml.Linq;
using System.Drawing;
using BelraLor;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
    /// <summary>
    /// Immutable ramp keyframe value; subclasses must define equality and hashing.
    /// </summary>
    public abstract class RampPackedData
    {
        protected RampPackedData(float time)
        {
            this.time = time;
        }

        public float Time { get { return time; } }

        private float time;
    
        public abstract override bool Equals(Object obj);
        public abstract override int GetHashCode();
    }

    public class FloatRampPackedData : RampPackedData
    {
        protected FloatRampPackedData(float time) : base(time)
        {
        }

        public float Value { get; private set; }

        // Convert keyframe, which is widely used in the editor, to much optimized property-based ramp data
        public static RampPackedData Create(FloatKeyFrame floatKeyFrame)
        {
            return new FloatRampPackedData(floatKeyFrame.Time) { Value = floatKeyFrame.Value };
        }

        public override bool Equals(Object obj)
        {
            var equalResult = false;

            var dataInOtherFormat = obj as FloatRampPackedData;
            if (dataInOtherFormat != null)
            {
                // Exact float comparison; values differing by rounding are unequal.
                equalResult = Time == dataInOtherFormat.Time && Value == dataInOtherFormat.Value;
            }

            return equalResult;
        }

        public override int GetHashCode()
        {
            // Equal objects give equal products, so this hash stays consistent with Equals; all
            // keys with Time or Value zero share one hash.
            return (Time * Value).GetHashCode();
        }
    }

    public class SplineFloatRampPackedData : FloatRampPackedData
    {
        protected SplineFloatRampPackedData(float time) : base(time)
        {
        }

        public float StartTime { get; private set; }

        public float EndTime { get; private set; }

        public float A { get; private set; }
        public float B { get; private set; }
        public float C { get; private set; }
        public float D { get; private set; }

        /// <summary>
        /// Create spline data.
        /// 3rd degree - f(t) = a*t^3 + b*t^2 + c*t^1 + d
        /// - Calculate bezier start and end point (in ramp time space)
        /// - Calculate slopes
        /// - Calculate Polinomial coeffitients in (the ramp) Time space (not percentage!)
        /// </summary>
        /// <param name="startPercentage">percentage of bezier</param>
        /// <param name="endPercentage">percentace of bezier</param>
        /// <param name="a">spline start point</param>
        /// <param name="b">spline 1st control point. >> Pass Vector2.Zero if no spline exist << </param>
        /// <param name="c">spline 2nd control point. >> Pass Vector2.Zero if no spline exist << </param>
        /// <param name="d">spline end point</param>
        public static SplineFloatRampPackedData Create(float startPercentage, float endPercentage, 
            Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // Evaluates the segment ends and tangents on the bezier, with X as ramp time and Y as
            // value.
            var segmentStartPoint = MathHelper.EvaluateBezier(startPercentage, a, b, c, d);
            var segmentEndPoint = MathHelper.EvaluateBezier(endPercentage, a, b, c, d);
            var segmentStartSlope = MathHelper.EvaluateBezierDerivative(startPercentage, a, b, c, d);
            var segmentEndSlope = MathHelper.EvaluateBezierDerivative(endPercentage, a, b, c, d);

            // A zero X tangent would make the dt slope infinite below.
            if (segmentStartSlope.X == 0 || segmentEndSlope.X == 0)
            {
                throw new ApplicationException("Ramp should not be a vertical line");
            }

            // Despite its name this is the value change over the segment, while userTimeLenght is
            // its duration.
            var userTimeSpace = segmentEndPoint.Y - segmentStartPoint.Y;
            var userTimeLenght = segmentEndPoint.X - segmentStartPoint.X;

            //  Calculate time - dependent  polinomial coefficients for the current segment 
            var slopeStart = segmentStartSlope.Y / segmentStartSlope.X;
            var slopeEnd = segmentEndSlope.Y / segmentEndSlope.X;

            // Hermite cubic in local time t = time - StartTime with duration L, rise dy and end
            // slopes s0, s1: A = (s0 + s1 - 2dy/L)/L², B = (3dy/L - 2s0 - s1)/L. For L = 1, dy =
            // 1, s0 = s1 = 1 this gives A = 0, B = 0, C = 1, a straight line.
            var aCoeff = (float)(-2.0 * userTimeSpace / userTimeLenght + (slopeStart + slopeEnd)) / userTimeLenght / userTimeLenght;
            var bCoeff = (float)(3.0 * userTimeSpace / userTimeLenght - (2.0 * slopeStart + slopeEnd)) / userTimeLenght;
            var cCoeff = slopeStart;
            var dCoeff = segmentStartPoint.Y;
          
            // Time is set to the segment end, while StartTime and EndTime hold the bounds the
            // coefficients are defined over.
            return new SplineFloatRampPackedData(segmentEndPoint.X) { 
                StartTime = segmentStartPoint.X, 
                EndTime = segmentStartPoint.X + userTimeLenght, 
                A = aCoeff, B = bCoeff, C = cCoeff, D = dCoeff
            };
        }

        /// <summary>
        /// Derivative of the cubic, 3At² + 2Bt + C, at local time.
        /// </summary>
        public float GetSlope(float time)
        {
            var t = time - StartTime;
            return t * (3 * t * A + 2 * B) + C;
        }

        /// <summary>
        /// Compares only the spline bounds and coefficients, not Time or Value.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equalResult = false;
            var dataInOtherFormat = obj as SplineFloatRampPackedData;
            if (dataInOtherFormat != null)
            {
                equalResult = dataInOtherFormat.StartTime == StartTime && dataInOtherFormat.EndTime == EndTime && 
                    dataInOtherFormat.A == A && dataInOtherFormat.B == B && dataInOtherFormat.C == C && dataInOtherFormat.D == D;
            }
            return equalResult;
        }

        public override int GetHashCode()
        {
            // Hashes the raw float bits of fields that Equals compares, so equal objects hash
            // alike.
            return BitConverter.ToInt32(BitConverter.GetBytes(StartTime), 0) ^
                    BitConverter.ToInt32(BitConverter.GetBytes(A), 0) ^
                    BitConverter.ToInt32(BitConverter.GetBytes(D), 0);
        }
    }

    public class ColorRampPackedData : RampPackedData
    {
        protected ColorRampPackedData(float time) : base(time)
        {
        }

        private float alpha;

        public float Alpha
        {
            get
            {
                return alpha;
            }
            protected set
            {
                // Alpha stays in 0–255 to match the byte alpha channel of Color.
                if (value > 255.0f || value < 0.0f)
                {
                    throw new ArgumentOutOfRangeException("value", "value should be between 0.0f to 255.0f");
                }

                if (alpha != value || Color.A != (int)value)
                {
                    alpha = value;
                    // Alpha is copied into Color whenever it differs from the stored value or
                    // from Color's alpha channel; Color must be assigned first, as the factories
                    // do.
                    Color = Color.FromArgb((int)alpha, Color);
                }
            }
        }

        public Color Color { get; protected set; }

        // Convert keyframe, which is widely used in the editor, to much optimized property-based ramp data
        public static RampPackedData Create(ColorKeyFrame colorKeyFrame)
        {
            return new ColorRampPackedData(colorKeyFrame.Time)
            {
                Color = colorKeyFrame.ValueColor,
                Alpha = colorKeyFrame.ValueColor.A
            };
        }

        // Convert keyframe (which is widely used in the editor) to much optimized property-based ramp data
        // But use custom Time value
        // It's used for creating bezier color spline behind the free tangent spline. New 'color keys' (more exactly its data) have 'artificial' Time.
        public static RampPackedData Create(ColorKeyFrame colorKeyFrame, float time, float alphaValue)
        {
            return new ColorRampPackedData(time)
            {
                Color = colorKeyFrame.ValueColor,
                Alpha = alphaValue
            };
        }

        public override bool Equals(Object obj)
        {
            var equalResult = false;

            var dataInOtherFormat = obj as ColorRampPackedData;
            if (dataInOtherFormat != null)
            {
                equalResult = (dataInOtherFormat.Time == this.Time && dataInOtherFormat.Color == Color && dataInOtherFormat.Alpha == Alpha);
            }

            return equalResult;
        }

        public override int GetHashCode()
        {
            // Equal objects give equal results; the product is truncated to int, so times below 1
            // often collapse hashes.
            return (int)((Color.ToArgb() * Time));
        }
    }

    public class FreeTangentSplineColorRampPackedData : ColorRampPackedData
    {
        public float Percentage { get; private set; }

        private FreeTangentSplineColorRampPackedData(float time) : base(time)
        {
        }

        // Convert keyframe, which is widely used in the editor, to much optimized property-based ramp data
        // In case of 'free tangent'spline it adds 'bezier percentage'
        public static RampPackedData Create(ColorKeyFrame colorKeyFrame, float bezierPercentage)
        {
            return new FreeTangentSplineColorRampPackedData(colorKeyFrame.Time)
            {
                Color = colorKeyFrame.ValueColor,
                Alpha = colorKeyFrame.ValueColor.A,
                Percentage = bezierPercentage
            };
        }

        // Convert keyframe (which is widely used in the editor) to much optimized property-based ramp data
        // But use custom Time value
        // It's used for creating bezier color spline behind the free tangent spline. New 'color keys' (more exactly its data) have 'artificial' Time.
        public static RampPackedData Create(ColorKeyFrame colorKeyFrame, float time, float alphaValue, float bezierPercentage)
        {
            return new FreeTangentSplineColorRampPackedData(time)
            {
                Color = colorKeyFrame.ValueColor,
                Alpha = alphaValue,
                Percentage = bezierPercentage
            };
        }

        public override bool Equals(Object obj)
        {
            var equalResult = false;

            var dataInOtherFormat = obj as FreeTangentSplineColorRampPackedData;
            if (dataInOtherFormat != null)
            {
                // base.Equals also checks time, colour and alpha; a plain ColorRampPackedData
                // never equals this type from this side.
                equalResult = (dataInOtherFormat.Percentage == Percentage && base.Equals(obj));
            }

            return equalResult;
        }

        public override int GetHashCode()
        {
            // A zero percentage gives hash 0 for every colour and time.
            return (int)(base.GetHashCode() * 256 * Percentage);
        }
    }
}
