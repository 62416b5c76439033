/*
 * Keeps the filters a data-grid page applies to its items. The constructor reflects over the item
 * type once to find which properties can be filtered and with which filter class. AddFilterCommand
 * instantiates that class for a chosen property, and Filter asks every active filter about an
 * item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using BelraLor;
using BelraLor.Commands;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    public sealed class JournalDGFilterContainer
    {
        public JournalDGFilterContainer(JournalAbstractDGPage owner, Type itemType)
        {
            Owner = owner;
            ActiveFilters = new ObservableCollection<JournalDGAbstractFilter>();
            PropertyFilters = new Dictionary<PropertyInfo, FilterTypeAttribute>();
            // A property qualifies when none of its Browsable attributes is false (a property with
            // no such attribute passes, since All on an empty sequence is true) and its property
            // type carries a FilterTypeAttribute, inherited ones included; the first such
            // attribute is stored.
            itemType.GetProperties()
                .Where(propertyInfo => Attribute.GetCustomAttributes(propertyInfo, typeof(BrowsableAttribute))
                    .Cast<BrowsableAttribute>()
                    .All(browsableAttribute => browsableAttribute.Browsable))
                .Where(propertyInfo => propertyInfo.PropertyType.GetCustomAttributes(typeof(FilterTypeAttribute), true)
                    .Any())
                .ToList()
                .ForEach(propertyInfo =>
                {
                    PropertyFilters.Add(propertyInfo,
                        propertyInfo.PropertyType.GetCustomAttributes(typeof(FilterTypeAttribute), true)
                            .First() as FilterTypeAttribute);
                });
        }

        public JournalAbstractDGPage Owner { get; }

        public ObservableCollection<JournalDGAbstractFilter> ActiveFilters { get; }

        public Dictionary<PropertyInfo, FilterTypeAttribute> PropertyFilters { get; }

        public ICommand AddFilterCommand => new DelegateCommand(obj =>
        {
            if (obj is PropertyInfo propertyInfo &&
                PropertyFilters.TryGetValue(propertyInfo, out var filterType) &&
                Activator.CreateInstance(filterType.FilterType, this, propertyInfo)
                    is JournalDGAbstractFilter newFilter)
            {
                ActiveFilters.Add(newFilter);
            }
        });

        public ICommand RemoveFilterCommand => new DelegateCommand(obj =>
        {
            // A parameter that is not a filter becomes null here, so nothing is removed.
            ActiveFilters.Remove(obj as JournalDGAbstractFilter);
        });

        public bool Filter(MVVM.ViewModels.Journal.AbstractJournalItemViewModel item)
        {
            // True as soon as one active filter returns true, so with no active filters every item
            // gives false.
            return ActiveFilters.Any(filter => filter.Filter(item));
        }
    }
}
