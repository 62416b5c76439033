using System;
using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer.Property.Data;
using BelraLor;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to modify control points values.
    /// </summary>
    internal class MoveControlPointsCommand : Command
    {
        /// <summary>
        ///     Data of the control point.
        /// </summary>
        private readonly FixedFunctionPropertyData data;

        /// <summary>
        ///     New control points values.
        /// </summary>
        private readonly List<Vector2> newControlPoints = new List<Vector2>();

        /// <summary>
        ///     Constructor of MoveControlPointCommand.
        /// </summary>
        /// <param name="data">Data of the control point.</param>
        /// <param name="controlPoints">Control point values.</param>
        public MoveControlPointsCommand(FixedFunctionPropertyData data, params Vector2[] controlPoints)
            : base("Move control points", true)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (controlPoints == null)
            {
                throw new ArgumentNullException("controlPoints");
            }

            // Only 2 or 3 points are accepted; the list then holds the new points until the first
            // swap.
            if (controlPoints.Length < 2 || controlPoints.Length > 3)
            {
                throw new ArgumentOutOfRangeException("controlPoints",
                    "controlPoints array should contain 2 or 3 points");
            }

            this.data = data;
            this.newControlPoints.AddRange(controlPoints);
        }

        /// <summary>
        ///     Perfoms command.
        /// </summary>
        public override void Do()
        {
            // base.Do runs first and the swap after, and Undo reverses that order.
            base.Do();
            this.SwapControlPoints();
        }

        /// <summary>
        ///     Reverts command.
        /// </summary>
        public override void Undo()
        {
            this.SwapControlPoints();
            base.Undo();
        }

        /// <summary>
        ///     Performs command again.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            this.SwapControlPoints();
        }

        /// <summary>
        ///     Swaps control points.
        /// </summary>
        private void SwapControlPoints()
        {
            // The current points are copied to an array before Clear, since the list is emptied
            // next.
            Vector2[] oldControlPoints = this.data.ControlPoints.ToArray();

            this.data.ControlPoints.Clear();
            this.data.ControlPoints.AddRange(this.newControlPoints);
            // After the swap the field holds the previous points, so the next call restores them.
            this.newControlPoints.Clear();
            this.newControlPoints.AddRange(oldControlPoints);
            // Cached function values are rebuilt to match the new points.
            this.data.RegenerateFunctionValues();
        }
    }
}
