using System;
using System.Collections.Generic;
using LSDialogs;

namespace AlreRio
{
    /// <summary>
    /// Managed side of a running dialog: wraps the engine's DialogInstance and walks the dialog's
    /// nodes as the player answers (start at the first root node, an answer moves to its first
    /// child), following jumps.
    /// </summary>
    public unsafe class MDialogInstance : IDialogInstance, IDisposable
    {
        private DialogInstance* m_NativeInstance;
        private readonly IDialog m_Dialog;
        private MDialogNode m_CurrentNode;
        private bool m_DisplayText;
        private bool m_StateChanged;
        private readonly List<MDialogNode> m_Answers = new List<MDialogNode>();
        private readonly List<string> m_ConsideredNodes = new List<string>();

        public event EventHandler InstanceStateChanged;

        public MDialogInstance(DialogInstance* nativeInst, IDialog parentDialog)
        {
            m_NativeInstance = nativeInst;
            m_Dialog = parentDialog;
        }

        public DialogInstance* NativeInstance
        {
            get { return m_NativeInstance; }
        }

        public IDialog Dialog
        {
            get { return m_Dialog; }
        }

        public string CurrentNode
        {
            get { return m_CurrentNode != null ? m_CurrentNode.Properties.UUID : ""; }
        }

        public bool IsPlaying
        {
            get { return m_NativeInstance != null && m_NativeInstance->m_Playing != 0 && m_NativeInstance->m_Ended == 0; }
        }

        public bool Paused
        {
            get { return m_NativeInstance == null || m_NativeInstance->m_Paused != 0; }
            set
            {
                if (m_NativeInstance != null)
                    m_NativeInstance->m_Paused = value ? (byte)1 : (byte)0;
            }
        }

        public bool HasEnded
        {
            get { return m_NativeInstance == null || m_NativeInstance->m_Ended != 0; }
        }

        /// <summary>A line was said since the instance last reported a change: it is to be shown.</summary>
        public bool DisplayText
        {
            get { return m_DisplayText; }
        }

        /// <summary>
        /// Starts (or resumes) the instance; a fresh start begins at the root nodes. The change is
        /// reported at the next update.
        /// </summary>
        internal void Start()
        {
            if (m_NativeInstance == null)
                return;
            if (m_NativeInstance->m_Playing == 0)
            {
                m_NativeInstance->m_Playing = 1;
                List<MDialogNode> roots = new List<MDialogNode>();
                m_Dialog.GetRootNodes(roots);
                roots.Sort(DialogPluginHelpers.DialogNodeChildSorter);
                GoOnAt(roots);
            }
            m_NativeInstance->m_Paused = 0;
            m_StateChanged = true;
        }

        /// <summary>Pauses the instance; the change is reported at the next update.</summary>
        internal void Pause()
        {
            if (m_NativeInstance == null)
                return;
            m_NativeInstance->m_Paused = 1;
            m_StateChanged = true;
        }

        internal void Stop()
        {
            if (m_NativeInstance == null)
                return;
            m_NativeInstance->m_Ended = 1;
            m_NativeInstance->m_Playing = 0;
            RaiseStateChanged();
        }

        /// <summary>
        /// The engine's frame: an instance unpaused before it was started waits, paused, until it
        /// is started, and reports that it is ready; a start or pause since the last frame is
        /// reported.
        /// </summary>
        internal void Update()
        {
            if (!Paused && !IsPlaying && !HasEnded)
            {
                m_NativeInstance->m_Paused = 1;
                m_StateChanged = true;
            }
            if (!m_StateChanged)
                return;
            m_StateChanged = false;
            RaiseStateChanged();
        }

