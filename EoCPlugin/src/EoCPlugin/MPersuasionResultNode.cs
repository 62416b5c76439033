/*
 * Defines a dialog graph node that carries a success flag, with a factory that builds it and a
 * serializable property object behind it. The construction info creates nodes named
 * "PersuasionResult" that have inputs and outputs, and disposes them on request. Each node owns an
 * MPersuasionResultProperties whose Success value picks the border colour, and it forwards that
 * object's DialogPropertyChanged events through OnPropertyChanged. Cloning goes through the copy
 * constructor, which subscribes again to whatever properties the copied node holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using AlreRio;
using NodeGraph;

namespace EoCPlugin
{
    // CLASS:
    public class MPersuasionResultNodeConstructionInfo : IDialogNodeConstructionInfo
    {
        // IConstructionInfo OVERRIDES:
        public override String GetName()
        {
            return "PersuasionResult";
        }
        public override bool HasInputs()
        {
            return true;
        }
        public override bool HasOutputs()
        {
            return true;
        }
        /// <summary>
        /// Factory entry point; parentDialog is cast to MDialog, so passing any other IDialog
        /// implementation throws InvalidCastException before a node exists.
        /// </summary>
        public override MDialogNode CreateInstance( 
            IDialog                                     parentDialog,
            [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool                                     loadedFromSerializedState )
        {
            return new MPersuasionResultNode(
                (MDialog)parentDialog,
                "PersuasionResult",
                loadedFromSerializedState );
        }
        public override void DestroyInstance( 
            MDialogNode                                 node )
        {
            // The null-conditional call lets a null node pass through without error.
            node?.Dispose();
        }
    }

    // CLASS:
    [Serializable]
    public partial class MPersuasionResultProperties : MBaseDialogNodeProperties
    {
        //Copy constructor
        protected MPersuasionResultProperties( MPersuasionResultProperties other )
            : base( other )
        {
        }
        // Deserialization
        protected MPersuasionResultProperties(SerializationInfo info, StreamingContext context ) 
            : base( info, context )
        {
            // Restores the flag from the "Success" entry; a stream without that entry makes
            // GetBoolean throw a SerializationException.
            Success = info.GetBoolean( "Success" );
        }

        //Cloneable (some generics would be useful for this)
        public override object Clone()
        {
            return new MPersuasionResultProperties( this );
        }

        public override bool Equals(object obj)
        {
            // Equality needs the base fields to match, the exact runtime type (so subclass
            // instances never compare equal) and the same Success value.
            if ( base.Equals( obj ) && obj != null && obj.GetType() == typeof( MPersuasionResultProperties ) )
            {
                return this.Success.Equals( ((MPersuasionResultProperties)obj).Success );
            }
            else
            {
                return false;
            }
        }
        public override void OnPasted()
        {
        }

        public override bool Matches(ESearchProperty prop, ESearchOptions options, string s, List<string> steamIDs)
        {
            // Nodes of this kind never match any search, whatever the property, options or text.
            return false;
        }

        public override void OnDialogPropertyChanged(string propertyName, object source, object oldValue, object newValue)
        {
        }
        public override void OnDialogPropertyChanged(string propertyName, object source, object oldValue)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose( [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
        {
            // Dispose of unmanaged resources.
            if ( disposing )
            {
                // The finally block makes the base disposal run even when DisposeCore throws.
                try
                {
                    //Dispose of managed resources.
                    DisposeCore();
                }
                finally
                {
                    // Call base class implementation.
                    base.Dispose( true );
                }
            }
            else
            {
                // Call base class implementation.
                base.Dispose( false );
            }
        }
    }

    // CLASS:
    [Serializable]
    public class MPersuasionResultNode : MDialogNode
    {
        // ==========================================
        //  Static

        static MPersuasionResultNodeConstructionInfo    s_ConstructionInfo = new MPersuasionResultNodeConstructionInfo();

        // ==========================================
        //  Public

        public MPersuasionResultNode(MPersuasionResultNode src)
            : base(src)
        {
            // Stays false if anything below throws, so the finally block can dispose the
            // half-built copy before the exception propagates.
            bool constructed = false;
            try
            {
                MPersuasionResultProperties temp = Properties as MPersuasionResultProperties;
                // Without matching properties the node is left unsubscribed but still valid, so
                // constructed is set before returning.
                if (temp == null)
                {
                    constructed = true;
                    return;
                }
                temp.DialogPropertyChanged += OnDialogPropertyChanged;
                constructed = true;
            }
            finally
            {
                if ((!constructed))
                {
                    Dispose( true );
                }
            }
        }
        /// <summary>
        /// Builds a fresh node: one property object bound to the dialog, one unnamed input and one
        /// unnamed output connector, and the event subscription made last, once everything else has
        /// succeeded.
        /// </summary>
        public MPersuasionResultNode(MDialog diag, String name, bool loadedFromSerializedState)
            : base(name)
        {
            bool constructed = false;
            try
            {
                MPersuasionResultProperties prop = new MPersuasionResultProperties(diag, loadedFromSerializedState);
                prop.ParentDialog = diag;
                Properties = prop;
                AddConnector(new NodeConnector("", ConnectorType.Input));
                AddConnector(new NodeConnector("", ConnectorType.Output));
                Color = Color.PapayaWhip;
                prop.DialogPropertyChanged += OnDialogPropertyChanged;
                constructed = true;
            }
            finally
            {
                if ((!constructed))
                {
                    Dispose( true );
                }
            }
        }

        public static MPersuasionResultNodeConstructionInfo ConstructionInfo()
        {
            return s_ConstructionInfo;
        }

        public override Color BorderColor 
        {
            get
            {
                // Success gives green and failure red; a node whose Properties is of another type
                // or null falls back to black.
                if (Properties is MPersuasionResultProperties p)
                    return p.Success ? Color.Green : Color.Red;

                return Color.Black;
            }
        }

        // CLASS FUNCTIONS:
        public override object Clone()
        {
            // The copy constructor leaves the clone forwarding events from its own properties
            // rather than from this node's.
            return new MPersuasionResultNode(this);
        }
        public override void NodePaint(MDialogNodeRenderer renderer, Graphics graphics)
        {
            base.NodePaint(renderer, graphics);
            // Elements[0] is the horizontal scale of the transform, so the label is drawn only
            // above 0.4 zoom: at 0.5 it appears, at exactly 0.4 it does not, and collapsed nodes
            // never show it.
            if (Properties != null && graphics.Transform.Elements[0] > 0.4f && !Collapsed)
            {
                var bounds = Bounds;
                // The text box is the node's width by 24 units, starting 24 units below the node's
                // top-left location.
                RectangleF localBounds = new RectangleF(Location.X, Location.Y + 24f, bounds.Width, 24f);
                String splashText = "PersuasionResult";
                Font titleFont = NodeGraphConstants.TitleFont;
                graphics.DrawString(splashText, titleFont, Brushes.Black, localBounds, NodeGraphConstants.TitleStringFormat);
            }
        }

        // EVENTS:
        private void OnDialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
        {
            // Passes the property name and old and new values on unchanged to the node's own
            // change notification.
            OnPropertyChanged(e.PropertyName, e.OldValue, e.NewValue);
        }
    }
}
