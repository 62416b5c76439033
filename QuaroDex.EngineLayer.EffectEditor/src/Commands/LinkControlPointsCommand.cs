using System;
using QuaroDex.DataLayer.Property.Types;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to switch link_between_control_point to true|false.
    /// </summary>
    internal class LinkControlPointsCommand : Command
    {
        /// <summary>
        ///     Link control points value.
        /// </summary>
        private readonly bool controlPointsShouldBeLinked;

        /// <summary>
        ///     Property that contains control points.
        /// </summary>
        private readonly FixedFunctionProperty property;

        /// <summary>
        ///     Constructor of link control points command.
        /// </summary>
        /// <param name="property">Property that contains control points.</param>
        /// <param name="controlPointsShouldBeLinked">Link control points or not.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if property is null.</exception>
        public LinkControlPointsCommand(FixedFunctionProperty property, bool controlPointsShouldBeLinked)
            : base(controlPointsShouldBeLinked ? "Link control points" : "Unlink control points", false)
        {
            // The false passed to the base constructor, and calling base.Do before setting the
            // flag, follow the pattern of the other commands that pass a flag.
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
            this.controlPointsShouldBeLinked = controlPointsShouldBeLinked;
        }

        /// <summary>
        ///     Perfoms link control points command.
        /// </summary>
        public override void Do()
        {
            // base.Do runs before the flag is set, while Undo sets the flag before base.Undo, so
            // the two orders mirror each other.
            base.Do();
            this.property.ControlPointsLinked = this.controlPointsShouldBeLinked;
        }

        /// <summary>
        ///     Undo link control points.
        /// </summary>
        public override void Undo()
        {
            // Undo writes the opposite of the requested value, not the value the property held
            // before Do, so undoing a no-op link leaves the points unlinked.
            this.property.ControlPointsLinked = !this.controlPointsShouldBeLinked;
            base.Undo();
        }

        /// <summary>
        ///     Performs link control points command again.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            this.property.ControlPointsLinked = this.controlPointsShouldBeLinked;
        }
    }
}
