/*
 * Represents one localization table that belongs to a project's table container and is read from a
 * .lsb file in that project's mod folder. Callers set TableName and SubCategory, then call Load;
 * TablePath derives the file location from those values.
 */
using System;
using System.IO;
using System.Linq;
using IO = BelraLor.IO;
using DortaLor;
using AlnoTix;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Localization
{
    public sealed class TranslatedStringTable : MTranslatedStringTable
    {
        #region Properties

        public TranslatedStringTableContainer Owner { get; }

        public string TableName { get; set; }

        public string SubCategory { get; set; }

        public string TablePath
        {
            get
            {
                // First throws InvalidOperationException if no available mod has the project's
                // module GUID, so reading TablePath requires a registered mod.
                var projectFolder = FrameworkPlugin.MModManager.GetAvailableMods().First(mod => mod.GUID == Owner.Owner.ModuleGuid).Folder;
                var subFolder = $@"Public\{projectFolder}\Localization\{SubCategory}";
                var fileName = string.Format("{0}.lsb", TableName);

                // Example: TableName "Items" with SubCategory "English" gives
                // GameDataPath\Public\{mod folder}\Localization\English\Items.lsb.
                return Path.Combine(ToolFramework.Instance.GameDataPath, subFolder, fileName);
            }
        }
        #endregion

        #region Constructors
        public TranslatedStringTable(TranslatedStringTableContainer owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;
        }
        #endregion

        #region Methods
        public bool Load()
        {
            // TableName must be set before loading, because it forms the file name.
            if (string.IsNullOrEmpty(TableName)) throw new InvalidDataException(nameof(TableName));

            var path = TablePath;

            // Returns false, without throwing, when the file is missing or the visitor cannot read
            // it; otherwise it returns the result of the base Visit.
            if (IO.File.Exists(path))
            {
                var visitor = new MObjectVisitor();
                visitor.SetIOType(EIOType.READ);
                if (visitor.Load(path))
                {
                    return Visit(visitor);
                }
            }

            return false;
        }
        #endregion
    }
}
