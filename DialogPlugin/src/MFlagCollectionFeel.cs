using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using System.Drawing;
using AlreRio;

namespace AlreRio
{
    /// <summary>
    /// Edits a flag list inside a property grid cell through one reused MPropInPlaceFlagCollection.
    /// </summary>
    public class MFlagCollectionFeel : PropertyFeel
    {
        /// <summary>
        /// Feel name. Can be used in MetaInfo
        /// </summary>
        public const string FeelFlagCollection = "FlagCollection";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="grid"></param>
        public MFlagCollectionFeel(PropertyGrid grid)
            : base(grid)
        {
        }

        /// <summary>
        /// Create the inplace control
        /// </summary>
        public override Control ShowControl(Rectangle valueRect, PropertyEnumerator propEnum)
        {
            // Create the inplace control with user control MPropInPlaceFlagCollection
            if (mInPlaceCtrl == null)
            {
                // Created once and reused for every property. The grid events are hooked only
                // here, so they are not subscribed twice.
                MPropInPlaceFlagCollection inPlace = new MPropInPlaceFlagCollection();
                inPlace.Visible = false;
                inPlace.Parent = (Control)mParentWnd;
                mInPlaceCtrl = inPlace;

                // Hook more events to the grid to provid the correct behaviour with the inplace control
                propEnum.Property.Value.Grid.InPlaceCtrlHidden += new PropertyGrid.InPlaceCtrlHiddenEventHandler(OnInplaceCtrlHidden);
                propEnum.Property.Value.Grid.InPlaceCtrlVisible += new PropertyGrid.InPlaceCtrlVisibleEventHandler(OnInplaceCtrlVisible);
            }

            // call base to load possible state
            base.NotifyInPlaceControlCreated(propEnum);

            // Attach to the current property
            ((MPropInPlaceFlagCollection)mInPlaceCtrl).OwnerPropertyEnumerator = propEnum;
            mInPlaceCtrl.Font = propEnum.Property.Value.Font;

            // Tell the control how it ist scaled
            MoveControl(valueRect, propEnum);

            // Show it 
            Control showControl = base.ShowControl(valueRect, propEnum);

            // Adjust the cell height to let the control fit
            if (showControl != null)
            {
                // Asks the look to make the cell tall enough for the multi-line control.
                propEnum.Property.Value.Look.ControlHeightMultiplier();
            }
            return showControl;
        }

        /// <summary>
        /// Tell the control how it ist scaled
        /// </summary>
        public override void MoveControl(Rectangle valueRect, PropertyEnumerator propEnum)
        {
            if (mInPlaceCtrl != null)
            {
                // move inPlaceCtrl
                if (mInPlaceCtrl.Bounds != valueRect)
                {
                    mInPlaceCtrl.Invalidate();
                    
                    // One pixel is taken off the height, presumably so the grid line below the
                    // cell stays visible. As a result the bounds never equal valueRect afterwards,
                    // so this branch runs on every move.
                    valueRect.Height = valueRect.Height - 1;
                    mInPlaceCtrl.Bounds = valueRect;
                }
            }
        }

        /// <summary>
        /// Query if the control is active / attached to the propEnum
        /// </summary>
        public bool IsActive(PropertyEnumerator propEnum)
        {
            // The control counts as active only while it is visible and attached to this exact
            // property, because the one control is shared.
            if (mInPlaceCtrl != null && mInPlaceCtrl.Visible && ((MPropInPlaceFlagCollection)mInPlaceCtrl).OwnerPropertyEnumerator == propEnum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Current inplace control
        /// </summary>
        public Control InplaceControl
        {
            get { return mInPlaceCtrl; }
        }

        /// <summary>
        /// Invalidate the Inplace control if set to hidden.
        /// </summary>
        protected void OnInplaceCtrlHidden(object sender, InPlaceCtrlVisibleEventArgs e)
        {
            if (mInPlaceCtrl != null)
            {
                // Other in-place controls are ignored; the grid repaints only when this feel's
                // control hides.
                if (e.InPlaceCtrl == mInPlaceCtrl)
                {
                    ((Control)sender).Invalidate(true);
                }
            }
        }

        /// <summary>
        /// focus inplace control set to visible.
        /// </summary>
        protected void OnInplaceCtrlVisible(object sender, InPlaceCtrlVisibleEventArgs e)
        {
            // Runs for any in-place control the grid shows, not only this one.
            e.InPlaceCtrl.Focus();
        }
    }
}
