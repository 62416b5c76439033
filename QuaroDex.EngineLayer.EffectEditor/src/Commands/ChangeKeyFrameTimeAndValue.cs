/*
 * Moves one key frame of a ramp channel to a new time and value as an undoable command. Do, Undo
 * and Redo all call SwapTimeAndValue. That method applies the stored time and value, then keeps
 * the frame's previous ones in their place, so each call reverses the one before. Do and Redo call
 * the base first, and Undo calls it last. On a free-tangent spline, a frame that is not a control
 * point takes its list neighbours with it: they get the same time and value offsets and are moved
 * to stay beside it.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using DataLayer.Property.Data;
    using BelraLor.Helpers;

    class ChangeKeyFrameTimeAndValue : UiLibrary.Commands.Command
    {
        /// <summary>
        /// Time and value to apply on the next swap. After each swap they hold the values the frame
        /// had before it.
        /// </summary>
        private float time;
        private float value;

        private RampChannel rampChannel;
        private KeyFrame keyFrame;

        public ChangeKeyFrameTimeAndValue(RampChannel rampChannel, KeyFrame keyFrame, 
            float time, float value)
            : base("Modify key frame", true)
        {
            if (rampChannel == null)
            {
                throw new ArgumentNullException("rampChannel");
            }
            if (keyFrame == null)
            {
                throw new ArgumentNullException("keyFrame");
            }

            this.rampChannel = rampChannel;
            this.keyFrame = keyFrame;

            this.time = time;
            this.value = value;
        }

        public override void Do()
        {
            base.Do();
            this.SwapTimeAndValue();
        }

        public override void Undo()
        {
            this.SwapTimeAndValue();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.SwapTimeAndValue();
        }


        private void SwapTimeAndValue()
        {
            float oldTime = this.keyFrame.Time;
            float oldValue = this.keyFrame.Value;

            // If the frame is no longer in the channel, nothing changes except that the stored
            // time and value take the frame's current ones.
            int ktIndex = this.rampChannel.KeyFrames.FindIndex(k => k == this.keyFrame);
            if (ktIndex == -1)
            {
                this.time = oldTime;
                this.value = oldValue;
                return;
            }

            KeyFrame prevKeyFrame = null;
            KeyFrame nextKeyFrame = null;
            // Only a frame that is not a control point, on a free-tangent spline, brings its
            // neighbours along. At either end of the list the missing neighbour stays null.
            if (this.rampChannel.Type == RampChannelType.FreeTangentSpline &&
                !this.keyFrame.IsControlPoint)
            {
                if (ktIndex > 0)
                {
                    prevKeyFrame = this.rampChannel.KeyFrames[ktIndex - 1];
                }
                if (ktIndex < this.rampChannel.KeyFrames.Count - 1)
                {
                    nextKeyFrame = this.rampChannel.KeyFrames[ktIndex + 1];
                }
            }

            if (this.keyFrame.CanChangeTime)
            {
                // This offset is later applied to the neighbours. For example, moving from 0.4 to
                // 0.6 gives an offset of 0.2.
                float timeOffset = this.time - this.keyFrame.Time;

                this.keyFrame.Time = this.time;

                if (this.keyFrame.IsControlPoint == false)
                {
                    // The frame is taken out and reinserted so it lands in time order among the
                    // frames that are not control points.
                    this.rampChannel.KeyFrames.RemoveAt(ktIndex);

                    // Finds the first frame that is not a control point and has a time at or after
                    // the new one. If there is none, the command throws.
                    int insertIndex = this.rampChannel.KeyFrames.FindIndex(k => !k.IsControlPoint && (k.Time >= this.time));
                    if (insertIndex < 0)
                    {
                        throw new System.ApplicationException("Something strange with key frames");
                    }
                    // Index 0 is raised to 3 on a free-tangent spline and to 1 otherwise.
                    if (insertIndex == 0)
                    {
                        insertIndex = this.rampChannel.Type == RampChannelType.FreeTangentSpline ? 3 : 1;
                    }
                    // On a free-tangent spline the frame goes one place before the found entry, so
                    // a raised 3 inserts at 2. Otherwise it goes at the found index itself.
                    int index = this.rampChannel.Type == RampChannelType.FreeTangentSpline ? insertIndex - 1 : insertIndex;
                    this.rampChannel.KeyFrames.Insert(index, this.keyFrame);

                    if (prevKeyFrame != null)
                    {
                        // Neighbour times move by the same offset but are clamped to 0..1, so a
                        // neighbour at 0.95 shifted by 0.2 ends at 1.0. The previous neighbour is
                        // then reinserted just before the moved frame.
                        prevKeyFrame.Time = MathHelper.Clamp(prevKeyFrame.Time + timeOffset, 0.0f, 1.0f);

                        this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == prevKeyFrame));
                        this.rampChannel.KeyFrames.Insert(this.rampChannel.KeyFrames.FindIndex(k => k == this.keyFrame), prevKeyFrame);
                    }
                    if (nextKeyFrame != null)
                    {
                        nextKeyFrame.Time = MathHelper.Clamp(nextKeyFrame.Time + timeOffset, 0.0f, 1.0f);

                        this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == nextKeyFrame));
                        // The next neighbour is reinserted just after the moved frame.
                        this.rampChannel.KeyFrames.Insert(this.rampChannel.KeyFrames.FindIndex(k => k == this.keyFrame) + 1, nextKeyFrame);
                    }
                }

                // Only stored when the time could change. Otherwise the requested time is kept for
                // the next swap.
                this.time = oldTime;
            }

            // The value changes whether or not the time could. Neighbour values get the same
            // offset with no clamping.
            float valueOffset = this.value - this.keyFrame.Value;

            this.keyFrame.Value = this.value;

            if (prevKeyFrame != null)
            {
                prevKeyFrame.Value = prevKeyFrame.Value + valueOffset;
            }

            if (nextKeyFrame != null)
            {
                nextKeyFrame.Value = nextKeyFrame.Value + valueOffset;
            }
 
            this.value = oldValue;
        }
    }
}
