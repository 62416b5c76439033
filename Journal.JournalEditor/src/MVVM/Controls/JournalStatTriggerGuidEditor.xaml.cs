/*
 * A WPF control that lets the user pick a stats-area trigger by name and stores that trigger's
 * GUID string on the bound field. Setting Field rebuilds the name and GUID lookup tables from the
 * entity registry, then binds FieldValue one-way to the field's StatTriggerGuid. Each new value of
 * FieldValue is turned back into a trigger name for display. Opening the popup rebuilds the tables
 * again. Choosing an entry runs SetIDCommand, which writes the GUID onto the field and closes the
 * popup. The control serves as its own DataContext.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BelraLor.Commands;
using AlnoTix;
using EoCPlugin;

namespace Journal.JournalEditor.MVVM.Controls
{
    /// <summary>
    /// Interaction logic for JournalStatTriggerGuidEditor.xaml
    /// </summary>
    public partial class JournalStatTriggerGuidEditor : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsPopupOpen, which reports changes through INotifyPropertyChanged
        /// rather than as a dependency property.
        /// </summary>
        private bool m_IsPopupOpen = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register("Field", typeof(JournalStatTriggerGuidField), typeof(JournalStatTriggerGuidEditor), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFieldChanged)));

        public JournalStatTriggerGuidField Field
        {
            get { return (JournalStatTriggerGuidField)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var Sender = sender as JournalStatTriggerGuidEditor;

            if (Sender == null)
            {
                return;
            }

            // The tables are filled before the binding is made because setting the binding can
            // fire OnFieldValueChanged at once, and that lookup needs StatTriggersByGuid to be
            // current.
            Sender.RefreshAvailableStatTriggers();
            Sender.ResolveFieldValueBinding();
        }

        /// <summary>
        /// Has no change callback; it is only assigned from OnFieldValueChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedStatTriggerGuidProperty = DependencyProperty.Register("SelectedStatTrigger", typeof(string), typeof(JournalStatTriggerGuidEditor), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        public string SelectedStatTrigger
        {
            get { return (string)GetValue(SelectedStatTriggerGuidProperty); }
            set { SetValue(SelectedStatTriggerGuidProperty, value); }
        }

        public static readonly DependencyProperty FieldValueProperty = DependencyProperty.Register("FieldValue", typeof(string), typeof(JournalStatTriggerGuidEditor), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFieldValueChanged)));

        public string FieldValue
        {
            get { return (string)GetValue(FieldValueProperty); }
            set { SetValue(FieldValueProperty, value); }
        }

        /// <summary>
        /// Cases: a string that parses as a GUID and is in StatTriggersByGuid shows and selects
        /// that trigger's name. Any other non-null string, including an empty one, fails to parse
        /// or is not found, so it is shown as it is and SelectedStatTrigger keeps its old value.
        /// Null clears both the selection and the display.
        /// </summary>
        private static void OnFieldValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var Sender = (JournalStatTriggerGuidEditor)sender;
            var StatTriggerGuid = (string)e.NewValue;

            if (StatTriggerGuid != null)
            {
                var Guid = System.Guid.Empty;

                if (System.Guid.TryParse(StatTriggerGuid, out Guid))
                {
                    string PartyCache;
                    if (Sender.StatTriggersByGuid.TryGetValue(Guid, out PartyCache))
                    {
                        Sender.SelectedStatTrigger = PartyCache;
                        Sender.DisplayValue = PartyCache;
                        return;
                    }
                }
                
                Sender.DisplayValue = StatTriggerGuid;
            }
            else
            {
                Sender.SelectedStatTrigger = null;
                Sender.DisplayValue = string.Empty;
            }
        }

        /// <summary>
        /// With no Field the binding is removed so FieldValue stops following the previous field.
        /// The binding is one-way, so the control never writes FieldValue back; changes reach the
        /// field only through SetIDCommand.
        /// </summary>
        private void ResolveFieldValueBinding()
        {
            if (Field == null)
            {
                BindingOperations.ClearBinding(this, FieldValueProperty);
                return;
            }

            var Binding = new Binding("StatTriggerGuid");
            Binding.Source = Field;
            Binding.Mode = BindingMode.OneWay;
            Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            BindingOperations.SetBinding(this, JournalStatTriggerGuidEditor.FieldValueProperty, Binding);
        }
        
        /// <summary>
        /// Read-only: only this class can set it, through the key, so outside code can bind to
        /// DisplayValue but cannot assign it.
        /// </summary>
        private static readonly DependencyPropertyKey DisplayValuePropertyKey
            = DependencyProperty.RegisterReadOnly("DisplayValue", typeof(string), typeof(JournalStatTriggerGuidEditor), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DisplayValueProperty = DisplayValuePropertyKey.DependencyProperty;

        public string DisplayValue
        {
            get { return (string)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValuePropertyKey, value); }
        }

        public ObservableCollection<string> AvailableStatTriggers { get; }

        /// <summary>
        /// When names or GUIDs repeat, the first registered entry wins in each map.
        /// AvailableStatTriggers still lists every name, so all duplicate names resolve to the
        /// first GUID.
        /// </summary>
        private Dictionary<string, Guid> StatTriggersByName { get; }
        private Dictionary<Guid, string> StatTriggersByGuid { get; }

        public bool IsPopupOpen
        {
            get => m_IsPopupOpen;

            set
            {
                if (this.m_IsPopupOpen != value)
                {
                    this.m_IsPopupOpen = value;
                    OnIsPopupOpenChanged();
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsPopupOpen)));
                }
            }
        }

        /// <summary>
        /// A new command object is created on every read of this property. A parameter that is not
        /// a string does nothing and leaves the popup open. A name not found in the table stores an
        /// empty string.
        /// </summary>
        public ICommand SetIDCommand => new DelegateCommand(obj =>
        {
            if (obj is string selected)
            {
                if (Field != null)
                {
                    Guid statTriggerGuid;
                    if (StatTriggersByName.TryGetValue(selected, out statTriggerGuid))
                    {
                        Field.StatTriggerGuid = statTriggerGuid.ToString();
                    }
                    else
                    {
                        Field.StatTriggerGuid = string.Empty;
                    }
                }

                IsPopupOpen = false;
            }
        });

        public JournalStatTriggerGuidEditor()
        {
            this.AvailableStatTriggers = new ObservableCollection<string>();
            this.StatTriggersByName = new Dictionary<string, System.Guid>();
            this.StatTriggersByGuid = new Dictionary<Guid, string>();

            // The collections are created before InitializeComponent, so anything the XAML reads
            // while loading finds empty collections rather than null.
            InitializeComponent();

            // Set the DataContext at the very end of our constructor.
            this.DataContext = this;
        }

        /// <summary>
        /// All three collections are cleared and then refilled. Only registry entries that are
        /// MEoCTrigger with TriggerType StatsArea are kept.
        /// </summary>
        private void RefreshAvailableStatTriggers()
        {
            AvailableStatTriggers.Clear();
            StatTriggersByName.Clear();
            StatTriggersByGuid.Clear();

            foreach (Entity registeredObject in EntityRegistry.Instance.RegisteredObjects)
            {
                var StatTrigger = registeredObject as MEoCTrigger;

                if (StatTrigger != null && StatTrigger.TriggerType == ETriggerType.StatsArea)
                {
                    AvailableStatTriggers.Add(registeredObject.Name);

                    if (!StatTriggersByName.ContainsKey(registeredObject.Name))
                    {
                        StatTriggersByName.Add(registeredObject.Name, registeredObject.GUID);
                    }

                    if (!StatTriggersByGuid.ContainsKey(registeredObject.GUID))
                    {
                        StatTriggersByGuid.Add(registeredObject.GUID, registeredObject.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshing when the popup opens picks up triggers registered since Field was last set.
        /// Closing the popup changes nothing.
        /// </summary>
        private void OnIsPopupOpenChanged()
        {
            if (IsPopupOpen)
            {
                RefreshAvailableStatTriggers();
            }
        }
    }
}
