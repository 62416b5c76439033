using System.Runtime.Serialization;

namespace NodeGraph
{
    /// <summary>
    /// Defines whether the type of a connector is Input or Output.
    /// </summary>
    [DataContract]
    public enum ConnectorType
    {
        /// <summary>
        /// Serialized by member name, so renaming a member breaks existing stored graphs.
        /// </summary>
        [EnumMember]
        Input = 0,

        [EnumMember]
        Output = 1,
    }
}
