// Stand-in for the engine application's settings queries: user rights and the navigation mesh
// version. Rights named in the EDITOR_RIGHTS environment variable (comma separated) are enabled.
public static class EngineAppInterface
{
    public static bool RightCheckEnabled(string right)
    {
        string rights = System.Environment.GetEnvironmentVariable("EDITOR_RIGHTS");
        if (string.IsNullOrEmpty(rights))
            return false;
        foreach (string entry in rights.Split(','))
        {
            if (entry.Trim() == right)
                return true;
        }
        return false;
    }

    public static bool UseNavMeshV8()
    {
        return true;
    }
}
