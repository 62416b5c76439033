// Stand-in for VisualHint SmartPropertyGrid: the grid control. It builds its own model of the
// selected objects' properties (categories, properties, child properties, with the library's
// attributes, looks, feels, validators and events) and shows and edits it through the standard
// WinForms PropertyGrid (InternalGrid). Written from the editor's callers; only what they use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>
    /// Builds a tree of rows from the browsable properties that every selected object shares (same
    /// name and type), groups them into categories ordered by SortedCategoryAttribute and then by
    /// name, and adds child rows from each value's TypeConverter up to three levels deep. After
    /// each rebuild it raises DisplayedValuesNeeded and then PropertyCreated for every row. It
    /// shows the rows by handing a GridView to the inner WinForms grid. Expansion and selection
    /// survive a rebuild because rows are matched by their slash-joined name path. View updates
    /// that are asked for while a value is being written, or during RefreshProperties, are posted
    /// once with BeginInvoke and run after that work ends.
    /// </summary>
    [ToolboxItem(true)]
    public class PropertyGrid : UserControl, ISupportInitialize
    {
        public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
        public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
        public delegate void PropertyButtonClickedEventHandler(object sender, PropertyButtonClickedEventArgs e);
        public delegate void PropertyCreatedEventHandler(object sender, PropertyCreatedEventArgs e);
        public delegate void PropertySelectedEventHandler(object sender, PropertySelectedEventArgs e);
        public delegate void DisplayedValuesNeededEventHandler(object sender, DisplayedValuesNeededEventArgs e);
        public delegate void SelectedObjectChangedEventHandler(object sender, SelectedObjectChangedEventArgs e);
        public delegate void InPlaceCtrlVisibleEventHandler(object sender, InPlaceCtrlVisibleEventArgs e);
        public delegate void InPlaceCtrlHiddenEventHandler(object sender, InPlaceCtrlVisibleEventArgs e);
        public delegate void ValueValidationEventHandler(object sender, ValueValidationEventArgs e);

        public enum ValueNotValidBehaviorModes
        {
            IgnoreAndRestore,
            KeepFocus,
            RevertToPreviousValue,
            RemainInEditMode
        }

        public enum ImageSources
        {
            Grid,
            PropertyValue
        }

        public enum NavigationKeyModes
        {
            TabKey,
            ChangeFocus,
            ArrowKeys
        }

        [Flags]
        public enum TabKeyNavigationModes
        {
            None = 0,
            Standard = 1,
            EscapeEditbox = 2,
            Cycle = 4
        }

        public enum HitTests
        {
            Client,
            Toolbar,
            PropertyLabel,
            PropertyValue,
            Comments
        }

        public enum ReadOnlyVisuals
        {
            Disabled,
            ReadOnlyFeel,
            ReadOnlyTextbox
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyButtonClickedEventHandler PropertyButtonClicked;
        public event PropertyCreatedEventHandler PropertyCreated;
        public event PropertySelectedEventHandler PropertySelected;
        public event DisplayedValuesNeededEventHandler DisplayedValuesNeeded;
        public event SelectedObjectChangedEventHandler SelectedObjectChanged;
        public event InPlaceCtrlVisibleEventHandler InPlaceCtrlVisible;
        public event InPlaceCtrlHiddenEventHandler InPlaceCtrlHidden;
        public event ValueValidationEventHandler ValueValidation;

        internal readonly List<Property> RootProperties = new List<Property>();
        List<Property> _rows;
        readonly Dictionary<string, PropertyFeel> _feels = new Dictionary<string, PropertyFeel>(StringComparer.OrdinalIgnoreCase);
        readonly System.Windows.Forms.PropertyGrid _internalGrid;
        readonly Panel _inPlaceHost;
        object[] _selectedObjects;
        CustomDrawManager _drawManager = new DotnetDrawManager();
        int _setDepth;
        bool _viewRefreshPending;
        bool _building;

        public PropertyGrid()
        {
            _internalGrid = new System.Windows.Forms.PropertyGrid
            {
                Dock = DockStyle.Fill,
                PropertySort = PropertySort.Categorized,
                ToolbarVisible = false,
                HelpVisible = false
            };
            _internalGrid.SelectedGridItemChanged += OnInternalSelectedGridItemChanged;
            _internalGrid.SelectedObject = null;
            _inPlaceHost = new Panel { Visible = false };
            Controls.Add(_internalGrid);
            Controls.Add(_inPlaceHost);
            PropertyLabelBackColor = SystemColors.Window;
            PropertyValueBackColor = SystemColors.Window;
        }

        /// <summary>The standard WinForms grid that shows the rows.</summary>
        public System.Windows.Forms.PropertyGrid InternalGrid => _internalGrid;

        internal Control InPlaceHost => _inPlaceHost;

        public void BeginInit() { }
        public void EndInit() { }

        #region Selected objects and model

        public object SelectedObject
        {
            get => _selectedObjects != null && _selectedObjects.Length > 0 ? _selectedObjects[0] : null;
            set => SetSelectedObjects(value == null ? null : new[] { value });
        }

        public object[] SelectedObjects
        {
            get => _selectedObjects;
            set => SetSelectedObjects(value);
        }

        void SetSelectedObjects(object[] objects)
        {
            if (objects != null && objects.Length == 0)
                objects = null;
            _selectedObjects = objects?.ToArray();
            BuildProperties(false);
            OnSelectedObjectChanged(new SelectedObjectChangedEventArgs());
        }

        /// <summary>Removes every row and the selected objects.</summary>
        public void Clear()
        {
            SetSelectedObjects(null);
        }

        internal List<Property> Rows
        {
            get
            {
                if (_rows == null)
                {
                    _rows = new List<Property>();
                    foreach (Property p in RootProperties)
                        AddRows(p, _rows);
                }
                return _rows;
            }
        }

        static void AddRows(Property p, List<Property> rows)
        {
            rows.Add(p);
            foreach (Property c in p.Children)
                AddRows(c, rows);
        }

        public bool IsInsideRefreshProperties { get; private set; }

        /// <summary>Re-creates the rows from the selected objects, keeping what was expanded.</summary>
        public void RefreshProperties()
        {
            BuildProperties(true);
        }

        void BuildProperties(bool refresh)
        {
            HashSet<string> expanded = new HashSet<string>(Rows.Where(p => p.Expanded).Select(PathOf));
            HashSet<string> collapsedCategories = new HashSet<string>(RootProperties.Where(p => p.Value == null && !p.Expanded).Select(PathOf));
            IsInsideRefreshProperties = refresh;
            _building = true;
            try
            {
                RootProperties.Clear();
                _rows = null;
                if (_selectedObjects != null)
                    CreateRootProperties(_selectedObjects);
                _rows = null;
                foreach (Property p in Rows)
                {
                    string path = PathOf(p);
                    if (p.Value == null)
                        p.Expanded = !collapsedCategories.Contains(path);
                    else if (refresh)
                        p.Expanded = expanded.Contains(path);
                }
                foreach (Property p in Rows.ToList())
                {
                    if (p.Value != null)
                    {
                        DisplayedValuesNeededEventArgs dv = new DisplayedValuesNeededEventArgs(PropertyEnumerator.For(p));
                        OnDisplayedValuesNeeded(dv);
                        p.Value.DisplayedValuePairs = dv.DisplayedValuePairs;
                        // Texts given for a type with standard values (bool, enum) name those
                        // values in order; otherwise they are the values offered.
                        if (dv.DisplayedValues != null && dv.DisplayedValues.All(v => v is string) && p.Value.UnderlyingType != typeof(string)
                            && p.Value.TypeConverter != null && p.Value.TypeConverter.GetStandardValuesSupported(p.Value.Context))
                            p.Value.DisplayedAs = dv.DisplayedValues.Cast<string>().ToArray();
                        else
                            p.Value.DisplayedValues = dv.DisplayedValues;
                    }
                    OnPropertyCreated(new PropertyCreatedEventArgs(PropertyEnumerator.For(p)));
                }
            }
            finally
            {
                IsInsideRefreshProperties = false;
                _building = false;
            }
            UpdateView(true);
        }

        static string PathOf(Property p) => p.ParentProperty == null ? p.Name : PathOf(p.ParentProperty) + "/" + p.Name;

        void CreateRootProperties(object[] targets)
        {
            Dictionary<string, Property> categories = new Dictionary<string, Property>();
            foreach (PropertyDescriptor d in CommonProperties(targets))
            {
                string category = string.IsNullOrEmpty(d.Category) ? "Misc" : d.Category;
                if (!categories.TryGetValue(category, out Property cat))
                {
                    cat = new Property(this, null, category, category) { Expanded = true };
                    SortedCategoryAttribute sorted = d.Attributes[typeof(SortedCategoryAttribute)] as SortedCategoryAttribute;
                    cat.SortOrder = sorted?.CategoryOrder ?? int.MaxValue;
                    categories.Add(category, cat);
                }
                else if (d.Attributes[typeof(SortedCategoryAttribute)] is SortedCategoryAttribute sorted && sorted.CategoryOrder < cat.SortOrder)
                {
                    cat.SortOrder = sorted.CategoryOrder;
                }
                cat.Children.Add(CreateProperty(cat, d, targets, 0));
            }
            RootProperties.AddRange(categories.Values.OrderBy(c => c.SortOrder).ThenBy(c => c.DisplayName, StringComparer.CurrentCulture));
            foreach (Property cat in RootProperties)
                cat.Children.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
        }

        /// <summary>Browsable, not hidden properties held by all targets (same name and type).</summary>
        static IEnumerable<PropertyDescriptor> CommonProperties(object[] targets)
        {
            Attribute[] filter = { BrowsableAttribute.Yes };
            PropertyDescriptorCollection first = TypeDescriptor.GetProperties(targets[0], filter);
            foreach (PropertyDescriptor d in first)
            {
                if (d.Attributes[typeof(PropertyHideAttribute)] != null)
                    continue;
                bool common = true;
                for (int i = 1; i < targets.Length && common; i++)
                {
                    PropertyDescriptor o = TypeDescriptor.GetProperties(targets[i], filter)[d.Name];
                    common = o != null && o.PropertyType == d.PropertyType;
                }
                if (common)
                    yield return d;
            }
        }

        Property CreateProperty(Property parent, PropertyDescriptor d, object[] targets, int depth)
        {
            Property p = new Property(this, parent, d.Name, d.DisplayName) { Comment = d.Description };
            PropertyValue v = depth == 0 ? new PropertyValue(p, d, targets) : new PropertyValueIndirect(p, d, targets);
            p.Value = v;
            if (d.Attributes[typeof(PropertyDisableAttribute)] != null)
                p.Enabled = false;
            if (d.Attributes[typeof(PropertyValueDisplayedAsAttribute)] is PropertyValueDisplayedAsAttribute shownAs)
                v.DisplayedAs = shownAs.DisplayedStrings;
            if (d.Attributes[typeof(PropertyValidatorAttribute)] is PropertyValidatorAttribute validator)
                v.Validator = validator.CreateValidator();
            if (d.Attributes[typeof(PropertyLookAttribute)] is PropertyLookAttribute look && typeof(PropertyLook).IsAssignableFrom(look.LookType))
                v.Look = (PropertyLook)Activator.CreateInstance(look.LookType);
            if (d.Attributes[typeof(PropertyFeelAttribute)] is PropertyFeelAttribute feel && _feels.TryGetValue(feel.FeelName, out PropertyFeel registered))
                v.Feel = registered;
            if (depth < 3)
                CreateChildProperties(p, depth);
            return p;
        }

        /// <summary>Child rows for values whose converter exposes properties (expandable objects).</summary>
        void CreateChildProperties(Property p, int depth)
        {
            PropertyValue v = p.Value;
            object value;
            try
            {
                if (v.HasMultipleValues)
                    return;
                value = v.GetValue();
            }
            catch (Exception)
            {
                return;
            }
            if (value == null || value is string || v.Descriptor.PropertyType.IsPrimitive)
                return;
            TypeConverter tc = v.Descriptor.Converter;
            if (tc == null || !tc.GetPropertiesSupported(v.Context))
                return;
            PropertyDescriptorCollection children = tc.GetProperties(v.Context, value, new Attribute[] { BrowsableAttribute.Yes });
            if (children == null)
                return;
            foreach (PropertyDescriptor cd in children)
                if (cd.Attributes[typeof(PropertyHideAttribute)] == null)
                    p.Children.Add(CreateProperty(p, cd, new[] { value }, depth + 1));
        }

        /// <summary>
        /// After a value is written its child rows are re-read from the new value; a property
        /// marked RefreshProperties.All has every row re-created, as RefreshProperties does.
        /// </summary>
        internal void OnValueSet(PropertyValue value)
        {
            if (!IsInsideRefreshProperties && value.Descriptor.Attributes.Contains(RefreshPropertiesAttribute.All))
            {
                BuildProperties(true);
                return;
            }
            Property p = value.OwnerProperty;
            if (!IsInsideRefreshProperties && (p.Children.Count > 0 || !value.UnderlyingType.IsPrimitive))
            {
                int depth = 0;
                for (Property q = p.ParentProperty; q != null; q = q.ParentProperty)
                    depth++;
                p.Children.Clear();
                if (depth <= 3)
                    CreateChildProperties(p, depth - 1);
                _rows = null;
            }
            UpdateView(false);
        }

        public void RegisterFeel(string feelName, PropertyFeel feel)
        {
            _feels[feelName] = feel;
        }

        #endregion

        #region Enumeration

        public PropertyEnumerator FirstProperty => new PropertyEnumerator(this, Rows.Count > 0 ? Rows[0] : null);

        public PropertyEnumerator RightBound => new PropertyEnumerator(this, null);

        public PropertyEnumerator SelectedPropertyEnumerator
        {
            get
            {
                Property p = PropertyOf(_internalGrid.SelectedGridItem);
                return p == null ? null : PropertyEnumerator.For(p);
            }
        }

        Property PropertyOf(GridItem item)
        {
            if (item == null)
                return null;
            if (item.PropertyDescriptor is RowDescriptor rd)
                return rd.Row;
            if (item.GridItemType == GridItemType.Category)
                return RootProperties.FirstOrDefault(c => c.DisplayName == item.Label?.TrimStart('\u200B'));
            return null;
        }

        #endregion

        #region Row state

        public void ExpandProperty(PropertyEnumerator propEnum, bool expand)
        {
            Property p = propEnum?.Property;
            if (p == null)
                return;
            p.Expanded = expand;
            UpdateView(false);
        }

        public void ExpandAllProperties(bool expand)
        {
            foreach (Property p in Rows)
                p.Expanded = expand;
            UpdateView(false);
        }

        public void ShowProperty(PropertyEnumerator propEnum, bool show)
        {
            Property p = propEnum?.Property;
            if (p == null || p.Visible == show)
                return;
            p.Visible = show;
            UpdateView(true);
        }

        public void EnableProperty(PropertyEnumerator propEnum, bool enable)
        {
            Property p = propEnum?.Property;
            if (p == null || p.Enabled == enable)
                return;
            p.Enabled = enable;
            UpdateView(true);
        }

        /// <summary>
        /// focusInPlaceCtrl is ignored here: the row is selected and only the inner WinForms grid
        /// takes focus. SmartPropertyGrid, given true, puts focus into the row's in-place editing
        /// control.
        /// </summary>
        public void SelectAndFocusProperty(PropertyEnumerator propEnum, bool focusInPlaceCtrl)
        {
            Property p = propEnum?.Property;
            GridItem item = p == null ? null : FindGridItem(p);
            if (item != null)
            {
                item.Select();
                _internalGrid.Focus();
            }
        }

        #endregion

        #region Appearance

        /// <summary>
        /// This manager is only stored, and setting it only invalidates the control. Rows here are
        /// painted by the inner WinForms grid, not through this manager as they are in
        /// SmartPropertyGrid.
        /// </summary>
        public CustomDrawManager DrawManager
        {
            get => _drawManager;
            set
            {
                _drawManager = value ?? new DotnetDrawManager();
                Invalidate();
            }
        }

        /// <summary>
        /// This colour is only stored and nothing here paints with it. SmartPropertyGrid colours
        /// the label column with it.
        /// </summary>
        public Color PropertyLabelBackColor { get; set; }

        Color _valueBack;
        public Color PropertyValueBackColor
        {
            get => _valueBack;
            set { _valueBack = value; ApplyColors(); }
        }

        Color _gridFore = SystemColors.WindowText;
        public Color GridForeColor
        {
            get => _gridFore;
            set { _gridFore = value; ApplyColors(); }
        }

        Color _gridBack = SystemColors.Window;
        public Color GridBackColor
        {
            get => _gridBack;
            set { _gridBack = value; ApplyColors(); }
        }

        Color _gridColor = SystemColors.InactiveBorder;
        public Color GridColor
        {
            get => _gridColor;
            set { _gridColor = value; ApplyColors(); }
        }

        Color _commentsBack = SystemColors.Control;
        public Color CommentsBackColor
        {
            get => _commentsBack;
            set { _commentsBack = value; ApplyColors(); }
        }

        Color _commentsFore = SystemColors.ControlText;
        public Color CommentsForeColor
        {
            get => _commentsFore;
            set { _commentsFore = value; ApplyColors(); }
        }

        /// <summary>
        /// These five colours are only stored and never passed to the inner grid, so disabled,
        /// read-only and selected rows keep the WinForms grid's own colours instead of the ones set
        /// here.
        /// </summary>
        public Color DisabledForeColor { get; set; } = SystemColors.GrayText;
        public Color HighlightedTextColor { get; set; } = SystemColors.HighlightText;
        public Color ReadOnlyForeColor { get; set; } = SystemColors.GrayText;
        public Color SelectedBackColor { get; set; } = SystemColors.Highlight;
        public Color SelectedNotFocusedBackColor { get; set; } = SystemColors.InactiveCaption;

        void ApplyColors()
        {
            if (_internalGrid == null)
                return;
            try
            {
                ApplyColorsCore();
            }
            catch (MissingMemberException)
            {
                // A runtime whose grid lacks one of these colours keeps its own.
            }
        }

        void ApplyColorsCore()
        {
            _internalGrid.ViewBackColor = _valueBack.IsEmpty ? _gridBack : _valueBack;
            _internalGrid.ViewForeColor = _gridFore;
            _internalGrid.LineColor = _gridColor;
            _internalGrid.HelpBackColor = _commentsBack;
            _internalGrid.HelpForeColor = _commentsFore;
        }

        /// <summary>
        /// This height is only stored and read by HitTest. The inner grid's help pane keeps its own
        /// height, whereas SmartPropertyGrid resizes its comments area to this value.
        /// </summary>
        public int CommentsHeight { get; set; } = 60;

        public bool CommentsVisibility
        {
            get => _internalGrid.HelpVisible;
            set => _internalGrid.HelpVisible = value;
        }

        public bool ToolbarVisibility
        {
            get => _internalGrid.ToolbarVisible;
            set => _internalGrid.ToolbarVisible = value;
        }

        /// <summary>Share of the width taken by the label column.</summary>
        public double LabelColumnWidthRatio { get; set; } = 0.5;

        public ImageList ImageList { get; set; }

        /// <summary>Fits the comments area to its text; the internal grid sizes it itself.</summary>
        public void AdjustComments(bool refresh)
        {
            if (refresh)
                _internalGrid.Refresh();
        }

        /// <summary>What lies at a point given in this control's client coordinates.</summary>
        public HitTests HitTest(Point point)
        {
            // SmartPropertyGrid tests the row actually under the point, but this guesses from
            // fixed bands: the top 25 pixels are the toolbar, the bottom CommentsHeight pixels are
            // the comments, and the column split comes from LabelColumnWidthRatio. It reports a
            // label or value hit whenever any row is selected, wherever the point lies vertically.
            // For example, on a 300-pixel-wide grid with the ratio at 0.5 and a row selected, x =
            // 140 gives PropertyLabel.
            if (!ClientRectangle.Contains(point))
                return HitTests.Client;
            if (ToolbarVisibility && point.Y < 25)
                return HitTests.Toolbar;
            if (CommentsVisibility && point.Y > Height - CommentsHeight)
                return HitTests.Comments;
            if (SelectedPropertyEnumerator?.Property == null)
                return HitTests.Client;
            return point.X < Width * LabelColumnWidthRatio ? HitTests.PropertyLabel : HitTests.PropertyValue;
        }

        /// <summary>Space in pixels between a cell's border and its text.</summary>
        public int GlobalTextMargin { get; set; } = 4;

        public int PropertyVerticalMargin { get; set; } = 4;

        /// <summary>Height of a one-line row.</summary>
        public int BasicPropertyHeight => Font.Height + PropertyVerticalMargin;

        /// <summary>
        /// These four modes are only stored and nothing here reads them. Invalid values, key
        /// navigation and the display of read-only rows therefore follow the inner WinForms grid's
        /// own behaviour rather than the chosen mode, unlike SmartPropertyGrid.
        /// </summary>
        public ValueNotValidBehaviorModes ValueNotValidBehaviorMode { get; set; } = ValueNotValidBehaviorModes.IgnoreAndRestore;
        public NavigationKeyModes NavigationKeyMode { get; set; } = NavigationKeyModes.TabKey;
        public TabKeyNavigationModes TabKeyNavigationMode { get; set; } = TabKeyNavigationModes.Standard;
        public ReadOnlyVisuals ReadOnlyVisual { get; set; } = ReadOnlyVisuals.ReadOnlyFeel;

        /// <summary>Mirrors a rectangle inside a width when the grid is right to left.</summary>
        public Rectangle TransformRectIfRTL(Rectangle rect, int width)
        {
            if (RightToLeft == RightToLeft.Yes)
                rect.X = width - rect.Right;
            return rect;
        }

        internal void InvalidateRows()
        {
            _internalGrid.Invalidate(true);
        }

        #endregion

        #region Events

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e) => PropertyChanging?.Invoke(this, e);
        protected virtual void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e) => PropertyButtonClicked?.Invoke(this, e);
        protected virtual void OnPropertyCreated(PropertyCreatedEventArgs e) => PropertyCreated?.Invoke(this, e);
        protected virtual void OnPropertySelected(PropertySelectedEventArgs e) => PropertySelected?.Invoke(this, e);
        protected virtual void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e) => DisplayedValuesNeeded?.Invoke(this, e);
        protected virtual void OnSelectedObjectChanged(SelectedObjectChangedEventArgs e) => SelectedObjectChanged?.Invoke(this, e);
        protected virtual void OnInPlaceCtrlVisible(InPlaceCtrlVisibleEventArgs e) => InPlaceCtrlVisible?.Invoke(this, e);
        protected virtual void OnInPlaceCtrlHidden(InPlaceCtrlVisibleEventArgs e) => InPlaceCtrlHidden?.Invoke(this, e);
        protected virtual void OnValueValidation(ValueValidationEventArgs e) => ValueValidation?.Invoke(this, e);

        internal void RaisePropertyChanged(PropertyChangedEventArgs e) => OnPropertyChanged(e);
        internal void RaisePropertyChanging(PropertyChangingEventArgs e) => OnPropertyChanging(e);
        internal void RaiseInPlaceCtrlVisible(InPlaceCtrlVisibleEventArgs e) => OnInPlaceCtrlVisible(e);
        internal void RaiseInPlaceCtrlHidden(InPlaceCtrlVisibleEventArgs e) => OnInPlaceCtrlHidden(e);

        internal void RaisePropertyButtonClicked(Property p)
        {
            OnPropertyButtonClicked(new PropertyButtonClickedEventArgs(PropertyEnumerator.For(p)));
        }

        /// <summary>In-place controls report the outcome of a value check here.</summary>
        public void NotifyValueValidation(ValueValidationEventArgs e)
        {
            OnValueValidation(e);
        }

        int _updateDepth;

        /// <summary>Holds back repainting until the matching EndUpdate.</summary>
        public void BeginUpdate()
        {
            if (_updateDepth++ == 0)
                _internalGrid.SuspendLayout();
        }

        public void EndUpdate()
        {
            if (_updateDepth > 0 && --_updateDepth == 0)
            {
                _internalGrid.ResumeLayout();
                _internalGrid.Invalidate(true);
            }
        }

        public void NotifyBeginCommitChanges(CommitChangesEventArgs e)
        {
            EnterSet();
        }

        public void NotifyEndCommitChanges(CommitChangesEventArgs e)
        {
            LeaveSet();
            UpdateView(false);
        }

        public void NotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
        }

        /// <summary>Shows the current values again (after a value was set from outside).</summary>
        public void UpdateInPlaceControlFromValue()
        {
            UpdateView(false);
        }

        /// <summary>The drop-down window open over the grid, if any.</summary>
        internal Control DropDownTopWindow { get; private set; }

        public void SetDropDownTopWindow(Control window)
        {
            DropDownTopWindow = window;
        }

        /// <summary>In-place controls call this when an edit ends.</summary>
        public void OnInPlaceCtrlFinishedEdition()
        {
            UpdateView(false);
        }

        void OnInternalSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            Property p = PropertyOf(e.NewSelection);
            if (p != null)
                OnPropertySelected(new PropertySelectedEventArgs(PropertyEnumerator.For(p)));
        }

        #endregion

        #region View

        internal bool InsideSet => _setDepth > 0;

        internal void EnterSet() => _setDepth++;
        internal void LeaveSet() => _setDepth--;

        /// <summary>
        /// Shows the model in the internal grid. While the internal grid is writing a value, the
        /// update runs once the write is over.
        /// </summary>
        void UpdateView(bool structureChanged)
        {
            if (_building)
                return;
            if ((_setDepth > 0 || IsInsideRefreshProperties) && IsHandleCreated)
            {
                if (!_viewRefreshPending)
                {
                    _viewRefreshPending = true;
                    BeginInvoke(new Action(() => { _viewRefreshPending = false; UpdateView(true); }));
                }
                return;
            }
            if (_selectedObjects == null)
            {
                _internalGrid.SelectedObject = null;
                return;
            }
            Property selected = PropertyOf(_internalGrid.SelectedGridItem);
            string selectedPath = selected != null ? PathOf(selected) : null;
            if (!(_internalGrid.SelectedObject is GridView view) || view.Grid != this)
                _internalGrid.SelectedObject = new GridView(this);
            else
                _internalGrid.Refresh();
            ApplyExpansion();
            // The row that was selected stays selected, while it is still shown.
            Property again = selectedPath != null ? Rows.FirstOrDefault(p => PathOf(p) == selectedPath) : null;
            GridItem item = again != null ? FindGridItem(again) : null;
            if (item != null && item != _internalGrid.SelectedGridItem)
                item.Select();
        }

        void ApplyExpansion()
        {
            GridItem root = _internalGrid.SelectedGridItem;
            while (root?.Parent != null)
                root = root.Parent;
            if (root == null)
                return;
            ApplyExpansion(root.GridItems);
        }

        void ApplyExpansion(GridItemCollection items)
        {
            foreach (GridItem item in items)
            {
                Property p = PropertyOf(item);
                if (p != null && item.Expandable && item.Expanded != p.Expanded)
                    item.Expanded = p.Expanded;
                if (item.Expanded)
                    ApplyExpansion(item.GridItems);
            }
        }

        GridItem FindGridItem(Property p)
        {
            GridItem root = _internalGrid.SelectedGridItem;
            while (root?.Parent != null)
                root = root.Parent;
            return root == null ? null : FindGridItem(root.GridItems, p);
        }

        GridItem FindGridItem(GridItemCollection items, Property p)
        {
            foreach (GridItem item in items)
            {
                if (PropertyOf(item) == p)
                    return item;
                GridItem found = FindGridItem(item.GridItems, p);
                if (found != null)
                    return found;
            }
            return null;
        }

        #endregion
    }
}
