/*
 * Supplies the "List objects" tab. Its commands scan every registered entity, either for ones
 * lying below terrains or to collect property names, and write the results to a text file in the
 * editor data folder and to the owner's Output. Terrain lists come from the current selection or
 * from all terrains in the terrain manager. Both paths feed one shared routine that asks Helper
 * whether each entity is below each terrain. Helper must be assigned before any command runs,
 * since the scans call it directly. A threaded progress window tracks the scan and is closed once
 * the file is written.
 */
using BelraLor;
using BelraLor.Commands;
using BelraLor.IO;
using LSFrameworkPluginCSharp;
using AlnoTix;
using EoCPlugin;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public partial class ListObjectsViewModel : AbstractViewModel
    {
        public FixomaticViewModel Owner { get; private set; }

        public String TabName { get; } = "List objects";
        public FixomaticHelper Helper { get; set; }

        public ListObjectsViewModel(FixomaticViewModel owner)
        {
            Owner = owner;
        }

        #region Properties

        public ICommand ListPropertyValuesCommand
        {
            get
            {
                // A new command object is built on every read, and each command simply forwards to
                // its private method.
                return new DelegateCommand(execute =>
                    {
                        ListPropertyValues();
                    });
            }
        }

        public ICommand ListObjectsBelowSelectedTerrainCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    ListObjectsBelowSelectedTerrain();
                });
            }
        }

        public ICommand ListObjectsBelowAllTerrainCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    ListObjectsBelowAllTerrain();
                });
            }
        }

        public ICommand ClearPropertyTextCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    ListPropertyText = "";
                });
            }
        }

        private String m_ListPropertyText = "";
        public String ListPropertyText
        {
            get
            {
                return m_ListPropertyText;
            }
            set
            {
                // Change notification fires only when the text actually differs, so clearing an
                // already empty box raises nothing.
                if (value != m_ListPropertyText)
                {
                    m_ListPropertyText = value;
                    OnPropertyChanged("ListPropertyText");
                }
            }
        }
        #endregion

        private void ListObjectsBelowSelectedTerrain()
        {
            var sel = SelectionManager.Instance.CurrentSelection as SelectionSet;
            List<MTerrainTemplate> terrains = new List<MTerrainTemplate>();

            // Only terrain templates are kept from the selection; any other selected objects are
            // ignored without a message.
            foreach (var i in sel)
            {
                var t = i as MTerrainTemplate;
                if (t != null)
                {
                    terrains.Add(t);
                }
            }

            if (terrains.Count == 0)
            {
                ToolFramework.Instance.MessageService.PostWarningMessage("Select one or more terrains before searching for objects below them!");
                return;
            }

            ListObjectsBelowTerrains(terrains);
        }

        private void ListObjectsBelowAllTerrain()
        {
            List<MTerrainTemplate> terrains = new List<MTerrainTemplate>();

            foreach (var i in MTerrainManager.Instance.Objects.Values)
            {
                var t = i as MTerrainTemplate;
                // Global terrains and root templates are skipped, so only non-global, non-root
                // terrain templates are checked.
                if (t != null && !t.Global && !t.IsRootTemplate())
                {
                    terrains.Add(t);
                }
            }

            if (terrains.Count == 0)
            {
                ToolFramework.Instance.MessageService.PostWarningMessage("Tried to search for objects below terrains while there are no terrains registered in the TerrainManager!");
                return;
            }

            ListObjectsBelowTerrains(terrains);
        }

        private void ListObjectsBelowTerrains(List<MTerrainTemplate> terrains)
        {
            // Both callers already reject empty lists, but this guard keeps the method from
            // opening a progress window and a file with nothing to scan.
            if (terrains == null || terrains.Count == 0)
            {
                return;
            }

            ProgressBarWindowWrapper progress = ProgressBarWindow.CreateThreaded();
            progress.SetProgressValuePercentage(0);

            // Progress counts one step per entity per terrain. For example, 200 entities and 3
            // terrains give 600 steps, and after the 150th step the bar receives 150 / 600 = 0.25.
            int totalCount = EntityRegistry.Instance.GetEntityCount() * terrains.Count;
            int progressCount = 0;

            StringBuilder sb = new StringBuilder();

            String path = ToolFramework.Instance.EditorDataPath + "ListObjectsBelowTerrainsOutput.txt";
            var writer = File.CreateText((Path)path);
            int foundCount = 0;

            foreach (var t in terrains)
            {
                sb.AppendLine("Checking entities below terrain " + t.Name + "...");

                foreach (var e in EntityRegistry.Instance.RegisteredObjects)
                {
                    if (Helper.CheckIsEntityBelowTerrain(t, e))
                    {
                        foundCount++;
                        sb.AppendLine(e.Name);
                    }
                    // The increment happens before the division, so the final step reports exactly
                    // 1.
                    progress.SetProgressValuePercentage((++progressCount) / (float)totalCount);
                }
                sb.AppendLine("Done!");
            }
            // The file gets only the per-terrain listing. The two summary lines are appended to sb
            // afterwards, so they appear in Owner.Output and the message log but not in the file.
            writer.Write(sb.ToString());
            writer.Close();
            progress.Close();

            EoCUI.FixPlugin.Helpers.UtilityHelper.WriteWarningLine(sb, "[Fix-o-matic] Output written to " + path);
            EoCUI.FixPlugin.Helpers.UtilityHelper.WriteWarningLine(sb, "Done! Found " + foundCount + " entities below " + terrains.Count + " terrains.");

            Owner.Output = sb.ToString();
        }

        private void ListPropertyValues()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();

            int objectCount = EntityRegistry.Instance.GetEntityCount();
            int currentCount = 0;
            ProgressBarWindowWrapper progress = ProgressBarWindow.CreateThreaded();
            progress.SetProgressValuePercentage(0.0f);

            foreach (var obj in EntityRegistry.Instance.RegisteredObjects)
            {
                // ListObject fills dict for this entity, and only the keys are used below.
                ListObject(dict, obj);

                progress.SetProgressValuePercentage((++currentCount) / (float)objectCount);
            }

            StringBuilder sb = new StringBuilder();
            String path = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
            var writer = File.CreateText((Path)path);

            // Keys are written one per line in the dictionary's enumeration order; the integer
            // values are not part of the output.
            foreach (var p in dict)
            {
                sb.AppendLine(p.Key);
            }
            Owner.Output = sb.ToString();
            writer.Write(Owner.Output);
            writer.Close();
            progress.Close();
            IMessageService messageService = ToolFramework.Instance.MessageService;
            messageService.PostWarningMessage("[Fix-o-matic] Output written to " + path);
            messageService.PostWarningMessage("Done!");
        }
    }
}
