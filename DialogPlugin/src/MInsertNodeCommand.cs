using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
	public partial class MInsertNodeCommand : MCommand
	{
		/// <summary>
		/// Render flags in this mask are removed from every snapshot so transient display state is
		/// not restored on undo or redo.
		/// </summary>
		private const NodeGraph.RenderFlag ClearedRenderFlags = (NodeGraph.RenderFlag)0x12;

		protected IDialog m_Dialog;

		protected string m_ParentNode;

		protected MDialogNode m_ParentClone;

		protected List<string> m_InsertedRootNodes;

		protected List<string> m_InsertedLeafNodes;

		protected List<MDialogNode> m_InsertedNodeClones;

		protected HashSet<string> m_ChildConnections;

		protected Dictionary<string, PointF> m_MovedNodes;

		/// <summary>
		/// Snapshots the parent and each inserted child as clones, taken when the command is
		/// constructed, for later restoring.
		/// </summary>
		public MInsertNodeCommand(IDialog diag, string parentNode, List<string> childNodes, List<string> insertedRoots, List<string> insertedLeafs, Dictionary<string, PointF> movedNodes)
		{
			m_Dialog = diag;
			m_ParentNode = parentNode;
			m_MovedNodes = movedNodes;
			m_ChildConnections = new HashSet<string>();
			m_InsertedNodeClones = new List<MDialogNode>();
			MDialogNode nodeByUUID = diag.GetNodeByUUID(parentNode);
			System.Diagnostics.Debug.Assert(nodeByUUID != null, "Failed to find node!");
			MDialogNode mDialogNode = (MDialogNode)nodeByUUID.Clone();
			mDialogNode.RenderFlag &= ~ClearedRenderFlags;
			m_ParentClone = mDialogNode;
			foreach (string childNode in childNodes)
			{
				MDialogNode nodeByUUID2 = diag.GetNodeByUUID(childNode);
				System.Diagnostics.Debug.Assert(nodeByUUID2 != null, "Failed to find node!");
				MDialogNode mDialogNode2 = (MDialogNode)nodeByUUID2.Clone();
				mDialogNode2.RenderFlag &= ~ClearedRenderFlags;
				m_InsertedNodeClones.Add(mDialogNode2);
			}
			m_InsertedRootNodes = insertedRoots;
			m_InsertedLeafNodes = insertedLeafs;
			List<MDialogNode> list = new List<MDialogNode>();
			// For each inserted leaf, records the children that were not among the inserted nodes,
			// the existing nodes the insertion now connects to, so those links can be rebuilt on
			// redo.
			foreach (string insertedLeaf in insertedLeafs)
			{
				MDialogNode nodeByUUID3 = diag.GetNodeByUUID(insertedLeaf);
				System.Diagnostics.Debug.Assert(nodeByUUID3 != null, "Failed to find node!");
				list.Clear();
				nodeByUUID3.GetChildNodes(list);
				foreach (MDialogNode item in list)
				{
					string uUID = item.Properties.UUID;
					if (!childNodes.Contains(uUID))
					{
						m_ChildConnections.Add(uUID);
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

		public virtual void Cleanup()
		{
			IDisposable disposable = m_ParentClone;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			// A List is not IDisposable, so this cast yields null and the clones themselves are
			// not disposed here.
			IDisposable disposable2 = m_InsertedNodeClones as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
			m_InsertedNodeClones = null;
			m_ParentClone = null;
			// After Cleanup the clones are null, so undo or redo must not be called again.
			m_ChildConnections.Clear();
			IDisposable disposable3 = m_ChildConnections as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}
	}
}
