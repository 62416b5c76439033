using System;
using System.Collections.Generic;
using Synchronization.Controls;
namespace Synchronization.Controls.Data
{
    /// <summary>
    /// this is the global List for all files in the synchronization controls
    /// it is necessary to have all data from the synchronization in one file to 
    /// support serialization
    /// </summary>
    public class SynchronizationData
    {
        /// <summary>
        /// nLengthInFrames: length of actual data for the synchronization control
        /// <remarks>
        /// fLengthInSeconds: length of actual data for the synchronization control
        /// fPlayPositionInSeconds: actual playposition for the synchronization control
        /// onLengthChanged: a delegate which can handle a repaint for the control
        /// onPlayPositionChanged: a delegate which can handle a repaint for the control
        /// </remarks>
        /// </summary>
        //stores length in frames inside synchronization controll
        private int nLengthInFrames;
        //stores length in seconds inside synchronization controll
        private double fLengthInSeconds;
        //stores playposition in seconds inside synchronization controll
        private double fPlayPositionInSeconds;
        //deklaration of delegate for updating the length changed
        private EventHandler onLengthChanged;
        //deklaration of delegate for updating the play position changed
        private EventHandler onPlayPositionChanged;

        /// <summary>
        /// Unlike the seconds properties, setting the frame count raises no event.
        /// </summary>
        public int LengthInFrames
        {
            get { return this.nLengthInFrames; }
            set { this.nLengthInFrames = value; }
        }
        /// <summary>
        /// get and set data for <see cref="fLengthInSeconds"</see>
        /// </summary>
        /// <remarks>
        /// On set the posible repaint delegate will be called
        /// </remarks>
        public double LengthInSeconds
        {
            get { return this.fLengthInSeconds; }
            set
            {
                // Exact comparison; only a real change notifies, so setting the same value again
                // causes no repaint.
                bool bIsDifferent = !(this.fLengthInSeconds == value);
                this.fLengthInSeconds = value;
                if (bIsDifferent && null != onLengthChanged)
                {
                    // Listeners receive null event arguments, not EventArgs.Empty.
                    onLengthChanged(this, null);
                }
            }
        }
        /// <summary>
        /// get and set data for <see cref="PlayPosition"</see>
        /// </summary>
        /// <remarks>
        /// On set the posible repaint delegate will be called
        /// </remarks>
        public double PlayPositionInSeconds
        {
            get { return this.fPlayPositionInSeconds; }
            set
            {
                // Exact comparison; only a real change notifies the play position listeners.
                bool bIsDifferent = !(this.fPlayPositionInSeconds == value);
                this.fPlayPositionInSeconds = value;
                if (bIsDifferent && null != onPlayPositionChanged)
                {
                    // Listeners receive null event arguments.
                    onPlayPositionChanged(this, null);
                }
            }
        }
        /// <summary>
        /// <event>LengthChangedEvent</event>
        /// </summary>
        /// <remarks>
        /// The delegate must know the ref to this event and must have been atached to the event
        /// </remarks>
        public event EventHandler LengthChangedEvent
        {
            // Handlers are stored in a private delegate so only the setters above can raise them.
            add
            {
                onLengthChanged += value;
            }
            remove
            {
                onLengthChanged -= value;
            }
        }
        /// <summary>
        /// <event>PlayPositionChangedEvent</event>
        /// </summary>
        /// <remarks>
        /// The delegate must know the ref to this event and must have been atached to the event
        /// </remarks>
        public event EventHandler PlayPositionChangedEvent
        {
            // Handlers are stored in a private delegate so only the setters above can raise them.
            add
            {
                onPlayPositionChanged += value;
            }
            remove
            {
                onPlayPositionChanged -= value;
            }
        }
    }
}
