/*
 * Applies a zoom level, made of a scale factor and X and Y offsets, to ramp property data, with
 * undo. A single swap method exchanges the three stored values with the data's current ones, so
 * Do, Undo and Redo all call it. Do and Redo call the base method before swapping, while Undo
 * swaps first.
 */
using System;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class ZoomGraphCommand : Command
    {
        float offsetX;
        float offsetY;
        int scaleFactor;
        readonly RampPropertyData propertyData;

        public ZoomGraphCommand(string name, RampPropertyData propertyData, float offsetX, float offsetY, int scaleFactor) : base(name, false)
        {
            if (propertyData == null)
                throw new ArgumentNullException("propertyData");

            this.propertyData = propertyData;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.scaleFactor = scaleFactor;
        }

        public override void Do()
        {
            base.Do();

            ApplyZoomLevel();
        }


        public override void Undo()
        {
            ApplyZoomLevel();
            base.Undo();
        }


        public override void Redo()
        {
            base.Redo();

            ApplyZoomLevel();
        }

        /// <summary>
        /// Example: the data has scale 1 and offsets (3, 4), and the fields hold 2 and (0, 0).
        /// Afterwards the data has 2 and (0, 0), and the fields hold 1 and (3, 4).
        /// </summary>
        void ApplyZoomLevel()
        {
            var oldScale = propertyData.ScaleFactor;
            var oldX = propertyData.OffsetX;
            var oldY = propertyData.OffsetY;

            propertyData.ScaleFactor = scaleFactor;
            propertyData.OffsetX = offsetX;
            propertyData.OffsetY = offsetY;

            scaleFactor = oldScale;
            offsetX = oldX;
            offsetY = oldY;
        }
    }
}
