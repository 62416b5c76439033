/*
 * Declares the shape of a material parameter: an Enabled flag that can be switched, plus read-only
 * parameter and group names, each with a display label and description for property display.
 */
using System.ComponentModel;

namespace DortaLor
{
    public abstract class IMaterialParameter
    {
        [Description("Enabled or not.")]
        public abstract bool Enabled
        {
            get;
            set;
        }

        [DisplayName("Parameter Name")]
        [Description("Name of parameter.")]
        public abstract string ParameterName
        {
            get;
        }

        [DisplayName("Group Name")]
        [Description("Name of parameter group.")]
        public abstract string GroupName
        {
            get;
        }
    }
}
