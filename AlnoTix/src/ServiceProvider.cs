/*
 * Event argument types that carry object GUIDs, file status maps, changelists and file paths to
 * event handlers. Each class derives from EventArgs and stores its value, or a GUID and an object
 * in the case of removals. The constructor sets the value through a public property, which
 * handlers can also overwrite.
 */
using System;
using System.Collections.Generic;


using BelraLor;
using BelraLor.VersionControl;

using EditorFramework;

namespace AlnoTix
{
    public class AddObjectEventArgs : EventArgs
    {
        private Guid m_AddedObjectUUID;

        public Guid AddedObjectUUID
        {
            get { return m_AddedObjectUUID; }
            set { m_AddedObjectUUID = value; }
        }

        /// <summary>
        /// Guid is a value type, so these args hold their own copy of the identifier.
        /// </summary>
        public AddObjectEventArgs(Guid addedObjectUUID)
        {
            AddedObjectUUID = addedObjectUUID;
        }
    }
    public class RemovedObjectEventArgs : EventArgs
    {
        private Guid m_RemovedObjectUUID;
        private object m_RemovedObject;

        public Guid RemovedObjectUUID
        {
            get { return m_RemovedObjectUUID; }
            set { m_RemovedObjectUUID = value; }
        }
        public object RemovedObject
        {
            get { return m_RemovedObject; }
            set { m_RemovedObject = value; }
        }


        /// <summary>
        /// RemovedObject is typed as object, so handlers must cast it, and it is null whenever the
        /// caller passes null.
        /// </summary>
        public RemovedObjectEventArgs(Guid removedObjectUUID, object @object)
        {
            RemovedObjectUUID = removedObjectUUID;
            RemovedObject = @object;
        }
    }

    public class EntityCheckedOutEventArgs : EventArgs
    {
        private Guid m_CheckedOutObjectUUID;

        public Guid CheckedOutObjectUUID
        {
            get { return m_CheckedOutObjectUUID; }
            set { m_CheckedOutObjectUUID = value; }
        }

        public EntityCheckedOutEventArgs(Guid checkedOutObjectUUID)
        {
            CheckedOutObjectUUID = checkedOutObjectUUID;
        }
    }

    public class StatusRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// The dictionary is stored by reference, so entries that a handler adds or removes are
        /// visible to the raiser and to later handlers.
        /// </summary>
        private Dictionary<Path, FileInfo> m_RefreshedFiles;

        public Dictionary<Path, FileInfo> RefreshedFiles
        {
            get { return m_RefreshedFiles; }
            set { m_RefreshedFiles = value; }
        }

        public StatusRefreshedEventArgs(Dictionary<Path, FileInfo> refreshedFiles)
        {
            RefreshedFiles = refreshedFiles;
        }
    }

    public class GetChangelistsEventArgs : EventArgs
    {
        /// <summary>
        /// The list passed in is the same list that handlers read and can change.
        /// </summary>
        private List<Changelist> m_Changelists;

        public List<Changelist> Changelists
        {
            get { return m_Changelists; }
            set { m_Changelists = value; }
        }

        public GetChangelistsEventArgs(List<Changelist> changeLists)
        {
            Changelists = changeLists;
        }
    }

    public class GetChangelistEventArgs : EventArgs
    {
        private Changelist m_Changelist;

        public Changelist Changelist
        {
            get { return m_Changelist; }
            set { m_Changelist = value; }
        }

        public GetChangelistEventArgs(Changelist changeList)
        {
            Changelist = changeList;
        }
    }

    public class GetChangelistsFilesEventArgs : EventArgs
    {
        private List<Path> m_ChangelistsFiles;

        public List<Path> ChangelistsFiles
        {
            get { return m_ChangelistsFiles; }
            set { m_ChangelistsFiles = value; }
        }

        public GetChangelistsFilesEventArgs(List<Path> changelistsFiles)
        {
            ChangelistsFiles = changelistsFiles;
        }
    }

    public class EditableObjectsStatusRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// Keyed by object GUID and, like the other collections here, held by reference rather than
        /// copied.
        /// </summary>
        private Dictionary<Guid, EditableObject> m_RefreshedObjects;

        public Dictionary<Guid, EditableObject> RefreshedObjects
        {
            get { return m_RefreshedObjects; }
            set { m_RefreshedObjects = value; }
        }

        public EditableObjectsStatusRefreshedEventArgs(Dictionary<Guid, EditableObject> refreshedObjects)
        {
            RefreshedObjects = refreshedObjects;
        }
    }
    
}
