using System.Collections.Generic;
using System.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents a selection of a <see cref="Graph"/>, i.e. a collection of <see cref="GraphItem"/> and <see cref="Connection"/> items.
    /// Used for copy/paste of selections.
    /// </summary>
    public class GraphSelection
    {
        /// <summary>
        /// The list of <see cref="GraphItem"/> of this instance.
        /// </summary>
        public List<GraphItem> Items { get; }

        /// <summary>
        /// The list of <see cref="Connection"/> of this instance.
        /// </summary>
        public List<Connection> Connections { get; }

        /// <summary>
        /// Constructor expecting a list of items and connections that are part of this instance.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="connections"></param>
        public GraphSelection( List<GraphItem> items, List<Connection> connections )
        {
            Items       = items;
            Connections = connections;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned <see cref="GraphSelection"/>.</returns>
        public GraphSelection Clone()
        {
            // Each item is cloned first so that the connections can be re-pointed at the cloned
            // sockets rather than at the originals.
            List<GraphItem>  clonedItems       = Items.Select( item => item.Clone() ).ToList();
            // ToList forces the lazy iterator to run once here; otherwise every enumeration would
            // create a fresh set of connection clones.
            List<Connection> clonedConnections = CloneConnections( clonedItems ).ToList();

            return new GraphSelection( clonedItems, clonedConnections );
        }

        /// <summary>
        /// Clones the <see cref="Connections"/> of this instance.
        /// </summary>
        /// <param name="clonedItems">The cloned items of this instance - needed to copy the sockets for the connections.</param>
        /// <returns>An <see cref="IEnumerable"/> of the cloned <see cref="Connection"/> items.</returns>
        private IEnumerable<Connection> CloneConnections( List<GraphItem> clonedItems )
        {
            if( clonedItems == null ) throw new System.ArgumentNullException( nameof(clonedItems) );

            // Snapshots of both item lists, so that the socket sequences below are enumerated over
            // the same lists each time.
            List<GraphItem> items          = Items.ToList();
            List<GraphItem> updatedItems = clonedItems.ToList();

            var origSockets = items.SelectMany( item => item.AllSockets );
            var copySockets = updatedItems.SelectMany( item => item.AllSockets );

            // Sockets are paired by position, so a clone must expose exactly as many sockets as
            // its original, in the same order.
            if( origSockets.Count() != copySockets.Count() ) throw new System.InvalidOperationException( "Count of copied sockets are not equal to the original count! Copy constructor gone wrong?" );

            // Maps each original socket to its copy. ToDictionary throws if one socket instance
            // appears twice across the items.
            var dict = origSockets.Zip( copySockets, ( first, second ) => new {first, second} ).ToDictionary( item => item.first, item => item.second );

            foreach( Connection conn in Connections )
            {
                // A connection that is not yet attached at both ends has nothing to re-point, so
                // it is left out of the copy.
                if( conn.Begin == null || conn.End == null ) continue;

                Socket beginSocket;
                dict.TryGetValue( conn.Begin, out beginSocket );
                Socket endSocket;
                dict.TryGetValue( conn.End, out endSocket );

                // A connection that leads to an item outside the selection has no cloned socket at
                // one end, so it is dropped from the copy.
                if( beginSocket == null || endSocket == null ) continue;

                Connection clone = conn.Clone();
                clone.Begin = beginSocket;
                clone.Begin.Owner = beginSocket.Owner;
                clone.End = endSocket;
                clone.End.Owner = endSocket.Owner;
 
                yield return clone;
            }
        }

    }
}
