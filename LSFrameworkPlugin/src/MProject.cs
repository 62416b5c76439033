/*
 * Presents the engine's modules to the editor as projects. MProjectManager rebuilds a project list
 * and three lookup dictionaries from the mod manager's available modules, turning each MModule
 * into an MProject that holds its name, type, editor path, GUID and folder time. The lookups
 * rescan lazily whenever their dictionary is empty. RefreshAvailableProjects clears and refills
 * the same collection objects in place, so a list handed out earlier changes along with it.
 * MModule reads every value through ModuleInterop from a native ls.Module pointer it only wraps,
 * and the active project is a plain reference that callers set and read.
 */
using System;
using AlnoTix;

namespace DortaLor
{
    public partial class MProjectManager : IDisposable
    {
        /// <summary>
        /// Changed only by SetActiveProject and left alone by a refresh, so after a rescan it can
        /// refer to an MProject that is no longer in the list.
        /// </summary>
        MProject m_ActiveProject = null;
        /// <summary>
        /// Kept in the order the mod manager returns modules; GetAvailableProjects returns this
        /// same instance, not a copy.
        /// </summary>
        System.Collections.Generic.List<MProject> m_AvailableProjects = null;
        /// <summary>
        /// Keyed by module name; if two modules share a name, the later one overwrites the earlier
        /// here while both stay in the list.
        /// </summary>
        System.Collections.Generic.Dictionary<string, MProject> m_ProjectsByName = null;
        System.Collections.Generic.Dictionary<string, MProject> m_ProjectsByGUID = null;
        /// <summary>
        /// Holds exactly the same keys as m_ProjectsByGUID, because m_UUID is copied from m_Module.
        /// </summary>
        System.Collections.Generic.Dictionary<string, MProject> m_ProjectsByModule = null;

        public MProjectManager()
        {
            m_ActiveProject = null;
            m_AvailableProjects = new System.Collections.Generic.List<MProject>();
            m_ProjectsByName = new System.Collections.Generic.Dictionary<string, MProject>();
            m_ProjectsByGUID = new System.Collections.Generic.Dictionary<string, MProject>();
            m_ProjectsByModule = new System.Collections.Generic.Dictionary<string, MProject>();
        }

        #region IDisposable Members

        private void ReleaseResources()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public System.Collections.Generic.List<MProject> GetAvailableProjects()
        {
            // An empty list triggers a rescan, so while no modules exist every call rescans.
            if (m_AvailableProjects.Count == 0)
            {
                RefreshAvailableProjects();
            }
            return m_AvailableProjects;
        }

        public MProject GetAvailableProjectWithName(string name)
        {
            MProject project;
            if (m_ProjectsByName.Count == 0)
            {
                RefreshAvailableProjects();
            }
            project = null;
            try
            {
                // Dictionary.TryGetValue throws on a null key; the empty catch turns that into a
                // null result, as does a missing key.
                m_ProjectsByName.TryGetValue(name, out project);
            }
            catch (Exception)
            {
            }
            return project;
        }

        public MProject GetAvailableProjectWithGUID(string guid)
        {
            MProject project;
            if (m_ProjectsByGUID.Count == 0)
            {
                RefreshAvailableProjects();
            }
            project = null;
            try
            {
                m_ProjectsByGUID.TryGetValue(guid, out project);
            }
            catch (Exception)
            {
            }
            return project;
        }

        public MProject GetAvailableProjectWithModule(string guid)
        {
            MProject project;
            if (m_ProjectsByModule.Count == 0)
            {                
                RefreshAvailableProjects();
            }
            project = null;
            try
            {
                // Despite the parameter name, the key is the module GUID string, so this returns
                // the same object as the GUID lookup.
                m_ProjectsByModule.TryGetValue(guid,out project);
            }
            catch (Exception)
            {
            } 
            return project;
        }

