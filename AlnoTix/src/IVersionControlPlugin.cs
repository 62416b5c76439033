/*
 * Defines the contract a version-control backend offers the rest of the program: file status and
 * info lookups, check-out, add, move, edit, revert, delete and get-latest operations, history and
 * content export, and events that announce refreshed status. Most operations come in two forms:
 * one takes a single path and returns a bool or a status, and the other takes a collection and
 * returns a list. Variants ending in AndCallback take a StatusRefreshedDelegate instead of
 * returning a value. The Sync check-out methods return lists of the same item types they receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;

namespace AlnoTix
{
    public interface IVersionControlPlugin
    {
        event EventHandler<StatusRefreshedEventArgs> StatusRefreshedEvent;
        event EventHandler<EditableObjectsStatusRefreshedEventArgs> ObjectsStatusRefreshedEvent;
        event EventHandler<EntityCheckedOutEventArgs> EntityCheckedOutEvent;

        // Reset the internal cache
        void Reset();

        /// <summary>
        /// The FromCache members take the same parameters and return the same types as the Retrieve
        /// members below, so a caller picks one or the other on each call.
        /// </summary>
        FileStatus GetFileStatusFromCache( Path filePath );
        FileInfo GetFileInfoFromCache( Path filePath );

        List<FileStatus> RetrieveFileStatus( ICollection<Path> filePath );
        FileStatus RetrieveFileStatus( Path filePath );

        FileInfo RetrieveFileInfo( Path filePath );
        List<FileInfo> RetrieveFilesInfo( ICollection<Path> filePath );
        List<FileInfo> CachedRetrieveFilesInfo( ICollection<Path> filePath, bool showInfo );

        void RetrieveFilesInfoAndCallback( ICollection<Path> filePath, StatusRefreshedDelegate onFinished );
        void RefreshEntityStatusFromCache( Entity entity );

        void RefreshAllStatus();
        void RefreshStatus( ICollection<Path> files );
        void RefreshStatusAndCallback( ICollection<Path> files, StatusRefreshedDelegate del );

        void CheckOutEntities( ICollection<Entity> entities );
        void CheckOutEntitiesAndCallback( ICollection<Entity> entities, StatusRefreshedDelegate onFinished );
        void CheckOutFilesAndCallback( ICollection<Path> files, StatusRefreshedDelegate onFinished );
        void CheckOutObjects( ICollection<EditableObject> objects );
        void RefreshObjects( ICollection<EditableObject> objects );

        List<Entity> CheckOutEntitiesSync( ICollection<Entity> entities );
        List<EditableObject> CheckOutObjectsSync( ICollection<EditableObject> objects );

        bool MoveFile( Path from, Path to, bool exclusiveOpen );
        bool AddFile( Path fileName, bool exclusiveOpen );
        bool EditFile( Path fileName, bool exclusiveOpen );
        bool RevertUnchangedFile( Path fileName );

        List<Path> GetLatestRevision( ICollection<Path> files );
        bool GetLatestRevision( Path fileName );

        bool HasEstablishedConnection();
        bool IsVersionControlServerAvailable( string serverPath );
        void ThrowEditableObjectsStatusRefreshedEvent( EditableObjectsStatusRefreshedEventArgs args );

        /// <summary>
        /// MoveFiles pairs each source with its destination through FilePair, where MoveFile takes
        /// the two paths as separate arguments.
        /// </summary>
        List<Path> MoveFiles( ICollection<FilePair> files, bool exclusiveOpen );
        List<Path> AddFiles( ICollection<Path> files, bool exclusiveOpen );
        List<Path> EditFiles( ICollection<Path> files, bool exclusiveOpen );
        List<Path> RevertFiles( ICollection<Path> files );
        List<Path> RevertUnchangedFiles( ICollection<Path> files );
        List<Path> DeleteFiles( ICollection<Path> files );
        Path GetWorkspaceRoot();

        /// <summary>
        /// The shorter overload leaves out checkShelvedFiles; both take the file, a change list
        /// number and a destination path.
        /// </summary>
        bool ExportFileContent( Path file, int changeListId, Path destination, bool checkShelvedFiles );
        bool ExportFileContent( Path file, int changeListId, Path destination );
        List<BelraLor.VersionControl.FileVersionInfo> GetFileHistory( BelraLor.Path filePath );

        bool IsUnderVersionControl( Path file );

        bool MinimalChecks { get; set; }
        bool DisplayExtraInfo { get; set; }
    }

    /// <summary>
    /// Because outList is passed by ref, a handler can change or replace the caller's SelectionSet;
    /// when several handlers are attached, each one sees the set left by the one before it.
    /// </summary>
    public delegate void SelectObjectsWithPropertyHandler( object sender, string propertyName, object propertyValue, bool sameValue, ref SelectionSet outList );

    internal delegate void RestoreKeyboardFocusHandler( System.Windows.IInputElement elementToFocus );
}
