/*
 * View model for the journal browser that exposes the owning editor's project container and a
 * loading flag; JournalEditor creates it with IsLoading already true, and the flag raises a change
 * notification only when its value actually changes.
 */
using Journal.JournalEditor.MVVM.ViewModels.Project;
using BelraLor;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Browser
{
    public sealed class JournalBrowser : AbstractViewModel
    {
        private bool m_IsLoading;

        public JournalBrowser(JournalEditor owner)
        {
            Owner = owner;
            m_IsLoading = false;
        }

        public JournalEditor Owner { get; }

        public JournalProjectContainer Projects => Owner.Projects;

        public bool IsLoading
        {
            get
            {
                return m_IsLoading;
            }

            set
            {
                if (m_IsLoading == value)
                {
                    return;
                }

                m_IsLoading = value;
                OnPropertyChanged();
            }
        }
    }
}
