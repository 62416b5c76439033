/*
 * Grid column that carries optional background and header colors, a bindable sort direction and a
 * selection flag as dependency properties. Setting SortOrder pushes the new direction into the
 * base column through SetSortDirection in the property-changed callback. Two commands reset the
 * colors to null and are enabled only while a color is set. ForegroundColor picks black or white
 * text to suit the current background.
 */
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.DataGrid;
using BelraLor.Commands;
using System.Windows.Media;

namespace Stats.StatsEditor.MVVM.Controls
{
    public sealed class DataGridColumn : Column
    {
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(Color?), typeof(DataGridColumn),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderBackgroundColorProperty =
            DependencyProperty.Register("HeaderBackgroundColor", typeof(Color?), typeof(DataGridColumn),
                new PropertyMetadata(null));

        /// <summary>
        /// Defaults to None. The WPF changed callback fires only when the value actually changes,
        /// so assigning the same direction again does not call SetSortDirection.
        /// </summary>
        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register("SortOrder", typeof(SortDirection), typeof(DataGridColumn),
                new PropertyMetadata(SortDirection.None, SortOrderPropertyChangedCallback ));

        /// <summary>
        /// Each read builds a new command; CanExecute is false while no background color is set.
        /// </summary>
        public ICommand ClearBackgroundColorCommand
        {
            get
            {
                return new DelegateCommand(
                    obj => this.BackgroundColor = null,
                    obj => this.BackgroundColor != null
                    );
            }
        }

        /// <summary>
        /// Resets HeaderBackgroundColor, not BackgroundColor, and is enabled only while a header
        /// color is set.
        /// </summary>
        public ICommand ClearFieldBackroundColorCommand
        {
            get
            {
                return new DelegateCommand(
                    obj => this.HeaderBackgroundColor = null,
                     obj => this.HeaderBackgroundColor != null
                    );
            }
        }

        public bool IsFixedColumn
        {
            get
            {
                // A view that is not a TableView makes the cast throw; a null view yields null, so
                // the comparison is false.
                return (this.Index < (((Xceed.Wpf.DataGrid.Views.TableView)this.DataGridControl.View)?.FixedColumnCount));
            }
        }

        public Color? BackgroundColor
        {
            get
            {
                return (Color?)GetValue(BackgroundColorProperty);
            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }

        public Color? HeaderBackgroundColor
        {
            get
            {
                return (Color?)GetValue(HeaderBackgroundColorProperty);
            }
            set
            {
                SetValue(HeaderBackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// Computed on each read. The lightness comes from System.Drawing GetBrightness, which
        /// ranges from 0 to 1 and ignores alpha; 0.5 or more gives black, and anything darker or no
        /// background gives white. Example: gray 128,128,128 has lightness 128/255 ≈ 0.502, so the
        /// text is black; 127,127,127 gives about 0.498, so the text is white.
        /// </summary>
        public Color ForegroundColor
        {
            get
            {
                if (BackgroundColor != null)
                {
                    var color = BackgroundColor.Value;
                    var c = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    if (c.GetBrightness() >= 0.5)
                    {
                        return Color.FromRgb(0, 0, 0);
                    }
                }

                return Color.FromRgb(255, 255, 255);
            }
        }

        private static void SortOrderPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DataGridColumn)?.SetSortDirection((SortDirection)args.NewValue);
        }

        public SortDirection SortOrder
        {
            get
            {
                return (SortDirection)GetValue(SortOrderProperty);
            }
            set
            {
                SetValue(SortOrderProperty, value);
            }
        }

        /// <summary>
        /// Registered without a CLR wrapper, so code and bindings reach it only through
        /// IsMatchingProperty.
        /// </summary>
        public static readonly DependencyProperty IsMatchingProperty =
            DependencyProperty.Register("IsMatching", typeof(bool), typeof(DataGridColumn),
                new PropertyMetadata(false));

        /// <summary>
        /// Written by clicks in ColumnHeaderCell and DataGridCell to mark the single selected
        /// column.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DataGridColumn),
                new PropertyMetadata(false));

        public bool IsSelected
        {
            get
            {
                return (bool) GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }
    }
}
