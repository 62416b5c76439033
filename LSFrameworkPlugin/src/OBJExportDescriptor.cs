/*
 * Disposable wrapper around a native game-object list. Dispose(true) calls Clean and suppresses
 * finalization. Dispose(false) does nothing here.
 */
using System;
using EditorFramework;
using BelraLor;
using AlnoTix;
using System.Windows;

namespace DortaLor
{
    /// <summary>
    /// Describes how to export .OBJ files.
    /// </summary>
    public partial class OBJExportDescriptor : IDisposable
    {
        unsafe ls.acq* m_GameObjectList;

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clean();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
