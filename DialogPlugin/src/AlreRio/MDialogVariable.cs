/*
 * Keeps dialog variables and script flags read from semicolon-separated text files, each in a
 * directory the plugin interface gives per mod; every lookup here uses the empty mod name. Each
 * manager reads its file lazily on first use and then serves the list from memory. The variable
 * manager replaces its list only after a successful save; the flag manager never replaces its
 * list. Variable UUIDs and names are matched in script texts by plain text replacement and
 * whole-word regex matching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace AlreRio
{
    /// <summary>
    /// A dialog variable that script flags refer to by UUID; the script text shows it by name.
    /// </summary>
    public class MDialogVariable
    {
        public string UUID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Mod { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Loads and saves the dialog variables (one "uuid;name;type" line each, a file per mod) and
    /// maps between the names and UUIDs used in script flag scripts.
    /// </summary>
    public class MDialogVariableManager
    {
        public const string FileName = "DialogVariables.txt";

        private readonly IDialogPluginInterface m_Interface;
        /// <summary>
        /// Null until first read; GetAvailableDialogVariables fills it and SaveDialogVariables
        /// replaces it.
        /// </summary>
        private List<MDialogVariable> m_Variables;

        public MDialogVariableManager(IDialogPluginInterface pluginInterface)
        {
            m_Interface = pluginInterface;
        }

        public string GetStandardFile(string mod)
        {
            return System.IO.Path.Combine(m_Interface.GetDefaultDialogVariableDirectory(mod), FileName);
        }

        public List<MDialogVariable> GetAvailableDialogVariables()
        {
            // The file is read once; later calls return the cached list even if the file changes
            // on disk.
            if (m_Variables == null)
            {
                m_Variables = new List<MDialogVariable>();
                string file = GetStandardFile("");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        // Lines with fewer than two fields are skipped, and the third field, when
                        // present, is the type: "u1;Gold;int" gives UUID u1, name Gold, type int.
                        // Any further fields are ignored.
                        string[] parts = line.Split(';');
                        if (parts.Length >= 2)
                            m_Variables.Add(new MDialogVariable { UUID = parts[0], Name = parts[1], Type = parts.Length > 2 ? parts[2] : "", Mod = "" });
                    }
                }
            }
            // Callers get a new list, so adding or removing does not touch the cache; the variable
            // objects themselves are shared.
            return new List<MDialogVariable>(m_Variables);
        }

        public bool SaveDialogVariables(List<MDialogVariable> variables)
        {
            string file = GetStandardFile("");
            try
            {
                // The directory is created first, so a save also works where none exists yet.
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                List<string> lines = new List<string>();
                foreach (MDialogVariable variable in variables)
                {
                    // A variable without a UUID gets a new GUID written into the caller's object,
                    // so after the loop every saved entry has one.
                    if (string.IsNullOrEmpty(variable.UUID))
                        variable.UUID = Guid.NewGuid().ToString();
                    // Mod is not written; each line holds only UUID, name and type.
                    lines.Add(variable.UUID + ";" + variable.Name + ";" + variable.Type);
                }
                File.WriteAllLines(file, lines.ToArray());
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            // The cache changes only after the file is written; on a failed write the previous
            // list stays.
            m_Variables = new List<MDialogVariable>(variables);
            return true;
        }

        /// <summary>
        /// Script texts keep variables as "[uuid]"; this returns the text with the current name of
        /// each known variable in place of its UUID.
        /// </summary>
        public string UpdateDialogVariableNames(string script)
        {
            if (string.IsNullOrEmpty(script))
                return script;
            foreach (MDialogVariable variable in GetAvailableDialogVariables())
            {
                if (!string.IsNullOrEmpty(variable.UUID))
                    script = script.Replace("[" + variable.UUID + "]", variable.Name);
            }
            return script;
        }

        /// <summary>Adds every known variable that the script names (by name or UUID).</summary>
        public void GetVariablesFrom(string script, ISet<MDialogVariable> out_variables)
        {
            if (string.IsNullOrEmpty(script))
                return;
            foreach (MDialogVariable variable in GetAvailableDialogVariables())
            {
                // A name counts only as a whole word (escaped, with \b on both sides), so "Gold"
                // matches in "Gold > 3" but not in "GoldBar"; a UUID counts anywhere in the text.
                if ((!string.IsNullOrEmpty(variable.Name) && Regex.IsMatch(script, @"\b" + Regex.Escape(variable.Name) + @"\b"))
                    || (!string.IsNullOrEmpty(variable.UUID) && script.Contains(variable.UUID)))
                {
                    // The cached objects are handed out on every call, so a set reused over
                    // several scripts sees the same instance and keeps each variable once.
                    out_variables.Add(variable);
                }
            }
        }
    }

    /// <summary>
    /// Loads the script flags (one "uuid;name;description;script" line each, a file per mod) and
    /// looks them up by name or UUID.
    /// </summary>
    public class MScriptFlagManager
    {
        public const string FileName = "ScriptFlags.txt";

        private readonly IDialogPluginInterface m_Interface;
        /// <summary>
        /// Filled on first use by Flags() and never reloaded.
        /// </summary>
        private List<MScriptFlag> m_Flags;

        public MScriptFlagManager(IDialogPluginInterface pluginInterface)
        {
            m_Interface = pluginInterface;
        }

        public string GetStandardFile(string mod)
        {
            return System.IO.Path.Combine(m_Interface.GetDefaultScriptflagDirectory(mod), FileName);
        }

        private List<MScriptFlag> Flags()
        {
            if (m_Flags == null)
            {
                m_Flags = new List<MScriptFlag>();
                string file = GetStandardFile("");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        // The split stops at four fields, so the script (the last field) may
                        // contain ';' itself: "u;N;D;a;b" gives script "a;b".
                        string[] parts = line.Split(new[] { ';' }, 4);
                        if (parts.Length >= 2)
                        {
                            MScriptFlag flag = new MScriptFlag();
                            flag.UUID = parts[0];
                            flag.Name = parts[1];
                            flag.Description = parts.Length > 2 ? parts[2] : "";
                            flag.Script = parts.Length > 3 ? parts[3] : "";
                            flag.FilePath = file;
                            flag.Mod = "";
                            m_Flags.Add(flag);
                        }
                    }
                }
            }
            // These are the cached objects themselves; the lookups below return them directly,
            // while GetAvailableScriptFlags hands out copies.
            return m_Flags;
        }

        /// <summary>Returns copies, so callers may rewrite their scripts.</summary>
        public List<MScriptFlag> GetAvailableScriptFlags()
        {
            List<MScriptFlag> result = new List<MScriptFlag>();
            foreach (MScriptFlag flag in Flags())
            {
                // Fields are copied one by one, so a copy holds only the fields set here.
                MScriptFlag copy = new MScriptFlag();
                copy.UUID = flag.UUID;
                copy.Name = flag.Name;
                copy.Description = flag.Description;
                copy.Script = flag.Script;
                copy.FilePath = flag.FilePath;
                copy.Mod = flag.Mod;
                result.Add(copy);
            }
            return result;
        }

        public MScriptFlag GetScriptFlagByUuid(string uuid)
        {
            // Returns the first flag with that UUID, or null when there is none.
            return Flags().Find(f => f.UUID == uuid);
        }

        public string GetUUIDByName(string name)
        {
            MScriptFlag flag = Flags().Find(f => f.Name == name);
            // An unknown name gives "" rather than null; when names repeat, the first flag in file
            // order wins.
            return flag != null ? flag.UUID : "";
        }

        public string GetNameByUUID(string uuid)
        {
            MScriptFlag flag = GetScriptFlagByUuid(uuid);
            // An unknown UUID gives "" rather than null.
            return flag != null ? flag.Name : "";
        }
    }
}
