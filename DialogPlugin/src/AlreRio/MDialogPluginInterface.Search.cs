/*
 * Searches and validates the dialog files (*.lsj) of a folder, and reads the list of script
 * directives. Both folder passes get their paths from DialogFilesIn and load one dialog at a time.
 * Each dialog hands its rows to callbacks on the options object and is destroyed before the next
 * file. The cancellation token is checked before each file, so a cancel takes effect between
 * files. Every pass ends by calling its result handlers and UpdateProgress with null, even after a
 * cancel, which tells the caller that no more rows will come.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace AlreRio
{
    public partial class MDialogPluginInterface
    {
        public const string ScriptflagDefinitionsFile = "ScriptFlagDefinitions.txt";

        /// <summary>The script directives ("NAME(argument)") listed beside the script flags, one a line.</summary>
        public virtual List<string> GetScriptflagDefinitions()
        {
            List<string> definitions = new List<string>();
            // The file sits in the script flag directory for the empty mod name; a missing file
            // gives an empty list rather than an error.
            string file = System.IO.Path.Combine(GetDefaultScriptflagDirectory(""), ScriptflagDefinitionsFile);
            if (File.Exists(file))
            {
                // Each line is trimmed and blank lines are dropped, so "  A(x)  " is stored as
                // "A(x)".
                foreach (string line in File.ReadAllLines(file))
                    if (line.Trim().Length > 0)
                        definitions.Add(line.Trim());
            }
            return definitions;
        }

        private static string[] DialogFilesIn(string folder, bool subfolders)
        {
            // A null, empty or missing folder yields no files instead of letting
            // Directory.GetFiles throw.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return new string[0];
            return Directory.GetFiles(folder, "*.lsj", subfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary>Searches the nodes of every dialog file of a folder; rows: logical name, UUID, found in, file.</summary>
        public virtual void SearchDialogsInFiles(MFindInFilesOptions options)
        {
            // Each enabled option adds its bit to the location set; with none enabled the set
            // stays ESP_NONE and goes to the node search as it is.
            ESearchProperty locations = ESearchProperty.ESP_NONE;
            if (options.SearchInLogicalName) locations |= ESearchProperty.ESP_NAME;
            if (options.SearchInUUID) locations |= ESearchProperty.ESP_NODE_UUID;
            if (options.SearchInID) locations |= ESearchProperty.ESP_NODE_ID;
            if (options.SearchInText) locations |= ESearchProperty.ESP_TEXT;
            if (options.SearchInFlags) locations |= ESearchProperty.ESP_NODE_FLAGS;
            if (options.SearchInTags) locations |= ESearchProperty.ESP_TAGS;
            ESearchOptions searchOptions = options.MatchCases ? ESearchOptions.ESO_MATCH_CASE : ESearchOptions.ESO_NONE;
            // Without a token source the pass uses CancellationToken.None, which never reports
            // cancellation.
            CancellationToken token = options.Token != null ? options.Token.Token : CancellationToken.None;

            foreach (string file in DialogFilesIn(options.SourceDir, options.SearchInSubfolders))
            {
                if (token.IsCancellationRequested)
                    break;
                options.UpdateProgress(file);
                // A file that fails to load (null) is skipped without a row, unlike in
                // ValidateDialogs.
                MDialog dialog = DoLoadFromFile(file, true, true, true);
                if (dialog == null)
                    continue;
                List<string[]> results = new List<string[]>();
                // The token is handed to the node search as well; whatever rows it has added by
                // the time it returns are reported.
                dialog.GetNodesThatMatch(locations, searchOptions, options.TextToSearch, results, token);
                foreach (string[] result in results)
                    options.HandleResult(new[] { result[0], result[1], result[2], file });
                // The dialog is released per file, so the pass never holds more than one loaded
                // dialog at a time.
                DestroyDialogInstance(dialog);
            }
            options.HandleResult(null);
            options.UpdateProgress(null);
        }

        /// <summary>
        /// Checks the dialogs of a folder: structure (a row with the file per invalid dialog) and
        /// node UUIDs used in more than one place (a row: file, logical name, UUID, new UUID; with
        /// FixUUID the later node gets the new UUID and its dialog is saved).
        /// </summary>
        public virtual void ValidateDialogs(MValidateDialogsOptions options)
        {
            CancellationToken token = options.Token != null ? options.Token.Token : CancellationToken.None;
            // Holds the UUIDs seen so far across every file of the run, so a UUID counts as a
            // duplicate when an earlier node, in this file or an earlier one, already used it.
            HashSet<string> knownUUIDs = new HashSet<string>();
            // Validation always walks subfolders, whatever the search options say.
            foreach (string file in DialogFilesIn(options.SourceDirectory, true))
            {
                if (token.IsCancellationRequested)
                    break;
                options.UpdateProgress(file);
                // The first load argument depends on FixUUID, so a run that replaces UUIDs loads
                // dialogs differently from a check-only run.
                MDialog dialog = DoLoadFromFile(file, !options.FixUUID, true, true);
                if (dialog == null)
                {
                    if (options.CheckStructure)
                        options.HandleInvalidStructure(new[] { file });
                    continue;
                }
                if (options.CheckStructure && !dialog.IsStructureValid())
                    options.HandleInvalidStructure(new[] { file });
                if (options.CheckUUID)
                {
                    List<MDialogNode> nodes = new List<MDialogNode>();
                    dialog.GetNodes(nodes);
                    Dictionary<string, string> mapping = new Dictionary<string, string>();
                    foreach (MDialogNode node in nodes)
                    {
                        string uuid = node.Properties.UUID;
                        // HashSet.Add returns false for a UUID already present, so the first node
                        // keeps its UUID and every later one is reported. With nodes A, B, C
                        // holding u1, u2, u1, only C is reported.
                        if (knownUUIDs.Add(uuid))
                            continue;
                        string newUUID = "";
                        if (options.FixUUID)
                        {
                            // The regenerated UUID is registered as well, so a later node cannot
                            // reuse it unnoticed; without FixUUID the new-UUID column of the row
                            // stays "".
                            node.Properties.RegenerateUUID();
                            newUUID = node.Properties.UUID;
                            mapping[uuid] = newUUID;
                            knownUUIDs.Add(newUUID);
                        }
                        options.HandleDoubleUUID(new[] { file, node.LogicalName, uuid, newUUID });
                    }
                    // The dialog is remapped and written back to its own file only when at least
                    // one UUID was replaced. Before that, the table gets identity entries for
                    // current UUIDs that are not yet keys.
                    if (mapping.Count > 0)
                    {
                        foreach (MDialogNode node in nodes)
                            if (!mapping.ContainsKey(node.Properties.UUID))
                                mapping[node.Properties.UUID] = node.Properties.UUID;
                        dialog.RemapUUIDs(mapping);
                        dialog.SaveToFile(file, false, false);
                    }
                }
                DestroyDialogInstance(dialog);
            }
            // End markers go to both handlers even when a check was turned off or the run was
            // cancelled.
            options.HandleInvalidStructure(null);
            options.HandleDoubleUUID(null);
            options.UpdateProgress(null);
        }
    }
}
