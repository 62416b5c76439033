/*
 * Switches a fixed-function property to another function type as an undoable command. The
 * constructor snapshots copies of the current control points. Do and Redo swap the stored type
 * with the data's type, so the field always holds the type to switch back to. Undo swaps back,
 * replaces the control points with new copies of the snapshot and regenerates the function values.
 */
using System.Collections.Generic;
using QuaroDex.DataLayer.Property.Data;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    #region ChangeFixedFunctionTypeCommand
    internal class ChangeFixedFunctionTypeCommand : Command
    {
        #region Properties
        private FixedFunctionType newType;
        private FixedFunctionPropertyData data;
        /// <summary>
        /// Copied point by point at construction rather than referenced, so changes made to
        /// data.ControlPoints after the switch cannot alter what Undo restores.
        /// </summary>
        private List<BelraLor.Vector2> controlPoints = new List<BelraLor.Vector2>();
        #endregion

        #region Constructors
        public ChangeFixedFunctionTypeCommand(FixedFunctionPropertyData data, FixedFunctionType newType)
            : base("Change function type", true)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }
            this.data = data;
            this.newType = newType;
            data.ControlPoints.ForEach((cp) => controlPoints.Add(new BelraLor.Vector2(cp.X, cp.Y)));
        }
        #endregion

        #region Command methods
        public override void Do()
        {
            base.Do();
            SwapFunctionTypes();
        }
        public override void Undo()
        {
            SwapFunctionTypes();
            data.ControlPoints.Clear();
            // New copies again, so the snapshot stays separate from the live list and an undo
            // after a later redo restores the same points.
            controlPoints.ForEach((cp) => data.ControlPoints.Add(new BelraLor.Vector2(cp.X, cp.Y)));
            data.RegenerateFunctionValues();
            base.Undo();
        }
        public override void Redo()
        {
            base.Redo();
            SwapFunctionTypes();
        }
        #endregion

        #region Private methods
        private void SwapFunctionTypes()
        {
            // A three-way swap: calling it twice restores both values, which lets Do, Undo and
            // Redo all share it.
            FixedFunctionType tmp = data.FunctionType;
            data.FunctionType = newType;
            newType = tmp;
        }
        #endregion
    }
    #endregion
}
