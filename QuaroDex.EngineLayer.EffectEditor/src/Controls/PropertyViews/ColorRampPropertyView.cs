/*
 * Shows a color ramp attribute as an embedded ColorPlotControl that is created only once the item
 * has been given a visible position in its container. The container assigns Bounds and the setter
 * creates the plot, registers it with the container and then keeps its position and enabled state
 * in step with the attribute. DesiredHeight reserves a collapsed or expanded row for the plot.
 * Zoom requests and Update are passed on to the plot once it exists.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Types;
using QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    public class ColorRampPropertyView : AttributeListItem
    {
        #region Properties

        public override Control Control { get { return control; } }
        
        /// <summary>
        /// Only an item wrapping a module attribute with a ColorRampProperty gets the plot sizes:
        /// 24 pixels when collapsed, 206 when expanded; any other item keeps the base height.
        /// </summary>
        public override int DesiredHeight
        {
            get
            {
                if (IsModuleAttribute && CurrentModuleAttribute.Property is ColorRampProperty)
                {
                    if (CurrentModuleAttribute.IsCollapsed)
                        return 24;

                    return 206;
                }

                return base.DesiredHeight;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorRampPropertyView"/> class.
        /// </summary>
        /// <param name="moduleAttribute">Module attribute.</param>
        public ColorRampPropertyView(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : base(attributeList, moduleAttribute) { }

        #endregion
        
        #region Properties

        public override Rectangle Bounds
        {
            get { return bounds; }
            // Layout can assign bounds repeatedly, and the plot is created here rather than in the
            // constructor so that items scrolled out of sight cost no control.
            set
            {
                // An unchanged rectangle is skipped only after the plot exists, so the same bounds
                // set again can still create a plot that was not created earlier.
                if (bounds.Equals(value) && control != null)
                    return;

                bounds = value;

                if (control == null)
                {
                    if (!Bounds.IsEmpty)
                    {
                        // The plot is created only when the item's top lies above the container's
                        // client bottom; with a client bottom of 500, an item at Top 520 gets no
                        // plot until it is moved higher.
                        if (container.ClientRectangle.Bottom > Bounds.Top)
                        {
                            control = new ColorPlotControl(CurrentModuleAttribute);
                            container.AddChild(this);
                        }
                    }
                }

                // Reached with a null control when the item is still empty or below the visible
                // area.
                if (Control == null)
                    return;

                Control.Bounds = bounds;

                // A collapsed attribute keeps its plot, but disabled, so it takes no input in the
                // 24-pixel row.
                if (CurrentModuleAttribute.IsCollapsed)
                    Control.Enabled = false;
                else
                    Control.Enabled = true;
            }
        }

        #endregion
        
        #region Methods

        public override bool ZoomIn(Point center)
        {
            // The center arrives in container client coordinates and is converted through screen
            // coordinates into the plot's own; with the container at screen (200,100), the plot at
            // screen (210,300) and center (50,220), the plot receives (40,20).
            return control.ZoomIn(control.PointToClient(container.PointToScreen(center)));
        }

        public override bool ZoomOut(Point center)
        {
            return control.ZoomOut(control.PointToClient(container.PointToScreen(center)));
        }

        /// <summary>
        /// Refreshes the plotted items after the attribute changes, and does nothing until the plot
        /// has been created.
        /// </summary>
        public override void Update()
        {
            if (control != null)
                control.UpdateItems();
        }
        #endregion

        #region Fields

        private ColorPlotControl control;

        #endregion
    }
}
