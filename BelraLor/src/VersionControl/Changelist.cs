/*
 * Models a version-control changelist as an id plus descriptive strings and a pending flag. Two
 * shared instances cover the invalid id -1 and the default id 0.
 */
namespace BelraLor.VersionControl
{
    public enum ChangelistStatus
    {
        None,
        Pending,
        Submitted,
        Shelved
    }

    /// <summary>
    /// A changelist as the version-control backend describes it.
    /// </summary>
    public class Changelist
    {
        public static readonly int s_ChangelistIdInvalid = -1;
        public static readonly int s_ChangelistIdDefault = 0;

        /// <summary>
        /// These shared instances have public setters, so a change to Description or IsPending on
        /// one is seen by every user of it.
        /// </summary>
        public static readonly Changelist InvalidChangelist = new Changelist(s_ChangelistIdInvalid);
        public static readonly Changelist DefaultChangelist = new Changelist(s_ChangelistIdDefault) { IsPending = true };

        public Changelist(int id)
        {
            ChangelistId = id;
            Description = string.Empty;
            Client = string.Empty;
            User = string.Empty;
        }

        public int ChangelistId { get; private set; }
        public string Description { get; set; }
        public bool IsPending { get; set; }
        public string Client { get; set; }
        public string User { get; set; }

        public bool IsValid
        {
            // Only -1 is invalid, so 0 and every other id count as valid.
            get { return ChangelistId != s_ChangelistIdInvalid; }
        }
    }
}
