/*
 * Keeps one track's elements in a MultiMap keyed by start time, so several elements can share a
 * start, and exposes them to XML as a flat Animations array. Elements are added through
 * FillElementTemplate, repositioned with MoveElement and dropped with the Remove methods. Each of
 * these keeps an element's map key equal to its Start, which FindElement, GetNextKey and
 * GetPreviousKey rely on when they sort the keys. The selected element is only stored here, and it
 * is cleared whenever its element is removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Synchronization.Tools;
using Synchronization.Controls;
namespace Synchronization.Controls.Data
{
    [Serializable]
    public class SynchTrackData
    {
        [XmlIgnore]
        private MultiMap<float, IElementData> elements = new MultiMap<float, IElementData>();
        
        [XmlIgnore]
        private IElementData selectedElement;

        [XmlIgnore]
        private string trackName = "";

        [XmlIgnore]
        private string stillElementName = "";
        [XmlArray("Animations")]
        [XmlArrayItem("animation", typeof(IElementData), IsNullable = false)]
        public IElementData[] Animations
        {
            get
            {
                IElementData[] animation = new IElementData[this.elements.Count];
                int nPosition = 0;
                foreach (IElementData elementData in this.elements.Values())
                {
                    animation[nPosition] = elementData;
                    nPosition++;
                }
                return animation;
            }
            set
            {
                // A null assignment leaves the current elements untouched. Any other array
                // replaces them, with each element filed under its own Start.
                if (value == null)
                {
                    return;
                }
                IElementData[] elementDatas = value;
                this.elements.Clear();
                
                foreach (IElementData elementData in elementDatas)
                {
                    this.elements.InsertElement(elementData.Start, elementData);
                }
            }
        }
        [XmlIgnore]
        internal IElementData SelectedElement
        {
            get { return this.selectedElement; }
            set { this.selectedElement = value; }
        }
        [XmlAttribute("id")]
        public string TrackName
        {
            get { return trackName; }
            set { trackName = value; }
        }
        [XmlAttribute("end")]
        public string StillElementName
        {
            get { return stillElementName; }
            set { stillElementName = value; }
        }
        public SynchTrackData()
        {
        }
        public List<IElementData> GetElements()
        {
            return elements.Values();
        }
        /// <summary>
        ///	Use the following method to fill an element template. the reason is,
        ///	to have one implicid place, there most parameters are applied, which
        ///	are necessary to create a new element.
        ///	Call it always when creating an element in that track.
        ///	The method makes a good guess, what kind of element would fit the
        ///	information given.
        /// </summary>
        public void FillElementTemplate(ref IElementData elementDataTemplate, float suggestedPosition, float suggestedLength)
        {
            int nNumberOfElements = 0;
            this.FindElement(suggestedPosition, 0, ref nNumberOfElements);
            elementDataTemplate.Start = suggestedPosition;
            elementDataTemplate.Length = suggestedLength;
            elementDataTemplate.Offset = 0.0f;
            elementDataTemplate.SynchLine = nNumberOfElements;
            elementDataTemplate.Expanded = false;
            this.elements.InsertElement(suggestedPosition, elementDataTemplate);
        }
        public IElementData MoveElement(IElementData elementData, float suggestedPosition)
        {
            // Removing before changing Start and then re-inserting keeps the key in step with
            // Start. The same instance is returned.
            this.elements.RemoveElement(elementData);
            elementData.Start = suggestedPosition;
            this.elements.InsertElement(suggestedPosition, elementData);
            return elementData;
        }
        public void RemoveElement(IElementData elementData)
        {
            // Clearing the selection on removal means SelectedElement never points at an element
            // that is no longer in the track.
            if (this.selectedElement == elementData)
            {
                this.selectedElement = null;
            }
            
            this.elements.RemoveElement(elementData);
        }
        public void RemoveAllElements()
        {
            this.selectedElement = null;
            this.elements.RemoveAllElements();
        }
        /// <summary>
        /// Finds an IElementData at a given suggested position in the track line
        ///	The returned number of elements tells how many other elements were at this position too.
        ///	The given number specifies which of this elements to be returned.
        /// 
        ///	The suggested position is inside the returned element
        /// </summary>
        /// <param name="suggestedPosition">position in ControlSpace</param>
        /// <param name="nNumberOfElements">number of elements at this position</param>
        /// <returns>element at given number and position</returns>
        public IElementData FindElement(float suggestedPosition, int nNumber, ref int nNumberOfElements)
        {
            nNumberOfElements = 0;
            List<float> startTimes = this.elements.Keys();
            if (startTimes == null || startTimes.Count == 0)
            {
                return null;
            }
            // Sorting lets the loop stop at the first start time that lies beyond the position.
            startTimes.Sort();
            List<IElementData> matchingElements = new List<IElementData>();
            foreach (float startTime in startTimes)
            {
                if (startTime > suggestedPosition)
                {
                    break;
                }
                foreach (IElementData element in this.elements.WithKey(startTime))
                {
                    // An element matches if it starts at or before the position and, when its
                    // length is positive, ends after it. So an element with start 2 and length 3
                    // matches positions from 2 up to just below 5. An element with zero or
                    // negative length matches every position at or after its start.
                    if (element.Length > 0)
                    {
                        if (element.Start + element.Length > suggestedPosition)
                        {
                            matchingElements.Add(element);
                        }
                    }
                    else
                    {
                        matchingElements.Add(element);
                    }
                }
            }
            nNumberOfElements = matchingElements.Count;
            if (nNumberOfElements > 0)
            {
                // nNumber wraps modulo the match count, so passing 0, 1, 2 and so on cycles
                // through stacked elements. With 3 matches, an nNumber of 4 returns the second
                // match.
                nNumber = nNumber % matchingElements.Count;
                return matchingElements[nNumber];
            }
            return null;
        }
        /// <summary>
        /// Finds an IElementData at a given suggested position on the screen
        /// </summary>
        public IElementData FindElement(Point point)
        {
            // Returns the first element, in map order, whose last drawn rectangle contains the
            // point, so the result depends on Draw having set ScreenRectangle.
            foreach (IElementData element in this.elements.Values())
            {
                if (element.ScreenRectangle.Contains(point) == true)
                {
                    return element;
                }
            }
            return null;
        }
        public float GetNextKey(float fCurrentKey)
        {
            List<float> startTimes = this.elements.Keys();
            if (startTimes == null || startTimes.Count == 0)
            {
                return -1.0f;
            }
            startTimes.Sort();
            int nCounter = 0;
            foreach (float startTime in startTimes)
            {
                // On a match, the key one index further on in sorted order is returned. With keys
                // 1, 3 and 5, a current key of 3 gives 5. A current key of 5, a key not present,
                // or an empty track gives -1.
                if (startTime == fCurrentKey)
                {
                    nCounter++;
                    if (nCounter >=0 && nCounter < startTimes.Count)
                    {
                        return startTimes[nCounter];
                    }
                }
                nCounter++;
            }
            return -1.0f;
        }
        public float GetPreviousKey(float fCurrentKey)
        {
            List<float> startTimes = this.elements.Keys();
            if (startTimes == null || startTimes.Count == 0)
            {
                return -1.0f;
            }
            startTimes.Sort();
            int nCounter = 0;
            foreach (float startTime in startTimes)
            {
                if (startTime == fCurrentKey)
                {
                    // On a match, the key one index back in sorted order is returned. With keys 1,
                    // 3 and 5, a current key of 3 gives 1. A current key of 1 steps to index -1,
                    // which is out of range, so the loop runs on and returns -1.
                    nCounter--;
                    if (nCounter >= 0 && nCounter < startTimes.Count)
                    {
                        return startTimes[nCounter];
                    }
                }
                nCounter++;
            }
            return -1.0f;
        }
        public float GetTotalElementLength()
        {
            // Keeps the latest End rather than a sum. Because it starts from 0, an empty track
            // gives 0.
            float fTotalElementLength = 0;
            foreach (IElementData element in this.GetElements())
            {
                if (fTotalElementLength < element.End)
                {
                    fTotalElementLength = element.End;
                }
            }
            return fTotalElementLength;
        }
    }
}
