using System;

namespace DortaLor
{
    /// <summary>
    /// Class CompactAnimationData.
    /// </summary>
    public class CompactAnimationData : IComparable
    {
        #region Data members

        /// <summary>
        /// Name of the animation
        /// </summary>
        private string m_animationName;

        /// <summary>
        /// layer id for the animation. 0 - 255
        /// </summary>
        private byte m_layerId;

        #endregion

        /// <summary>
        /// Compare this and parameter.
        /// </summary>
        /// <param name="obj">The comparison object.</param>
        /// <returns>System.Int32.</returns>
        public virtual int CompareTo( object obj )
        {
            // Returning 1 sorts null before every instance.
            if (obj == null)
            {
                return 1;    // comparing this with null
            }

            // An exact type match is required, so an instance of a derived class passed as obj
            // throws ArgumentException.
            if( obj.GetType() == typeof( CompactAnimationData ) )
            {
                var newobj = obj as CompactAnimationData;
                string arg = newobj.m_animationName;
                // The order is by name only, so LayerId plays no part in sorting. m_animationName
                // must be non-null on this instance.
                return m_animationName.CompareTo(arg);
            }
            throw new ArgumentException( "object is not a CompactAnimationData" );
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of the animation.
        /// </summary>
        /// <value>The name of the animation.</value>
        public string AnimationName
        {
            get
            {
                return m_animationName;
            }
            set
            {
                m_animationName = value;
            }
        }

        /// <summary>
        /// Gets or sets the layer id.
        /// </summary>
        /// <value>The layer id.</value>
        public byte LayerId
        {
            get
            {
                return m_layerId;
            }
            set
            {
                m_layerId = value;
            }
        }

        #endregion

    }
}
