/*
 * Holds the changelist number of its owning VCChangelist entry and tells bindings when that number
 * changes.
 */
using System.ComponentModel;
using BelraLor.VersionControl;
using VCPlugin.Panel.MVVM.Pending;

namespace VCPlugin.Panel.MVVM.Fields
{
    /// <summary>
    /// The changelist number column of a changelist entry.
    /// </summary>
    public sealed class VCChangelistIdField : INotifyPropertyChanged
    {
        public static readonly int ChangelistIdInvalid = Changelist.s_ChangelistIdInvalid;
        public static readonly int ChangelistIdDefault = Changelist.s_ChangelistIdDefault;

        /// <summary>
        /// Starts at the invalid id until the owner sets a real one.
        /// </summary>
        private int m_Change = ChangelistIdInvalid;

        public event PropertyChangedEventHandler PropertyChanged;

        public VCChangelist Owner { get; }

        public int Change
        {
            get { return m_Change; }
            set
            {
                // The event fires only on an actual change. The name "Change" must match the
                // property so that bindings pick the change up.
                if (m_Change != value)
                {
                    m_Change = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Change"));
                }
            }
        }

        public VCChangelistIdField(VCChangelist owner)
        {
            Owner = owner;
        }
    }
}
