/*
 * Changes the colour of a colour key frame as an undoable command. Do, Undo and Redo all call
 * SwapColors, which exchanges the key frame's colour with the stored one, so successive calls
 * alternate between the two.
 */
using System;
using System.Drawing;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    #region ChangeKeyFrameColorCommand
    internal class ChangeKeyFrameColorCommand : Command
    {
        #region Properties
        private readonly ColorKeyFrame colorKeyFrame;
        private Color color;
        #endregion

        #region Constructors
        public ChangeKeyFrameColorCommand(ColorKeyFrame colorKeyFrame, Color color)
            : base("Change key frame color")
        {
            if (colorKeyFrame == null)
            {
                throw new ArgumentNullException("colorKeyFrame");
            }

            this.colorKeyFrame = colorKeyFrame;
            this.color = color;
        }
        #endregion

        #region Command methods
        public override void Do()
        {
            base.Do();
            SwapColors();
        }
        public override void Undo()
        {
            SwapColors();
            base.Undo();
        }
        public override void Redo()
        {
            base.Redo();
            SwapColors();
        }
        #endregion

        #region Private methods
        private void SwapColors()
        {
            // The outgoing colour is kept fully opaque, while the incoming one takes its alpha
            // from the key frame's Value cast to byte. Example: Value 128 and a stored red give
            // ARGB(128, 255, 0, 0), and the field then holds the old colour at alpha 255 for the
            // next swap.
            Color tmpColor = Color.FromArgb(255, colorKeyFrame.ValueColor);
            colorKeyFrame.ValueColor = Color.FromArgb((byte)colorKeyFrame.Value, color);
            color = tmpColor;
        }
        #endregion
    }
    #endregion
}
