namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// The engine functions the managed plugin code calls, by API version.
    /// </summary>
    public static class PluginCSharp
    {
        private static readonly API10 s_API10 = new API10();

        public static API10 GetAPI10()
        {
            return s_API10;
        }

        public unsafe class API10
        {
            public uint GetBoneCount(ls.Skeleton* skeleton)
            {
                return ls.Globals.Skeleton_GetBoneCount(skeleton);
            }
        }
    }
}
