/*
 * Orders dialog graph nodes by on-canvas location: top to bottom first, then left to right.
 */
using NodeGraph;
using System;
using System.Collections.Generic;

internal class DialogNodeSorter : IComparer<Node>
{
    public DialogNodeSorter()
    {
    }

    public virtual int Compare(Node node1, Node node2)
    {
        // first ascending y, then ascending x
        int ret = node1.Location.Y.CompareTo(node2.Location.Y);
        if (ret != 0) return ret;
        // Only reached on equal Y, so (3,10) sorts before (5,10).
        return node1.Location.X.CompareTo(node2.Location.X);
    }
}
