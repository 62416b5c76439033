/*
 * Dialog-graph support for persuasion nodes. MPersuasionProperties edits Stat and Difficulty
 * directly in the native persuasion node it creates. Its setters raise DialogPropertyChanged
 * before writing the field, and only when a native node exists and the value differs. It saves and
 * restores both values as ints through serialization. MPersuasionNode owns one properties object,
 * gives the node an input and an output connector, and forwards the properties' change events to
 * the graph node's OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AlreRio;
using NodeGraph;

namespace EoCPlugin
{
    /// <summary>
    /// The stat a persuasion checks. The game's list of stats is not known here; None is the
    /// value MPersuasionStatRequiredConverter leaves out.
    /// </summary>
    public enum EPersuasionStat
    {
        None
    }

    /// <summary>
    /// A persuasion node: the speaker's stat (Stat) is checked against Difficulty; its children
    /// are persuasion result nodes.
    /// </summary>
    [Serializable]
    public class MPersuasionProperties : MBaseDialogNodeProperties
    {
        public unsafe MPersuasionProperties(MDialog dialog, bool loadedFromSerializedState)
            : base(dialog, loadedFromSerializedState)
        {
            // A new node gets a fresh GUID as its name, while one loaded from serialized state
            // gets an empty string. The node type name comes from the shared construction info.
            NativeNode = LSDialogs.DialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), MPersuasionNode.ConstructionInfo().GetName());
        }

        protected MPersuasionProperties(MPersuasionProperties other)
            : base(other)
        {
        }

        protected MPersuasionProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores through the setters, so a value is written only when the native node exists
            // and differs from its current value.
            Stat = (EPersuasionStat)info.GetInt32("Stat");
            Difficulty = info.GetInt32("Difficulty");
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Stat", (int)Stat);
            info.AddValue("Difficulty", Difficulty);
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The stat the persuasion checks."), TypeConverter(typeof(MPersuasionStatRequiredConverter))]
        public unsafe EPersuasionStat Stat
        {
            // With no native node the getters return None and 0, and the setters do nothing.
            get { return NativeNode != null ? (EPersuasionStat)((esv.PersuasionNode*)NativeNode)->m_Stat : EPersuasionStat.None; }
            set
            {
                if (NativeNode != null && value != Stat)
                {
                    // The event fires before the write, carrying Stat's current value as the old
                    // one, so listeners see the node unchanged.
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Stat", Stat, value));
                    ((esv.PersuasionNode*)NativeNode)->m_Stat = (int)value;
                }
            }
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The difficulty the stat is checked against.")]
        public unsafe int Difficulty
        {
            get { return NativeNode != null ? ((esv.PersuasionNode*)NativeNode)->m_Difficulty : 0; }
            set
            {
                if (NativeNode != null && value != Difficulty)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Difficulty", Difficulty, value));
                    ((esv.PersuasionNode*)NativeNode)->m_Difficulty = value;
                }
            }
        }

        /// <summary>A persuasion without a stat can't be checked.</summary>
        public override string EvaluateStructure()
        {
            // A null base result becomes empty, and messages are joined by ';': base "X" gives
            // "X;No persuasion stat set!".
            string error = base.EvaluateStructure() ?? "";
            if (Stat == EPersuasionStat.None)
                error += (error.Length > 0 ? ";" : "") + "No persuasion stat set!";
            return error;
        }

        public override object Clone()
        {
            return new MPersuasionProperties(this);
        }

        public override bool Equals(object obj)
        {
            // The exact type is required, so instances of derived types never compare equal here.
            return base.Equals(obj) && obj != null && obj.GetType() == typeof(MPersuasionProperties)
                && Stat == ((MPersuasionProperties)obj).Stat && Difficulty == ((MPersuasionProperties)obj).Difficulty;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void OnPasted()
        {
        }

        public override bool Matches(ESearchProperty prop, ESearchOptions options, string s, List<string> results)
        {
            // Persuasion nodes never match a search.
            return false;
        }

        public override void OnDialogPropertyChanged(string propertyName, object source, object oldValue, object newValue)
        {
        }

        public override void OnDialogPropertyChanged(string propertyName, object source, object oldValue)
        {
        }
    }

    /// <summary>The persuasion node: one input, one output, drawn in its own colour.</summary>
    [Serializable]
    public class MPersuasionNode : MDialogNode
    {
        /// <summary>
        /// One construction info object is shared by every persuasion node; its name also types the
        /// native node.
        /// </summary>
        private static readonly MPersuasionNodeConstructionInfo s_ConstructionInfo = new MPersuasionNodeConstructionInfo();

        public MPersuasionNode(MPersuasionNode src)
            : base(src)
        {
            // Subscribes only if the copy's Properties is a MPersuasionProperties.
            MPersuasionProperties properties = Properties as MPersuasionProperties;
            if (properties != null)
                properties.DialogPropertyChanged += OnDialogPropertyChanged;
        }

        public MPersuasionNode(MDialog diag, string name, bool loadedFromSerializedState)
            : base(name)
        {
            MPersuasionProperties properties = new MPersuasionProperties(diag, loadedFromSerializedState);
            properties.ParentDialog = diag;
            Properties = properties;
            // The output connector is added before the input connector.
            AddConnector(new NodeConnector("", ConnectorType.Output));
            AddConnector(new NodeConnector("", ConnectorType.Input));
            Color = Color.LightSalmon;
            // Subscribes after Properties is set, so the node hears every later Stat or Difficulty
            // change.
            properties.DialogPropertyChanged += OnDialogPropertyChanged;
        }

        public static MPersuasionNodeConstructionInfo ConstructionInfo()
        {
            return s_ConstructionInfo;
        }

        public override object Clone()
        {
            return new MPersuasionNode(this);
        }

        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            // Passes the property name and both values on unchanged.
            OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
        }
    }
}
