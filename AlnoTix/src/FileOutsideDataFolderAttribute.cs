using System;

namespace AlnoTix
{
    /// <summary>
    /// This attribute shall be used to advise the <code>BasePropertyLoader</code>
    /// that a reference file that is to be loaded, will lie outside the data folder of a module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FileOutsideDataFolderAttribute : Attribute
    {
    }
}
