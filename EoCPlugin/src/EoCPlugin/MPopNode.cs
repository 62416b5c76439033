/*
 * Graph node for a pop step in a dialog editor. It holds an MPopProperties object, subscribes to
 * that object's DialogPropertyChanged event and forwards each change into the node's own
 * OnPropertyChanged. It also paints the pop count under its title. Both instance constructors do
 * their setup inside try/finally, so if an exception escapes before the flag is set, the base node
 * is disposed rather than left half built.
 */
using System.Runtime.InteropServices;
using AlreRio;
using AlnoTix;
using BelraLor;
using System;

namespace EoCPlugin
{
    [Serializable]
    public class MPopNode: MDialogNode
    {
        /// <summary>
        /// Created once in the static constructor and returned by ConstructionInfo(), so every
        /// caller gets the same instance.
        /// </summary>
        private static MPopNodeConstructionInfo s_ConstructionInfo;

        static MPopNode()
        {
            s_ConstructionInfo = null;
            s_ConstructionInfo = new MPopNodeConstructionInfo();
        }

        /// <summary>
        /// Relies on the base copy to set Properties; if that is not an MPopProperties, the node
        /// gets no change subscription and no exception is raised.
        /// </summary>
        public MPopNode(MPopNode src) : base(src)
        {
            bool bRequestClear = false;
            try
            {
                MPopProperties popProperties = this.Properties as MPopProperties;
                if(popProperties == null)
                {
                    bRequestClear = true;
                    return;
                }
                popProperties.DialogPropertyChanged += OnDialogPropertyChanged;
                bRequestClear = true;
            }
            finally
            {
                if(!bRequestClear)
                    base.Dispose(true);
            }

        }

        /// <summary>
        /// Builds fresh properties for the dialog, gives the node one output connector with an
        /// empty name, colours it purple and subscribes to property changes; the subscription is
        /// made only once the properties object is attached.
        /// </summary>
        public MPopNode(MDialog diag, string name, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool loadedFromSerializedState) : base(name)
        {
            bool bRequestClear = false;
            try
            {
                MPopProperties popProperties = new MPopProperties(diag, loadedFromSerializedState);
                popProperties.ParentDialog = diag;
                this.Properties = popProperties;
                base.AddConnector(new NodeGraph.NodeConnector("", NodeGraph.ConnectorType.Output));
                System.Drawing.Color purpleColor = System.Drawing.Color.Purple;
                this.Color = purpleColor;
                popProperties.DialogPropertyChanged += OnDialogPropertyChanged;
                bRequestClear = true;
            }
            finally
            {
                if(!bRequestClear)
                    base.Dispose(true);
            }
        }

        public static MPopNodeConstructionInfo ConstructionInfo()
        {
            return s_ConstructionInfo;
        }

        public override object Clone()
        {
            return new MPopNode(this);
        }

        public override void NodePaint(MDialogNodeRenderer renderer, System.Drawing.Graphics graphics)
        {
            base.NodePaint(renderer, graphics);
            if(this.Properties != null)
            {
                // Elements[0] is the horizontal scale of the graphics transform, so the count is
                // drawn only when the zoom is above 0.4.
                if(graphics.Transform.Elements[0] > 0.4f)
                {
                    if(!Collapsed)
                    {
                        string txtToDraw;
                        System.Drawing.Font titleFont;

                        MPopProperties properties = (MPopProperties)Properties;
                        // A band 24 pixels high starting 24 pixels below the node's top-left
                        // corner; a node at (100, 50) with width 120 draws into (100, 74, 120,
                        // 24).
                        System.Drawing.RectangleF drawingRect = new System.Drawing.RectangleF(this.Location.X, this.Location.Y + 24f, this.Bounds.Width, 24f);
                        titleFont = NodeGraph.NodeGraphConstants.TitleFont;
                        txtToDraw = "" + properties.PopCount;
                        graphics.DrawString(txtToDraw, titleFont, System.Drawing.Brushes.Black, drawingRect, NodeGraph.NodeGraphConstants.TitleStringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Relays the properties object's event to the node, so node-level listeners see the same
        /// property name and old and new values.
        /// </summary>
        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
        }
    }
}
