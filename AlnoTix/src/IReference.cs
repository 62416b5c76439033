namespace AlnoTix
{
    /// <summary>
    /// Different types of references
    /// </summary>
    public enum EReferenceType
    {
        /// <summary>
        /// A reference in source code for instanciating an object
        /// </summary>
        EReferenceType_Source,

        /// <summary>
        /// A reference from a resource
        /// </summary>
        EReferenceType_Resource,

        /// <summary>
        /// A reference in a game level, where an entiy has an instance of another one
        /// </summary>
        EReferenceType_Template,

        /// <summary>
        /// A reference in an instance group.
        /// <remarks>After reporting this in Jira, you need to find the instances to fix it.</remarks>
        /// </summary>
        EReferenceType_InstanceGroup,

        /// <summary>
        /// Reference to a plugin.
        /// </summary>
        EReferenceType_Plugin,

        /// <summary>
        /// Reference to an effect.
        /// </summary>
        EReferenceType_Effect,

        /// <summary>
        /// Reference to a form.
        /// </summary>
        EReferenceType_Form,

        /// <summary>
        /// Unknown reference type
        /// </summary>
        EReferenceType_None
    };

    /// <summary>
    /// Interface for all kind of references
    /// </summary>
    public interface IReference
    {
        /// <summary>
        /// Getter for the reference type
        /// </summary>
        EReferenceType ReferenceType { get;}
        /// <summary>
        /// Getter for the reference object
        /// </summary>
        object ReferenceObject { get;}
        /// <summary>
        /// Compares this reference with the given one.
        /// </summary>
        /// <param name="other">The reference to compare with this one.</param>
        /// <returns>True if both are equal, false otherwise.</returns>
        bool Equals(IReference other);
        /// <summary>
        /// Represents this reference as a string.
        /// </summary>
        /// <param name="dependant">The object that was searched for in the given reference.</param>
        /// <returns>The string representation of this reference.</returns>
        string ToString(EditableObject dependant);
    }
}
