/*
 * A serializable dictionary maps each flag info to its list of flags. Both serialization members
 * only forward to the Dictionary base.
 */
using AlnoTix;

using System;

using System.Collections.Generic;




using System.Security.Permissions;



namespace AlreRio
{
    [Serializable]
    [System.Reflection.DefaultMember( "Item" )]
    public class MFlagSet : Dictionary<IFlagInfo, List<IFlag>>, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Runtime serialization calls this constructor during deserialization to rebuild the
        /// entries.
        /// </summary>
        protected MFlagSet( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        : base( info, context )
        {
        }

        public MFlagSet( )
            : base( )
        { }

        /// <summary>
        /// The link demand requires the immediate caller to hold serialization-formatter
        /// permission.
        /// </summary>
        [SecurityPermissionAttribute( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public override void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            base.GetObjectData( info, context );
        }
    }
}