        /// <summary>
        /// Goes on at these nodes, jumps followed: the player's nodes become the choices, after the
        /// line said last; else the first node is said and its children are the choices. With
        /// nowhere to go the dialog ends.
        /// </summary>
        private void GoOnAt(List<MDialogNode> nodes)
        {
            List<MDialogNode> next = FollowJumps(nodes, new HashSet<MDialogNode>());
            m_Answers.Clear();
            m_ConsideredNodes.Clear();
            m_DisplayText = next.Count > 0 && !IsPlayerNode(next[0]);
            if (next.Count == 0)
            {
                m_CurrentNode = null;
                m_NativeInstance->m_Ended = 1;
                m_NativeInstance->m_Playing = 0;
                return;
            }
            if (m_DisplayText)
            {
                m_CurrentNode = next[0];
                next = FollowJumps(ChildrenOf(m_CurrentNode), new HashSet<MDialogNode>());
            }
            m_Answers.AddRange(next);
            if (m_CurrentNode != null)
                m_ConsideredNodes.Add(m_CurrentNode.Properties.UUID);
            foreach (MDialogNode answer in m_Answers)
                m_ConsideredNodes.Add(answer.Properties.UUID);
        }

        /// <summary>
        /// Where the dialog goes on from these nodes: a jump goes on at its target or, jumping to
        /// the target's end, at every child of the target. A jump met again leads nowhere.
        /// </summary>
        private static List<MDialogNode> FollowJumps(List<MDialogNode> nodes, HashSet<MDialogNode> followed)
        {
            List<MDialogNode> result = new List<MDialogNode>();
            foreach (MDialogNode node in nodes)
            {
                MNodeJumpProperties jump = node.Properties as MNodeJumpProperties;
                if (jump == null)
                    result.Add(node);
                else if (jump.JumpTarget != null && followed.Add(node))
                    result.AddRange(FollowJumps(jump.TargetPoint == EJumpPoint.NODE_END ? ChildrenOf(jump.JumpTarget) : new List<MDialogNode> { jump.JumpTarget }, followed));
            }
            return result;
        }

        private static List<MDialogNode> ChildrenOf(MDialogNode node)
        {
            List<MDialogNode> children = new List<MDialogNode>();
            node.GetChildNodes(children);
            children.Sort(DialogPluginHelpers.DialogNodeChildSorter);
            return children;
        }

        /// <summary>A node the player says: it hands over on the player's input.</summary>
        private static bool IsPlayerNode(MDialogNode node)
        {
            MDefaultDialogNodeProperties properties = node.Properties as MDefaultDialogNodeProperties;
            return properties != null && properties.TransitionMode == ETransitionMode.MODE_INPUT;
        }

        public int GetCurrentSpeaker()
        {
            MDefaultDialogNodeProperties props = m_CurrentNode != null ? m_CurrentNode.Properties as MDefaultDialogNodeProperties : null;
            return props != null ? props.Speaker : -1;
        }

        public string GetSpeakerText()
        {
            return m_CurrentNode != null ? NodeText(m_CurrentNode) : "";
        }

        /// <summary>What a node says: its text, or the first line of its first tagged text.</summary>
        private static string NodeText(MDialogNode node)
        {
            MSimpleTextNodeProperties simple = node.Properties as MSimpleTextNodeProperties;
            if (simple != null)
                return simple.Text;
            MBaseTaggedNodeProperties tagged = node.Properties as MBaseTaggedNodeProperties;
            if (tagged != null)
                return tagged.TaggedTextCollection.GetFirstText();
            return node.LogicalName;
        }

        public void GetQuestionList(List<string> out_questions)
        {
            foreach (MDialogNode answer in m_Answers)
                out_questions.Add(NodeText(answer));
        }

        public void GetConsideredNodes(List<string> out_uuids)
        {
            out_uuids.AddRange(m_ConsideredNodes);
        }

        public bool EvaluateNode(string uuid)
        {
            return m_ConsideredNodes.Contains(uuid);
        }

        public void SelectAnswer(int index)
        {
            if (!IsPlaying || index < 0 || index >= m_Answers.Count)
                return;
            GoOnAt(ChildrenOf(m_Answers[index]));
            RaiseStateChanged();
        }

        private void RaiseStateChanged()
        {
            EventHandler handler = InstanceStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            m_DisplayText = false;
        }

        public void Dispose()
        {
            if (m_NativeInstance != null)
            {
                DialogInstance.Destroy(m_NativeInstance);
                m_NativeInstance = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
