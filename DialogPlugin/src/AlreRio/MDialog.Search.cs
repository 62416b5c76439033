/*
 * Adds MDialog members for editing the flag collections of nodes, setting dialog properties by
 * name, and searching nodes. Flag edits find the collection through the node's INodeFlagInterface
 * and the category through the flag manager, and do nothing if either is missing. Search walks a
 * snapshot of the nodes and stops early on cancellation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace AlreRio
{
    public partial class MDialog
    {
        public virtual MFlagSet Clone(MFlagSet set)
        {
            return Module1.CopyFlagSet(set);
        }

        /// <summary>Sets a dialog property by name (undo/redo of dialog properties).</summary>
        public virtual void SetProperty(string name, object value)
        {
            // Only public instance properties are found; an unknown or read-only name is ignored
            // without error, while a value of the wrong type makes SetValue throw.
            PropertyInfo info = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (info != null && info.CanWrite)
                info.SetValue(this, value, null);
        }

        /// <summary>Adds a flag to the flag property (FlagsSet / FlagsChecked) of a node.</summary>
        public virtual unsafe void AddFlagTo(string propertyName, INodeProperties node, string category, IFlag flag)
        {
            MFlagCollection collection = FlagCollectionOf(propertyName, node);
            MFlagDescription description = m_FlagManager.GetFlagCategory(category);
            if (collection == null || description == null)
                return;
            // The category is added before the flag, so the flag has a category to go into.
            collection.AddFlagCategory(description);
            collection.AddFlag(description, flag, new MDialogConversionContext(this));
        }

        public virtual void RemoveFlagFrom(string propertyName, INodeProperties node, string category, string flagId)
        {
            MFlagCollection collection = FlagCollectionOf(propertyName, node);
            MFlagDescription description = m_FlagManager.GetFlagCategory(category);
            if (collection == null || description == null)
                return;
            collection.RemoveFlag(description, flagId);
        }

        private static unsafe MFlagCollection FlagCollectionOf(string propertyName, INodeProperties node)
        {
            INodeFlagInterface flagNode = node as INodeFlagInterface;
            if (flagNode == null)
                return null;
            // The pointer refers to a local variable; whatever the call writes there is not read
            // afterwards.
            bool defaultValue = false;
            return flagNode.GetFlagCollectionForProperty(propertyName, &defaultValue);
        }

        /// <summary>
        /// Adds a row (logical name, UUID, where it was found) for every node that matches.
        /// </summary>
        public virtual void GetNodesThatMatch(ESearchProperty searchLocations, ESearchOptions searchOptions, string searchString, List<string[]> out_results, ValueType cancellationToken)
        {
            // The token arrives boxed as a ValueType; any other value means the search cannot be
            // cancelled.
            CancellationToken token = cancellationToken is CancellationToken ? (CancellationToken)cancellationToken : CancellationToken.None;
            List<string> found = new List<string>();
            // Iterates a copy, so the node map can change during the search without breaking the
            // loop.
            foreach (IBaseNodeProperties properties in new List<IBaseNodeProperties>(m_DialogNodes.Values))
            {
                if (token.IsCancellationRequested)
                    break;
                found.Clear();
                if (properties.Matches(searchLocations, searchOptions, searchString, found))
                {
                    string logicalName = properties.ParentDialogNode != null ? properties.ParentDialogNode.LogicalName : "";
                    // Each result row is logical name, UUID and the matched locations joined with
                    // ", ".
                    out_results.Add(new[] { logicalName, properties.UUID, string.Join(", ", found.ToArray()) });
                }
            }
        }
    }
}
