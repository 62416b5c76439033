/*
 * Adds one key frame to a ramp channel as an undoable command. On a free-tangent spline channel,
 * the constructor also clones the key into two control points. When the new key has a key on each
 * side, their times are offset by a third of the clamped gap to those neighbouring keys.
 * InsertKeyFrames then places the three as a control point, key, control point run just before the
 * next key. Do and Redo insert through that same helper after the base call, while Undo removes
 * each inserted object by reference before the base call.
 */
using System;
using QuaroDex.DataLayer.Property.Data;
using BelraLor.Helpers;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    #region AddKeyFrameCommand
    internal class AddKeyFrameCommand : Command
    {
        #region Properties
        private readonly RampChannel channel;
        private readonly KeyFrame keyFrame;
        /// <summary>
        /// Leading and trailing control points. Both stay null unless the channel was a
        /// free-tangent spline when the command was built, and Undo and InsertKeyFrames skip them
        /// when null.
        /// </summary>
        private readonly KeyFrame prevKeyFrame;
        private readonly KeyFrame nextKeyFrame;
        #endregion

        #region Constructors
        public AddKeyFrameCommand(RampChannel channel, KeyFrame keyFrame)
            : base("Add key frame", true)
        {
            if (channel == null)
            {
                throw new System.ArgumentNullException("channel");
            }
            if (keyFrame == null)
            {
                throw new System.ArgumentNullException("keyFrame");
            }

            this.channel = channel;
            this.keyFrame = keyFrame;

            // Init tangent control points
            if (this.channel.Type == RampChannelType.FreeTangentSpline)
            {
                nextKeyFrame = keyFrame.Clone();
                prevKeyFrame = keyFrame.Clone();
                nextKeyFrame.IsControlPoint = true;
                prevKeyFrame.IsControlPoint = true;
                // Position of the first real key later than the new one. Control points are
                // skipped so the search lands on a key, not on a tangent handle.
                int index = channel.KeyFrames.FindIndex((k) => !k.IsControlPoint && k.Time > keyFrame.Time);
                // Extremums ignored
                if (index > 2 && index < channel.KeyFrames.Count)
                {
                    // Each gap is clamped to 0.03..0.1, a third of it offsets the control point,
                    // and the result is kept in 0..1. With the triplet layout InsertKeyFrames
                    // builds, index - 3 is the key before the insertion point. Example: a key at
                    // 0.5 with the next key at 0.6 and the previous at 0.2 gives gaps 0.1 and 0.1
                    // (0.3 clamped), so the control points land at 0.533 and 0.467. When the test
                    // fails, both clones keep the key's own time.
                    float nextTime = Math.Min(Math.Max(Math.Abs(channel.KeyFrames[index].Time - keyFrame.Time), 0.03f), 0.1f);
                    float prevTime = Math.Min(Math.Max(Math.Abs(keyFrame.Time - channel.KeyFrames[index - 3].Time), 0.03f), 0.1f);
                    nextKeyFrame.Time = MathHelper.Clamp(keyFrame.Time + 0.33f * nextTime, 0.0f, 1.0f);
                    prevKeyFrame.Time = MathHelper.Clamp(keyFrame.Time - 0.33f * prevTime, 0.0f, 1.0f);
                }
            }
        }
        #endregion

        #region Command methods
        public override void Do()
        {
            base.Do();
            InsertKeyFrames();
        }
        public override void Undo()
        {
            if (nextKeyFrame != null)
            {
                // Each object is found by reference, so removal still hits the right entry if
                // other key frames were inserted around it after Do.
                channel.KeyFrames.RemoveAt(channel.KeyFrames.FindIndex((k) => k == nextKeyFrame));
            }
            channel.KeyFrames.RemoveAt(channel.KeyFrames.FindIndex((k) => k == keyFrame));
            if (prevKeyFrame != null)
            {
                channel.KeyFrames.RemoveAt(channel.KeyFrames.FindIndex((k) => k == prevKeyFrame));
            }
            base.Undo();
        }
        public override void Redo()
        {
            base.Redo();
            InsertKeyFrames();
        }
        #endregion

        #region Helper methods
        private void InsertKeyFrames()
        {
            // On a free-tangent channel, the insert point moves back one place, before the
            // following key's leading control point, so an existing triplet is not split.
            int index = channel.KeyFrames.FindIndex((k) => !k.IsControlPoint && k.Time > keyFrame.Time);
            if (channel.Type == RampChannelType.FreeTangentSpline)
            {
                --index;
            }
            if (nextKeyFrame != null)
            {
                // All three go in at the same index, and each insert pushes the earlier one right.
                // Inserting next, key, prev in that order leaves the list ordered prev, key, next.
                channel.KeyFrames.Insert(index, nextKeyFrame);
            }
            channel.KeyFrames.Insert(index, keyFrame);
            if (prevKeyFrame != null)
            {
                channel.KeyFrames.Insert(index, prevKeyFrame);
            }
        }
        #endregion
    }
    #endregion
}
