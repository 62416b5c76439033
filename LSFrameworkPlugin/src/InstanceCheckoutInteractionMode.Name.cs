/*
 * Supplies the display name of the instance checkout interaction mode.
 */
namespace DortaLor
{
    public partial class InstanceCheckoutInteractionMode
    {
        public override string Name
        {
            get { return "Instance Checkout"; }
        }
    }
}
