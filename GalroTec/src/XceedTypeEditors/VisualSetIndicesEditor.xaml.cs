/*
 * Property-grid editor for MVisualSetIndices values that opens the visual set editor dialog.
 * ResolveEditor finds the visual and visual set resource IDs that all selected objects share,
 * builds the control with those IDs, and binds the control's VisualSetIndices to the property's
 * Value. A click opens the dialog in a panel on the main thread. When the dialog saves, its
 * callback writes the new indices on the control's dispatcher, and the binding carries them back
 * to the property.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EditorFramework;
using DortaLor;
using AlnoTix;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using UiLibrary;
using System.Windows.Input;
using BelraLor.Commands;

namespace GalroTec.XceedTypeEditors
{
    /// <summary>
    /// Interaction logic for VisualSetIndicesEditor.xaml
    /// </summary>
    public partial class VisualSetIndicesEditorControl : UserControl
    {
        /// <summary>
        /// Binds two-way by default and starts as null; while it is null, EditVisualSetIndices does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty VisualSetIndicesProperty = DependencyProperty.Register("VisualSetIndices", typeof(MVisualSetIndices), typeof(VisualSetIndicesEditorControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public MVisualSetIndices VisualSetIndices
        {
            get { return (MVisualSetIndices)GetValue(VisualSetIndicesProperty); }
            set { SetValue(VisualSetIndicesProperty, value); }
        }

        public Guid VisualResourceId { get; private set; }
        public Guid VisualSetResourceId { get; private set; }

        public VisualSetIndicesEditorControl(Guid visualResourceId, Guid visualSetResourceId)
        {
            VisualResourceId = visualResourceId;
            VisualSetResourceId = visualSetResourceId;

            // DataContext is set before InitializeComponent so that bindings in the XAML resolve
            // against this control's own properties.
            DataContext = this;
            this.InitializeComponent();
        }

        /// <summary>
        /// Every read creates a new command that calls EditVisualSetIndices and ignores its
        /// parameter.
        /// </summary>
        public ICommand OnClick => new DelegateCommand(obj => EditVisualSetIndices());

        public void EditVisualSetIndices()
        {
            // ResolveEditor leaves an ID as Guid.Empty when the selected objects disagree on it or
            // lack the property, and in that case no dialog opens.
            if (VisualResourceId == Guid.Empty || VisualSetResourceId == Guid.Empty || VisualSetIndices == null)
            {
                return;
            }

            var visualSetResource = ResourceManager.Instance.GetResource(VisualSetResourceId) as VisualSetResource;

            if (visualSetResource == null)
            {
                return;
            }

            // The dependency property is read here, on the calling thread, and the main-thread
            // lambda uses this copy.
            var visualIndices = VisualSetIndices;

            ToolFramework.Instance.InvokeMainThread(new Action(() =>
            {
                var callback = new VisualSetEditorSaveCallback(SetValueCallback);
                var data = new VisualSetEditorDialogData(visualSetResource, true, VisualResourceId.ToString(), visualIndices, callback);
                var service = MacrosHelper.GetService<PanelService>();

                if (service != null)
                {
                    // Each click builds a new dialog and adds it as a panel docked on the right.
                    var dialog = new VisualSetEditorDialog(true, false, "VisualSetIndicesEditor");
                    dialog.SetData(data);
                    service.AddNonUniquePanel(dialog, AlnoTix.EDockState.DockRight);
                    service.Show(dialog);
                }
            }));
        }

        public void SetValueCallback(MVisualSetIndices newVisualSetIndices)
        {
            // The update is queued on the control's own dispatcher because a dependency property
            // must be set on the thread that owns it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.VisualSetIndices = newVisualSetIndices;
            }));
        }
    }

    public class VisualSetIndicesEditor : ITypeEditor
    {
        /// <summary>
        /// Holds only the control from the most recent ResolveEditor call.
        /// </summary>
        private VisualSetIndicesEditorControl Control { get; set; }

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Guid visualSetResourceId = Guid.Empty;
            Guid visualResourceId = Guid.Empty;

            var pg = propertyItem.ParentElement as PropertyGrid;
            if (pg != null)
            {
                // Finds the runtime type shared by every selected object: the type turns null at
                // the first mismatch and then stays null, because no object's type equals null. An
                // empty selection also leaves it null.
                bool isFirstType = false;
                Type type = null;
                foreach (var obj in pg.SelectedObjects)
                {
                    if (isFirstType)
                    {
                        type = obj.GetType() == type ? type : null;
                    }
                    else
                    {
                        type = obj.GetType();
                        isFirstType = true;
                    }
                }

                if (type != null)
                {
                    var visualResourceIdProperty = type.GetProperty("VisualResourceID");
                    var visualSetResourceIdProperty = type.GetProperty("VisualSetResourceID");
                    if (visualResourceIdProperty != null && visualSetResourceIdProperty != null)
                    {
                        string visualResourceIdString = null;
                        string visualSetResourceIdString = null;

                        // An ID string is kept only while every selected object agrees on it. The
                        // first value seeds it, with null counted as empty, and any later
                        // different value makes it empty for good. For example, two objects with
                        // the same string keep it, and two differing strings give empty.
                        foreach (var obj in pg.SelectedObjects)
                        {
                            string tmpVisualResource = visualResourceIdProperty.GetValue(obj, null) as string;
                            if (visualResourceIdString == null)
                            {
                                visualResourceIdString = tmpVisualResource ?? string.Empty;
                            }
                            else
                            {
                                visualResourceIdString = visualResourceIdString == tmpVisualResource ? visualResourceIdString : string.Empty;
                            }

                            string tmpVisualSetResourceId = visualSetResourceIdProperty.GetValue(obj, null) as string;
                            if (visualSetResourceIdString == null)
                            {
                                visualSetResourceIdString = tmpVisualSetResourceId ?? string.Empty;
                            }
                            else
                            {
                                visualSetResourceIdString = visualSetResourceIdString == tmpVisualSetResourceId ? visualSetResourceIdString : string.Empty;
                            }
                        }

                        if (!string.IsNullOrEmpty(visualResourceIdString))
                        {
                            // A string that cannot be parsed leaves the ID as Guid.Empty.
                            Guid.TryParse(visualResourceIdString, out visualResourceId);
                        }

                        if (!string.IsNullOrEmpty(visualSetResourceIdString))
                        {
                            Guid.TryParse(visualSetResourceIdString, out visualSetResourceId);
                        }
                    }
                }
            }

            Control = new VisualSetIndicesEditorControl(visualResourceId, visualSetResourceId);

            // A read-only property gets a one-way binding, so values flow only from the property
            // to the control.
            var binding = new Binding("Value")
            {
                Source = propertyItem,
                Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
            };
            BindingOperations.SetBinding(Control, VisualSetIndicesEditorControl.VisualSetIndicesProperty, binding);

            return Control;
        }
    }
}
