using System;
using System.Collections.Generic;
using LSDialogs;

namespace AlreRio
{
    /// <summary>
    /// Managed side of a running dialog: wraps the engine's DialogInstance and walks the dialog's
    /// nodes as the player answers (start at the first root node, an answer moves to that child).
    /// </summary>
    public unsafe class MDialogInstance : IDialogInstance, IDisposable
    {
        private DialogInstance* m_NativeInstance;
        private readonly IDialog m_Dialog;
        private MDialogNode m_CurrentNode;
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

        public bool DisplayText
        {
            get { return m_CurrentNode != null; }
        }

        /// <summary>Starts (or resumes) the instance; a fresh start begins at the first root node.</summary>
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
                MoveTo(roots.Count > 0 ? roots[0] : null);
            }
            m_NativeInstance->m_Paused = 0;
            RaiseStateChanged();
        }

        internal void Pause()
        {
            if (m_NativeInstance == null)
                return;
            m_NativeInstance->m_Paused = 1;
            RaiseStateChanged();
        }

        internal void Stop()
        {
            if (m_NativeInstance == null)
                return;
            m_NativeInstance->m_Ended = 1;
            m_NativeInstance->m_Playing = 0;
            RaiseStateChanged();
        }

        private void MoveTo(MDialogNode node)
        {
            m_CurrentNode = node;
            m_Answers.Clear();
            m_ConsideredNodes.Clear();
            if (node == null)
            {
                m_NativeInstance->m_Ended = 1;
                m_NativeInstance->m_Playing = 0;
                return;
            }
            m_ConsideredNodes.Add(node.Properties.UUID);
            node.GetChildNodes(m_Answers);
            m_Answers.Sort(DialogPluginHelpers.DialogNodeChildSorter);
            foreach (MDialogNode answer in m_Answers)
                m_ConsideredNodes.Add(answer.Properties.UUID);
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
            MDialogNode answer = m_Answers[index];
            List<MDialogNode> next = new List<MDialogNode>();
            answer.GetChildNodes(next);
            next.Sort(DialogPluginHelpers.DialogNodeChildSorter);
            MoveTo(next.Count > 0 ? next[0] : null);
            RaiseStateChanged();
        }

        private void RaiseStateChanged()
        {
            EventHandler handler = InstanceStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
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
