using System;
using System.Linq;
using System.Reflection;

namespace BelraLor
{
    public static class AssemblyExtension
    {
        /// <summary>
        /// The types of an assembly that can be loaded; an assembly with some types whose
        /// dependencies are missing (WPF under Mono) still offers the others.
        /// </summary>
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
