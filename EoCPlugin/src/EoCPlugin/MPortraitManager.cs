using System;
using System.Collections.Generic;
using System.IO;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Renders the portraits of the character root templates of the level (one image per
    /// template, named after it, in the active mod's GUI/Portraits folder). Rendering runs on the
    /// main thread's queue, one portrait per step like the engine's frames, and OnFinished is
    /// raised when the last one is written -- always after RenderPortraits has returned.
    /// </summary>
    public class MPortraitManager
    {
        public const int PortraitWidth = 80;
        public const int PortraitHeight = 100;

        private static MPortraitManager s_Instance;

        private readonly Queue<MCharacter> m_Pending = new Queue<MCharacter>();
        private string m_Folder;
        private bool m_Silent;
        private bool m_Rendering;
        private int m_Rendered;

        public static MPortraitManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MPortraitManager();
                return s_Instance;
            }
        }

        /// <summary>
        /// Raised once a run of RenderPortraits has written all its portraits.
        /// </summary>
        public event EventHandler OnFinished;

        /// <summary>
        /// Silent runs (unattended builds) post no info messages, only errors.
        /// </summary>
        public void SetSilent(bool silent)
        {
            m_Silent = silent;
        }

        /// <summary>
        /// True while a run is going.
        /// </summary>
        public bool IsRendering
        {
            get { return m_Rendering; }
        }

        /// <summary>
        /// The folder the portraits go to (set by RenderPortraits; null before).
        /// </summary>
        public string PortraitFolder
        {
            get { return m_Folder; }
        }

        /// <summary>
        /// How many portraits the last run wrote.
        /// </summary>
        public int RenderedCount
        {
            get { return m_Rendered; }
        }

        /// <summary>
        /// Starts rendering the portraits of every character root template. False when it can't
        /// start: a run is going, no mod is active, or the folder can't be made.
        /// </summary>
        public bool RenderPortraits()
        {
            if (m_Rendering)
                return false;

            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
            {
                PostError("Portraits: no active mod.");
                return false;
            }

            string root = !string.IsNullOrEmpty(ToolFramework.Instance.GameDataPath) ? ToolFramework.Instance.GameDataPath : ToolFramework.Instance.EditorDataPath;
            m_Folder = Path.Combine(Path.Combine(Path.Combine(Path.Combine(root ?? string.Empty, "Mods"), mod.Folder), "GUI"), "Portraits");
            try
            {
                Directory.CreateDirectory(m_Folder);
            }
            catch (Exception e)
            {
                PostError("Portraits: can't make " + m_Folder + ": " + e.Message);
                return false;
            }

            m_Pending.Clear();
            foreach (Entity entity in MCharacterManager.Instance.Objects.Values)
            {
                MCharacter character = entity as MCharacter;
                if (character != null && character.IsRootTemplate())
                    m_Pending.Enqueue(character);
            }

            m_Rendered = 0;
            m_Rendering = true;
            if (!m_Silent)
                PostInfo("Portraits: rendering " + m_Pending.Count + " portrait(s) to " + m_Folder);
            Schedule();
            return true;
        }

        /// <summary>
        /// Queues the next step on the main thread; without a main thread queue (no framework
        /// window yet) the step runs on a worker thread instead, still after the caller returns.
        /// </summary>
        private void Schedule()
        {
            Action step = Step;
            try
            {
                ToolFramework.Instance.InvokeMainThread(step);
            }
            catch (NullReferenceException)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { step(); });
            }
        }

        private void Step()
        {
            if (m_Pending.Count > 0)
            {
                MCharacter character = m_Pending.Dequeue();
                string file = Path.Combine(m_Folder, MakeFileName(character.Name) + ".png");
                try
                {
                    if (rf.Globals.RenderPortrait(character.VisualResourceID, file, PortraitWidth, PortraitHeight))
                        m_Rendered++;
                    else
                        PostError("Portraits: failed to render " + character.Name);
                }
                catch (Exception e)
                {
                    PostError("Portraits: failed to write " + file + ": " + e.Message);
                }
                Schedule();
                return;
            }

            m_Rendering = false;
            if (!m_Silent)
                PostInfo("Portraits: " + m_Rendered + " portrait(s) rendered.");
            EventHandler handler = OnFinished;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static string MakeFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "Unnamed";
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }

        private static void PostInfo(string message)
        {
            if (ToolFramework.Instance.MessageService != null)
                ToolFramework.Instance.MessageService.PostInfoMessage(message);
        }

        private static void PostError(string message)
        {
            if (ToolFramework.Instance.MessageService != null)
                ToolFramework.Instance.MessageService.PostErrorMessage(message);
        }
    }
}
