using System.Collections.Generic;

namespace AlnoTix
{
    /// <summary>
    /// Reference to a resource.
    /// </summary>
    public class ResourceReference : IReference
    {
        /// <summary>
        /// Construct from given <paramref name="resource">resource</paramref> and
        /// <paramref name="packageName">package name</paramref>.
        /// </summary>
        /// <param name="resource">The source resource of this reference.</param>
        /// <param name="packageName">The package name into which this reference is found.</param>
        public ResourceReference(IResource resource, string packageName)
        {
            m_Resource = resource;
            m_PackageName = packageName;
            // The list starts empty and is exposed through AdditionalInfo, so callers add lines to
            // it after construction.
            m_AdditionalInfo = new List<string>();
        }
        #region IReference members
        /// <summary>
        /// The <see cref="AlnoTix.EReferenceType">type</see> of this reference, which is <see cref="AlnoTix.EReferenceType.EReferenceType_Resource"/>.
        /// </summary>
        public virtual EReferenceType ReferenceType { get { return EReferenceType.EReferenceType_Resource; } }

        /// <summary>
        /// The <see cref="ResourceFramework.IResource">object</see> of this reference.
        /// </summary>
        public virtual object ReferenceObject { get { return m_Resource; } }

        /// <summary>
        /// The <see cref="ResourceFramework.IResource">resource</see> of this reference.
        /// </summary>
        public IResource ReferenceResource { get { return m_Resource; } }

        /// <summary>
        /// Provides information about this resource reference.
        /// </summary>
        public virtual List<string> AdditionalInfo { get { return m_AdditionalInfo; } }

        /// <summary>
        /// Checks if two references are equal.
        /// </summary>
        /// <param name="other">The reference to check for equality.</param>
        /// <returns>Whether the two references are equal or not.</returns>
        public virtual bool Equals(IReference other)
        {
            // Only the resource GUID is compared; the package name and the additional info lines
            // are ignored, so MakeUnique keeps whichever duplicate comes first in the list.
            if (other.ReferenceType == ReferenceType)
            {
                ResourceReference resourceReference = other as ResourceReference;
                return m_Resource.GUID == resourceReference.m_Resource.GUID;
            }

            return false;
        }

        /// <summary>
        /// Gets information about this reference
        /// </summary>
        /// <param name="dependant">The object, towards which this reference was created.</param>
        /// <returns>Information text.</returns>
        public virtual string ToString(EditableObject dependant)
        {
            string message = string.Format("The {0} {1} is referenced in the {2} resource with name {3} <{4}> in package {5}",
                                           dependant.TypeId.ToString(),
                                           dependant.Name,
                                           m_Resource.TypeId,
                                           m_Resource.Name,
                                           m_Resource.GUID,
                                           m_PackageName);

            // Each additional line goes on its own line under the main sentence; with an empty
            // list the message is just the single sentence.
            foreach (string additional in m_AdditionalInfo)
            {
                message += System.Environment.NewLine;
                message += additional;
            }

            return message;
        }
        #endregion
        
        #region Members
        private IResource m_Resource;
        private string m_PackageName;
        private List<string> m_AdditionalInfo;
        #endregion
    }
}
