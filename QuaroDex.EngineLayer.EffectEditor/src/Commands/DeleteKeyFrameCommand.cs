/*
 * Deletes a key frame from a ramp channel as an undoable command, together with the frames on
 * either side of it when the channel is a free-tangent spline. The neighbours are found once, in
 * the constructor. Do and Redo remove each frame by looking it up again, and Undo inserts them
 * back by the key frame's time. Do and Redo call the base first, and Undo calls it last.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using DataLayer.Property.Data;
    using UiLibrary.Commands;

    class DeleteKeyFrameCommand : Command
    {
        private RampChannel rampChannel;
        private KeyFrame keyFrame;
        /// <summary>
        /// Set only on a free-tangent spline. Otherwise they stay null and are skipped in Do, Undo
        /// and Redo.
        /// </summary>
        private KeyFrame prevKeyFrame;
        private KeyFrame nextKeyFrame;

        public DeleteKeyFrameCommand(RampChannel rampChannel, KeyFrame keyFrame)
            : base("Delete key frame")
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

            // Precondition: on a free-tangent spline the frame has list entries on both sides,
            // since both are read by index and indexing past either end throws.
            if (this.rampChannel.Type == RampChannelType.FreeTangentSpline)
            {
                int ktIndex = rampChannel.KeyFrames.FindIndex(k => k == keyFrame);
                this.prevKeyFrame = rampChannel.KeyFrames[ktIndex - 1];
                this.nextKeyFrame = rampChannel.KeyFrames[ktIndex + 1];
            }
        }

        public override void Do()
        {
            base.Do();

            // Each removal finds its frame by reference, so index shifts from earlier removals do
            // no harm. The order is next, key, prev.
            if (this.nextKeyFrame != null)
            {
                this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.nextKeyFrame));
            }
            this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.keyFrame));
            if (this.prevKeyFrame != null)
            {
                this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.prevKeyFrame));
            }
        }

        public override void Undo()
        {
            // The frames are reinserted before the first frame with a later time, or at the end
            // when there is none. All three go at the same index in reverse order, so they come
            // out as prev, key, next.
            int insertIndex = this.rampChannel.KeyFrames.FindIndex(k => k.Time > this.keyFrame.Time);
            if (insertIndex < 0)
            {
                insertIndex = this.rampChannel.KeyFrames.Count;
            }

            // For example, if frames at 0.2 and 0.5 remain and the key time is 0.4, insertIndex is
            // 1. The three frames then land at indexes 1 to 3, ahead of the 0.5 frame.
            if (this.nextKeyFrame != null)
            {
                this.rampChannel.KeyFrames.Insert(insertIndex, this.nextKeyFrame);
            }
            this.rampChannel.KeyFrames.Insert(insertIndex, this.keyFrame);
            if (this.prevKeyFrame != null)
            {
                this.rampChannel.KeyFrames.Insert(insertIndex, this.prevKeyFrame);
            }

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            if (this.nextKeyFrame != null)
            {
                this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.nextKeyFrame));
            }
            this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.keyFrame));
            if (this.prevKeyFrame != null)
            {
                this.rampChannel.KeyFrames.RemoveAt(this.rampChannel.KeyFrames.FindIndex(k => k == this.prevKeyFrame));
            }
        }
    }
}
