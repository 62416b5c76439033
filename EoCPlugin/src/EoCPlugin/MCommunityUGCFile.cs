using System;
using System.Linq;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Content file used for community server upload and download.
    /// </summary>
    public class MCommunityUGCFile
    {
        #region Public types
        /// <summary>
        /// Type of file.
        /// </summary>
        public enum EFileType
        {
            /// <summary>
            /// First and Community share the value 0, so 0 converts back to First; either name
            /// compares equal to the other.
            /// </summary>
            First = 0,
            Community = 0,
            Microtransaction = 1,
            Collection = 2,
            Art = 3,
            Video = 4,
            Screenshot = 5,
            TypeGame = 6,
            Software = 7,
            Concept = 8,
            WebGuide = 9,
            IntegratedGuide = 10,
            /// <summary>
            /// Max is one past the last real type and also marks an unknown native value.
            /// </summary>
            Max = 11
        }
        /// <summary>
        /// Visibility of the file.
        /// </summary>
        public enum EVisibility
        {
            Public = 0,
            Friends = 1,
            Private = 2
        }
        #endregion
        #region Private members
        /// <summary>
        /// Type of file as it appears on the community server.
        /// </summary>
        private EFileType m_FileType;

        /// <summary>
        /// Visibility of the file as it appears on the community server.
        /// </summary>
        private EVisibility m_Visiblity;

        /// <summary>
        /// Name of the file.
        /// </summary>
        private string m_FileName;

        /// <summary>
        /// Title of the file on the community server.
        /// </summary>
        private string m_Title;

        /// <summary>
        /// URL of the file on the web.
        /// </summary>
        private string m_FileURL;

        /// <summary>
        /// Author name of the file uploaded on the community server.
        /// </summary>
        private string m_AuthorName;

        /// <summary>
        /// Description of the file on the community server.
        /// </summary>
        private string m_Description;

        /// <summary>
        /// Tags of the file on the community server.
        /// </summary>
        private string m_Tags;

        /// <summary>
        /// Published file id.
        /// </summary>
        private ulong m_PublishedHandle;
        #endregion
        #region Public static methods
        /// <summary>
        /// Converts a file type from an FFI type into a managed code type.
        /// </summary>
        /// <param name="fileType">File type to convert.</param>
        public static unsafe EFileType ConvertFileType(net.ECommunityFileType* fileType)
        {
            // Only the first byte of the native enum is read, as a signed byte; values outside 0
            // to 127 come back negative and fall to the default.
            int rawFileType = *((sbyte*)fileType);
            switch (rawFileType)
            {
                case 0:
                    return EFileType.First;
                case 1:
                    return EFileType.Microtransaction;
                case 2:
                    return EFileType.Collection;
                case 3:
                    return EFileType.Art;
                case 4:
                    return EFileType.Video;
                case 5:
                    return EFileType.Screenshot;
                case 6:
                    return EFileType.TypeGame;
                case 7:
                    return EFileType.Software;
                case 8:
                    return EFileType.Concept;
                case 9:
                    return EFileType.WebGuide;
                case 10:
                    return EFileType.IntegratedGuide;
            }
            // Unknown native values return Max, which callers can test for instead of catching an
            // exception.
            return EFileType.Max;
        }
        /// <summary>
        /// Converts a visiblity type from an FFI type into a managed code type.
        /// </summary>
        /// <param name="visibility">Visibility to convert.</param>
        public static unsafe EVisibility ConvertVisibility(net.EUGCVisibility* visibility)
        {
            // Reads one signed byte, like ConvertFileType.
            int rawVisibility = *((sbyte*)visibility);
            switch (rawVisibility)
            {
                case 0:
                    return EVisibility.Public;
                case 1:
                    return EVisibility.Friends;
                case 2:
                    return EVisibility.Private;
            }
            // Unknown values fall back to Public, so an unexpected native value is shown as public
            // instead of failing.
            return EVisibility.Public;
        }
        #endregion
        #region Public properties.
        /// <summary>
        /// Type of file as it appears on the community server.
        /// </summary>
        public EFileType FileType
        {
            get
            {
                return m_FileType;
            }
        }
        /// <summary>
        /// Visibility of the file as it appears on the community server.
        /// </summary>
        public EVisibility Visiblity
        {
            get
            {
                return m_Visiblity;
            }
        }
        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }
        /// <summary>
        /// Title of the file on the community server.
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }
        }
        /// <summary>
        /// URL of the file on the web.
        /// </summary>
        public string FileURL
        {
            get
            {
                return m_FileURL;
            }
        }
        /// <summary>
        /// Author name of the file uploaded on the community server.
        /// </summary>
        public string AuthorName
        {
            get
            {
                return m_AuthorName;
            }
        }
        /// <summary>
        /// Description of the file on the community server.
        /// </summary>
        public string Description
        {
            get
            {
                return m_Description;
            }
        }
        /// <summary>
        /// Tags of the file on the community server.
        /// </summary>
        public string Tags
        {
            get
            {
                return m_Tags;
            }
        }
        /// <summary>
        /// Published file id.
        /// </summary>
        public ulong PublishedHandle
        {
            get
            {
                return m_PublishedHandle;
            }
        }
        #endregion
    }
}
