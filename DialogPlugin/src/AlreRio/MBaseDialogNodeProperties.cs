/*
 * Wraps a native dialog node pointer as the editable property set of one graph node in the dialog
 * editor, shown in a SmartPropertyGrid. Flag properties read and write the native node, raise
 * DialogPropertyChanged before each native write, and restyle the owning MDialogNode's border and
 * outputs. The game-specific data object comes from the plugin's game imports; its ParentNode and
 * ManagedParentNode are kept pointing at this object's native node and graph node. Changes inside
 * the game data are forwarded to the graph node rather than raised on this object. Dispose hands
 * the game data back to the game imports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;

using VisualHint.SmartPropertyGrid;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;

using LSDialogs;
using NodeGraph;
using AlnoTix;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AlreRio
{
    [Serializable]
    public abstract unsafe partial class MBaseDialogNodeProperties : IBaseNodeProperties, IDisposable
    {
        /// <summary>
        /// Handler list behind the DialogPropertyChanged event; it is not serialized and the copy
        /// constructor does not copy it, so subscribers must attach again after a clone or load.
        /// </summary>
        [NonSerialized]
        DialogPropertyChangedEventHandler dialogPropertyChanged;
        /// <summary>
        /// Owning graph node; it supplies LogicalName and receives the border colour and render
        /// flag changes, and unlike most of the other references here it is serialized.
        /// </summary>
        protected MDialogNode m_Parent;

        [NonSerialized]
        protected IGameDataObject m_GameDataObject;
        [NonSerialized]
        protected MDialog m_ParentDialog;
        [NonSerialized]
        protected Control m_PropertyGrid;

        protected List<MInvalidFlagCombination> m_IgnoreInvalidFlagCombinations;
        /// <summary>
        /// Native node that Optional, Exclusive, EndNode, ShowOnlyOnce, UUID and ConstructionInfo
        /// read and write; while it is null those getters return false or "" and their setters do
        /// nothing.
        /// </summary>
        [NonSerialized]
        LSDialogs.DialogNode* m_DialogNode;
        /// <summary>
        /// Per-dialog ID; it stays "" when the object is built from a serialized state and is
        /// otherwise taken from the dialog's GetNextNodeID.
        /// </summary>
        string m_ID;

        public abstract void OnDialogPropertyChanged(string prop, object oldVal, object newVal, object param);
        public abstract void OnDialogPropertyChanged(string prop, object oldVal, object newVal);

        public abstract bool Matches(ESearchProperty searchLocations, ESearchOptions searchOptions, string searchString, List<string> out_results);
        public abstract object Clone();
        public abstract void OnPasted();

        /// <summary>
        /// Returns "" when the node is valid, a message when the native UUID is empty (which
        /// includes having no native node), and otherwise the game data's own check.
        /// </summary>
        public virtual string EvaluateStructure()
        {
            if(string.IsNullOrEmpty(UUID))
            {
                return "Invalid Node UUID";
            }
            if (GameData != null)
            {
                return GameData.EvaluateStructure();
            }
            return "";
        }

        public virtual void AttachToNode(MDialogNode node)
        {
            m_Parent = node;
            // Assigning each flag to itself re-runs its setter, so the new parent's border colour,
            // outputs and disabled flag are brought in line with the native node's state; each
            // assignment also raises a change event whose old and new values are equal.
            if(node != null && m_DialogNode != null)
            {
                EndNode = EndNode;
                Exclusive = Exclusive;
                Optional = Optional;
            }
            if(m_GameDataObject != null)
            {
                m_GameDataObject.ManagedParentNode = m_Parent;
            }
        }

        /// <summary>
        /// Copy constructor for Clone; it copies the parent references and the ID without
        /// generating a new one, so a caller wanting a fresh ID calls RegenerateID.
        /// </summary>
        protected MBaseDialogNodeProperties(MBaseDialogNodeProperties src)
        {
            m_Parent = src.m_Parent;
            m_ParentDialog = src.m_ParentDialog;

            if (src.m_GameDataObject != null)
            {
                // Goes through the GameData setter so the clone's ParentNode, ManagedParentNode
                // and change subscription are set up; ParentNode is still null here because
                // m_DialogNode has not been copied yet.
                GameData = (IGameDataObject)((ICloneable)(src.m_GameDataObject)).Clone();
            }else
            {
                m_GameDataObject = null;
            }

            if (src.m_DialogNode != null)
            {
                m_DialogNode = NativeDialogNode.Clone(src.m_DialogNode);
                if(m_DialogNode != null)
                {
                    // Now that the native clone exists, point the cloned game data at it instead
                    // of the null set above.
                    if (m_GameDataObject != null)
                    {
                        ((MGameDataObject)m_GameDataObject).ParentNode = m_DialogNode;
                    }
                }
            }else
            {
                m_DialogNode = null;
            }

            // New list holding the same elements, so adding or removing entries on the copy leaves
            // the source list unchanged.
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>(src.IgnoreInvalidFlagCombinations);
            m_ID = src.ID;
        }

        public MBaseDialogNodeProperties(MDialog dialog, bool loadedFromSerializedState)
        {
            m_Parent = null;
            m_GameDataObject = null;
            m_ParentDialog = dialog;
            m_PropertyGrid = null;
            m_DialogNode = null;
            m_ID = "";
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            if(!loadedFromSerializedState)
            {
                // Only fresh nodes draw a new ID from the dialog; on the serialized-state path
                // m_ID stays "".
                m_ID = dialog.GetNextNodeID();
            }
            // The game's own data for the node comes from the game imports; they destroy it again
            // in CleanupResources.
            if(DialogPlugin.GetGameImports() != null)
            {
                GameData = DialogPlugin.GetGameImports().CreateGameOptionsObject();
            }
        }

        void CleanupResources()
        {
            // Runs only from Dispose(true); the game imports get back the object they created in
            // the constructor.
            if(DialogPlugin.GetGameImports() != null && GameData != null)
            {
                DialogPlugin.GetGameImports().DestroyGameOptionsObject(GameData);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MBaseDialogNodeProperties props = obj as MBaseDialogNodeProperties;
            if (props == null)
                return false;

            // Compares identity, name, construction info, the four flags, Tags and game data; two
            // objects both without a native node and parent compare their UUID, LogicalName and
            // ConstructionInfo as "", and game data matches when both are null or Equals holds.
            return UUID.Equals(props.UUID) &&
                   ID.Equals(props.ID) &&
                   LogicalName.Equals(props.LogicalName) &&
                   ConstructionInfo.Equals(props.ConstructionInfo) &&
                   Optional == props.Optional &&
                   Exclusive == props.Exclusive &&
                   EndNode == props.EndNode &&
                   ShowOnlyOnce == props.ShowOnlyOnce &&
                    Tags.Equals(props.Tags) &&
                    ((GameData == null && props.GameData == null) || ((GameData != null) && GameData.Equals(props.GameData)));

        }

        [SortedCategory("Node Properties", 10)]
        [Description("The unique identifier for this node. This identifier is unique through all the dialogs.")]
        [ReadOnly(true)]
        public virtual string UUID
        {
            get 
            {
                unsafe
                {
                    LSDialogs.DialogNode* node = m_DialogNode;
                    if (node != null)
                    {
                        ls.FixedString* uuid = NativeDialogNode.GetUUID(node);
                        // A node counts as having a UUID only if the fixed string's first eight
                        // bytes differ from NativeDialogNode.EmptyFixedString and its length is
                        // non-zero; otherwise the getter falls through to "".
                        if (*(long*)uuid != *(long*)NativeDialogNode.EmptyFixedString && NativeDialogNode.GetLength(uuid) != 0ul)
                        {
                            return new string(NativeDialogNode.GetString(NativeDialogNode.GetUUID(m_DialogNode)));
                        }
                    }
                    return "";
                }
            }
        }

        [Description("The unique identifier for this node. This identifier is only unique inside this dialog")]
        [ReadOnly(true)]
        [SortedCategory("Node Properties", 10)]
        public virtual string ID
        {
            get { return m_ID; }
            set 
            {
                string oldValue = ID;
                // The event is raised before m_ID changes, so handlers reading ID still see the
                // old value; the other setters follow the same order.
                raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("ID", oldValue, value)); 
                m_ID = value; 
            }
        }

        [SortedCategory("Node Properties", 10)]
        [Description("The logical name for this node.")]
        [DisplayName("Logical Name")]
        public virtual string LogicalName
        {
            // The logical name lives on the graph node, so without a parent it reads as "" and the
            // setter discards the value.
            get { return m_Parent != null ? m_Parent.LogicalName : ""; }
            set { if (m_Parent != null) {
                    string p = "LogicalName";
                    object newVal = value.Clone();
                    object oldVal = LogicalName.Clone();
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs(p, oldVal, newVal));
                    m_Parent.LogicalName = value; } }
        }

        public virtual void RegenerateID()
        {
            if(m_ParentDialog != null)
            {
                // Goes through the ID setter, so the change is announced; nothing happens while
                // the object has no parent dialog.
                ID = m_ParentDialog.GetNextNodeID();
            }
        }

        public virtual bool UsesSpeaker(MSpeakerList speaker)
        {
            return false;
        }

        [Browsable(false)]
        public virtual string ConstructionInfo
        {
            get{
                unsafe
                {
                    // Empty string when there is no native node, otherwise the native construction
                    // info copied into a managed string.
                    return m_DialogNode != null ? new string(NativeDialogNode.GetString(NativeDialogNode.GetConstructionInfo(m_DialogNode))) : "";
                }
            }
        }

        /* Node Properties */
        [Browsable(false)]
        public virtual IDialog ParentDialog { get { return m_ParentDialog; } set { m_ParentDialog = (MDialog)value; } }

        [Browsable(false)]
        public virtual MDialogNode ParentDialogNode 
        { 
            get 
            {
                return m_Parent; 
            } 

            set 
            {
                m_Parent = value;
            }
        }

        [Browsable(false)]
        public virtual List<MInvalidFlagCombination> IgnoreInvalidFlagCombinations { get { return m_IgnoreInvalidFlagCombinations; } set { m_IgnoreInvalidFlagCombinations = value; } }

        [Description("Whether this node is optional or not. Optional nodes are skipped over when their conditions aren't met.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeelAttribute("checkbox")]
        [SortedCategory("Node Properties", 10)]
        [DefaultValue(false)]
        public virtual bool Optional
        {
            get
            {
                unsafe
                {
                    return m_DialogNode != null ? NativeDialogNode.IsOptional(m_DialogNode) : false;
                }
            }

            set
            {
                // Without a native node the value is dropped and no event is raised.
                if (m_DialogNode != null)
                {
                    object oldValue = Optional;
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Optional", oldValue, value));
                    NativeDialogNode.SetOptional(m_DialogNode, value);

                    // Border colour encodes both flags: Optional and Exclusive give LightYellow,
                    // only Optional gives Yellow, only Exclusive gives LightGray, neither gives
                    // Black; the Exclusive setter uses the same table.
                    if (value)
                    {
                        if (Exclusive)
                        {
                            ParentDialogNode.BorderColor = Color.LightYellow;
                        }
                        else
                        {
                            ParentDialogNode.BorderColor = Color.Yellow;
                        }
                    }else
                    {
                        if (Exclusive)
                        {
                            ParentDialogNode.BorderColor = Color.LightGray;
                        }
                        else
                        {
                            ParentDialogNode.BorderColor = Color.Black;
                        }
                    }
                }
            }
        }
        [Description("An exclusive node will prevent other non-exclusive valid nodes on the same level to be selected. Having more than 1 exclusive valid node on a level will cause the game to randomly select one out those nodes.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeelAttribute("checkbox")]
        [SortedCategory("Node Properties", 10)]
        [DefaultValue(false)]
        public virtual bool Exclusive
        {
            get
            {
                unsafe
                {
                    return m_DialogNode != null ? NativeDialogNode.IsExclusive(m_DialogNode) : false;
                }
            }

            set
            {
                if (m_DialogNode != null)
                {
                    object oldValue = Exclusive;
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Exclusive", oldValue, value));
                    NativeDialogNode.SetExclusive(m_DialogNode, value);
                    // Optional is read after the native write, so the colour reflects the new
                    // Exclusive value together with the current Optional value.
                    if (Optional)
                    {
                        if (value)
                        {
                            ParentDialogNode.BorderColor = Color.LightYellow;
                        }else
                        {
                            ParentDialogNode.BorderColor = Color.Yellow;
                        }
                    }else
                    {
                        if (value)
                        {
                            ParentDialogNode.BorderColor = Color.LightGray;
                        }else
                        {
                            ParentDialogNode.BorderColor = Color.Black;
                        }
                    }
                }
            }
        }

        [Description("Whether or not the dialog ends after this node.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeelAttribute("checkbox")]
        [SortedCategory("Node Properties", 10)]
        [DefaultValue(false)]
        [DisplayName("End Node")]
        public virtual bool EndNode
        {
            get
            {
                unsafe
                {
                    return m_DialogNode != null ? NativeDialogNode.IsEndNode(m_DialogNode) : false;
                }
            }

            set
            {
                if (m_DialogNode != null)
                {
                    object oldValue = EndNode;
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("EndNode", oldValue, value));
                    NativeDialogNode.SetEndNode(m_DialogNode, value);

                    // Without a parent graph node only the native flag and the event change.
                    if (m_Parent != null)
                    {
                        if (value == true)
                        {
                            // Marking an end node removes its child links, turns off its outputs
                            // and sets the disabled render flag; clearing it clears the flag and
                            // turns outputs on again but does not restore the removed links.
                            m_Parent.DisconnectChildNodes();
                            m_Parent.DisableOutputs();
                            m_Parent.RenderFlag |= NodeGraph.RenderFlag.NODE_DISABLED_FLAG;
                        }else
                        {
                            m_Parent.RenderFlag = m_Parent.RenderFlag & ~NodeGraph.RenderFlag.NODE_DISABLED_FLAG;
                            m_Parent.EnableOutputs();
                        }
                    }
                }
            }
        }

        [Description("Whether or not this node only gets shown once per dialog instance. This gets reset when you start this dialog again! Use a local flag if you want to permanently disable this node.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [DisplayName("Show Once")]
        [SortedCategory("Node Properties", 10)]
        [PropertyFeelAttribute("checkbox")]
        [DefaultValue(false)]
        public virtual bool ShowOnlyOnce
        {
            get
            {
                unsafe
                {
                    return m_DialogNode != null ? NativeDialogNode.IsShowOnlyOnce(m_DialogNode) : false;
                }
            }

            set
            {
                if (m_DialogNode != null)
                {
                    string p = "ShowOnlyOnce";
                    object newVal = value;
                    object oldVal = ShowOnlyOnce;
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs(p, oldVal, newVal));
                    // Only the native flag changes; this flag has no visual effect on the graph
                    // node.
                    NativeDialogNode.SetShowOnlyOnce(m_DialogNode, value);
                }
            }
        }

        /// <summary>
        /// Lets other code raise DialogPropertyChanged for a property this base class does not know
        /// about.
        /// </summary>
        public void NotifyPropertyChanged(string name, object oldValue, object neValue)
        {
            raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs(name, oldValue, neValue));
        }

        #region IDialogPropertyChanged Members

        public virtual event DialogPropertyChangedEventHandler DialogPropertyChanged
        {
            // Add and remove are synchronized on this instance, so concurrent subscribers do not
            // lose each other's combined delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                dialogPropertyChanged = (DialogPropertyChangedEventHandler)System.Delegate.Combine(dialogPropertyChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                dialogPropertyChanged = (DialogPropertyChangedEventHandler)System.Delegate.Remove(dialogPropertyChanged, value);
            }
        }

        protected virtual void raise_DialogPropertyChanged(object sender, DialogPropertyChangedEventArgs value)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the check and the call cannot leave a null delegate to invoke.
            DialogPropertyChangedEventHandler eh = dialogPropertyChanged;
            if (eh != null)
                eh(sender, value);
        }

        #endregion

        [Browsable(false)]
        public virtual LSDialogs.DialogNode* NativeNode
        {
            get { return m_DialogNode; }
            set
            {
                // Keeps the game data's ParentNode on the same native node, as the GameData setter
                // and copy constructor do.
                m_DialogNode = value;
                if (m_GameDataObject != null)
                    ((MGameDataObject)m_GameDataObject).ParentNode = value;
            }
        }

        [SortedCategory("Game Data", 80)]
        [TypeConverter(typeof(EmptyValueExpandableObjectConverter))]
        [DisplayName("Game Data")]
        [Browsable(true)]
        public virtual IGameDataObject GameData
        {
            get
            {
                return m_GameDataObject;
            }

            set
            {
                // The value must be an MGameDataObject, since the cast below throws otherwise;
                // passing null only clears the field.
                m_GameDataObject = value;
                if (value != null)
                {
                    ((MGameDataObject)value).ParentNode = m_DialogNode;
                    value.ManagedParentNode = m_Parent;
                    // Edits inside the game data reach OnGamePropertyChanged, which forwards them
                    // to the graph node.
                    value.DialogPropertyChanged += new DialogPropertyChangedEventHandler(OnGamePropertyChanged);
                }
            }
        }

        [Browsable(false)]
        public virtual Control ParentPropertyGrid { 
            get
            {
                return m_PropertyGrid;
            }

            set
            {
                // Detaches from the previous grid before switching, so a grid reassigned more than
                // once does not call the handlers twice.
                PropertyGrid grid = ParentPropertyGrid as PropertyGrid;
                if(grid != null)
                {
                    grid.PropertySelected -= OnPropertySelected;
                    grid.PropertyCreated -= OnPropertyCreated;
                }
                m_PropertyGrid = value;
                if (value != null)
                {
                    // Only a SmartPropertyGrid gets the handlers; any other control is stored but
                    // not hooked.
                    grid = value as PropertyGrid;
                    if (grid != null)
                    {
                        grid.PropertySelected += OnPropertySelected;
                        grid.PropertyCreated += OnPropertyCreated;
                    }
                }
            }
        }

        protected void OnPropertySelected(object sender, VisualHint.SmartPropertyGrid.PropertySelectedEventArgs e)
        {
            PropertyGrid grid = m_PropertyGrid as PropertyGrid;
            if (grid != null)
            {
                // Refreshes the grid's comment area each time a property is selected.
                grid.AdjustComments(true);
            }
        }

        protected void OnPropertyCreated(object sender, VisualHint.SmartPropertyGrid.PropertyCreatedEventArgs e)
        {
            PropertyGrid grid = m_PropertyGrid as PropertyGrid;
            if (grid != null)
            {
                // Matches the DisplayName on GameData, so the game data entry opens expanded
                // whenever the grid creates it.
                if(e.PropertyEnum.Property.DisplayName.Equals("Game Data"))
                    grid.ExpandProperty(e.PropertyEnum, true);
            }
        }

        protected void OnGamePropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            // Game data changes go to the graph node's OnPropertyChanged and are not raised on
            // this object's own DialogPropertyChanged event.
            if (ParentDialogNode != null)
            {
                ParentDialogNode.OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Called with false nothing is released, so the game data is returned to the game
            // imports only through Dispose().
            if (disposing)
            {
                CleanupResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization once resources are released, following the standard dispose
            // pattern.
            GC.SuppressFinalize(this);
        }
    }
}
