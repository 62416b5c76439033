/*
 * Shows and edits the settings of a collection of inspected objects through a tab container chosen
 * at creation, either per category or per type. Setting InspectingObjects rebuilds the container
 * from scratch. If the new collection raises change notifications, the control subscribes to it so
 * that later adds, removes and replacements are applied item by item, while a reset rebuilds
 * everything. The container is also the DataContext, but the bottom-bar properties raise
 * PropertyChanged on the control itself. Instances come only from the two factory methods, because
 * the constructor is private.
 */
using EditorFramework.Config.ViewModel;
using EditorFramework.Config.ViewModel.PerCategory;
using EditorFramework.Config.ViewModel.PerType;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EditorFramework.Config.Presentation
{
    public partial class ConfigControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with a change callback, so every assignment of a different collection,
        /// including null, goes through OnInspectingObjectsChanged.
        /// </summary>
        public static readonly DependencyProperty InspectingObjectsProperty = 
            DependencyProperty.Register("InspectingObjects", 
                typeof(ICollection), 
                typeof(ConfigControl), 
                new PropertyMetadata(OnInspectingObjectsChanged));

        public ICollection InspectingObjects
        {
            get { return (ICollection)GetValue(InspectingObjectsProperty); }
            set { SetValue(InspectingObjectsProperty, value); }
        }

        /// <summary>
        /// Unsubscribes from the old collection before anything else, so a collection the control
        /// no longer shows cannot keep adding or removing container items. A null new value still
        /// calls RefreshProperties, which leaves the container empty.
        /// </summary>
        public static void OnInspectingObjectsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var configControl = sender as ConfigControl;
            if (configControl == null) return;

            var coll = args.OldValue as INotifyCollectionChanged;
            if (coll != null)
            {
                coll.CollectionChanged -= configControl.OnInspectingObjectsCollectionChanged;
            }

            var newColl = args.NewValue as ICollection;
            if (newColl == null)
            {
                configControl.RefreshProperties();
                return;
            }

            // A plain ICollection without notifications is read once by RefreshProperties, and
            // later changes to it are not reflected.
            var newNot = newColl as INotifyCollectionChanged;
            if (newNot != null)
            {
                newNot.CollectionChanged += configControl.OnInspectingObjectsCollectionChanged;
            }

            configControl.RefreshProperties();
        }

        /// <summary>
        /// Applies incremental changes to the container instead of rebuilding it, passing each
        /// added or removed object straight to AddComponent or RemoveComponent.
        /// </summary>
        private void OnInspectingObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        ConfigContainer.AddComponent(newItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        ConfigContainer.RemoveComponent(oldItem);
                    }
                    break;
                // For a replace, the incoming items are added before the outgoing ones are
                // removed.
                case NotifyCollectionChangedAction.Replace:
                    foreach (var newItem in e.NewItems)
                    {
                        ConfigContainer.AddComponent(newItem);
                    }
                    foreach (var oldItem in e.OldItems)
                    {
                        ConfigContainer.RemoveComponent(oldItem);
                    }
                    break;
                // A reset, such as ObservableCollection.Clear, carries no item lists, so the
                // container is rebuilt from the current InspectingObjects.
                case NotifyCollectionChangedAction.Reset:
                    RefreshProperties();
                    break;
                // A move changes only the order of items and is ignored, as are any unlisted
                // actions.
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the container first so that objects from a previous collection cannot linger,
        /// then adds each current object in enumeration order. A null collection leaves the
        /// container empty.
        /// </summary>
        private void RefreshProperties()
        {
            ConfigContainer.Clear();
            if (InspectingObjects == null) return;
            foreach (var inspObj in InspectingObjects)
            {
                ConfigContainer.AddComponent(inspObj);
            }
        }

        /// <summary>
        /// The setters of this property and the ones below raise PropertyChanged only when the
        /// value actually differs.
        /// </summary>
        private bool m_CanConfirm = true;
        public bool CanConfirm
        {
            get { return m_CanConfirm; }
            set
            {
                if (m_CanConfirm != value)
                {
                    m_CanConfirm = value;
                    NotifyPropertyChanged(nameof(CanConfirm));
                }
            }
        }

        private bool m_ShowBottomBar = true;
        public bool ShowBottomBar
        {
            get { return m_ShowBottomBar; }
            set
            {
                if (m_ShowBottomBar != value)
                {
                    m_ShowBottomBar = value;
                    NotifyPropertyChanged(nameof(ShowBottomBar));
                }
            }
        }

        private string m_Message = string.Empty;
        public string Message
        {
            get { return m_Message; }
            set
            {
                if (m_Message != value)
                {
                    m_Message = value;
                    NotifyPropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// The default button captions are shown until a caller assigns other text.
        /// </summary>
        private string m_ConfirmText = "Confirm";
        public string ConfirmText
        {
            get { return m_ConfirmText; }
            set
            {
                if (m_ConfirmText != value)
                {
                    m_ConfirmText = value;
                    NotifyPropertyChanged(nameof(ConfirmText));
                }
            }
        }

        private string m_CancelText = "Cancel";
        public string CancelText
        {
            get { return m_CancelText; }
            set
            {
                if (m_CancelText != value)
                {
                    m_CancelText = value;
                    NotifyPropertyChanged(nameof(CancelText));
                }
            }
        }

        /// <summary>
        /// Stays null until a caller assigns a command.
        /// </summary>
        private ICommand m_ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get { return m_ConfirmCommand; }
            set
            {
                if (m_ConfirmCommand != value)
                {
                    m_ConfirmCommand = value;
                    NotifyPropertyChanged(nameof(ConfirmCommand));
                }
            }
        }

        private ICommand m_CancelCommand;
        public ICommand CancelCommand
        {
            get { return m_CancelCommand; }
            set
            {
                if (m_CancelCommand != value)
                {
                    m_CancelCommand = value;
                    NotifyPropertyChanged(nameof(CancelCommand));
                }
            }
        }
        /// <summary>
        /// Assigned once in the constructor, and the same instance serves as the DataContext.
        /// </summary>
        public ConfigTabContainerBase ConfigContainer { get; }

        /// <summary>
        /// The DataContext is set before InitializeComponent, so bindings created while the XAML
        /// loads already resolve against the container.
        /// </summary>
        private ConfigControl(ConfigTabContainerBase configContainer)
        {
            ConfigContainer = configContainer;
            DataContext = ConfigContainer;

            InitializeComponent();
        }

        public static ConfigControl CreatePerCategoryControl()
        {
            return new ConfigControl(new ConfigTabPerCategoryContainer());
        }

        public static ConfigControl CreatePerTypeControl()
        {
            return new ConfigControl(new ConfigTabPerTypeContainer());
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The default comes from CallerMemberName, but the setters in this class pass nameof
        /// explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
