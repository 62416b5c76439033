/*
 * Writes the enumeration model to a generated text file under the game data path by compiling it
 * through EnumerationCompiler. Export hands off to ExportEnumeration, which makes sure the output
 * folder exists and asks the file-access service to prepare the target file for saving. Only after
 * that does it open the file; the compiler writes into that stream, which is closed when the using
 * block ends.
 */
namespace Stats.StatsEditor
{
    using System;
    using System.IO;
    using Stats.StatsCompiler.Enumeration;
    using Stats.StatsDataModel.Stats.Types.Enumeration;
    using Directory = BelraLor.IO.Directory;
    using File = BelraLor.IO.File;
    using FileAccess = AlnoTix.FileAccess;
    using Path = BelraLor.Path;
    using ToolFramework = AlnoTix.ToolFramework;

    /// <summary>
    /// Exporter for <see cref="EnumerationModel"/>.
    /// </summary>
    internal class EnumerationExporter
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so ExportEnumeration needs no
        /// null check.
        /// </summary>
        private readonly EnumerationModel m_EnumerationModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationExporter"/> class.
        /// </summary>
        /// <param name="enumerationModel">The enumeration model.</param>
        /// <exception cref="System.ArgumentNullException">When <paramref name="enumerationModel"/> is null.</exception>
        public EnumerationExporter(EnumerationModel enumerationModel)
        {
            if (enumerationModel == null)
            {
                throw new ArgumentNullException("enumerationModel");
            }
            this.m_EnumerationModel = enumerationModel;
        }

        /// <summary>
        /// Exports this instance.
        /// </summary>
        public void Export()
        {
            this.ExportEnumeration();
        }

        private void ExportEnumeration()
        {
            string folderPath = Path.Combine(ToolFramework.Instance.GameDataPath, @"Public\Shared\Stats\Generated\Structure\Base");
            if (!Directory.Exists((Path)folderPath))
            {
                Directory.CreateDirectory((Path)folderPath);
            }

            string filePath = Path.Combine(folderPath, "ValueLists.txt");
            // A false result stops the export with an IOException before the file is opened, so
            // the existing file is left unchanged.
            if (!FileAccess.Instance.PrepareForSave((Path)filePath, false))
            {
                throw new IOException(string.Format("Cannot export enumerations, unable to checkout {0}", filePath));
            }

            // FileMode.Create truncates any existing file, so the output holds only what the
            // compiler writes.
            using (var writer = new StreamWriter(File.Open((Path)filePath, FileMode.Create, System.IO.FileAccess.Write)))
            {
                EnumerationCompiler compiler = new EnumerationCompiler(this.m_EnumerationModel);
                compiler.Compile(writer);
            }
        }
    }
}
