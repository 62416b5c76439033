/*
 * Turns a float channel's key frames into packed ramp data for a binary bank, and reads, writes,
 * compares and clones the channel. The base class picks one of three producers by channel type.
 * The linear producer emits one packed entry per key. The spline producer builds a cubic Bezier
 * with flat tangents between each pair of keys. The free-tangent producer reads keys in groups of
 * key, control point, control point, key. Both spline paths sample the curve's slope, then
 * recursively split each segment wherever a packed piece's slope strays from the samples by more
 * than an allowed error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
    /// <summary>
    /// Float-valued ramp channel; every cast in this class assumes FloatKeyFrame instances and
    /// throws InvalidCastException on any other key frame type.
    /// </summary>
    public class FloatRampChannel : RampChannel
    {
        public FloatRampChannel(FloatRampPropertyData owner) : base (owner)
        {
        }

        /// <summary>
        /// Works on a copy, so removing control points leaves KeyFrames intact; each remaining
        /// adjacent pair becomes one or more packed spline pieces, appended in key order.
        /// </summary>
        protected override List<RampPackedData> GetSplineValuesForBinaryBank()
        {
            var keys = new List<KeyFrame>(KeyFrames);
            keys.RemoveAll(k => k.IsControlPoint);
            var result = new List<RampPackedData>();
            for (int i = 1; i < keys.Count; i++)
            {
                var previousKey = (FloatKeyFrame)keys[i - 1];
                var nextKey = (FloatKeyFrame)keys[i];
                // Pairs less than 0.000001 apart in time, or out of order, are skipped, so a
                // zero-length segment never reaches slope sampling, where its cpOffset would be
                // zero.
                if (nextKey.Time - previousKey.Time >= 0.000001f)
                {
                    result.AddRange(GenerateSplineValues(previousKey, nextKey));
                }
            }
            return result;
        }

        /// <summary>
        /// One packed entry per non-control key, in list order; an empty or single-key channel
        /// gives zero or one entries.
        /// </summary>
        protected override List<RampPackedData> GetLinearValuesForBinaryBank()
        {
            var keys = new List<KeyFrame>(KeyFrames);
            keys.RemoveAll(k => k.IsControlPoint);

            return keys.Select(keyFrame => FloatRampPackedData.Create((FloatKeyFrame)keyFrame)).ToList();
        }

        protected override List<RampPackedData> GetFreeTangentSplineValuesForBinaryBank()
        {
            var bankValues = new List<RampPackedData>();
            // Expects the 3n+1 layout built by ConvertToFreeTangentCurve: with seven frames, i
            // takes 0 and 3, reading frames 0–3 and then 3–6, so each inner key is shared by two
            // adjacent segments.
            for (int i = 0; i < KeyFrames.Count - 1; i += 3)
            {
                var previousKeyFrame = (FloatKeyFrame)KeyFrames[i];
                var nextKeyFrame = (FloatKeyFrame)KeyFrames[i + 3];
                if (nextKeyFrame.Time - previousKeyFrame.Time >= 0.000001)
                {
                    bankValues.AddRange(GenerateFreeTangentSplineValues(
                            previousKeyFrame,
                            (FloatKeyFrame)KeyFrames[i + 1],
                            (FloatKeyFrame)KeyFrames[i + 2],
                            nextKeyFrame));
                }
            }
            return bankValues;
        }

        /// <summary>
        /// Replaces the current key frames with those under item; the type and id attributes are
        /// required, while an absent selected or is_exposed attribute leaves the current value
        /// unchanged.
        /// </summary>
        public override RampChannel Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException("item");
            KeyFrames.Clear();
            // Type names are matched ignoring case, so "spline" and "Spline" both parse.
            Type = (RampChannelType)Enum.Parse(typeof(RampChannelType), item.Attribute("type").Value, true);
            Id = new Guid(item.Attribute("id").Value);
            if (item.Attribute("selected") != null)
            {
                Selected = bool.Parse(item.Attribute("selected").Value);
            }
            // Descendants finds keyframe elements at any depth, which matches Save nesting them
            // inside a keyframes element.
            item.Descendants("keyframe").ToList().ForEach(e => KeyFrames.Add(new FloatKeyFrame().Load(e)));
            // The first and last keys are pinned in time so the ramp's ends cannot be moved; First
            // throws when the element has no keyframe children.
            KeyFrames.First().CanChangeTime = false;
            KeyFrames.Last().CanChangeTime = false;

            if (item.Attribute("is_exposed") != null)
            {
                IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
            }

            return this;
        }

        /// <summary>
        /// Writes the layout Load reads; is_exposed is emitted only when true, because XElement
        /// ignores the null passed otherwise.
        /// </summary>
        public override XElement Save()
        {
            var kfElem = new XElement("keyframes");
            KeyFrames.ForEach(k => kfElem.Add(k.Save()));
            return new XElement("rampchannel",
                new XAttribute("type", Type.ToString()),
                new XAttribute("id", Id.ToString()),
                new XAttribute("selected", Selected.ToString()),
                IsExposed ? new XAttribute("is_exposed", IsExposed.ToString()) : null,
                kfElem);
        }

        /// <summary>
        /// Produces the type name, then each key prefixed with '|', then a closing ';', for example
        /// "Linear|k0|k1;" for two keys.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(base.ToString());
            KeyFrames.ForEach(keyFrame =>
            {
                builder.Append('|');
                builder.Append(keyFrame.ToString());
            });
            builder.Append(';');
            return builder.ToString();
        }

        /// <summary>
        /// Two channels are equal when type, exposure and every key frame match in order; Id and
        /// Selected take no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = false;
            var floatRampChannel = obj as FloatRampChannel;
            if (floatRampChannel != null)
            {
                result = Type == floatRampChannel.Type &&
                    IsExposed == floatRampChannel.IsExposed &&
                    KeyFrames.Count == floatRampChannel.KeyFrames.Count &&
                    !KeyFrames.Zip(floatRampChannel.KeyFrames, (first, second) => first.Equals(second)).Any(b => !b);
            }
            return result;
        }

        /// <summary>
        /// Built only from the key count and Type, both of which Equals compares, so equal channels
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return KeyFrames.Count ^ (int)Type;
        }

        /// <summary>
        /// Builds the fixed-tangent Bezier for one key pair, samples its slope and sets the error
        /// tolerance, then starts the recursive split over the whole parameter range 0 to 1.
        /// </summary>
        private List<SplineFloatRampPackedData> GenerateSplineValues(FloatKeyFrame previousKeyFrame, FloatKeyFrame nextKeyFrame)
        {
            List<BezierPoint> sampledValues = new List<BezierPoint>();
            // Control points sit half the gap in from each key at that key's value, giving zero
            // slope at both keys; keys at times 0.2 and 0.6 put both control points at time 0.4.
            float cpOffset = (nextKeyFrame.Time - previousKeyFrame.Time) / 2;
            Vector2 a = new Vector2(previousKeyFrame.Time, previousKeyFrame.Value);
            Vector2 b = new Vector2(previousKeyFrame.Time + cpOffset, previousKeyFrame.Value);
            Vector2 c = new Vector2(nextKeyFrame.Time - cpOffset, nextKeyFrame.Value);
            Vector2 d = new Vector2(nextKeyFrame.Time, nextKeyFrame.Value);
            // Samples roughly every 0.02 of the curve parameter, leaving out the endpoints; a
            // point whose time derivative is zero is dropped because slope dy/dx would divide by
            // zero.
            for (float t = 0.02f; t < 1; t += 0.02f)
            {
                var point = MathHelper.EvaluateBezier(t, a, b, c, d);
                var slope = MathHelper.EvaluateBezierDerivative(t, a, b, c, d);
                if (slope.X != 0)
                {
                    sampledValues.Add(new BezierPoint(point.X, t, slope.Y / slope.X));
                }
            }
            float minSlope = sampledValues.Min(point => point.Slope);
            //This prevents problems with subdivision algorithm
            const float errorRatio = 0.01f;
            // The tolerance is 1% of the sampled slope range, with a floor of 0.00001: slopes from
            // -2 to 3 give 0.05, while a flat segment with range 0 uses the floor.
            float allowableError = Math.Max((sampledValues.Max(point => point.Slope) - minSlope) * errorRatio, 0.00001f);
            var result = GenerateSplineValues(0, 1, a, b, c, d, sampledValues, allowableError, 0);
            return result;
        }

        private List<SplineFloatRampPackedData> GenerateFreeTangentSplineValues(FloatKeyFrame previousKeyFrame, FloatKeyFrame controlPoint1, FloatKeyFrame controlPoint2, FloatKeyFrame nextKeyFrame)
        {
            List<BezierPoint> sampledValues = new List<BezierPoint>();
            Vector2 a = new Vector2(previousKeyFrame.Time, previousKeyFrame.Value);
            Vector2 b = new Vector2(controlPoint1.Time, controlPoint1.Value);
            Vector2 c = new Vector2(controlPoint2.Time, controlPoint2.Value);
            Vector2 d = new Vector2(nextKeyFrame.Time, nextKeyFrame.Value);
            for (float t = 0; t <= 1; t += 0.02f)
            {
                var point = MathHelper.EvaluateBezier(t, a, b, c, d);
                var slope = MathHelper.EvaluateBezierDerivative(t, a, b, c, d);
                if (slope.X != 0)
                {
                    sampledValues.Add(new BezierPoint(point.X, t, slope.Y / slope.X));
                }
            }
            float minSlope = sampledValues.Min(point => point.Slope);
            //This prevents problems with subdivision algorithm
            const float errorRatio = 0.01f;
            float maxSlope = sampledValues.Max(point => point.Slope);
            float allowableError = Math.Max((maxSlope - minSlope) * errorRatio, 0.00001f);
            var result = GenerateFreeTangentSplineValues(0, 1, a, b, c, d, sampledValues, allowableError, 0);
            return result;
        }

        /// <summary>
        /// Packs the curve between startPercentage and endPercentage and finds the sample with the
        /// largest slope error inside it; if any sample exceeds the tolerance the range is split
        /// there and both halves are handled the same way, otherwise the single packed piece is
        /// returned.
        /// </summary>
        private List<SplineFloatRampPackedData> GenerateSplineValues(float startPercentage, float endPercentage, Vector2 a, Vector2 b, Vector2 c, Vector2 d,
            List<BezierPoint> sampledValues, float allowableError, int recursionLevel)
        {
            var currentValue = SplineFloatRampPackedData.Create(startPercentage, endPercentage, a, b, c, d);
            var maxError = allowableError;
            var maxErrorPercentage = currentValue.EndTime;
            var error = false;
            foreach (var curveValue in sampledValues)
            {
                // Samples are filtered by their time X against the piece's start and end times;
                // the break relies on samples arriving in increasing time order, which holds
                // because both control point times lie between the two key times.
                if (curveValue.X <= currentValue.StartTime)
                {
                    continue;
                }
                if (curveValue.X >= currentValue.EndTime)
                {
                    break;
                }

                var slopeError = Math.Abs(currentValue.GetSlope(curveValue.X) - curveValue.Slope);
                if (slopeError > maxError)
                {
                    maxError = slopeError;
                    maxErrorPercentage = curveValue.X;
                    error = true;
                }
            }
            // After ten levels of splitting the current piece is accepted whatever its error, so
            // one key pair yields at most 1024 pieces.
            if (recursionLevel > 9)
            {
                error = false;
            }

            var result = new List<SplineFloatRampPackedData>();
            if (error)
            {
                // The worst sample's time is mapped linearly onto the segment's time span to get
                // the split parameter; a split at endPercentage would recreate the same range, so
                // in that case the piece is kept whole.
                var t = (float)((maxErrorPercentage - a.X) / (d.X - a.X));
                //Bisection, check both sides of the curve
                if (!MathHelper.FloatEqual(t, endPercentage, 0.0001f))
                {
                    result.AddRange(GenerateSplineValues(startPercentage, t, a, b, c, d, sampledValues, allowableError, recursionLevel + 1));
                    result.AddRange(GenerateSplineValues(t, endPercentage, a, b, c, d, sampledValues, allowableError, recursionLevel + 1));
                }
                else
                {
                    result.Add(currentValue);
                }
            }
            else
            {
                result.Add(currentValue);
            }
            return result;
        }

        /// <summary>
        /// Uses the same split-and-check scheme as the fixed-tangent version, but samples are
        /// selected and split by curve parameter rather than by time, so sample order does not
        /// depend on time increasing along the curve.
        /// </summary>
        private List<SplineFloatRampPackedData> GenerateFreeTangentSplineValues(float startPercentage, float endPercentage, Vector2 a, Vector2 b, Vector2 c, Vector2 d,
            List<BezierPoint> sampledValues, float allowableError, int recursionLevel)
        {
            // A control point at the same time as its neighbouring key gives a zero time
            // derivative at that end, so it is nudged 0.001 inward before packing.
            if (MathHelper.DoubleEqual(b.X, a.X, 0.0001))
            {
                b.X += 0.001f;
            }
            if (MathHelper.DoubleEqual(d.X, c.X, 0.0001))
            {
                c.X -= 0.001f;
            }
            var currentValue = SplineFloatRampPackedData.Create(startPercentage, endPercentage, a, b, c, d);
            var maxError = allowableError;
            // If no sample exceeds the tolerance, the split point stays at endPercentage and error
            // stays false, so the piece is returned as it is.
            var maxErrorPercentage = endPercentage;
            var error = false;
            foreach (var curveValue in sampledValues)
            {
                if (curveValue.Percentage <= startPercentage)
                {
                    continue;
                }
                if (curveValue.Percentage >= endPercentage)
                {
                    break;
                }

                var slopeError = Math.Abs(currentValue.GetSlope(curveValue.X) - curveValue.Slope);
                if (slopeError > maxError)
                {
                    maxError = slopeError;
                    maxErrorPercentage = curveValue.Percentage;
                    error = true;
                }
            }
            if (recursionLevel > 9)
            {
                error = false;
            }

            var result = new List<SplineFloatRampPackedData>();
            if (error)
            {
                //Bisection, check both sides of the curve
                if (!MathHelper.FloatEqual(maxErrorPercentage, endPercentage, 0.0001f))
                {
                    result.AddRange(GenerateFreeTangentSplineValues(startPercentage, maxErrorPercentage, a, b, c, d, sampledValues, allowableError, recursionLevel + 1));
                    result.AddRange(GenerateFreeTangentSplineValues(maxErrorPercentage, endPercentage, a, b, c, d, sampledValues, allowableError, recursionLevel + 1));
                }
                else
                {
                    result.Add(currentValue);
                }
            }
            else
            {
                result.Add(currentValue);
            }
            return result;
        }

        /// <summary>
        /// The copy gets the given owner and a clone of every key frame; the private color and name
        /// fields are not copied, so the clone shows constructor defaults unless the new owner's
        /// definitions supply them.
        /// </summary>
        public override RampChannel Clone(RampPropertyData owner)
        {
            var result = new FloatRampChannel((FloatRampPropertyData)owner)
            {
                Type = this.Type,
                Id = this.Id,
                Selected = this.Selected,
                IsExposed = this.IsExposed
            };
            KeyFrames.ForEach(k => result.KeyFrames.Add((FloatKeyFrame)k.Clone()));
            return result;
        }

        /// <summary>
        /// Inserts two control points between each pair of keys, one third of the gap in from each
        /// side and carrying that side's key value; the original key objects are reused, and a
        /// channel with one key or none is left unchanged.
        /// </summary>
        public override void ConvertToFreeTangentCurve()
        {
            if (KeyFrames.Count > 1)
            {
                // n keys become 3(n-1)+1 frames; keys at 0 and 0.6 give length 4, with an offset
                // of 0.2 placing the control points at 0.2 and 0.4.
                var length = 3 * (this.KeyFrames.Count - 1) + 1;
                var newKeyFrames = new KeyFrame[length];
                for (int i = 0; i < KeyFrames.Count - 1; i++)
                {
                    var offset = (KeyFrames[i + 1].Time - KeyFrames[i].Time) / 3f;
                    newKeyFrames[3 * i] = KeyFrames[i];
                    // Control point times are clamped to the 0–1 ramp range.
                    newKeyFrames[3 * i + 1] = new FloatKeyFrame
                    {
                        Time = MathHelper.Clamp(KeyFrames[i].Time + offset, 0f, 1f),
                        Value = KeyFrames[i].Value,
                        IsControlPoint = true,
                        CanChangeTime = true
                    };
                    newKeyFrames[3 * i + 2] = new FloatKeyFrame
                    {
                        Time = MathHelper.Clamp(KeyFrames[i + 1].Time - offset, 0f, 1f),
                        Value = KeyFrames[i + 1].Value,
                        IsControlPoint = true,
                        CanChangeTime = true
                    };
                }
                // The loop fills only each segment's start key, so the final key is placed
                // separately.
                newKeyFrames[length - 1] = KeyFrames[KeyFrames.Count - 1];
                KeyFrames.Clear();
                KeyFrames.InsertRange(0, newKeyFrames);
            }
        }
    }
}
