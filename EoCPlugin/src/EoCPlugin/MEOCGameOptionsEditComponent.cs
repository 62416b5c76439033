/*
 * Fills the dialog editor's game options panel from a node. It first unsubscribes from the
 * previously shown node's data and clears every entry panel. For EoC game data it then adds one
 * panel per look-at, animation and instrument sound, plus one music origin panel, and subscribes
 * to the new data's change events.
 */
using System.Collections.Generic;

namespace EoCPlugin
{
	public partial class MEOCGameOptionsEditComponent
	{
		/// <summary>
		/// Shows the game data of a node (sound event, look-ats, animations, music) and follows its
		/// changes; a node without EoC game data leaves the view empty.
		/// </summary>
		public override void InitComponentForNode(AlreRio.MDialogNode node)
		{
			// Unsubscribing first stops changes to the earlier node from reaching this view once
			// it is replaced.
			if (m_SrcNode != null && m_SrcNode.Properties != null && m_SrcNode.Properties.GameData != null)
			{
				m_SrcNode.Properties.GameData.DialogPropertyChanged -= OnDataPropertyChanged;
			}
			m_SrcNode = null;
			m_LookAtEntries.Controls.Clear();
			m_AnimationEntries.Controls.Clear();
			m_MusicInstrumentSoundEntries.Controls.Clear();
			m_MusicOrigin.Controls.Clear();
			m_SoundEvent.Text = "";

			MEoCGameData data = node != null && node.Properties != null ? node.Properties.GameData as MEoCGameData : null;
			if (data != null)
			{
				m_SoundEvent.Text = data.SoundEvent;
				// Without a parent dialog, the panels are given an empty speaker list.
				List<AlreRio.MSpeakerList> speakers = node.Properties.ParentDialog != null ? node.Properties.ParentDialog.SpeakerList : new List<AlreRio.MSpeakerList>();
				foreach (MLookAt look in data.LookAtCollection.Speakers)
				{
					MLookAtPanel lookPanel = new MLookAtPanel();
					lookPanel.Speakers = speakers;
					lookPanel.LookAt = look;
					AddLookAtEntry(lookPanel);
				}
				foreach (MDialogNodeAnimation anim in data.AnimationCollection.Animations)
				{
					MDialogNodeAnimationPanel animPanel = new MDialogNodeAnimationPanel();
					// Each animation panel gets its own copy of the speaker list, while all
					// look-at panels share one list.
					animPanel.Speakers = new List<AlreRio.MSpeakerList>(speakers);
					animPanel.Animation = anim;
					AddAnimationEntry(animPanel);
				}
				foreach (KeyValuePair<EMusicInstrument, string> sound in data.MusicInstrumentSounds.GetInstrumentSounds())
				{
					AddMusicInstrumentSoundEntry(new MMusicInstrumentSoundPanel(sound.Key, sound.Value));
				}
				MMusicOriginSoundPanel originPanel = new MMusicOriginSoundPanel();
				originPanel.OriginSound = data.MusicOriginSounds;
				AddMusicOriginEntry(originPanel);
				// m_SrcNode is set only when the node has EoC game data, so the next call
				// unsubscribes only where a subscription was made.
				m_SrcNode = node;
				data.DialogPropertyChanged += OnDataPropertyChanged;
			}
			UpdateAnimationGroupSize();
		}
	}
}
