using System.ComponentModel;
using BelraLor;
using EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels
{
    /// <summary>
    /// Base of every journal view model (projects, containers, rows and fields): wraps one data-model
    /// item and holds the tree state (expanded, selected, visible) that the views bind to.
    /// </summary>
    public abstract class AbstractItemViewModel : AbstractViewModel
    {
        [Browsable(false)]
        public JournalAbstractItem AbstractModel { get; }

        protected AbstractItemViewModel(JournalAbstractItem abstractModel)
        {
            AbstractModel = abstractModel;
            m_IsVisible = true;
        }

        [Browsable(false)]
        public virtual string Name => AbstractModel?.Name;

        private bool m_IsExpanded;
        [Browsable(false)]
        public bool IsExpanded
        {
            get => m_IsExpanded;
            set
            {
                if (m_IsExpanded != value)
                {
                    m_IsExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }
            }
        }

        private bool m_IsSelected;
        [Browsable(false)]
        public bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        private bool m_IsVisible;
        [Browsable(false)]
        public bool IsVisible
        {
            get => m_IsVisible;
            set
            {
                if (m_IsVisible != value)
                {
                    m_IsVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        /// <summary>
        /// Opens the editor page of this item; items without a page of their own open nothing.
        /// </summary>
        public virtual bool OpenEditor()
        {
            return false;
        }

        public virtual bool CloseEditor()
        {
            return false;
        }
    }
}
