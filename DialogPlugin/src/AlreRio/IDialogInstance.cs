/*
 * Declares a dialog while it is played by the engine: its playback state, the current node and
 * speaker, the question list and the player's choice of answer, with an event raised when that
 * state changes.
 */
using System;
using System.Collections.Generic;

namespace AlreRio
{
    /// <summary>
    /// A running dialog (played through the engine); MDialogInstance implements it.
    /// </summary>
    public interface IDialogInstance
    {
        IDialog Dialog { get; }
        string CurrentNode { get; }
        bool IsPlaying { get; }
        bool Paused { get; set; }
        bool HasEnded { get; }
        bool DisplayText { get; }

        event EventHandler InstanceStateChanged;

        int GetCurrentSpeaker();
        string GetSpeakerText();
        void GetQuestionList(List<string> out_questions);
        void GetConsideredNodes(List<string> out_uuids);
        bool EvaluateNode(string uuid);
        void SelectAnswer(int index);
    }
}
