/*
 * Mirrors a graph item model for the UI: name, tooltip, position, size, selection, z-order and the
 * input and output socket lists, raising property-change notifications for bound views. The
 * constructor reads the model once through InitializeFromModel. Later, SyncToModel refreshes from
 * the model and reconciles the socket view models. CommitChanges and CommitSocketChanges send
 * edits back only as commands on the owning document's command history. Socket view models are
 * built by two lazily created factories, which map model socket types to view model types found by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GraphLibrary.Commands;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;
using BelraLor.Graph;
using AlnoTix;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;

namespace GraphLibrary.MVVM.ViewModels.GraphItems
{
    public class GraphItemViewModel : AbstractViewModel
    {
        private string name = string.Empty;
        public ObservableCollection<InputSocketViewModel> InputSockets { get; } = new ObservableCollection<InputSocketViewModel>();
        public ObservableCollection<OutputSocketViewModel> OutputSockets { get; } = new ObservableCollection<OutputSocketViewModel>();
        /// <summary>
        /// Set by Name's setter from the model's IsNameValid. CommitChanges uses it to choose
        /// between renaming and reverting.
        /// </summary>
        private bool hasErrorInName;
        private string toolTip;

        private bool toolTipVisibility;

        private float x;
        private float y;
        /// <summary>
        /// width and height are protected so that derived classes can override Width and Height
        /// with their own rules while sharing this storage.
        /// </summary>
        protected float width;
        protected float height;

        private bool isSelected;
        private bool isEnabled;
        private int zIndex;

        /// <summary>
        /// Both arguments are required because every model-backed property and InitializeFromModel
        /// read through them. InitializeFromModel runs only after both are assigned.
        /// </summary>
        public GraphItemViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
        {
            if(graphViewModel == null) throw new ArgumentNullException("graphViewModel");
            if(graphItemModel == null) throw new ArgumentNullException("graphItemModel");
            GraphViewModel = graphViewModel;
            GraphItemModel = graphItemModel;
            InitializeFromModel();
        }

        public string Name
        {
             get { return name; }
             set
             {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                    // Validity is rechecked against the model's rules on each name change.
                    HasErrorInName = !GraphItemModel.IsNameValid(Name);
                }
            }
        }

        public bool HasErrorInName
        {
            get { return hasErrorInName; }
            set
            {
                if (value != hasErrorInName)
                {
                    hasErrorInName = value;
                    OnPropertyChanged("HasErrorInName");
                }
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                if (value != toolTip)
                {
                    toolTip = value;
                    OnPropertyChanged("ToolTip");
                    // Only a null tooltip hides it; an empty string still counts as visible here.
                    // SocketViewModel differs: it also hides whitespace.
                    ToolTipVisibility = toolTip != null;
                }
            }
        }

        public bool ToolTipVisibility
        {
            get { return toolTipVisibility; }
            set
            {
                if (toolTipVisibility != value)
                {
                    toolTipVisibility = value;
                    OnPropertyChanged("ToolTipVisibility");
                }
            }
        }

        public virtual float X
        {
            get { return x; }
            set
            {
                if (value.Equals(x)) return;
                x = value;
                OnPropertyChanged("X");
                // XInView is computed from x, so bindings to it are told to refresh as well.
                OnPropertyChanged("XInView");
            }
        }

        public virtual float Y
        {
            get { return y; }
            set
            {
                if (value.Equals(y)) return;
                y = value;
                OnPropertyChanged("Y");
                OnPropertyChanged("YInView");
            }
        }

        public float XInView
        {
            // Converts the centred model coordinate into view space by adding half the graph
            // width. For example, with GraphWidth 800 and X -100, XInView is 300; setting XInView
            // to 300 sets X back to -100.
            get { return x + (float) (0.5*GraphViewModel.GraphWidth); }
            set
            {
                float modifiedValue = value - (float) (0.5*GraphViewModel.GraphWidth);
                if (modifiedValue.Equals(x)) return;
                X = modifiedValue;
            }
        }

        public float YInView
        {
            get { return y + (float)(0.5 * GraphViewModel.GraphHeight); }
            set
            {
                float modifiedValue = value - (float) (0.5*GraphViewModel.GraphHeight);
                if (modifiedValue.Equals(y)) return;
                Y = modifiedValue;
            }
        }

        /// <summary>
        /// The base setter writes straight through to the model and raises no change notification.
        /// CommentGraphItemViewModel overrides it with clamping and notification instead.
        /// </summary>
        public virtual float Width
        {
            get { return width; }
            set
            {
                if (width.Equals(value)) return;
                width = value;
                GraphItemModel.Width = width;
            }
        }

        public virtual float Height
        {
            get { return height; }
            set
            {
                if (height.Equals(value)) return;
                height = value;
                GraphItemModel.Height = height;
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value == isSelected) return;
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (value != isEnabled)
                {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                if (value != zIndex)
                {
                    zIndex = value;
                    OnPropertyChanged("ZIndex");
                }
            }
        }

	    
		
	    public GraphItem GraphItemModel { get; }
        public GraphViewModel GraphViewModel { get; }

        /// <summary>
        /// Name edits are committed only here. A changed, valid name becomes a
        /// RenameGraphItemCommand; an invalid one is discarded by restoring the model's name. Any
        /// exception thrown during the rename is reported through the message service instead of
        /// propagating.
        /// </summary>
        public virtual void CommitChanges()
        {
            try
            {
                if (Name != GraphItemModel.Name)
                {
                    if (!HasErrorInName)
                    {
                        GraphViewModel.Document.Commands.Do(new RenameGraphItemCommand(GraphItemModel, Name));
                    }
                    else
                    {
                        Name = GraphItemModel.Name;
                    }
                }
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("Can not rename state machine\nDetailed error message: {0}\nStack trace: {1}", e.Message, e.StackTrace));
            } 
        }

        /// <summary>
        /// Sets the backing fields to NaN without notifying. Because float.Equals treats NaN as
        /// equal only to NaN, the next X or Y assignment of a real value passes the equality guard.
        /// It then raises notifications even if the value equals the old position.
        /// </summary>
        public void InvalidatePosition()
        {
            x = float.NaN;
            y = float.NaN;
        }

        /// <summary>
        /// Refreshes through the public setters, so each value that changed raises its
        /// notification. It then reconciles the socket view models against the model's current
        /// socket lists.
        /// </summary>
        public virtual void SyncToModel()
        {
			Name = GraphItemModel.Name;
			ToolTip = GraphItemModel.TextDescription;
	        X = GraphItemModel.X;
	        Y = GraphItemModel.Y;
            IsSelected = GraphItemModel.Selected;
            ZIndex = GraphItemModel.ZIndex;
            SyncSockets();
        }

        /// <summary>
        /// Writes most backing fields directly, which skips notifications; that is why
        /// ToolTipVisibility is set by hand here. X and Y still go through their setters. Socket
        /// view models are created fresh, one per model socket, in model order.
        /// </summary>
        protected virtual void InitializeFromModel()
        {
			name = GraphItemModel.Name;
			toolTip = GraphItemModel.TextDescription;
            toolTipVisibility = toolTip != null;
	        X = GraphItemModel.X;
	        Y = GraphItemModel.Y;
            isSelected = GraphItemModel.Selected;
            zIndex = GraphItemModel.ZIndex;

            // add sockets
            foreach (InputSocket inputSocket in GraphItemModel.InputSockets)
            {
                InputSockets.Add(InputSocketViewModelFactory.Instance.CreateSocketViewModel(this, inputSocket));
            }

            // add sockets
            foreach (OutputSocket outputSocket in GraphItemModel.OutputSockets)
            {
                OutputSockets.Add(OutputSocketViewModelFactory.Instance.CreateSocketViewModel(this, outputSocket));
            }            
        }

        private void SyncSockets()
        {
            SyncSockets(InputSockets, GraphItemModel.InputSockets, InputSocketViewModelFactory.Instance);
            SyncSockets(OutputSockets, GraphItemModel.OutputSockets, OutputSocketViewModelFactory.Instance);
        }

        /// <summary>
        /// Fast path: when the counts match and each view model wraps the model at the same
        /// position (compared by reference), the existing view models are only resynced. Otherwise
        /// the list is rebuilt in model order. A view model whose SocketModel matches is reused; a
        /// new one is created for each unmatched model; view models whose model is gone are
        /// dropped. Example: view models [a, b] over models [b, c] become [b resynced, new c], and
        /// a is removed.
        /// </summary>
        private void SyncSockets<TSocketViewModel, TSocketModel>(ObservableCollection<TSocketViewModel> socketsViewModels, List<TSocketModel> socketsModels, SocketViewModelFactory<TSocketViewModel> socketViewModelFactory) where TSocketViewModel : SocketViewModel where TSocketModel : Socket
        {
            if (socketsViewModels.Count == socketsModels.Count && socketsModels.Zip(socketsViewModels, (model, viewModel) => model == viewModel.SocketModel).All(equal => equal))
            {
                // count and order identical
                foreach (TSocketViewModel socketViewModel in socketsViewModels)
                {
                    socketViewModel.SyncToModel();
                }
            }
            else
            {
                // count and/or order differed
                List<TSocketViewModel> listOfViewModels = socketsViewModels.ToList();
	            // The snapshot taken just above lets matching view models still be found and
	            // reused after Clear empties the observable list.
	            socketsViewModels.Clear();

                foreach (TSocketModel socketModel in socketsModels)
                {
                    TSocketViewModel viewModel = listOfViewModels.FirstOrDefault(viewModelPredicate => viewModelPredicate.SocketModel == socketModel);
                    if (viewModel != null)
                    {
                        socketsViewModels.Add(viewModel);
                        viewModel.SyncToModel();
                    }
                    else
                    {
                        socketsViewModels.Add(socketViewModelFactory.CreateSocketViewModel(this, socketModel));
                    }
                }
            }
        }

        public virtual void CommitSocketChanges(SocketViewModel socket, params Command[] commands)
        {
            // All the given socket commands are wrapped into one Command named after the first,
            // which is then issued once on the document's command history.
            Command wrappingCommand = new Command(commands.FirstOrDefault().Name, true, commands);
            GraphViewModel.Document.Commands.Do(wrappingCommand);
        }

        /// <summary>
        /// Maps model socket types to view model types and caches the mapping per factory instance,
        /// so each derived factory keeps its own dictionary.
        /// </summary>
        private abstract class SocketViewModelFactory<T> where T : SocketViewModel
        {
            protected readonly Dictionary<Type, Type> ModelTypeToViewModelTypeMap = new Dictionary<Type, Type>();

            /// <summary>
            /// On a cache hit, creates the mapped type with constructor arguments (socket, owner).
            /// On a miss, it scans every loadable type in all loaded assemblies for socket view
            /// model subclasses that carry DataModelTypeAttribute, records each attribute's
            /// ModelType, then retries. Null means no attributed view model exists for this model
            /// type; the derived factories handle that case.
            /// </summary>
            internal virtual T CreateSocketViewModel(GraphItemViewModel graphItemViewModel, Socket socket)
            {
                Type modelType = socket.GetType();
                if (ModelTypeToViewModelTypeMap.ContainsKey(modelType))
                {
                    return (T) Activator.CreateInstance(ModelTypeToViewModelTypeMap[modelType], socket, graphItemViewModel);
                }

                IEnumerable<Type> viewModelTypes = AppDomain.CurrentDomain.GetAssemblies()
                            .SelectMany(BelraLor.AssemblyExtension.GetLoadableTypes)
                            .Where(type => type.IsSubclassOf(typeof(InputSocketViewModel)) || type.IsSubclassOf(typeof(OutputSocketViewModel)))
                            .Where(type => type.GetCustomAttributes(typeof(DataModelTypeAttribute), true).Any());
                foreach (Type type in viewModelTypes.ToList())
                {
                    // When several attributes are present, only the first one's ModelType is used.
                    // A later type with the same ModelType overwrites an earlier mapping.
                    Type graphItemModelType = type.GetCustomAttributes(typeof(DataModelTypeAttribute), true).Cast<DataModelTypeAttribute>().First().ModelType;
                    ModelTypeToViewModelTypeMap[graphItemModelType] = type;
                }
                if (ModelTypeToViewModelTypeMap.ContainsKey(modelType))
                {
                    return (T)Activator.CreateInstance(ModelTypeToViewModelTypeMap[modelType], socket, graphItemViewModel);
                }
                return null;                
            }
        }

        private sealed class InputSocketViewModelFactory : SocketViewModelFactory<InputSocketViewModel>
        {
            private static InputSocketViewModelFactory instance;
            public static InputSocketViewModelFactory Instance
            {
                // Created on first access and kept in a static field from then on.
                get { return instance ?? (instance = new InputSocketViewModelFactory()); }
            }

            /// <summary>
            /// Falls back to a plain InputSocketViewModel and caches that choice, so later sockets
            /// of the same model type skip the assembly scan.
            /// </summary>
            internal override InputSocketViewModel CreateSocketViewModel(GraphItemViewModel graphItemViewModel, Socket socket)
            {
                InputSocketViewModel viewModel = base.CreateSocketViewModel(graphItemViewModel, socket);
                if (viewModel != null) return viewModel;

                Type modelType = socket.GetType();
                ModelTypeToViewModelTypeMap[modelType] = typeof(InputSocketViewModel);
                return new InputSocketViewModel(socket, graphItemViewModel);
            }
        }

         private sealed class OutputSocketViewModelFactory : SocketViewModelFactory<OutputSocketViewModel>
        {
             private static OutputSocketViewModelFactory instance;
            public static OutputSocketViewModelFactory Instance
            {
                get { return instance ?? (instance = new OutputSocketViewModelFactory()); }
            }

             /// <summary>
             /// Same fallback and caching as the input factory, using OutputSocketViewModel.
             /// </summary>
             internal override OutputSocketViewModel CreateSocketViewModel(GraphItemViewModel graphItemViewModel, Socket socket)
             {
                 OutputSocketViewModel viewModel = base.CreateSocketViewModel(graphItemViewModel, socket);
                 if (viewModel != null) return viewModel;

                 Type modelType = socket.GetType();
                 ModelTypeToViewModelTypeMap[modelType] = typeof(OutputSocketViewModel);
                 return new OutputSocketViewModel(socket, graphItemViewModel);
             }
         }       
    }
}
