namespace BelraLor.Graph
{
    /// <summary>
    /// Connection between a single <see cref="InputSocket"/> and a single <see cref="OutputSocket"/>.
    /// </summary>
    public class Link : Connection
    {
        /// <summary>
        /// Constructs a new instance for the specified graph.
        /// </summary>
        /// <param name="graph"></param>
        public Link( Graph graph ) : base( graph )
        {
        }

        /// <summary>
        /// Used by Clone. Socket assignment is left to the caller, as GraphSelection does when it
        /// re-points the clone.
        /// </summary>
        protected Link( Link link ) : base( link )
        {
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public override Connection Clone()
        {
            // Returns a Link so that the concrete connection type survives copy and paste.
            return new Link( this );
        }
    }
}
