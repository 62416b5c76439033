/*
 * Gathers per-dialog metrics into an in-memory CSV that uses ';' between columns and ',' inside
 * the flag and tag columns. A run is started, then AddToLog adds one line per dialog, then the run
 * is written or cancelled. Starting and cancelling both clear the buffer and notify the game
 * imports when they are present. The header takes its columns from the options given at start, and
 * each line from the options given to AddToLog, so the two line up only when the same options are
 * used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlreRio
{
    /// <summary>
    /// Gathers per-dialog metrics (node count, used flags and tags) and writes them as a CSV file
    /// into the target folder of the metrics options.
    /// </summary>
    public class MMetricsLogger
    {
        public const string FileName = "DialogMetrics.csv";

        private readonly IDialogGameImports m_GameImports;
        private readonly StringBuilder m_Log = new StringBuilder();

        public MMetricsLogger(IDialogGameImports gameImports)
        {
            m_GameImports = gameImports;
        }

        public bool CanWriteTo(MMetricsOptions options)
        {
            // An empty target is rejected; otherwise the folder is created, and that succeeds as
            // well when it already exists.
            if (string.IsNullOrEmpty(options.TargetDir))
                return false;
            try
            {
                Directory.CreateDirectory(options.TargetDir);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void StartMetricsGathering(MMetricsOptions options)
        {
            m_Log.Clear();
            // Optional columns follow the fixed ones: with both enabled the header reads
            // Dialog;Category;Nodes;Flags;Tags.
            m_Log.AppendLine("Dialog;Category;Nodes" + (options.Flags ? ";Flags" : "") + (options.Tags ? ";Tags" : ""));
            if (m_GameImports != null)
                m_GameImports.OnMetricsGatheringStarted(options);
        }

        public void AddToLog(MDialog dialog, MMetricsOptions options)
        {
            StringBuilder line = new StringBuilder();
            line.Append(dialog.FilePath).Append(';').Append(dialog.Category).Append(';').Append(dialog.GetNumNodes());
            if (options.Flags)
            {
                Dictionary<string, HashSet<string>> flags = new Dictionary<string, HashSet<string>>();
                dialog.GetUsedFlags(flags);
                List<string> names = new List<string>();
                // Flags are written as category:name pairs, for example Quest:Met,Global:Done.
                foreach (KeyValuePair<string, HashSet<string>> category in flags)
                    foreach (string flag in category.Value)
                        names.Add(category.Key + ":" + flag);
                line.Append(';').Append(string.Join(",", names.ToArray()));
            }
            if (options.Tags)
            {
                List<string> tags = new List<string>();
                dialog.GetUsedTags(tags);
                line.Append(';').Append(string.Join(",", tags.ToArray()));
            }
            m_Log.AppendLine(line.ToString());
        }

        public void WriteToFile(MMetricsOptions options)
        {
            // Overwrites any earlier metrics file in the folder; unlike CanWriteTo, this method
            // does not catch exceptions.
            File.WriteAllText(System.IO.Path.Combine(options.TargetDir, FileName), m_Log.ToString());
        }

        public void CancelMetricsGathering(MMetricsOptions options)
        {
            m_Log.Clear();
            if (m_GameImports != null)
                m_GameImports.OnMetricsGatheringCanceled(options);
        }
    }
}
