/*
 * Turns a channel's colour keyframes into packed ramp samples and edits the channel's keyframe
 * list. The linear builder just packs the non-control keys. The two spline builders sample alpha
 * along cubic Bezier segments, then keep only the samples that a straight line between neighbours
 * cannot reproduce within one percent of the overall alpha range. FilterImportantSampledValues and
 * FindMaxErrorIndex perform that reduction recursively. ConvertToFreeTangentCurve produces the
 * key, handle, handle, key layout that the free tangent builder reads. Load and Save move the
 * channel through a rampchannel element that holds keyframe elements.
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
    public class ColorRampChannel : RampChannel
    {
        public ColorRampChannel(ColorRampPropertyData owner) : base(owner)
        {
            
        }

        protected override List<RampPackedData> GetLinearValuesForBinaryBank()
        {
            // Works on a copy, so removing control points leaves KeyFrames itself unchanged.
            var keyframes = new List<KeyFrame>(KeyFrames);

            // Removes all control points from the logic for linear tangent 
            keyframes.RemoveAll(k => k.IsControlPoint);

            return keyframes.Select(keyFrame => ColorRampPackedData.Create((ColorKeyFrame)keyFrame)).ToList();
        }

        /// <summary>
        /// Treats each pair of neighbouring real keys as a cubic Bezier whose handles sit at the
        /// horizontal midpoint, at each key's own alpha. The curve therefore leaves and enters
        /// every key flat. At least one non-control key is required, because keyframes[0] is read
        /// unconditionally.
        /// </summary>
        protected override List<RampPackedData> GetSplineValuesForBinaryBank()
        {
            var keyframes = new List<KeyFrame>(KeyFrames);

            // Removes all control points from the logic for unified tangent spline. Need to evaluate bezier spline.
            keyframes.RemoveAll(k => k.IsControlPoint);

            // siblingsNumber[i] is the index in sampledValues of the i-th real key. Segment i
            // therefore spans sampledValues[siblingsNumber[i - 1]] through
            // sampledValues[siblingsNumber[i]] inclusive.
            var siblingsNumber = new List<int>(keyframes.Count) { 0 };

            var sampledValues = new List<RampPackedData> { ColorRampPackedData.Create((ColorKeyFrame)keyframes[0]) };

            for (var i = 1; i < keyframes.Count; ++i)
            {
                var key1 = (ColorKeyFrame)keyframes[i - 1];
                var key4 = (ColorKeyFrame)keyframes[i];

                // The step is one over the time gap times 500, rounded up. A gap of 0.1 gives
                // ceil(50) = 50 and a step of 0.02, so t runs 0.02, 0.04 and on below 1, about 49
                // interior samples. A zero gap gives 1/0 = infinity and no interior samples.
                var percentage = 1.0f / (float)Math.Ceiling((key4.Time - key1.Time) * 500);

                var xCoordMiddle = (key1.Time + key4.Time) / 2.0f;

                var point1 = new Vector2(key1.Time, key1.ValueColor.A);
                var point2 = new Vector2(xCoordMiddle, key1.ValueColor.A);
                var point3 = new Vector2(xCoordMiddle, key4.ValueColor.A);
                var point4 = new Vector2(key4.Time, key4.ValueColor.A);

                // Stops before t reaches 1, because the end key itself is added after the loop.
                for (var t = percentage; t < 1.0f; t += percentage)
                {
                    var coord = MathHelper.EvaluateBezier(t, point1, point2, point3, point4);

                    sampledValues.Add(ColorRampPackedData.Create(key1, coord.X, coord.Y));
                }

                // Recorded before the Add, so it is the index the end key is about to take.
                siblingsNumber.Add(sampledValues.Count);
                sampledValues.Add(ColorRampPackedData.Create(key4));
            }

            var minAlpha = sampledValues.Min(row => (row as ColorRampPackedData).Alpha);
            var maxAlpha = sampledValues.Max(row => (row as ColorRampPackedData).Alpha);
            // This is one percent of the alpha range across all samples: alpha from 0.2 to 0.8
            // gives 0.006. A constant alpha gives zero, so any nonzero deviation counts.
            var allowableError = (maxAlpha - minAlpha) * 0.01f;

            // Starts with the first key. Each segment then adds its kept interior samples followed
            // by its end key, so the output stays in time order and every real key survives.
            var importantValues = new List<RampPackedData> { sampledValues[0] };

            var siblings = siblingsNumber.Count;
            for (var i = 1; i < siblings; ++i)
            {
                // Take(end + 1).Skip(start) passes the segment with both endpoints. The filter
                // returns only interior samples, so the endpoints are not added twice.
                importantValues.AddRange(FilterImportantSampledValues(sampledValues.Take(siblingsNumber[i] + 1).Skip(siblingsNumber[i - 1]).ToList(), allowableError));
                importantValues.Add(sampledValues[siblingsNumber[i]]);
            }

            return importantValues;
        }

        /// <summary>
        /// Expects KeyFrames laid out as key, handle, handle, key, and so on, and uses the two
        /// handles of each triple directly as Bezier control points. Each sample also carries its
        /// curve parameter t, which FindMaxErrorIndex uses instead of time.
        /// </summary>
        protected override List<RampPackedData> GetFreeTangentSplineValuesForBinaryBank()
        {
            var siblingsNumber = new List<int>((KeyFrames.Count - 1) / 3 + 1) { 0 };

            var sampledValues = new List<RampPackedData> { FreeTangentSplineColorRampPackedData.Create((ColorKeyFrame)KeyFrames[0], 0) };

            // Steps three frames at a time, so 7 frames give segments 0–3 and 3–6. With 8 frames,
            // no segment reaches frame 7.
            for (var i = 3; i < KeyFrames.Count; i += 3)
            {
                var key1 = (ColorKeyFrame)KeyFrames[i - 3];
                var key2 = (ColorKeyFrame)KeyFrames[i - 2];
                var key3 = (ColorKeyFrame)KeyFrames[i - 1];
                var key4 = (ColorKeyFrame)KeyFrames[i];

                var percentage = 1.0f / (float)Math.Ceiling((key4.Time - key1.Time) * 500);

                var point1 = new Vector2(key1.Time, key1.ValueColor.A);
                var point2 = new Vector2(key2.Time, key2.ValueColor.A);
                var point3 = new Vector2(key3.Time, key3.ValueColor.A);
                var point4 = new Vector2(key4.Time, key4.ValueColor.A);

                for (var t = percentage; t < 1.0f; t += percentage)
                {
                    var coord = MathHelper.EvaluateBezier(t, point1, point2, point3, point4);

                    sampledValues.Add(FreeTangentSplineColorRampPackedData.Create(key1, coord.X, coord.Y, t));
                }

                siblingsNumber.Add(sampledValues.Count);
                sampledValues.Add(FreeTangentSplineColorRampPackedData.Create(key4, 0));
            }

            var minAlpha = sampledValues.Min(row => ((ColorRampPackedData)row).Alpha);
            var maxAlpha = sampledValues.Max(row => ((ColorRampPackedData)row).Alpha);
            var allowableError = (maxAlpha - minAlpha) * 0.01f;

            var importantValues = new List<RampPackedData> { sampledValues[0] };

            // Equals the capacity used above: 7 frames give 7 / 3 + 1 = 3 real keys and 2
            // segments, matching the entries in siblingsNumber.
            var siblings = (KeyFrames.Count - 1) / 3 + 1;
            for (var i = 1; i < siblings; ++i)
            {
                importantValues.AddRange(FilterImportantSampledValues(sampledValues.Take(siblingsNumber[i] + 1).Skip(siblingsNumber[i - 1]).ToList(), allowableError));
                importantValues.Add(sampledValues[siblingsNumber[i]]);
            }

            return importantValues;
        }

        #region Saving and Loading

        /// <summary>
        /// Replaces the keyframes from a rampchannel element. The type and id attributes are
        /// required, and type is matched case-insensitively against RampChannelType. Descendants
        /// finds keyframe elements at any depth, including inside the keyframes wrapper that Save
        /// writes.
        /// </summary>
        public override RampChannel Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            KeyFrames.Clear();

            Type = (RampChannelType)Enum.Parse(typeof(RampChannelType), item.Attribute("type").Value, true);
            Id = new Guid(item.Attribute("id").Value);

            item.Descendants("keyframe").ToList().ForEach(e =>
            {
                KeyFrames.Add(new ColorKeyFrame().Load(e));
            });

            // Pins the first and last keys in time. This needs at least one keyframe element,
            // otherwise First throws InvalidOperationException.
            KeyFrames.First().CanChangeTime = false;
            KeyFrames.Last().CanChangeTime = false;

            // is_exposed is optional; when it is absent, IsExposed keeps its current value.
            if (item.Attribute("is_exposed") != null)
                IsExposed = Boolean.Parse(item.Attribute("is_exposed").Value);

            return this;
        }

        /// <summary>
        /// is_exposed is written only when true. A null attribute is ignored by the XElement
        /// constructor, and Load leaves IsExposed unchanged when the attribute is missing.
        /// </summary>
        public override XElement Save()
        {
            var keyFrames = new XElement("keyframes");
            KeyFrames.ForEach(k => keyFrames.Add(k.Save()));

            return new XElement("rampchannel",
                new XAttribute("type", Type.ToString()),
                new XAttribute("id", Id.ToString()),
                IsExposed ? new XAttribute("is_exposed", IsExposed.ToString()) : null,
                keyFrames
                );
        }

        #endregion Saving and Loading

        #region Object overriden

        /// <summary>
        /// Produces base text, then '|' before each keyframe, and ends with ';' (for example
        /// base|k1|k2;). Concatenated channels therefore stay separated by ';'.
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
        /// Compares type, exposure and keyframes pairwise in order. Id and Selected are not part of
        /// equality, so a copy with a different selection still equals the original.
        /// </summary>
        public override bool Equals(object obj)
        {
            var isEqualed = false;

            var channel = obj as ColorRampChannel;
            if (channel != null)
            {
                isEqualed = Type == channel.Type &&
                            IsExposed == channel.IsExposed &&
                            KeyFrames.Count == channel.KeyFrames.Count &&
                            (!KeyFrames.Zip(channel.KeyFrames, (first, second) => first.Equals(second)).Any(b => !b));
            }

            return isEqualed;
        }

        /// <summary>
        /// Uses only fields that Equals compares, so equal channels hash alike. For example, 4 keys
        /// with a type value of 1 give 4 ^ 1 = 5.
        /// </summary>
        public override int GetHashCode()
        {
            return KeyFrames.Count ^ (int)Type;
        }

        #endregion Object overriden

        #region Ramp channel modification

        /// <summary>
        /// Recursively picks the samples needed so that straight lines between kept samples stay
        /// within allowableError. Returns only interior samples of the given list, in order: kept
        /// samples left of the worst point, the worst point, then kept samples right of it.
        /// Endpoints are never returned, since callers add them.
        /// </summary>
        private List<RampPackedData> FilterImportantSampledValues(List<RampPackedData> sampledValues, float allowableError)
        {
            var importantValues = new List<RampPackedData>();

            var maxErrorIndex = FindMaxErrorIndex(sampledValues, allowableError);

            // Count - 1 means no interior sample exceeded the tolerance, so nothing is kept.
            if (maxErrorIndex < sampledValues.Count - 1)
            {
                // Recurses only if an interior sample lies between index 0 and the split. The
                // sublist includes the split as its end point.
                if (maxErrorIndex > 1)
                {
                    importantValues.AddRange(FilterImportantSampledValues(sampledValues.Take(maxErrorIndex + 1).ToList(), allowableError));
                }

                importantValues.Add(sampledValues[maxErrorIndex]);

                // Same check on the right side: with 5 samples and a split at 2, 5 - 2 = 3 leaves
                // sample 3 between the split and the end.
                if (sampledValues.Count - maxErrorIndex > 2)
                {
                    importantValues.AddRange(FilterImportantSampledValues(sampledValues.Skip(maxErrorIndex).ToList(), allowableError));
                }
            }

            return importantValues;
        }

        /// <summary>
        /// Measures each interior sample's alpha against a straight line between the first and last
        /// samples' alpha. Returns the index of the largest deviation that also exceeds
        /// allowableError. Returns Count - 1 when no sample does, or when the time span is not
        /// positive.
        /// </summary>
        private int FindMaxErrorIndex(List<RampPackedData> sampledValues, float allowableError)
        {
            var maxErrorIndex = sampledValues.Count - 1;

            var firstValue = sampledValues[0] as ColorRampPackedData;
            var lastValue = sampledValues[sampledValues.Count - 1] as ColorRampPackedData;

            var timeDeltha = lastValue.Time - firstValue.Time;
            if (timeDeltha > 0)
            {
                var maxError = 0.0f;

                var firstFreeValue = sampledValues[0] as FreeTangentSplineColorRampPackedData;
                var lastFreeValue = sampledValues[sampledValues.Count - 1] as FreeTangentSplineColorRampPackedData;
                // For free tangent samples the line is parametrised by the Bezier t instead of
                // time. A segment's end key carries percentage 0, so a last value of 0 is read as
                // 1, the end of the curve.
                var startPercentage = firstFreeValue != null ? firstFreeValue.Percentage : 0.0f;
                var endPercentage = lastFreeValue != null && lastFreeValue.Percentage > 0 ? lastFreeValue.Percentage : 1.0f;

                for (var i = 1; i < sampledValues.Count - 1; ++i)
                {
                    var freeTangentSplineColorRampPackedData = sampledValues[i] as FreeTangentSplineColorRampPackedData;

                    // Example using time: first sample at time 0 with alpha 0, last at time 1 with
                    // alpha 1, and a sample at time 0.25 with alpha 0.5. Lerp gives 0.25, so the
                    // error is 0.25.
                    var error = freeTangentSplineColorRampPackedData != null
                                    ? Math.Abs(MathHelper.Lerp((freeTangentSplineColorRampPackedData.Percentage - startPercentage) / (endPercentage - startPercentage), firstValue.Alpha, lastValue.Alpha) - freeTangentSplineColorRampPackedData.Alpha)
                                    : Math.Abs(MathHelper.Lerp((sampledValues[i].Time - firstValue.Time) / timeDeltha, firstValue.Alpha, lastValue.Alpha) - (sampledValues[i] as ColorRampPackedData).Alpha);

                    if (error > maxError && error > allowableError)
                    {
                        maxError = error;
                        maxErrorIndex = i;
                    }
                }
            }

            return maxErrorIndex;
        }

        /// <summary>
        /// Creates a channel for the given owner with the same Id and flags. Each keyframe's Clone
        /// result is added to the new list, so the two channels do not share a list.
        /// </summary>
        public override RampChannel Clone(RampPropertyData owner)
        {
            var rampChannel = new ColorRampChannel((ColorRampPropertyData)owner)
            {
                Type = Type,
                Id = Id,
                Selected = Selected,
                IsExposed = IsExposed,
            };

            KeyFrames.ForEach(k => rampChannel.KeyFrames.Add((ColorKeyFrame)k.Clone()));

            return rampChannel;
        }

        /// <summary>
        /// Inserts two handles between each pair of keys, so n keys become 3(n - 1) + 1 frames; 3
        /// keys give K0, h, h, K1, h, h, K2. Each handle sits a third of the gap from its key,
        /// clamped to 0..1, and copies that key's value and colour, so the initial tangents are
        /// flat. With fewer than two keys nothing changes.
        /// </summary>
        public override void ConvertToFreeTangentCurve()
        {
            if (KeyFrames.Count > 1)
            {
                var newKeyNumber = 3 * (KeyFrames.Count - 1) + 1;
                var newKeyFrames = new KeyFrame[newKeyNumber];

                for (var i = 0; i < KeyFrames.Count - 1; ++i)
                {
                    var tDelta = (KeyFrames[i + 1].Time - KeyFrames[i].Time) / 3.0f;

                    newKeyFrames[3 * i] = KeyFrames[i];
                    newKeyFrames[3 * i + 1] = new ColorKeyFrame
                                                  {
                                                      Time = MathHelper.Clamp(KeyFrames[i].Time + tDelta, 0, 1), 
                                                      Value = KeyFrames[i].Value, 
                                                      IsControlPoint = true, 
                                                      CanChangeTime = true,
                                                      ValueColor = ((ColorKeyFrame)KeyFrames[i]).ValueColor,
                                                  };
                    newKeyFrames[3 * i + 2] = new ColorKeyFrame
                                                  {
                                                      Time = MathHelper.Clamp(KeyFrames[i + 1].Time - tDelta, 0, 1), 
                                                      Value = KeyFrames[i + 1].Value, 
                                                      IsControlPoint = true, 
                                                      CanChangeTime = true,
                                                      ValueColor = ((ColorKeyFrame)KeyFrames[i + 1]).ValueColor,
                                                  };
                }

                // The loop fills indices up to 3(n - 2) + 2, so the last key goes in the final
                // slot.
                newKeyFrames[newKeyNumber - 1] = KeyFrames[KeyFrames.Count - 1];

                KeyFrames.Clear();
                KeyFrames.InsertRange(0, newKeyFrames);
            }
        }

        #endregion Ramp channel modification
    }
}
