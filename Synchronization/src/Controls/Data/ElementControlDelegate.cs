/*
 * Holds two optional callbacks that fill in or adjust an IElementData passed by reference. Each
 * callback gets a character name plus either a message string or a mouse wheel tick count. Callers
 * assign the callbacks through the properties and fire them through the Execute methods, which do
 * nothing while a callback is unset. Dispose clears both, so the holder stops referencing the
 * handlers' targets.
 */
using System;
using Synchronization.Controls;
namespace Synchronization.Controls.Data
{
    /// <summary>
    /// class that holds reference delegates declared out of the class where the portion is decalred in
    /// </summary>
    public class ElementControlDelegate : IDisposable
    {
        /// <summary>
        /// deletes the references to the delegates
        /// </summary>
        public void Dispose()
        {
            getElementLayerInformation = null;
            getElementData = null;
        }
        ///<summary>
        ///declaration of the delegate
        ///</summary>
        public delegate void GetElementLayerInformation(ref IElementData animationDataTemplate, string characterName, string sMessage);
        /// <summary>
        /// Because the template is passed by ref, a handler can replace the element instance
        /// itself, not only change its fields, and the caller sees the replacement.
        /// </summary>
        public delegate void GetElementData(ref IElementData animationDataTemplate, string characterName, int nMouseWheelTick);
        private GetElementLayerInformation getElementLayerInformation;
        private GetElementData getElementData;
        public ElementControlDelegate() { }
        public GetElementLayerInformation GetElementLayerInformationField
        {
            get { return this.getElementLayerInformation; }
            set { this.getElementLayerInformation = value; }
        }
        public GetElementData GetElementDataField
        {
            get { return this.getElementData; }
            set { this.getElementData = value; }
        }
        public void ExecuteGetElementData(ref IElementData animationTemplate, string characterName, int nMouseWheelTick)
        {
            // Skipping a null delegate makes a call made before a handler is set, or after
            // Dispose, a no-op that leaves the template unchanged.
            if (null != getElementData)
            {
                getElementData(ref animationTemplate, characterName, nMouseWheelTick);
            }
        }
        public void ExecuteGetElementLayerInformation(ref IElementData animationTemplate, string characterName, string message)
        {
            if (null != getElementLayerInformation)
            {
                getElementLayerInformation(ref animationTemplate, characterName, message);
            }
        }
    }
}
