/*
 * Declares a class-only attribute holding one export type name; it may be applied several times to
 * a class, is not inherited, and is read-only after construction.
 */
using System;

namespace Stats.StatsCompiler.Attributes
{
    #region Classes

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ExportTypeNameAttribute : Attribute
    {
        #region Constructors and Destructors

        public ExportTypeNameAttribute(string exportTypeName)
        {
            ExportTypeName = exportTypeName;
        }

        #endregion

        #region Properties

        public string ExportTypeName { get; private set; }

        #endregion
    }

    #endregion
}
