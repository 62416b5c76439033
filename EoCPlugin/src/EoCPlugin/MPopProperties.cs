/*
 * Editable property set of a pop node. UUID, construction info, Exclusive and Optional are read
 * from and written to a native DialogNode through Module1, while the parent node, parent dialog,
 * local ID and checked-flag collection live in managed fields. The ID, Exclusive and Optional
 * setters raise DialogPropertyChanged with the old and new value before storing the new one, so
 * listeners such as the owning MPopNode see each change. When no native node is attached, the
 * native-backed getters return empty or false and the Exclusive and Optional setters do nothing.
 * EvaluateStructure and Equals combine these values for validation and comparison.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VisualHint.SmartPropertyGrid;
using BelraLor;
using AlnoTix;
using AlreRio;
using LSDialogs;

namespace EoCPlugin
{
    [Serializable]
    public partial class MPopProperties: IBaseNodeProperties, ISerializable, INodeFlagInterface, IDisposable
    {
        //No Serializable for events!
        [field:NonSerialized]
        private DialogPropertyChangedEventHandler DialogPropertyChangedEvent;

        // This attribute is not serializable
        [field: NonSerialized]
        protected unsafe DialogNode* m_DialogNode;

        /// <summary>
        /// Owning graph node. The Exclusive and Optional setters recolour its border, so it must be
        /// set through AttachToNode or ParentDialogNode before those setters run with a native node
        /// attached.
        /// </summary>
        protected MDialogNode m_Parent;

        // This field is not serializable
        [field: NonSerialized]
        protected IDialog m_ParentDialog;

        /// <summary>
        /// The copy constructor copies this into a new list, so a copy can add or remove entries
        /// without touching the source, though the entries themselves are shared.
        /// </summary>
        protected List<MInvalidFlagCombination> m_IgnoreInvalidFlagCombinations;

        /// <summary>
        /// Backs FlagsChecked; EvaluateStructure, Equals and the copy constructor all dereference
        /// it, so it must not be null.
        /// </summary>
        protected MFlagCollection m_FlagsChecked;

        /// <summary>
        /// Dialog-local ID, kept in managed memory unlike UUID; RegenerateID replaces it with the
        /// dialog's next ID.
        /// </summary>
        private string m_ID;

        /// <summary>
        /// Collects problems into one string that is empty when there are none. With PopCount 0 and
        /// a flag error "X", the result is "Invalid pop count 0;when checking flags: X"; the ';' is
        /// added only when a pop count message is already present.
        /// </summary>
        public virtual string EvaluateStructure()
        {
            string errorMessage = "";
            if(PopCount <= 0)
            {
                errorMessage = "Invalid pop count " + PopCount;
            }
            PropertyDescriptorCollection propertyDescriptors = System.ComponentModel.TypeDescriptor.GetProperties(this);
            // The flag collection is validated with a context that carries this object and the
            // FlagsChecked descriptor, looked up by name with case-sensitive matching.
            MNodePropertiesContext context = new MNodePropertiesContext(this, propertyDescriptors.Find("FlagsChecked", false));
            string opResult = m_FlagsChecked.EvaluateStructure(context);
            if(!string.IsNullOrEmpty(opResult))
            {
                if(errorMessage != null)
                {
                    if(errorMessage.Length > 0)
                    {
                        errorMessage += ";";
                    }
                }
                else
                    errorMessage = "";

                errorMessage += "when checking flags: " + opResult;
            }

            return errorMessage;
        }

        /// <summary>
        /// Shares the parent node and dialog with the source, but gets its own clone of the native
        /// node, its own flag collection clone and a new ignore list. The source's ignore list must
        /// not be null, because the List constructor rejects null.
        /// </summary>
        protected unsafe MPopProperties(MPopProperties other)
        {
            this.m_Parent = other.m_Parent;
            this.m_ParentDialog = other.m_ParentDialog;
            if(other.m_DialogNode != null)
                this.m_DialogNode = Module1.CloneDialogNode(other.m_DialogNode);
            else
                this.m_DialogNode = null;
            this.m_FlagsChecked = (MFlagCollection)other.m_FlagsChecked.Clone();
            this.m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>(other.IgnoreInvalidFlagCombinations);
            this.m_ID = other.m_ID;
        }

        /// <summary>
        /// Only a "SpeakerList" change is acted on. Its values must be speaker lists and a mapping
        /// dictionary, or null, otherwise the casts throw InvalidCastException; any other property
        /// name is ignored.
        /// </summary>
        public virtual void OnDialogPropertyChanged(string prop, object oldVal, object newVal, object param)
        {
            if(prop.Equals("SpeakerList"))
            {
                OnSpeakerSetUpdated((List<MSpeakerList>)oldVal, (List<MSpeakerList>)newVal, (Dictionary<MSpeakerList, MSpeakerList>)param);
            }
        }

        public virtual void OnDialogPropertyChanged(string prop, object oldVal, object newVal)
        {
            // Forwards with a null param, which for SpeakerList reaches OnSpeakerSetUpdated as a
            // null mapping.
            OnDialogPropertyChanged(prop, oldVal, newVal, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Matches(ESearchProperty property, ESearchOptions options, string searchText, List<string> results)
        {
            // Reports no match whatever the property, options or text, and leaves results
            // untouched.
            return false;
        }

        public virtual void AttachToNode(MDialogNode node)
        {
            this.m_Parent = node;
        }

        [Browsable(false)]
        public virtual IDialog ParentDialog
        {
            get {
                return m_ParentDialog;
            }
            set {
                m_ParentDialog = value;
            }
        }

        [Browsable(false)]
        public virtual List<MInvalidFlagCombination> IgnoreInvalidFlagCombinations
        {
            get {
                return m_IgnoreInvalidFlagCombinations;
            }
            set {
                m_IgnoreInvalidFlagCombinations = value;
            }
        }

        [Browsable(false)]
        public virtual MDialogNode ParentDialogNode
        {
            get {
                return m_Parent;
            }
            set
                {
                m_Parent = value;
            }
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The unique identifier for this node. This identifier is unique through all the dialogs."), ReadOnly(true)]
        public virtual unsafe string UUID
        {
            get {
                // Read from the native node's fixed string on every get; empty when no native node
                // is attached, and there is no setter.
                DialogNode *node = m_DialogNode;
                if(node != null)
                    return new string(Module1.GetFixedStringChars(Module1.GetNodeUUID(node)));

                return "";
            }
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The unique identifier for this node. This identifier is only unique inside this dialog"), ReadOnly(true)]
        public virtual string ID
        {
            get {
                return m_ID;
            }
            set
                {
                // The event fires before m_ID changes, so a handler reading ID still sees the old
                // value. It fires even when the new value equals the old one.
                string oldID = ID;
                raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("ID", oldID, value));
                m_ID = value;
            }
        }

        public virtual void RegenerateID()
        {
            // Without a parent dialog the ID is left as it is; otherwise it goes through the ID
            // setter, so a change event is raised.
            IDialog dialog = m_ParentDialog;
            if(dialog != null)
            {
                ID = dialog.GetNextNodeID();
            }
        }

        public virtual void AddChild(string uuid)
        {
        }

        public virtual void RemoveChild(string uuid)
        {
        }

        public virtual void GetChildren(List<string> out_children)
        {
        }

        public virtual object Clone()
        {
            // Builds an independent copy through the copy constructor; the result is an
            // MPopProperties even when this method is called on a derived instance that does not
            // override it.
            return new MPopProperties(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            byte iOpResult;
            int iPopCount;
            bool bExclusive;
            MFlagSet flagSetChecked;
            bool bOptional;

            // obj must be exactly MPopProperties, so a derived instance passed in is always
            // unequal.
            if(obj == null || obj.GetType() != typeof(MPopProperties))
            {
                return false;
            }

            iPopCount = PopCount;
            // Compares the pop count, then Exclusive, UUID, ID and construction info, then the
            // checked flags, game data and Optional. The first difference leads to false.
            if(iPopCount.Equals(((MPopProperties)obj).PopCount))
            {
                bExclusive = Exclusive;
                if(bExclusive.Equals(((MPopProperties)obj).Exclusive) &&
                   this.UUID.Equals(((MPopProperties)obj).UUID) &&
                   this.ID.Equals(((MPopProperties)obj).ID) &&
                   this.ConstructionInfo.Equals(((MPopProperties)obj).ConstructionInfo))
                {
                    flagSetChecked = ((MPopProperties)obj).m_FlagsChecked.GetFlags();
                    // Game data counts as equal when both sides are null, or when this side's
                    // GameData.Equals accepts the other's.
                    if(m_FlagsChecked.GetFlags().Equals(flagSetChecked) &&
                          ((GameData == null && ((MPopProperties)obj).GameData == null) || (GameData != null && GameData.Equals(((MPopProperties)obj).GameData))))
                  {
                        bOptional = Optional;
                        if(bOptional.Equals(((MPopProperties)obj).Optional))
                        {
                            iOpResult = 1;
                            return iOpResult != 0;
                        }
                    }
                }
            }

            iOpResult = 0;

            return iOpResult != 0;
        }

        public virtual void OnPasted()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public virtual unsafe string ConstructionInfo
        {
            // Like UUID, read from the native node on each get and empty when none is attached.
            get {
                DialogNode* node = this.m_DialogNode;
                if(node != null)
                    return new string(Module1.GetFixedStringChars(Module1.GetNodeConstructionInfo(node)));
                else
                    return "";
            }
        }

        [DisplayName("Flags to check"), SortedCategoryAttribute("Node Flags", 50), Description("Set of flags that get checked before this node is started."), TypeConverterAttribute(typeof(MFlagCollectionTypeConverter)), PropertyLookAttribute(typeof(MFlagCollectionLook)), PropertyFeelAttribute("FlagCollection")]
        public MFlagSet FlagsChecked
        {
            get {
                // Returns the flag set inside the collection; FlagsCheckedCollection gives the
                // collection itself.
                return m_FlagsChecked.GetFlags();
            }
        }

        public virtual event DialogPropertyChangedEventHandler DialogPropertyChanged
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose handlers while the delegate is recombined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                DialogPropertyChangedEvent = (DialogPropertyChangedEventHandler)Delegate.Combine(DialogPropertyChangedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                DialogPropertyChangedEvent = (DialogPropertyChangedEventHandler)Delegate.Remove(DialogPropertyChangedEvent, value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_DialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            // Copying to a local means a handler removed on another thread between the null check
            // and the call cannot cause a call through null.
            DialogPropertyChangedEventHandler handler = DialogPropertyChangedEvent;
            if(handler != null)
            {
                handler(sender, e);
            }
        }

        [Browsable(false)]
        public virtual IGameDataObject GameData
        {
            get {
                // Base pop properties carry no game data: the getter returns null and the setter
                // discards its value.
                return null;
            }
            set {
            }
        }

        [Browsable(false)]
        public virtual Control ParentPropertyGrid
        {
            // Same as GameData: no grid is stored, so the getter returns null and the setter does
            // nothing.
            get {
                return null;
            }
            set {
            }
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), VisualHint.SmartPropertyGrid.PropertyLookAttribute(typeof(VisualHint.SmartPropertyGrid.PropertyCheckboxLook)), VisualHint.SmartPropertyGrid.PropertyFeelAttribute("checkbox"), Description("An exclusive node will prevent other non-exclusive valid nodes on the same level to be selected.\nHaving more than 1 exclusive valid node on a level will cause the game to randomly select one out those nodes."), DefaultValue(false)]
        public virtual unsafe bool Exclusive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                DialogNode *node = m_DialogNode;
                if(node != null)
                    return Module1.IsNodeExclusive(node);
                else
                    return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                // With no native node, the setter does nothing and raises no event.
                if(m_DialogNode != null)
                {
                    // The old value comes from the getter, that is from the native node, before
                    // SetNodeExclusive writes the new one.
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Exclusive", Exclusive, value));
                    Module1.SetNodeExclusive(m_DialogNode, value);
                    // Border colour is light gray when exclusive and black otherwise; this setter
                    // does not read Optional.
                    if(value)
                    {
                        Color exclusiveColor = Color.LightGray;
                    ParentDialogNode.BorderColor = exclusiveColor;
                    }
                    else
                    {
                        Color blackColor = Color.Black;
                        ParentDialogNode.BorderColor = blackColor;
                }
            }
        }
            }

            [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), VisualHint.SmartPropertyGrid.PropertyLookAttribute(typeof(VisualHint.SmartPropertyGrid.PropertyCheckboxLook)), VisualHint.SmartPropertyGrid.PropertyFeelAttribute("checkbox"), Description("Is this node optional? Optional nodes are skipped over when their conditions aren't met."), DefaultValue(false)]
        public virtual unsafe bool Optional
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                DialogNode *node = m_DialogNode;
                if(node != null)
                    return Module1.IsNodeOptional(node);

                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                if(m_DialogNode != null)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Optional", Optional, value));
                    Module1.SetNodeOptional(m_DialogNode, value);
                    // Border colour by state: light yellow when optional and exclusive, yellow
                    // when only optional, light gray when only exclusive, black when neither.
                    // Exclusive is read from the native node after SetNodeOptional.
                    if(value)
                    {
                        if(Exclusive)
                        {
                            Color exclusiveOptionalColor = Color.LightYellow;
                            ParentDialogNode.BorderColor = exclusiveOptionalColor;
                        }
                        else
                        {
                            Color yellowColor = Color.Yellow;
                            ParentDialogNode.BorderColor = yellowColor;
                        }
                    }
                    else if(Exclusive)
                    {
                        Color exclusiveColor = Color.LightGray;
                        ParentDialogNode.BorderColor = exclusiveColor;
                    }
                    else
                    {
                        Color blackColor = Color.Black;
                        ParentDialogNode.BorderColor = blackColor;
                    }
                }
            }
        }

        /// <summary>
        /// Only "FlagsChecked" is recognised: false is written through the pointer and the
        /// collection is returned. For any other name the result is null and *defaultValueForSet is
        /// not written.
        /// </summary>
        public virtual unsafe MFlagCollection GetFlagCollectionForProperty(string propertyName, bool* defaultValueForSet)
        {
            if(propertyName == "FlagsChecked")
            {
                *defaultValueForSet = false;
                return m_FlagsChecked;
            }

            return null;
        }

        public virtual void NotifyFlagsUpdated(string propertyName, MFlagCollection oldSet, MFlagCollection newSet)
        {
            // The event carries the old collection as given and a clone of the new one, so newSet
            // must not be null. The event is raised for any property name, but only FlagsChecked
            // pushes the flags to the native node.
            raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs(propertyName, oldSet, newSet.Clone()));
            if(propertyName == "FlagsChecked")
            {
                UpdateNativeCheckFlags();
            }
        }

        [Browsable(false)]
        public MFlagCollection FlagsCheckedCollection
        {
            get {
                return this.m_FlagsChecked;
            }
        }

        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
										bool disposing)
        {
            // Managed cleanup runs only when disposing is true; a call with false does nothing.
            if(disposing)
                DisposeCore();
        }

        public void Dispose()
        {
            // SuppressFinalize tells the runtime that no finalizer call is needed after explicit
            // disposal.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
