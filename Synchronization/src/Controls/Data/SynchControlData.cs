/*
 * Serializes one layer's tracks by reading and writing straight through to the live SynchControl
 * that SynchControlHelper.Hashes registers under ParentName, instead of keeping its own copy.
 * ParentName must therefore be set, and that control registered, before ElementTrackDatas or
 * either query method is used. Reading the tracks takes a snapshot of each track control's data in
 * control order. Assigning them rebuilds the track controls from scratch.
 */
using System;
using System.Xml.Serialization;
using Synchronization.Controls;
namespace Synchronization.Controls.Data
{
    /// <summary>
    /// class that holds the Data for one layer (e.g. Gestures or Facial), size of the object will be dynamically adapted to the
    /// number of serialized tracks
    /// </summary>
    [Serializable]
    public class SynchControlData
    {
        ///<summary>
        /// name of the Character
        ///</summary>
        [XmlIgnore]
        private string parentName = null;
        [XmlAttribute("binding")]        
        public string ParentName
        {
            get { return this.parentName; }
            set { this.parentName = value; }
        }

        ///<summary>
        ///array of SynchTrackData
        ///</summary>
        [XmlArray("ElementTracks")]
        [XmlArrayItem("animationTrack", typeof(SynchTrackData), IsNullable = false)]
        public SynchTrackData[] ElementTrackDatas
        {
            get
            {
                SynchControl synchControl = SynchControlHelper.Hashes[this.parentName];
                // The array is sized from the current track control count, so each read builds a
                // fresh snapshot. An entry is whatever its control holds, which the other methods
                // treat as possibly null.
                SynchTrackData[] synchTrackDatas = new SynchTrackData[synchControl.synchTrackControls.Count];
                int nPosition = 0;
                foreach (SynchTrackControl synchTrackControl in synchControl.synchTrackControls)
                {
                    synchTrackDatas[nPosition] = synchTrackControl.ElementTrackDataSet;
                    nPosition++;
                }
                return synchTrackDatas;
            }
            set
            {
                SynchControl synchControl = SynchControlHelper.Hashes[this.parentName];
                SynchTrackData[] synchTrackDatas = value;
                // Existing track controls are removed first, so an assignment replaces the tracks
                // rather than appending to them. Each incoming track then gets a new control
                // placed at the next free position, with the control's usual lines per track.
                synchControl.RemoveAllElementTrackControls();
                foreach (SynchTrackData synchTrackData in synchTrackDatas)
                {
                    SynchTrackControl synchTrackControl = synchControl.CreateElementTrackControl(synchControl.GetNextControlPosition(), synchControl.NumberOfLinesPerTrack);
                    synchTrackControl.ElementTrackDataSet = synchTrackData;
                }
            }
        }
        public float GetTotalElementLength()
        {
            float fTotalElementLength = 0;
            SynchControl synchControl = SynchControlHelper.Hashes[this.parentName];
            foreach (SynchTrackControl synchTrackControl in synchControl.synchTrackControls)
            {
                if (synchTrackControl.ElementTrackDataSet != null)
                {
                    // Keeps the largest track length rather than a sum. For example, tracks ending
                    // at 3.5 and 7.0 give 7.0, and no tracks, or only tracks with null data, give
                    // 0.
                    if (fTotalElementLength < synchTrackControl.ElementTrackDataSet.GetTotalElementLength())
                    {
                        fTotalElementLength = synchTrackControl.ElementTrackDataSet.GetTotalElementLength();
                    }
                }
            }
            return fTotalElementLength;
        }
        public bool IsEmpty()
        {
            int nCounter = 0;
            SynchControl synchControl = SynchControlHelper.Hashes[this.parentName];
            foreach (SynchTrackControl synchTrackControl in synchControl.synchTrackControls)
            {
                if (synchTrackControl.ElementTrackDataSet!=null)
                {
                    // A named still element counts as content, so a track with no timed elements
                    // but a still name still makes the layer non-empty.
                    if (synchTrackControl.ElementTrackDataSet.StillElementName != "")
                    {
                        nCounter++;
                    }
                    nCounter += synchTrackControl.ElementTrackDataSet.GetElements().Count;
                }
            }
            return nCounter == 0;
        }
    }
}
