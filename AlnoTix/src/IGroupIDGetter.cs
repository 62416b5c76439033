namespace AlnoTix
{
    /// <summary>
    /// Hands out fresh ids for ISelectable.GroupID; ordinary and combat groups draw from separate
    /// counters.
    /// </summary>
    public interface IGroupIDGetter
    {
        uint GetNextGroupID();
        /// <summary>
        /// Gets the next combat group ID. We move up in number for each subsequent one that is asked for
        /// </summary>
        /// <returns>The next combat group identifier</returns>
        uint GetNextCombatGroupID();
    }
}
