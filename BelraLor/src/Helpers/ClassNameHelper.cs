namespace BelraLor.Helpers
{
    public static class ClassNameHelper
    {
        /// <summary>
        /// The class name of a type name without namespace and assembly; for a nested class, the
        /// class that holds it. E.g. "A.B.Outer+Inner, Lib" gives "Outer".
        /// </summary>
        public static string GetOuterClassName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return typeName;
            string name = typeName;
            int comma = name.IndexOf(',');
            if (comma >= 0)
                name = name.Substring(0, comma);
            int plus = name.IndexOf('+');
            if (plus >= 0)
                name = name.Substring(0, plus);
            return name.Substring(name.LastIndexOf('.') + 1).Trim();
        }
    }
}
