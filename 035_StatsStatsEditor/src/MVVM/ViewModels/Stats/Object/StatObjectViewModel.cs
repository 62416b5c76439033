using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Object
{
    /// <summary>
    /// One row of the stats grid. Items[i] is the row's field for the i-th column of the
    /// definition view model (null where the row has no value for it); the values are read from
    /// the model again on each sync.
    /// </summary>
    public sealed class StatObjectViewModel : AbstractViewModel
    {
        private readonly StatObjectDefinitionViewModel m_Definition;

        public StatObject Model { get; }

        public List<StatObjectField> Items { get; private set; }

        public string Name => Model.Name;

        public bool IsVisible => Model.IsVisible;

        public uint VisibleIndex => Model.VisibleIndex;

        public string Color => Model.Color;

        public bool IsSelected => Model.IsSelected;

        public bool IsSubStat => Model.IsSubStat;

        public bool IsEmpty => Model.IsEmpty;

        public StatObjectViewModel(StatObject model, StatObjectDefinitionViewModel definition)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            m_Definition = definition ?? throw new ArgumentNullException(nameof(definition));
            Items = ReadItems();
        }

        public void SyncToModel()
        {
            var items = ReadItems();
            if (!items.SequenceEqual(Items))
            {
                Items = items;
                OnPropertyChanged(nameof(Items));
            }

            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(IsVisible));
            OnPropertyChanged(nameof(VisibleIndex));
            OnPropertyChanged(nameof(Color));
            OnPropertyChanged(nameof(IsSelected));
        }

        private List<StatObjectField> ReadItems()
        {
            return m_Definition.Items
                .Select(column => Model.Container.Items.TryGetValue(column.Model.Name, out var field) ? field : null)
                .ToList();
        }
    }
}
