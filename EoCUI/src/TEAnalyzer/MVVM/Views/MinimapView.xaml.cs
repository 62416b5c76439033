/*
 * Draws trigger areas supplied by the view model's Helper as polygons with stacked text labels on
 * a zoomable canvas, and keeps three selections in step: the highlighted polygons, the trigger
 * list's selected items and the Helper's selected trigger ids. InitializeData reads each polygon's
 * data by index and guid and passes it to AddTrigger, which only fills member lists; the lists are
 * put on MinimapCanvas afterwards. Every polygon and label carries its trigger guid in Tag, and
 * that is how clicks, list selection and label refreshes find one another. Clicks and list
 * selection changes each rebuild m_SelectedPolygons, send its guids to Helper.SetSelectedTriggers
 * and refresh label text and colour.
 */
using EoCPlugin;
using EoCUI.TEAnalyzer.MVVM.ViewModels;
using EoCUI.TEAnalyzer.VisController;
using BelraLor;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit.Core.Input;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    /// <summary>
    /// Interaction logic for MinimapView.xaml
    /// </summary>
    public partial class MinimapView : UserControl
    {
        /// <summary>
        /// Polygon brushes; they are assigned in the constructor as opacity-adjusted clones of
        /// system brushes and shared by every polygon.
        /// </summary>
        private Brush m_SelectedFillBrush;
        private Brush m_FillBrush;
        private Brush m_FillBrushError;
        private Brush m_StrokeBrush;
        private Brush m_StrokeBrushError;

        public MinimapView()
        {
            InitializeComponent();

            // A collection holding only KeyModifier.None lets dragging and relative zooming of the
            // zoom box work without any modifier key held.
            var modifiers = new KeyModifierCollection();
            modifiers.Add(KeyModifier.None);
            m_ZoomBox.DragModifiers = modifiers;
            m_ZoomBox.RelativeZoomModifiers = modifiers;

            m_ZoomBox.Cursor = Cursors.Arrow;

            m_ZoomBox.ZoomTo(new Point(200, 200));

            // The predefined Brushes are frozen, so setting Opacity on them directly would throw;
            // each is cloned to get a modifiable copy.
            m_FillBrush = Brushes.Gray.Clone();
            m_FillBrush.Opacity = 0.3;
            m_FillBrushError = Brushes.Red.Clone();
            m_FillBrushError.Opacity = 1.0;
            m_SelectedFillBrush = Brushes.Gray.Clone();
            m_SelectedFillBrush.Opacity = 0.8;
            m_StrokeBrush = Brushes.DarkGray.Clone();
            m_StrokeBrush.Opacity = 0.5;
            m_StrokeBrushError = Brushes.DarkRed.Clone();
            m_StrokeBrushError.Opacity = 1.0;

            // These brush and shadow fields are created by field initializers, which run before
            // this constructor body, so they exist here.
            m_SelectedTextBrush.Color = Colors.White;
            m_SelectedTextBrush.Opacity = 1.0;
            m_TextBrush.Color = Colors.LightGray;
            m_TextBrush.Opacity = 0.4;

            m_DropShadow.Color = Colors.Black;
            m_DropShadow.Direction = 270;
            m_DropShadow.ShadowDepth = 5;
            m_DropShadow.Opacity = 0.9;
        }

        /// <summary>
        /// Routed-event handler that starts the build; InitializeData depends on DataContext
        /// already being a MinimapViewModel.
        /// </summary>
        void Init(object sender, RoutedEventArgs e)
        {
            InitializeData();
        }

        private void InitializeData()
        {
            // The cast result is used unchecked below, so DataContext must be a MinimapViewModel
            // when this runs.
            var minimapViewModel = this.DataContext as MinimapViewModel;

            if(minimapViewModel.Minimap == null)
            {
                return;
            }

            //Create polygons from minimap data
            for (int i = 0; i < minimapViewModel.Helper.GetPolygonCount(); i++)
            {
                // The index only yields the guid; every other value for the trigger is fetched
                // from Helper by that guid.
                var guid = minimapViewModel.Helper.GetPolygonGuidAtIndex(i);
                var triggerName = minimapViewModel.Helper.GetPolygonTriggerName(guid);
                var bounds = minimapViewModel.Helper.GetPolygonBounds(guid);

                var level = minimapViewModel.Helper.GetPolygonLevel(guid);
                var gold = minimapViewModel.Helper.GetPolygonGold(guid);
                var exp = minimapViewModel.Helper.GetPolygonExp(guid);
                var expToNextLevel = minimapViewModel.Helper.GetPolygonExpToNextLevel(guid);
                var hasError = minimapViewModel.Helper.GetPolygonHasError(guid);

                AddTrigger(guid, triggerName, bounds, level, gold, exp, expToNextLevel, hasError);
            }

            // Polygons go onto the canvas before any text, so the labels are drawn on top of the
            // shapes.
            foreach(var poly in m_Polygons)
            {
                MinimapCanvas.Children.Add(poly);
            }

            foreach (var text in m_TriggerNameText)
            {
                MinimapCanvas.Children.Add(text);
            }

            foreach (var text in m_TriggerLevelText)
            {
                MinimapCanvas.Children.Add(text);
            }

            foreach (var text in m_TriggerGoldText)
            {
                MinimapCanvas.Children.Add(text);
            }

            foreach (var text in m_TriggerExpText)
            {
                MinimapCanvas.Children.Add(text);
            }

            // Filtering and sorting are set on the shared default view of the list's ItemsSource,
            // so OnFilter's Refresh on the same view re-runs FilterAvailableItems.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(m_TriggerList.ItemsSource);
            view.Filter = FilterAvailableItems;

            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

        }

        #region Select and Deselect
        /// <summary>
        /// Selects every non-error polygon and every list item, then sends the selected guids to
        /// Helper.
        /// </summary>
        public void SelectAllTriggers()
        {
            var minimapViewModel = this.DataContext as MinimapViewModel;

            m_SelectedPolygons.Clear();

            foreach (var child in MinimapCanvas.Children)
            {
                var poly = child as Polygon;

                // Error polygons carry Uid "error" and are left out of the selection.
                if (poly != null && poly.Uid != "error")
                {
                    m_SelectedPolygons.Add(poly);
                    poly.Fill = m_SelectedFillBrush;
                    // Each call recolours every label by membership in m_SelectedPolygons, which
                    // is still growing, so by the last call all selected polygons' labels have the
                    // selected colour.
                    UpdatePolygonText(poly, true);
                }
            }

            m_TriggerList.SelectAll();

            foreach (PolygonData child in m_TriggerList.Items)
            {
                m_TriggerList.SelectedItems.Add(child);
            }

            var selectedIds = new List<Guid>();
            foreach (var poly in m_SelectedPolygons)
            {
                selectedIds.Add((Guid)poly.Tag);
            }

            minimapViewModel.Helper.SetSelectedTriggers(selectedIds);
            minimapViewModel.Helper.UpdateSelectedPolygonTextData();
        }

        /// <summary>
        /// Returns every selected polygon to the normal fill and clears the list selection.
        /// </summary>
        public void DeSelectAllTriggers()
        {
            var minimapViewModel = this.DataContext as MinimapViewModel;

            // A copy is taken so the polygons can still be repainted after the member list is
            // cleared.
            var deselectedPolygons = m_SelectedPolygons.ToList();
            m_SelectedPolygons.Clear();

            foreach(var poly in deselectedPolygons)
            {
                poly.Fill = m_FillBrush;
                // Called after the list was cleared, so each label gets m_TextBrush.
                UpdatePolygonText(poly, false);
            }

            m_SelectedPolygons.Clear();
            m_TriggerList.SelectedItems.Clear();

            var selectedIds = new List<Guid>();
            // m_SelectedPolygons is empty at this point, so Helper receives an empty id list.
            foreach (var poly in m_SelectedPolygons)
            {
                selectedIds.Add((Guid)poly.Tag);
            }

            minimapViewModel.Helper.SetSelectedTriggers(selectedIds);
        }

        #endregion Select and Deselect

        #region Main Logic stuff

        private DropShadowEffect m_DropShadow = new DropShadowEffect();
        private SolidColorBrush m_SelectedTextBrush = new SolidColorBrush();
        private SolidColorBrush m_TextBrush = new SolidColorBrush();

        /// <summary>
        /// Holds the currently selected polygons; the last entry is the one focused after a list
        /// selection.
        /// </summary>
        private List<Polygon> m_SelectedPolygons = new List<Polygon>();
        private List<Polygon> m_Polygons = new List<Polygon>();

        /// <summary>
        /// Per-kind label lists filled by AddTrigger and added to the canvas only in
        /// InitializeData.
        /// </summary>
        private List<TextBlock> m_TriggerNameText = new List<TextBlock>();
        private List<TextBlock> m_TriggerLevelText = new List<TextBlock>();
        private List<TextBlock> m_TriggerGoldText = new List<TextBlock>();
        private List<TextBlock> m_TriggerExpText = new List<TextBlock>();

        /// <summary>
        /// Mirrors the list's selected items onto the polygons, or jumps to an erroneous trigger.
        /// </summary>
        private void TriggerListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing SelectedItems from code (as Polygon_MouseDown and SelectAllTriggers do)
            // also raises this event; the guard ignores changes made while the mouse is not over
            // the list.
            if (!m_TriggerList.IsMouseOver)
            {
                return;
            }

            var minimapViewModel = this.DataContext as MinimapViewModel;

            foreach (var poly in m_SelectedPolygons)
            {
                poly.Fill = m_FillBrush;
            }

            m_SelectedPolygons.Clear();

            foreach (PolygonData child in m_TriggerList.SelectedItems)
            {
                // A null item ends the handler at once, before Helper is updated.
                if (child == null)
                {
                    return;
                }

                // An erroneous trigger is looked up among RegisteredObjects by guid, passed to
                // SelectionManager with FocusSelected, and the minimap is centred on its polygon;
                // the handler then returns, so later items and the Helper update are skipped.
                if (child.HasError)
                {
                    Polygon errorPolygon = null;

                    foreach (var error in MinimapCanvas.Children)
                    {
                        var error_poly = error as Polygon;

                        if (error_poly != null)
                        {
                            if (error_poly.Tag.ToString() == child.TriggerGUID.ToString())
                            {
                                errorPolygon = error_poly;
                            }
                        }
                    }

                    var objects = EntityRegistry.Instance.RegisteredObjects;

                    foreach (Entity ent in objects)
                    {
                        if (ent.GUID == child.TriggerGUID)
                        {
                            SelectionManager.Instance.Select(ent, true);
                            SelectionManager.Instance.FocusSelected(4f);
                        }
                    }

                    UpdateMinimapFocus(errorPolygon);
                    return;
                }

                foreach (var poly in MinimapCanvas.Children)
                {
                    var polygon = poly as Polygon;

                    if (polygon != null)
                    {
                        // Tags are matched by string form because Tag is typed as object while
                        // TriggerGUID is a Guid.
                        if(polygon.Tag.ToString() == child.TriggerGUID.ToString())
                        {
                            polygon.Fill = m_SelectedFillBrush;
                            m_SelectedPolygons.Add(polygon);
                        }
                    }
                }
            }

            var selectedIds = new List<Guid>();
            foreach (var poly in m_SelectedPolygons)
            {
                selectedIds.Add((Guid)poly.Tag);
            }
            minimapViewModel.Helper.SetSelectedTriggers(selectedIds);
            minimapViewModel.Helper.UpdateSelectedPolygonTextData();
            //Align minimap image to polygon
            if (m_SelectedPolygons.Count > 0)
            {
                // Only the last selected polygon is focused and has its labels refreshed, though
                // that refresh recolours all labels.
                UpdateMinimapFocus(m_SelectedPolygons[m_SelectedPolygons.Count - 1]);
                UpdatePolygonText(m_SelectedPolygons[m_SelectedPolygons.Count - 1], true);
            }
        }

        /// <summary>
        /// Builds one trigger's polygon and labels into the member lists without touching the
        /// canvas, so InitializeData must add them afterwards.
        /// </summary>
        public void AddTrigger(Guid guid, string triggerName, List<Point> bounds, int trigLvl, int gold, int exp, int expToNextLevel, bool hasError)
        {
            var minimapViewModel = this.DataContext as MinimapViewModel;

            //Create Polygon
            var poly = new Polygon();
            foreach (var bound in bounds)
            {
                // Vertices arrive in world coordinates and are converted to canvas coordinates
                // here.
                poly.Points.Add(WorldPosToUIPos(bound));
            }

            poly.Tag = guid;
            Point center = poly.GetCentroid();

            // When GetCentroid gives NaN or infinity the trigger is dropped entirely: nothing is
            // added to any list.
            if (double.IsInfinity(center.X) || double.IsNaN(center.X) || double.IsInfinity(center.Y) || double.IsNaN(center.Y))
            {
                return;
            }

            // An erroneous trigger gets red styling, a single ERROR label and no MouseDown
            // handler, so it cannot be selected by clicking.
            if (hasError)
            {
                poly.Fill = m_FillBrushError;
                poly.Stroke = m_StrokeBrushError;
                poly.StrokeThickness = 2;
                poly.Uid = "error";

                var error = new TextBlock();
                error.FontSize = 25;

                error.Text = "ERROR";
                error.Tag = guid;
                error.Uid = "error";
                error.IsHitTestVisible = false;

                // Left edge is centre minus half the text width; for centre X 300 and width 80 the
                // label starts at 260.
                Canvas.SetLeft(error, center.X - error.GetTextSize().Width / 2);
                Canvas.SetTop(error, center.Y - 10);
                error.TextAlignment = TextAlignment.Center;
                error.FontWeight = FontWeights.Bold;
                error.Foreground = m_StrokeBrushError;
                error.Effect = m_DropShadow;

                m_Polygons.Add(poly);

                m_TriggerNameText.Add(error);
                return;
            }

            poly.Fill = m_FillBrush;
            poly.Stroke = m_StrokeBrush;
            poly.StrokeThickness = 2;

            // Only normal polygons receive the click handler; labels are not hit-testable, so
            // clicks fall through to the polygon.
            poly.MouseDown += Polygon_MouseDown;

            //Create Name
            var nameText = new TextBlock();
            nameText.FontSize = 25;

            nameText.Text = triggerName;
            nameText.Tag = guid;
            nameText.Uid = "name";
            nameText.IsHitTestVisible = false;

            Canvas.SetLeft(nameText, center.X - nameText.GetTextSize().Width / 2);
            // Labels are stacked around the centroid at offsets -40, -12.5, +12.5 and +37.5.
            Canvas.SetTop(nameText, center.Y - 40);
            nameText.TextAlignment = TextAlignment.Center;
            nameText.FontWeight = FontWeights.Bold;
            nameText.Foreground = m_TextBrush;
            nameText.Effect = m_DropShadow;

            //Create Level
            var levelText = new TextBlock();
            levelText.FontSize = 25;
            levelText.Text = "Level: " + trigLvl;
            levelText.Tag = guid;
            levelText.Uid = "level";
            levelText.IsHitTestVisible = false;

            Canvas.SetLeft(levelText, center.X - levelText.GetTextSize().Width / 2);
            Canvas.SetTop(levelText, center.Y - 12.5);
            levelText.TextAlignment = TextAlignment.Center;
            levelText.FontWeight = FontWeights.Bold;
            levelText.Foreground = m_TextBrush;
            levelText.Effect = m_DropShadow;

            //Create Gold
            var goldText = new TextBlock();
            goldText.FontSize = 25;
            goldText.Text = "Gold: " + gold;
            goldText.Tag = guid;
            goldText.Uid = "gold";
            goldText.IsHitTestVisible = false;

            Canvas.SetLeft(goldText, center.X - goldText.GetTextSize().Width / 2);
            Canvas.SetTop(goldText, center.Y + 12.5);
            goldText.TextAlignment = TextAlignment.Center;
            goldText.FontWeight = FontWeights.Bold;
            goldText.Foreground = m_TextBrush;
            goldText.Effect = m_DropShadow;

            //Create Exp
            var expText = new TextBlock();
            expText.FontSize = 25;

            // A zero denominator would divide by zero, so 0% is shown instead.
            if (expToNextLevel == 0)
            {
                expText.Text = "Exp: 0%";
            }
            else
            {
                // Float division then truncation to int: exp 30 of 120 gives 25%, and 199 of 200
                // gives 99%.
                expText.Text = "Exp: " + (int)(((float)exp / (float)expToNextLevel) * 100) + "%";
            }

            expText.Tag = guid;
            expText.Uid = "exp";
            expText.IsHitTestVisible = false;

            Canvas.SetLeft(expText, center.X - expText.GetTextSize().Width / 2);
            Canvas.SetTop(expText, center.Y + 37.5);
            expText.TextAlignment = TextAlignment.Center;
            expText.FontWeight = FontWeights.Bold;
            expText.Foreground = m_TextBrush;
            expText.Effect = m_DropShadow;

            m_Polygons.Add(poly);

            m_TriggerNameText.Add(nameText);
            m_TriggerLevelText.Add(levelText);
            m_TriggerGoldText.Add(goldText);
            m_TriggerExpText.Add(expText);
        }

        /// <summary>
        /// Maps a world point (its Y is treated as world Z) to canvas coordinates using the world
        /// size, world position and map image size from Helper.
        /// </summary>
        public Point WorldPosToUIPos(Point worldPos)
        {
            var minimapViewModel = this.DataContext as MinimapViewModel;

            Point uiPos = new Point();

            var width = minimapViewModel.Helper.GetWorldWidth();
            var height = minimapViewModel.Helper.GetWorldHeight();

            // With width and height 1000 and world X and Z at 0, both offsets are 500, so world
            // point (0,0) lands at the map centre.
            var minmapOffsetX = (width * 0.5f) - minimapViewModel.Helper.GetWorldX();
            var minimapOffsetZ = height - minimapViewModel.Helper.GetWorldZ() - (height * 0.5f);

            uiPos.X = (worldPos.X + minmapOffsetX) / width * minimapViewModel.Helper.GetWorldMapWidth();
            // Y is flipped: larger world Z gives a smaller canvas Y; with height 1000 and map
            // height 512, world Y 500 gives canvas Y 0.
            uiPos.Y = (minimapViewModel.Helper.GetWorldMapHeight() - ((worldPos.Y + minimapOffsetZ) / height * minimapViewModel.Helper.GetWorldMapHeight()));

            return uiPos;
        }


        /// <summary>
        /// The guid string must match Guid.ToString's default format, because it is compared with
        /// each polygon's Tag.ToString().
        /// </summary>
        public void UpdatePolygonText(string guid)
        {
            foreach (var child in MinimapCanvas.Children)
            {
                var poly = child as Polygon;

                if (poly != null)
                {
                    if (poly.Tag.ToString() == guid)
                    {
                        UpdatePolygonText(poly);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the level, gold and exp labels of this polygon from Helper and recolours every
        /// label on the canvas.
        /// </summary>
        public void UpdatePolygonText(Polygon poly, bool polygonGotSelected = false)
        {
            var minimapViewModel = this.DataContext as MinimapViewModel;

            Point center = poly.GetCentroid();

            foreach (var child in MinimapCanvas.Children)
            {
                var text = child as TextBlock;

                if (text != null)
                {
                    //Update Text
                    if (text.Tag.ToString() == poly.Tag.ToString())
                    {
                        switch (text.Uid)
                        {
                            case "level":
                                text.Text = "Level: " + minimapViewModel.Helper.GetPolygonLevel((Guid)text.Tag);
                                // Text width changes with the new value, so the label is centred
                                // again on the centroid.
                                Canvas.SetLeft(text, center.X - text.GetTextSize().Width / 2);
                                break;
                            case "gold":
                                text.Text = "Gold: " + minimapViewModel.Helper.GetPolygonGold((Guid)text.Tag);
                                Canvas.SetLeft(text, center.X - text.GetTextSize().Width / 2);
                                break;
                            case "exp":
                                int exp = minimapViewModel.Helper.GetPolygonExp((Guid)text.Tag);
                                int expToNextLevel = minimapViewModel.Helper.GetPolygonExpToNextLevel((Guid)text.Tag);

                                if (expToNextLevel == 0)
                                {
                                    text.Text = "Exp: 0%";
                                }
                                else
                                {
                                    text.Text = "Exp: " + (int)(((float)exp / (float)expToNextLevel)*100) + "%";
                                }

                                Canvas.SetLeft(text, center.X - text.GetTextSize().Width / 2);
                                break;
                            default:
                                break;
                        }
                    }

                    // This runs for every TextBlock, not just this polygon's, so a single call
                    // updates the selected/unselected colour of all labels.
                    if (m_SelectedPolygons.Where(p => p.Tag.ToString() == text.Tag.ToString()).ToList().Count > 0)
                    {
                        text.Foreground = m_SelectedTextBrush;
                    }
                    else
                    {
                        text.Foreground = m_TextBrush;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the zoom to a fixed scale around the view centre, then moves the view toward the
        /// polygon's centroid.
        /// </summary>
        public void UpdateMinimapFocus(Polygon poly)
        {
            if (poly == null)
            {
                return;
            }

            // The previous zoom origin is restored after the reset, so the reset leaves only the
            // scale changed.
            var origin = m_ZoomBox.ZoomOrigin;
            m_ZoomBox.ZoomOrigin = new Point(0.5, 0.5);
            m_ZoomBox.ZoomTo(100);
            m_ZoomBox.ZoomOrigin = origin;

            Point size = new Point(m_ZoomBox.ActualWidth, m_ZoomBox.ActualHeight);

            Point center = poly.GetCentroid();

            // The centroid is shifted by half the zoom box's actual size, so the point passed to
            // ZoomTo is offset from the centroid rather than the centroid itself.
            center.X -= size.X / 2;
            center.Y -= size.Y / 2;

            m_ZoomBox.ZoomTo(center);
        }

        /// <summary>
        /// Copies the filter box text into m_TextFilter and refreshes the view so
        /// FilterAvailableItems runs again for each item.
        /// </summary>
        private void OnFilter(object sender, RoutedEventArgs e)
        {
            m_TextFilter.FilterText = m_Filter.Text;

            var view = CollectionViewSource.GetDefaultView(m_TriggerList.ItemsSource);
            view.Refresh();
        }

        private TextFilter m_TextFilter = new TextFilter();

        /// <summary>
        /// Items that are not PolygonData are hidden; with empty filter text every PolygonData item
        /// is shown.
        /// </summary>
        private bool FilterAvailableItems(object obj)
        {
            var item = obj as PolygonData;

            if (item == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_Filter.Text) || m_TextFilter.Filter(item.TriggerName) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion Main Logic stuff

        #region User Interaction

        /// <summary>
        /// Left click selects one polygon alone; left click with LeftCtrl toggles the polygon in
        /// the selection. Right Ctrl counts as a plain click.
        /// </summary>
        private void Polygon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var minimapViewModel = this.DataContext as MinimapViewModel;

            var poly = (Polygon)sender;

            bool polygonGotSelected = true;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                int selectedPolyIndex = -1;

                for (int i = 0; i < m_SelectedPolygons.Count; i++)
                {
                    // Tag is compared by reference, which matches when the entry is this same
                    // polygon object.
                    if (m_SelectedPolygons[i].Tag == poly.Tag)
                    {
                        selectedPolyIndex = i;
                    }
                }

                //DeSelect
                if (selectedPolyIndex >= 0)
                {
                    m_SelectedPolygons[selectedPolyIndex].Fill = m_FillBrush;
                    m_SelectedPolygons.RemoveAt(selectedPolyIndex);

                    polygonGotSelected = false;

                    foreach (PolygonData child in m_TriggerList.Items)
                    {
                        Guid guid = child.TriggerGUID;

                        // Guid.CompareTo(object) returns 0 for an equal Guid, linking the polygon
                        // to its list item.
                        if (guid.CompareTo(poly.Tag) == 0)
                        {
                            if(m_TriggerList.SelectedItems.Contains(child))
                            {
                                m_TriggerList.SelectedItems.Remove(child);
                            }
                        }
                    }
                }
                else
                {
                    poly.Fill = m_SelectedFillBrush;
                    m_SelectedPolygons.Add(poly);

                    polygonGotSelected = true;

                    foreach (PolygonData child in m_TriggerList.Items)
                    {
                        Guid guid = child.TriggerGUID;

                        if (guid.CompareTo(poly.Tag) == 0)
                        {
                            m_TriggerList.SelectedItems.Add(child);
                        }
                    }
                }
            }
            else
            {
                //Clear all Polygons
                foreach (var polygon in m_SelectedPolygons)
                {
                    polygon.Fill = m_FillBrush;
                }

                m_SelectedPolygons.Clear();

                //Set clicked Polygon
                poly.Fill = m_SelectedFillBrush;
                m_SelectedPolygons.Add(poly);

                polygonGotSelected = true;

                foreach (PolygonData child in m_TriggerList.Items)
                {
                    Guid guid = child.TriggerGUID;

                    if (guid.CompareTo(poly.Tag) == 0)
                    {
                        // The list selection is cleared only when a matching item exists, and then
                        // holds just that item.
                        m_TriggerList.SelectedItems.Clear();
                        m_TriggerList.SelectedItems.Add(child);
                    }
                }
            }

            // Helper receives the guids before the labels are refreshed, so the label text reads
            // data after SetSelectedTriggers and UpdateSelectedPolygonTextData.
            var selectedIds = new List<Guid>();
            foreach (var polygon in m_SelectedPolygons)
            {
                selectedIds.Add((Guid)polygon.Tag);
            }

            minimapViewModel.Helper.SetSelectedTriggers(selectedIds);
            minimapViewModel.Helper.UpdateSelectedPolygonTextData();

            // Runs only for polygons still selected; each call also recolours all labels.
            foreach (var polygon in m_SelectedPolygons)
            {
                UpdatePolygonText(polygon, polygonGotSelected);
            }
        }
        #endregion User Interaction
    }
}
