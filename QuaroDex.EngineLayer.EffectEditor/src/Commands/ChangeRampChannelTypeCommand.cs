/*
 * Switches a ramp channel between curve types as an undoable command. Do, Undo and Redo each call
 * SwapTypes, which sets the channel to the stored type and keeps the previous type for the next
 * call, so repeated calls toggle back and forth. The first time the channel leaves a free-tangent
 * spline, its control-point frames are saved. Returning to that type then puts those same frames
 * back instead of building new ones.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataLayer.Property.Data;

    class ChangeRampChannelTypeCommand : UiLibrary.Commands.Command
    {
        private RampChannelType type;
        private RampChannel rampChannel;

        /// <summary>
        /// Control-point frames saved on the first conversion away from a free-tangent spline.
        /// Empty until then.
        /// </summary>
        private List<KeyFrame> controlPoints = new List<KeyFrame>();

        public ChangeRampChannelTypeCommand(RampChannel rampChannel, RampChannelType type)
            : base("Change curve type")
        {
            if (rampChannel == null)
            {
                throw new ArgumentNullException("rampChannel");
            }

            this.rampChannel = rampChannel;
            this.type = type;
        }

        public override void Do()
        {
            base.Do();
            this.SwapTypes();
        }

        public override void Undo()
        {
            this.SwapTypes();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.SwapTypes();
        }


        private void SwapTypes()
        {
            // When the channel already has the stored type, nothing happens and the stored type is
            // left as is.
            if (this.rampChannel.Type != this.type)
            {
                if (this.rampChannel.Type == RampChannelType.FreeTangentSpline)
                {
                    if (this.controlPoints.Count == 0)
                    {
                        // Filled only once, so every later swap reuses the frames captured the
                        // first time.
                        this.controlPoints.InsertRange(0, this.rampChannel.KeyFrames.Where(k => k.IsControlPoint));
                    }

                    this.rampChannel.ConvertToFixedTangentCurve();
                }

                RampChannelType temp = this.rampChannel.Type;
                this.rampChannel.Type = this.type;
                this.type = temp;

                if (this.rampChannel.Type == RampChannelType.FreeTangentSpline)
                {
                    if (this.controlPoints.Count == 0)
                    {
                        this.rampChannel.ConvertToFreeTangentCurve();
                    }
                    else
                    {
                        // Walks back from the end of the list, inserting each pair of saved
                        // control points before the frame at index. The second insert at the same
                        // index lands ahead of the first, so each pair keeps its saved order. The
                        // loop stops at index 1 or when the pairs run out. For example, key frames
                        // A, B, C with saved points p0 to p3 become A, p0, p1, B, p2, p3, C.
                        for (int index = this.rampChannel.KeyFrames.Count - 1, controlIndex = this.controlPoints.Count - 1;
                            (index >= 1) && (controlIndex >= 1);
                            index--, controlIndex -= 2)
                        {
                            this.rampChannel.KeyFrames.Insert(index, this.controlPoints[controlIndex]);
                            this.rampChannel.KeyFrames.Insert(index, this.controlPoints[controlIndex - 1]);
                        }
                    }
                }
            }
        }
    }
}
