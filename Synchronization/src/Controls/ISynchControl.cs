/*
 * Contract for a timeline control that converts between screen positions, sample positions and
 * seconds, and exposes the play position, zoom scale and visible window. It raises events when the
 * length, scale, asset, play position or view offset changes.
 */
using System;
using System.Windows.Forms;
using Synchronization.Controls;
namespace Synchronization.Controls
{
    /// <summary>
    /// Interface to define the public methods to be provided by a time control.
    /// </summary>
    public interface ISynchControl
    {
        int AssetScale { get; set; }
        int LengthInFrames { get; }
        double LengthInSeconds { get; }
        int PlayPosition { get; set; }
        double OffsetInViewInSeconds { get; set; }
        double LengthInViewInSeconds { get; }
        int ScreenToSamplePosition(int nScreenPosition);
        int SampleToScreenPosition(int nSamplePosition);
        double SampleToSeconds(int nSamplePosition);
        int SecondsToSample(double fTime);
        // Events
        event EventHandler LengthChangedEvent;
        event EventHandler ScaleChangedEvent;
        event EventHandler AssetChangedEvent;
        event EventHandler PlayPositionChangedEvent;
        event EventHandler OffsetViewChangedEvent;
    }
}
