using System;
using System.Collections;
using System.Windows.Forms;
using AlnoTix;

namespace AlreRio
{
    public partial class DialogPlugin
    {
        /// <summary>
        /// Starts the plugin: registers the default node kinds, makes the template factory, puts
        /// "Dialog Editor" into the Tools menu (it opens an editor window, modal or not) and hooks
        /// the plugin to the tick service.
        /// </summary>
        public unsafe bool Start(bool modal)
        {
            m_DialogInstances = new ArrayList();

            RegisterDefaultNodeConstructionInfos();

            m_NativeTemplateManager = LSDialogs.TemplateManager.Create();
            m_TemplateFactory = new MDialogTemplateFactory(m_NativeTemplateManager);

            MenuBarService menuBar = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menuBar != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem("Dialog Editor");
                item.Name = "DialogEditor";
                item.Click += modal ? (EventHandler)((s, e) => CreateDialogEditorInstance(true)) : CreateDialogEditorInstance;
                menuBar.AddSubMenuItem("Tools", item);
            }

            TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (tickService != null)
                tickService.AddUpdateableObject(this);

            return true;
        }

        /// <summary>
        /// Per tick: forgets editor windows that were closed by the game, and the open ones update
        /// (their graphs centre and select what was asked); the engine's dialog instances take their frame.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            if (m_DialogInstances == null || m_DialogPluginInterface == null)
                return;
            m_DialogPluginInterface.Update();
            for (int i = m_DialogInstances.Count - 1; i >= 0; --i)
            {
                if (((MMainDialogForm)m_DialogInstances[i]).IsDisposed)
                    m_DialogInstances.RemoveAt(i);
                else
                    ((MMainDialogForm)m_DialogInstances[i]).DoUpdate(currentTime, deltaTime);
            }
        }

        private static unsafe void Destroy(LSDialogs.TemplateManager* manager)
        {
            LSDialogs.TemplateManager.Destroy(manager);
        }
    }
}
