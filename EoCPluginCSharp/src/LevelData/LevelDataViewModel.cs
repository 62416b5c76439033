/*
 * Exposes one LevelData instance for binding and raises PropertyChanged only when a different
 * instance is assigned to SelectedObject.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EoCPluginCSharp.LevelData
{
    public class LevelDataViewModel : INotifyPropertyChanged
    {
        private LevelData m_SelectedObject;

        public LevelData SelectedObject
        {
            get { return m_SelectedObject; }
            set
            {
                if (m_SelectedObject != value)
                {
                    m_SelectedObject = value;
                    NotifyPropertyChanged("SelectedObject");
                }
            }
        }

        public LevelDataViewModel()
        {
            // The field already starts null, so this assignment raises no notification.
            SelectedObject = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when the argument is omitted. The setter
        /// passes the name explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
