/*
 * Records an insertion of nodes under a parent so that it can be undone and redone. The
 * constructor keeps clones of the parent and of each inserted node, with the ClearedRenderFlags
 * bits cleared. It also collects the children of the inserted leaf nodes that are not themselves
 * inserted nodes. Undo and redo hand off to RemoveNodes and ReAddNodes, and Cleanup releases the
 * parent clone and drops the stored clones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
	public partial class MInsertNodeCommand : MCommand
	{
		/// <summary>
		/// Clearing these bits on each stored clone keeps them out of the saved snapshots.
		/// </summary>
		private const NodeGraph.RenderFlag ClearedRenderFlags = (NodeGraph.RenderFlag)0x12;

		protected IDialog m_Dialog;

		protected string m_ParentNode;

		protected MDialogNode m_ParentClone;

		protected List<string> m_InsertedRootNodes;

		protected List<string> m_InsertedLeafNodes;

		protected List<MDialogNode> m_InsertedNodeClones;

		/// <summary>
		/// Holds the UUIDs of nodes outside the insertion that hang below inserted leaves. For
		/// example, if leaves L1 and L2 both link to C and C is not in childNodes, C is stored
		/// once.
		/// </summary>
		protected HashSet<string> m_ChildConnections;

		protected Dictionary<string, PointF> m_MovedNodes;

		public MInsertNodeCommand(IDialog diag, string parentNode, List<string> childNodes, List<string> insertedRoots, List<string> insertedLeafs, Dictionary<string, PointF> movedNodes)
		{
			m_Dialog = diag;
			m_ParentNode = parentNode;
			m_MovedNodes = movedNodes;
			m_ChildConnections = new HashSet<string>();
			m_InsertedNodeClones = new List<MDialogNode>();
			MDialogNode parent = diag.GetNodeByUUID(parentNode);
			// Debug.Assert checks only in debug builds; in other builds a missing node reaches
			// Clone as null.
			System.Diagnostics.Debug.Assert(parent != null, "Failed to find node!");
			MDialogNode parentClone = (MDialogNode)parent.Clone();
			// The expression &= ~mask clears only the masked bits and leaves the clone's other
			// render flags as they were.
			parentClone.RenderFlag &= ~ClearedRenderFlags;
			m_ParentClone = parentClone;
			foreach (string childNode in childNodes)
			{
				MDialogNode child = diag.GetNodeByUUID(childNode);
				System.Diagnostics.Debug.Assert(child != null, "Failed to find node!");
				MDialogNode childClone = (MDialogNode)child.Clone();
				childClone.RenderFlag &= ~ClearedRenderFlags;
				m_InsertedNodeClones.Add(childClone);
			}
			m_InsertedRootNodes = insertedRoots;
			m_InsertedLeafNodes = insertedLeafs;
			List<MDialogNode> children = new List<MDialogNode>();
			foreach (string insertedLeaf in insertedLeafs)
			{
				MDialogNode leaf = diag.GetNodeByUUID(insertedLeaf);
				System.Diagnostics.Debug.Assert(leaf != null, "Failed to find node!");
				// The list is reused for every leaf, so it is emptied first to scan only the
				// current leaf's children.
				children.Clear();
				leaf.GetChildNodes(children);
				foreach (MDialogNode leafChild in children)
				{
					string uuid = leafChild.Properties.UUID;
					// Links that point to nodes inside the insertion are skipped, so only
					// connections to outside nodes are kept.
					if (!childNodes.Contains(uuid))
					{
						m_ChildConnections.Add(uuid);
					}
				}
			}
		}

		public virtual void UndoCommand()
		{
			RemoveNodes();
		}

		public virtual void RedoCommand()
		{
			ReAddNodes();
		}

		/// <summary>
		/// Afterwards m_ParentClone and m_InsertedNodeClones are null, and m_ChildConnections is
		/// empty but still usable.
		/// </summary>
		public virtual void Cleanup()
		{
			IDisposable disposableParent = m_ParentClone;
			if (disposableParent != null)
			{
				disposableParent.Dispose();
			}
			IDisposable disposableClones = m_InsertedNodeClones as IDisposable;
			if (disposableClones != null)
			{
				disposableClones.Dispose();
			}
			m_InsertedNodeClones = null;
			m_ParentClone = null;
			m_ChildConnections.Clear();
			IDisposable disposableConnections = m_ChildConnections as IDisposable;
			if (disposableConnections != null)
			{
				disposableConnections.Dispose();
			}
		}
	}
}
