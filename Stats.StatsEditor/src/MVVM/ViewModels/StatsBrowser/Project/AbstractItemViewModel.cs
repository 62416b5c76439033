/*
 * Base for the project browser tree nodes, mirroring one model item's expanded, selected and
 * visible state. Setters neither change the cached fields nor raise notifications; they only write
 * the new value to the model. The cached value updates when SyncToModel next reads the model and
 * raises a change event for each property that differs. A change made through the UI therefore
 * shows in the getters only after SyncToModel runs.
 */
using System;
using System.Windows;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsEditor.Documents;
using BelraLor.Commands;
using BelraLor;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project
{
    public abstract class AbstractItemViewModel : AbstractViewModel
    {
        public string Name { get { return model.Name; } }
        public string Path { get { return model.Path; } }

        private Visibility visibility;
        private bool isSelected;
        private bool isExpanded;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value == isExpanded) return;

                model.IsExpanded = value;
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value == isSelected) return;

                model.IsSelected = value;
            }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            private set
            {
                if (Visibility == value) return;

                // Hidden and Collapsed both store false; SyncToModel reads false back as
                // Collapsed.
                model.IsVisible = (value == Visibility.Visible);
            }
        }

        /// <summary>
        /// Set by the constructor; subclasses cast it to their own model type.
        /// </summary>
        protected AbstractItem model;

        public AbstractItemViewModel(AbstractItem model)
        {
            if (model == null) throw new ArgumentNullException("model");
            this.model = model;
        }

        public virtual void SyncToModel()
        {
            if (isExpanded != model.IsExpanded)
            {
                isExpanded = model.IsExpanded;
                OnPropertyChanged("IsExpanded");
            }

            if (isSelected != model.IsSelected)
            {
                isSelected = model.IsSelected;
                OnPropertyChanged("IsSelected");
            }

            // Compared through the Visibility property, which returns the cached field.
            if (Visibility != (model.IsVisible ? Visibility.Visible : Visibility.Collapsed))
            {
                visibility = model.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("Visibility");
            }
        }
    }
}
