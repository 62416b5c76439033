using System;
using System.Drawing;
using Synchronization.Controls;
namespace Synchronization.Controls
{
    /// <summary>
    ///	Interface defining the methods to be implemented for any object inside the timeline.
    /// </summary>
    public interface IElementData : ISynchPointProvider, ICloneable
    {
        /* Values */
        string Name { get; set; }
        /// <summary>
        /// Start and End are separate settable members, so an implementation must keep End in line
        /// with Start plus Length.
        /// </summary>
        float Length { get; set; }
        float Start { get; set; }
        float End { get; set; }
        float Offset { get; set; }
        /// <summary>
        /// Index of the line within the track; FillElementTemplate sets it from how many elements
        /// already overlap.
        /// </summary>
        int SynchLine { get; set; }
        bool Snapped { get; set; }
        bool Expanded { get; set; }
        /* References */
        int BlockHeight { get; }
        /// <summary>
        /// the rectangle on which the element is drawn onto the control. It's needed to
        /// identify the indacted element during a mouse click. This property is only
        /// useful, if it is preset with the element's screen rectangle in the Draw
        ///	method call.
        /// </summary>
        Rectangle ScreenRectangle { get; set; }
        /* Operations */
        void Draw(Graphics _graphics, bool bSelected, byte bAlpha, SynchControl parentControl);
        /// <summary>
        /// Takes the screen point of the click; FindElement(Point) picks the element first by
        /// ScreenRectangle.
        /// </summary>
        void MouseClicked(Point point);
        void RenameReference(String oldReference, String newReference);
    }
}