        /// <summary>
        /// Rebuilds the project lists: every available module is a project, named after the
        /// module, with the module's editor folder as its path.
        /// </summary>
        public unsafe void RefreshAvailableProjects()
        {
            // All four collections are emptied before the mod manager check, so with no mod
            // manager the lists end up empty rather than stale.
            m_AvailableProjects.Clear();
            m_ProjectsByName.Clear();
            m_ProjectsByGUID.Clear();
            m_ProjectsByModule.Clear();

            MModManager mods = FrameworkPlugin.MModManager;
            if (mods == null)
                return;

            foreach (MModule module in mods.GetAvailableMods())
            {
                MProject project = new MProject();
                project.m_Name = module.Name;
                // The type text is read as wide characters from the native module's mType field.
                project.m_Type = new string(ModuleInterop.GetWideChars(&module.GetModule()->mType));
                project.m_Path = module.EditorPath;
                // Guid.ToString gives the hyphenated 36-character form, so callers must look
                // projects up with that same form. An unparsable native GUID arrives here as
                // Guid.Empty.
                project.m_Module = module.GUID.ToString();
                project.m_UUID = project.m_Module;
                // Last write time of the editor folder, formatted with the current culture; null
                // when that folder does not exist.
                project.m_Time = System.IO.Directory.Exists(project.m_Path) ? System.IO.Directory.GetLastWriteTime(project.m_Path).ToString() : null;

                m_AvailableProjects.Add(project);
                // Indexer assignment rather than Add, so duplicate keys overwrite instead of
                // throwing.
                m_ProjectsByName[project.m_Name] = project;
                m_ProjectsByGUID[project.m_UUID] = project;
                m_ProjectsByModule[project.m_Module] = project;
            }
        }

        public MProject GetActiveProject()
        {
            return m_ActiveProject;
        }

        public void SetActiveProject(MProject project)
        {
            m_ActiveProject = project;
        }
    }

    public class MProject : IDisposable
    {
        internal string m_Name = null;
        internal string m_Type = null;
        internal string m_Time = null;
        internal string m_Path = null;
        internal string m_Module = null;
        internal string m_UUID = null;
        /// <summary>
        /// Changed only through SetStoryBuilt; every refresh builds new MProject objects, so the
        /// flag starts false again.
        /// </summary>
        bool m_StoryBuilt = false;

        public MProject()
        {
            m_Name = null;
            m_Time = null;
            m_Path = null;
            m_Module = null;
            m_Type = null;
            m_UUID = null;
            m_StoryBuilt = false;
        }
        
        #region IDisposable Members

        private void ReleaseResources()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion

        public string GetName()
        {
            return m_Name;
        }

        public string GetProjectType()
        {
            return m_Type;
        }

        public string GetTime()
        {
            return m_Time;
        }

        public string GetPath()
        {
            return m_Path;
        }
        
        public string GetModule()
        {
            return m_Module;
        }

        public string GetGUID()
        {
            return m_UUID;
        }
        
        public bool GetStoryBuilt()
        {
            return m_StoryBuilt;
        }

        public void SetStoryBuilt(bool value)
        {
            m_StoryBuilt = value;
        }
    }

    public unsafe partial class MModule
    {
        /// <summary>
        /// Native module pointer passed in by the caller and never freed here.
        /// </summary>
        ls.Module* m_Module = null;

        public MModule(ls.Module* module)
        {
            m_Module = module;
        }

        public string Name
        {
            get { return new string(ModuleInterop.GetWideChars(ModuleInterop.GetName(m_Module))); }
        }

        public Guid GUID
        {
            get
            {
                Guid guid = new Guid();
                // Reads the native GUID as narrow characters; text that fails to parse yields
                // Guid.Empty instead of an exception.
                if (Guid.TryParse(new string(ModuleInterop.GetChars(ModuleInterop.GetGUID(m_Module))), out guid))
                {
                    return guid;
                }
                else
                {
                    return Guid.Empty;
                }
            }
        }

        public string Folder
        {
            get { return new string(ModuleInterop.GetWideChars(ModuleInterop.GetFolder(m_Module))); }
        }

        public string EditorPath
        {
            // Builds the editor data path followed by "Mods\\" and joins the module's folder name
            // onto it, using the same folder text that Folder returns.
            get { return BelraLor.Path.Combine(ToolFramework.Instance.EditorDataPath + "Mods\\", new string(ModuleInterop.GetWideChars(ModuleInterop.GetFolder(m_Module)))); }
        }

        public System.Collections.Generic.List<string> GetLoadOrderedNames()
        {
            // The names keep the order of the load-ordered module list.
            System.Collections.Generic.List<MModule> modules = GetLoadOrderedModules();
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            foreach (MModule module in modules)
            {
                names.Add(module.Name);
            }
            return names;
        }

        unsafe public override bool Equals(object other)
        {
            MModule mother = other as MModule;
            if (null == mother)
            {
                return false;
            }
            ls.FixedString* otherGUID = ModuleInterop.GetGUID(mother.m_Module);
            return *(long*)(ModuleInterop.GetGUID(m_Module)) == *(long*)(otherGUID);
        }

        public ls.Module* GetModule()
        {
            return m_Module;
        }

        public MModule GetActiveModModule()
        {
            // Creates a new wrapper around the same native pointer, so both objects read the same
            // module.
            MModule module = new MModule(m_Module);
            return module;
        }
    }

}
