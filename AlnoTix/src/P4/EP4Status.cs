namespace AlnoTix.P4
{
    // source control state of a file
    public enum EP4Status
    {
        /// <summary>
        /// InSync means the local copy matches the head revision, Open means it is checked out, and
        /// OutSync means it is stale.
        /// </summary>
        InSync,
        Open,
        OutSync,
        Unknown
    };
}
