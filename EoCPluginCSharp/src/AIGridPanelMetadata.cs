/*
 * Holds the AI grid panel's view state and raises PropertyChanged when a value actually changes.
 * The panel's event handlers write into it through the On* methods. TryDeserialize and
 * TrySerialize move it to and from an XML file, and they return false instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using ProtoTool;

namespace EoCPluginCSharp
{
    /// <summary>
    /// The AI grid panel's view settings (shown grid and layers, opacity, view distance), kept
    /// between sessions in an XML file. The panel's events write into it.
    /// </summary>
    public class AIGridPanelMetadata : INotifyPropertyChanged
    {
        /// <summary>
        /// These initializers are the defaults for a new object. XmlSerializer also builds objects
        /// through the parameterless constructor, so elements missing from a file keep these
        /// values.
        /// </summary>
        private EGridType m_VisibleGrid = EGridType.eGridTypeNone;
        private EGenerationLayer m_GenLayer = EGenerationLayer.eGenerationLayerMerged;
        private EMovementLayer m_MovLayer = EMovementLayer.eMovementLayerMovement;
        private bool m_ShowPainted = true;
        private bool m_ShowSurfaces = true;
        private bool m_ShowDynamics = true;
        private double m_Opacity = 100.0;
        private double m_ViewDistance = 100.0;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter raises PropertyChanged only when the value differs, so assigning the same
        /// value is silent.
        /// </summary>
        public EGridType VisibleGrid { get { return m_VisibleGrid; } set { if (m_VisibleGrid != value) { m_VisibleGrid = value; NotifyPropertyChanged(); } } }
        public EGenerationLayer GenLayer { get { return m_GenLayer; } set { if (m_GenLayer != value) { m_GenLayer = value; NotifyPropertyChanged(); } } }
        public EMovementLayer MovLayer { get { return m_MovLayer; } set { if (m_MovLayer != value) { m_MovLayer = value; NotifyPropertyChanged(); } } }
        public bool ShowPainted { get { return m_ShowPainted; } set { if (m_ShowPainted != value) { m_ShowPainted = value; NotifyPropertyChanged(); } } }
        public bool ShowSurfaces { get { return m_ShowSurfaces; } set { if (m_ShowSurfaces != value) { m_ShowSurfaces = value; NotifyPropertyChanged(); } } }
        public bool ShowDynamics { get { return m_ShowDynamics; } set { if (m_ShowDynamics != value) { m_ShowDynamics = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// Opacity and view distance are stored as given and are not clamped to any range.
        /// </summary>
        public double Opacity { get { return m_Opacity; } set { if (m_Opacity != value) { m_Opacity = value; NotifyPropertyChanged(); } } }
        public double ViewDistance { get { return m_ViewDistance; } set { if (m_ViewDistance != value) { m_ViewDistance = value; NotifyPropertyChanged(); } } }

        /// <summary>
        /// Each assignment raises its own notification, so one call can raise up to five events, in
        /// this order.
        /// </summary>
        public void OnShowLayerChanged(EGenerationLayer genLayer, EMovementLayer movLayer, bool showPainted, bool showSurfaces, bool showDynamics)
        {
            GenLayer = genLayer;
            MovLayer = movLayer;
            ShowPainted = showPainted;
            ShowSurfaces = showSurfaces;
            ShowDynamics = showDynamics;
        }

        public void OnVisibleGridChanged(EGridType gridType)
        {
            VisibleGrid = gridType;
        }

        public void OnGridOpacityChanged(double value)
        {
            Opacity = value;
        }

        public void OnGridViewDistanceChanged(double value)
        {
            ViewDistance = value;
        }

        public static bool TryDeserialize(string path, out AIGridPanelMetadata metadata)
        {
            metadata = null;
            // Any exception, such as a missing file or malformed XML, yields false with a null
            // result.
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    metadata = (AIGridPanelMetadata)new XmlSerializer(typeof(AIGridPanelMetadata)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                metadata = null;
            }
            return metadata != null;
        }

        public static bool TrySerialize(AIGridPanelMetadata metadata, string path)
        {
            try
            {
                // GetFullPath lets a bare file name resolve to a real folder; otherwise
                // GetDirectoryName would return an empty string and CreateDirectory would throw.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // File.Create replaces an existing file.
                using (FileStream stream = File.Create(path))
                {
                    new XmlSerializer(typeof(AIGridPanelMetadata)).Serialize(stream, metadata);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // CallerMemberName supplies the calling property's name, so each setter reports itself
            // without passing a string.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
