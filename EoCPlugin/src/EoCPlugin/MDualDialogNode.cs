/*
 * Defines the "DualDialog" node type for the dialog graph, which links one dialog node to another
 * dialog file. The construction info creates and disposes these nodes by name. Each node owns an
 * MDualDialogProperties object that holds the linked dialog name and a party flag. The node
 * forwards that object's change events to itself. The properties class serializes both values,
 * checks that the linked file exists, and compares itself by exact type. The node paints the
 * linked name under its title, and opening it by double-click uses the same path lookup that
 * validation uses.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System;
using AlreRio;
using AlnoTix;
using NodeGraph;

namespace EoCPlugin
{
    /// <summary>
    /// Registers the "DualDialog" node type, which has an input and an output.
    /// </summary>
    public class MDualDialogConstructionInfo: IDialogNodeConstructionInfo
    {

        /// <summary>
        /// This is the registered type name. CreateInstance passes the same literal as the node
        /// name, so the two should stay in step.
        /// </summary>
        public override string GetName()
        {
            return "DualDialog";
        }

        [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool HasInputs()
        {
            return true;
        }

        [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool HasOutputs()
        {
            return true;
        }

        /// <summary>
        /// parentDialog is cast to MDialog, so any other IDialog implementation makes this throw
        /// InvalidCastException before a node is built.
        /// </summary>
        public override MDialogNode CreateInstance(IDialog parentDialog, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool loadedFromSerializedState)
        {
            return new MDualDialogNode((MDialog)parentDialog, "DualDialog", loadedFromSerializedState);
        }

        /// <summary>
        /// Null is ignored, so destroying an already-missing node is a no-op.
        /// </summary>
        public override void DestroyInstance(MDialogNode node)
        {
            // Disposal goes through IDisposable, so it reaches the node's Dispose(true) override
            // and its ReleaseResources step.
            if(node != null)
                ((IDisposable)node).Dispose();
        }
    }

    [Serializable]
    public partial class MDualDialogProperties: MBaseDialogNodeProperties
    {
        protected MDualDialogProperties(MDualDialogProperties other) : base(other)
        {
        }

        /// <summary>
        /// Deserialization reads the "DualDialog" and "PartyDialog" keys written by GetObjectData.
        /// Renaming either key breaks loading saved dialogs. A failure here disposes the base.
        /// </summary>
        protected MDualDialogProperties(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // The flag becomes true only after both values are read. A missing key or a value of
            // the wrong type throws, the finally block disposes the base, and the exception still
            // propagates.
            bool bRequestClear = false;
            try
            {
                object valueForPartyDialog;

                DualDialog = (string)info.GetValue("DualDialog", typeof(string));
                // GetValue returns a boxed object, so the next line unboxes it. A stored value
                // that is not a bool throws there.
                valueForPartyDialog = info.GetValue("PartyDialog", typeof(bool));
                PartyDialog = (bool)valueForPartyDialog;
                bRequestClear = true;
            }
            finally
            {
                if(!bRequestClear)
                    base.Dispose(true);
            }
        }

        public override void OnPasted()
        {
        }

        [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Matches(ESearchProperty property, ESearchOptions options, string searchText, List<string> results)
        {
            return false;
        }

        /// <summary>
        /// An empty name and a missing file are mutually exclusive errors, so the file check runs
        /// only when a name is set. Base errors come first, joined with ';'.
        /// </summary>
        public override string EvaluateStructure()
        {

            // The base result may be null, empty or a list of messages. The join below treats null
            // and empty alike.
            string baseError = base.EvaluateStructure();

            // For example, a base result of "X" and an empty name give "X;No dual dialog filled
            // in!". A null base gives just "No dual dialog filled in!".
            if(string.IsNullOrEmpty(DualDialog))
            {
                if(baseError != null)
                {
                    if(baseError.Length > 0)
                    {
                        baseError = baseError + ";";
                    }
                }
                else
                    baseError = "";

                baseError = baseError + "No dual dialog filled in!";
            }
            else if(!BelraLor.IO.File.Exists((BelraLor.Path)GetDualDialogPath()))
            {
                if(baseError != null)
                {
                    if(baseError.Length > 0)
                    {
                        baseError = baseError + ";";
                    }
                }
                else
                    baseError = "";

                baseError = baseError + "Dual dialog " + DualDialog + " doesn't exist!";
            }

            // When a name is set and its file exists, the base result is returned unchanged, and
            // that can still be null.
            return baseError;
        }

        public override object Clone()
        {
            return new MDualDialogProperties(this);
        }

        /// <summary>
        /// The base comparison runs first, and the exact type is required. DualDialog is compared
        /// with static string.Equals, so two null names are equal.
        /// </summary>
        [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            byte iOpResult;
            bool bPartyDialog;
            if(base.Equals(obj) && obj != null && obj.GetType() == typeof(MDualDialogProperties))
            {
                // The static overload handles nulls, so a null name on either side causes no
                // exception here.
                if(string.Equals(this.DualDialog, ((MDualDialogProperties)obj).DualDialog))
                {
                    bPartyDialog = PartyDialog;
                    if(bPartyDialog.Equals(((MDualDialogProperties)obj).PartyDialog))
                    {
                        iOpResult = 1;
                        return iOpResult != 0;
                    }
                }
            }

            iOpResult = 0;

            return iOpResult != 0;
        }

        public override void OnDialogPropertyChanged(string prop, object oldVal, object newVal, object param)
        {
        }

        public override void OnDialogPropertyChanged(string prop, object oldVal, object newVal)
        {
        }

        /// <summary>
        /// Keys must match those read in the serialization constructor.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("DualDialog", DualDialog);
            info.AddValue("PartyDialog", PartyDialog);
        }
    }

    /// <summary>
    /// The node class is marked serializable. Its change-event wiring is rebuilt by the
    /// constructors, not carried in state.
    /// </summary>
    [Serializable]
    public class MDualDialogNode: MDialogNode
    {
        /// <summary>
        /// A single construction-info instance is created in the static constructor and shared by
        /// every node of this type.
        /// </summary>
        private static MDualDialogConstructionInfo s_ConstructionInfo;

        static MDualDialogNode()
        {
            s_ConstructionInfo = null;
            s_ConstructionInfo = new MDualDialogConstructionInfo();
        }

        private void ReleaseResources()
        {
        }

        public MDualDialogNode(MDualDialogNode src) : base(src)
        {
            // The same guarded pattern as the main constructor. The base part is disposed only if
            // the try block throws before the flag is set.
            bool bRequestClear = false;
            try
            {
                // The base copy constructor supplies Properties. If they are not
                // MDualDialogProperties, the node keeps them but forwards no change events.
                MDualDialogProperties dualDialogProperties = this.Properties as MDualDialogProperties;
                if(dualDialogProperties == null)
                {
                    bRequestClear = true;
                    return;
                }
                // Without this subscription, edits to a cloned node's properties would not reach
                // that node's OnPropertyChanged.
                dualDialogProperties.DialogPropertyChanged += OnDialogPropertyChanged;
                bRequestClear = true;
            }
            finally
            {
                if(!bRequestClear)
                    base.Dispose(true);
            }

        }

        /// <summary>
        /// Unlike pop nodes, dual-dialog nodes have both an input and an output connector.
        /// </summary>
        public MDualDialogNode(MDialog diag, string name, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool loadedFromSerializedState) : base(name)
        {
            bool bRequestClear = false;
            try
            {
                // The properties receive the dialog both through their constructor and through
                // ParentDialog. Properties is assigned before the connectors and the handler are
                // set up.
                MDualDialogProperties dualDialogProperties = new MDualDialogProperties(diag, loadedFromSerializedState);
                dualDialogProperties.ParentDialog = diag;
                this.Properties = dualDialogProperties;
                // The input connector is added before the output, so the input comes first in the
                // node's connector order.
                base.AddConnector(new NodeConnector("", ConnectorType.Input));
                base.AddConnector(new NodeConnector("", ConnectorType.Output));
                // Hot pink tells dual-dialog nodes apart from pop nodes, which use purple.
                System.Drawing.Color hotPinkMagentaColor = Color.HotPink;
                this.Color = hotPinkMagentaColor;
                dualDialogProperties.DialogPropertyChanged += OnDialogPropertyChanged;
                bRequestClear = true;
            }
            finally
            {
                if(!bRequestClear)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Returns the shared static instance, not a new one per call.
        /// </summary>
        public static MDualDialogConstructionInfo ConstructionInfo()
        {
            return s_ConstructionInfo;
        }

        public override object Clone()
        {
            // The copy constructor re-subscribes to the copied properties, so the clone forwards
            // its own change events.
            return new MDualDialogNode(this);
        }

        /// <summary>
        /// Opens the linked dialog in its editor when the file exists, and otherwise shows an error
        /// box. Always returns false whichever branch runs.
        /// </summary>
        [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool OnDoubleClick(System.Drawing.Point p)
        {
            base.OnDoubleClick(p);
            string dualDialog_path;

            // A direct cast, so the call throws if Properties is missing or of another type. The
            // node constructors always install MDualDialogProperties.
            MDualDialogProperties properties = (MDualDialogProperties)this.Properties;
            dualDialog_path = properties.GetDualDialogPath();
            if(BelraLor.IO.File.Exists((BelraLor.Path)dualDialog_path))
            {
                // Opens an editor for the linked dialog, or switches to it if one is open, through
                // the dialog plugin of the tool's service manager.
                ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<DialogPlugin>().CreateOrSwitchToDialogEditor(dualDialog_path);
            }
            else
                MessageBox.Show("Dual dialog '" + properties.DualDialog + "' doesn't exist.", "Error while opening dual dialog file", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        public override void NodePaint(MDialogNodeRenderer renderer, System.Drawing.Graphics graphics)
        {
            base.NodePaint(renderer, graphics);
            // Same zoom and collapse rule as the pop node. Nothing is drawn when no dialog name is
            // set.
            if(this.Properties != null && graphics.Transform.Elements[0] > 0.4f && !Collapsed)
            {
                MDualDialogProperties properties = (MDualDialogProperties)this.Properties;
                if(!string.IsNullOrEmpty(properties.DualDialog))
                {
                    string txtToDraw;
                    System.Drawing.Font titleFont;

                    // The text band starts 24 units below the node's top-left corner, spans the
                    // full node width and is 24 units tall.
                    System.Drawing.RectangleF drawingRect = new System.Drawing.RectangleF(this.Location.X, this.Location.Y + 24f, this.Bounds.Width, 24f);
                    titleFont = NodeGraph.NodeGraphConstants.TitleFont;
                    txtToDraw = properties.DualDialog;
                    graphics.DrawString(txtToDraw, titleFont, System.Drawing.Brushes.Black, drawingRect, NodeGraph.NodeGraphConstants.TitleStringFormat);
                }
            }
        }

        /// <summary>
        /// Unwraps the event arguments so the node's own property-change path sees the name, the
        /// old value and the new value.
        /// </summary>
        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
        }

        /// <summary>
        /// With disposing true, ReleaseResources runs first, and base disposal still happens if it
        /// throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
										bool disposing)
        {
            // With disposing false, only the base runs with false, and ReleaseResources is
            // skipped.
            if(disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
