namespace AlnoTix
{
    /// <summary>
    /// Callback type for the AndCallback methods; it receives the refresh results as
    /// StatusRefreshedEventArgs.
    /// </summary>
    public delegate void StatusRefreshedDelegate( StatusRefreshedEventArgs args );
}
