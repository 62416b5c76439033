/*
 * Holds the editor-side properties of a dialog jump node, wrapping a native TelnoDor.DialogNode
 * pointer that is read through Module1 and cast to TelnoDor.JumpNode for jump data. The UUID,
 * construction info, target UUID and target point all come from the native node, and each getter
 * falls back to an empty string or NODE_START when the pointer is null. The ID and the list of
 * ignored flag combinations are managed fields. The ID and TargetPoint setters raise
 * DialogPropertyChanged, and AttachToNode subscribes a handler that redraws the parent jump node's
 * image for the resolved JumpTarget.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Runtime.Serialization;

	using VisualHint.SmartPropertyGrid;

	[Serializable]
	public partial class MNodeJumpProperties : IBaseNodeProperties, ISerializable, IDisposable
	{
		/// <summary>
		/// Backing delegate for DialogPropertyChanged. It is not serialized, so a loaded instance
		/// has no subscribers until AttachToNode runs again.
		/// </summary>
		[NonSerialized]
		private DialogPropertyChangedEventHandler m_DialogPropertyChanged;

		/// <summary>
		/// Owning editor node, set by AttachToNode or ParentDialogNode; the copy constructor shares
		/// it with the source.
		/// </summary>
		protected MDialogNode m_Parent = null;
		/// <summary>
		/// Native node pointer. It is not serialized, and while it is null every native-backed
		/// getter returns its default.
		/// </summary>
		[NonSerialized]
		protected unsafe TelnoDor.DialogNode* m_DialogNode = null;
		/// <summary>
		/// Dialog that issues new IDs and resolves the target UUID into a node for JumpTarget.
		/// </summary>
		[NonSerialized]
		protected IDialog m_ParentDialog = null;
		/// <summary>
		/// Flag combinations to ignore. The copy constructor gives each copy its own list, so
		/// changing one copy's list does not change the other's.
		/// </summary>
		protected List<MInvalidFlagCombination> m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
		/// <summary>
		/// Identifier that is unique only within this dialog; it stays empty until the constructor
		/// or RegenerateID assigns one.
		/// </summary>
		private string m_ID = "";

		/// <summary>
		/// Returns null when the structure is valid. Any case where JumpTarget is null, including a
		/// missing parent dialog or native node, returns the error text.
		/// </summary>
		public virtual string EvaluateStructure()
		{
			if (this.JumpTarget != null)
			{
				return null;
			}

			return "Invalid jump target set";
		}

		/// <summary>
		/// The copy shares the parent node and dialog with the source but gets its own native node
		/// from Module1.CloneNode and its own list. The ID is copied unchanged, so the copy keeps
		/// the source's ID until RegenerateID is called.
		/// </summary>
		unsafe protected MNodeJumpProperties(MNodeJumpProperties other)
		{
			m_Parent = other.m_Parent;
			m_ParentDialog = other.m_ParentDialog;
			m_DialogNode = other.m_DialogNode != null ? Module1.CloneNode(other.m_DialogNode) : null;
			m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>(other.IgnoreInvalidFlagCombinations);
			m_ID = other.ID;
		}

		/// <summary>
		/// A fresh ID is taken from the dialog only when the instance is not being loaded from
		/// serialized state; in that case dialog must be non-null. The native node starts null
		/// here.
		/// </summary>
		unsafe public MNodeJumpProperties(IDialog dialog, bool loadedFromSerializedState)
		{
			m_Parent = null;
			m_DialogNode = null;
			m_ID = "";
			m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();

			m_ParentDialog = dialog;
			if (!loadedFromSerializedState)
			{
				m_ID = m_ParentDialog.GetNextNodeID();
			}
		}

		/// <summary>
		/// Runs only when both the game imports and GameData exist. Because GameData is always null
		/// in this class, only a subclass that overrides GameData gets anything destroyed.
		/// </summary>
		unsafe private void DestroyGameData()
		{
			if ((DialogPlugin.GetGameImports() != null) && (GameData != null))
			{
				DialogPlugin.GetGameImports().DestroyGameOptionsObject(GameData);
			}
		}

		/// <summary>
		/// Two instances are equal when their UUID, ID, construction info, target UUID, target
		/// point and GameData all match. For example, two instances with null native nodes and ID
		/// "5" compare "" with "" three times and NODE_START with NODE_START, so they are equal.
		/// </summary>
		unsafe public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			MNodeJumpProperties other = obj as MNodeJumpProperties;
			if (other == null)
			{
				return false;
			}

			if (UUID.Equals(other.UUID) && ID.Equals(other.ID) && ConstructionInfo.Equals(other.ConstructionInfo) && JumpTargetUUID.Equals(other.JumpTargetUUID) && TargetPoint.Equals(other.TargetPoint)
				&& ((GameData == null) && (other.GameData == null) || ((GameData != null) && GameData.Equals(other.GameData))))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removing the handler before adding it leaves exactly one subscription, however often the
		/// node is attached.
		/// </summary>
		public virtual void AttachToNode(MDialogNode node)
		{
			m_Parent = node;
			DialogPropertyChanged -= OnDialogJumpPropertyChanged;
			DialogPropertyChanged += OnDialogJumpPropertyChanged;
		}

		[Browsable(false)]
		public virtual MDialogNode ParentDialogNode
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		[Browsable(false)]
		public virtual IDialog ParentDialog
		{
			get { return m_ParentDialog; }
			set { m_ParentDialog = value; }
		}

		[Browsable(false)]
		public virtual List<MInvalidFlagCombination> IgnoreInvalidFlagCombinations
		{
			get { return m_IgnoreInvalidFlagCombinations; }
			set { m_IgnoreInvalidFlagCombinations = value; }
		}

		[SortedCategory("Node Properties", 10)]
		[ReadOnly(true)]
		[Description("This node's unique identifier. This identifier is unique through all the dialogs.")]
		public virtual unsafe string UUID
		{
			get {
			    // A null native node gives an empty UUID rather than an error.
			    if (m_DialogNode == null)
			        return "";
			    else
			        return new string(Module1.GetString(Module1.GetUUID(m_DialogNode)));
            }
		}

		[SortedCategory("Node Properties", 10)]
		[ReadOnly(true)]
		[Description("The unique identifier for this node. This identifier is only unique inside this dialog")]
		public virtual string ID
		{
			get { return m_ID; }
			set 
			{
				// The event fires with the old and new values before m_ID changes, so handlers
				// still read the old ID. It fires even when the value is unchanged.
				string old_value = ID;
				raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("ID", old_value, value));
				m_ID = value;
			}
		}

		/// <summary>
		/// Does nothing without a parent dialog, and unlike the ID setter it raises no
		/// DialogPropertyChanged.
		/// </summary>
		public virtual void RegenerateID()
		{
			if (m_ParentDialog != null)
			{
				m_ID = m_ParentDialog.GetNextNodeID();
			}
		}

		/// <summary>
		/// Jump nodes keep no children, so the child operations do nothing and GetChildren leaves
		/// out_children as it was.
		/// </summary>
		public virtual void AddChild(string uuid)
		{
		}

		public virtual void RemoveChild(string uuid)
		{
		}

		public virtual void GetChildren(List<string> out_children)
		{
		}

		public virtual object Clone()
		{
			return new MNodeJumpProperties(this);
		}

		public virtual void OnPasted()
		{
		}

		[Browsable(false)]
		public virtual unsafe string ConstructionInfo
		{
    		get {
			    if (m_DialogNode == null)
			        return "";
			    else
			        return new string(Module1.GetString(Module1.GetConstructionInfo(m_DialogNode)));
            }
		}

		[Browsable(false)]
		public unsafe MDialogNode JumpTarget
		{
			get
			{
				if (ParentDialog != null && m_DialogNode != null)
				{
					// Reads the target UUID from the native node, which is cast to a jump node,
					// and asks the parent dialog for the node that has that UUID.
					return ParentDialog.GetNodeByUUID(new string(Module1.GetString(Module1.GetJumpTarget((TelnoDor.JumpNode*)m_DialogNode))));
				}

				return null;
			}
		}

		[SortedCategory("Node Properties", 10)]
		[DisplayName("Target Node UUID")]
		[ReadOnly(true)]
		[Description("The unique identifier of the node this one refers to.")]
		public unsafe string JumpTargetUUID
		{
			get  
			{
			    if (m_DialogNode == null)
			        return "";
			    else
			        return new string(Module1.GetString(Module1.GetJumpTarget((TelnoDor.JumpNode*)m_DialogNode)));
			}
		}

		[SortedCategory("Node Properties", 10)]
		[DisplayName("Jump To")]
		[Description("Whether or not this node jumps to the start or the end of a node. Jumping to the end of a node is equivalent to jumping to the start of every child node of the target node.")]
		[PropertyValueDisplayedAsAttribute(new string[] { "Start of node", "End of Node" })]
		public unsafe EJumpPoint TargetPoint
		{
			get
			{
				// Only JUMP_NODE_END maps to NODE_END; any other native value, or a null node,
				// gives NODE_START.
				if (m_DialogNode != null && Module1.GetJumpTargetPoint((TelnoDor.JumpNode*)m_DialogNode) == TelnoDor.EJumpDestination.JUMP_NODE_END)
				{
					return EJumpPoint.NODE_END;
				}

				return EJumpPoint.NODE_START;
			}

			set
			{
				// Without a native node the value is dropped and no event is raised. The event
				// fires before the native write, so handlers still see the old point in the node.
				if ((m_DialogNode != null))
				{
					EJumpPoint old_value = TargetPoint;
					raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("TargetPoint", old_value, value));

					TelnoDor.JumpNode* node = (TelnoDor.JumpNode*)m_DialogNode;
					if (value == EJumpPoint.NODE_END)
					{
						Module1.SetJumpTargetPoint(node, TelnoDor.EJumpDestination.JUMP_NODE_END);
					}
					else
					{
						Module1.SetJumpTargetPoint(node, TelnoDor.EJumpDestination.JUMP_NODE_START);
					}
				}
			}
		}

		public virtual event DialogPropertyChangedEventHandler DialogPropertyChanged
		{
            // Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose each other's changes.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_DialogPropertyChanged = (DialogPropertyChangedEventHandler)Delegate.Combine(m_DialogPropertyChanged, value);
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_DialogPropertyChanged = (DialogPropertyChangedEventHandler)Delegate.Remove(m_DialogPropertyChanged, value);
            }
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_DialogPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
		{
			// Reads the delegate once into a local so the null check and the call use the same
			// handler list.
			DialogPropertyChangedEventHandler handler = m_DialogPropertyChanged;
			if (handler == null)
			{
				return;
			}
			handler(sender, e);
		}

		[Browsable(false)]
		public virtual IGameDataObject GameData
		{
			// Always null, and the setter ignores its value, so the GameData part of Equals always
			// passes and DestroyGameData does nothing here.
			get { return null; }
			set { }
		}

		[Browsable(false)]
		public virtual unsafe TelnoDor.DialogNode* NativeNode
		{
			get { return m_DialogNode; }
		}

		[Browsable(false)]
		public virtual System.Windows.Forms.Control ParentPropertyGrid
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Jump nodes never match a search and add nothing to results.
		/// </summary>
		public virtual bool Matches(ESearchProperty property, ESearchOptions options, string searchText, List<string> results)
		{
			return false;
		}

		public virtual bool UsesSpeaker(MSpeakerList speakers)
		{
			return false;
		}

		public virtual void OnDialogPropertyChanged(string propertyName, object oldValue, object newValue, object userData)
		{
		}

		public virtual void OnDialogPropertyChanged(string propertyName, object oldValue, object newValue)
		{
		}

		protected void OnDialogJumpPropertyChanged(object sender, DialogPropertyChangedEventArgs e)
		{
			// Skips the redraw while the parent node is collapsed. The cast requires the node
			// given to AttachToNode to be an MDialogNodeJump.
			if (!ParentDialogNode.Collapsed)
			{
				((MDialogNodeJump)ParentDialogNode).RefreshImage(JumpTarget);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// Game data is destroyed only on explicit disposal, not on a finalizer path.
			if (disposing)
			{
				DestroyGameData();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
