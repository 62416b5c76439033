/*
 * Root view model of the Fix-o-matic window. It owns the six tab view models, the shared Output
 * text they write results into, and one FixomaticHelper shared by the tabs that need it. Disposing
 * it clears any hardcore highlight and disposes each child that implements IDisposable.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BelraLor;
using BelraLor.Commands;
using EoCPlugin;
using EoCUI.FixPlugin.Helpers;
using AlnoTix;
using System.Windows;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public class FixomaticViewModel : AbstractViewModel, IDisposable
    {
        public ObservableCollection<AbstractViewModel> Items { get; } = new ObservableCollection<AbstractViewModel>();

        private bool m_CaseSensitiveSearch = false;

        public bool CaseSensitiveSearch
        {
            get { return m_CaseSensitiveSearch; }
            set
            {
                if (m_CaseSensitiveSearch != value)
                {
                    m_CaseSensitiveSearch = value;
                    OnPropertyChanged(nameof(CaseSensitiveSearch));
                }
            }
        }

        private string m_Output;
        public string Output
        {
            get { return m_Output; }
            set
            {
                // There is no equality check, so assigning the same text still raises
                // PropertyChanged.
                m_Output = value;
                OnPropertyChanged(nameof(Output));
            }
        }

        private FixomaticHelper m_Helper = new FixomaticHelper();

        public FixomaticViewModel()
        {
            // FindObjects and FindSkillUsage get no Helper, and HardcoreViewModel gets no owner.
            // The plugin finds the MovablePhysicsViewModel in this collection by type.
            Items.Add(new CommonViewModel(this) { Helper = m_Helper });
            Items.Add(new FindObjectsViewModel(this));
            Items.Add(new FindSkillUsageViewModel(this));
            Items.Add(new HardcoreViewModel() { Helper = m_Helper });
            Items.Add(new ListObjectsViewModel(this) { Helper = m_Helper });
            Items.Add(new MovablePhysicsViewModel(this) { Helper = m_Helper });
        }

        // Cleanup on close
        public void Dispose()
        {
            m_Helper.HideHardcore();

            foreach (var disposable in Items.OfType<IDisposable>())
                disposable.Dispose();
        }
    }
}
