using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    public partial class EoCPluginClass
    {
        private SpeakerForm m_SpeakerForm;

        /// <summary>
        /// "Tools/Speaker Manager...": the dialogs' speakers, speaker groups and voices, and their
        /// audio export.
        /// </summary>
        private void AddSpeakerManagerMenu()
        {
            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Tools", new ToolStripMenuItem("Speaker Manager...", null, (s, e) => (m_SpeakerForm ?? (m_SpeakerForm = new SpeakerForm())).Display()));
        }

        /// <summary>
        /// The game side of the dialog editor; the start hands it to the dialog plugin before the
        /// plugin is made.
        /// </summary>
        public static AlreRio.IDialogGameImports GetDialogGameImports()
        {
            return new DialogGameImports();
        }
    }
}
