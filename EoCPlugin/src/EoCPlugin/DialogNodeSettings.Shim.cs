/*
 * Exposes a dialog node's game-specific settings (look-ats, animations, music instrument sounds
 * and related values) as managed properties backed by a native dialog node reached through
 * m_ParentNode. Getters read or parse the native data on each access. Setters write back only when
 * the node and its game data exist and the value really changes, and they raise
 * DialogPropertyChanged with the old and new values before the native write. EvaluateStructure
 * reports validation problems as one string, OnSpeakerSetUpdated rewrites every stored speaker
 * index after the speaker list changes, and UsesSpeaker tells whether any setting still refers to
 * a given slot.
 */
using System;

namespace EoCPlugin
{
	[global::System.Serializable]
	public partial class MEoCGameData : AlreRio.MGameDataObject, IDisposable
	{
		/// <summary>
		/// The synchronized add and remove accessors of DialogPropertyChanged combine handlers into
		/// this field; it is not serialized, so a deserialized instance starts with no subscribers.
		/// </summary>
		[global::System.NonSerialized]
		private AlreRio.DialogPropertyChangedEventHandler m_DialogPropertyChanged;

		/// <summary>
		/// Native node whose game data the properties read and write; while it is null the look-at
		/// and animation setters do nothing and MusicInstrumentSounds reads as an empty collection.
		/// </summary>
		[global::System.NonSerialized]
		protected unsafe LSDialogs.DialogNode* m_ParentNode;

		[global::System.NonSerialized]
		protected AlreRio.MDialogNode m_ManagedParentNode;

		/// <summary>
		/// Both parent links start null here, so an instance made by Clone is not attached to any
		/// node.
		/// </summary>
		protected unsafe MEoCGameData(MEoCGameData src)
		{
			m_ParentNode = null;
			m_ManagedParentNode = null;
		}

		public unsafe MEoCGameData()
		{
			m_ParentNode = null;
			m_ManagedParentNode = null;
		}

		private void ReleaseManaged()
		{
		}

		/// <summary>
		/// Collects every problem as a semicolon-separated message, with an empty string meaning
		/// none; e.g. an out-of-range Emotion plus two animations for speaker 1 give "Invalid
		/// Emotion!;Animation set multiple times for same speaker". The duplicate message is added
		/// once per repeat, so three animations for one speaker add it twice.
		/// </summary>
		public virtual unsafe string EvaluateStructure()
		{
			string text = "";
			// Emotion values from MEmotionTypeConverter.EmotionCount upward are outside the known
			// range.
			if (Emotion >= MEmotionTypeConverter.EmotionCount)
			{
				if (text.Length != 0)
				{
					text += ";";
				}
				text += "Invalid Emotion!";
			}
			Module1.UpdateDialog(Module1.GetNodeDialog(m_ParentNode));
			// HashSet.Add returns false for a speaker already seen, which is how a duplicate is
			// detected.
			global::System.Collections.Generic.HashSet<int> hashSet = new global::System.Collections.Generic.HashSet<int>();
			foreach (MDialogNodeAnimation animation in AnimationCollection.Animations)
			{
				if (!hashSet.Add(animation.Speaker))
				{
					if (text.Length != 0)
					{
						text += ";";
					}
					text += "Animation set multiple times for same speaker";
				}
			}
			return text;
		}

		[global::System.ComponentModel.Browsable(false)]
		public unsafe MLookAtCollection LookAtCollection
		{
			get
			{
				// Parsed from GetText(3) on every read; to change the stored value, assign a new
				// collection so the setter writes it to the native node.
				return MLookAtCollection.Parse(GetText(3));
			}
			set
			{
				// The write happens only when the node, its game data and its dialog are all
				// present and the value differs from the current one; otherwise the assignment is
				// dropped and no event is raised.
				if (m_ParentNode != null && Module1.GetNodeGameData(m_ParentNode) != null && !value.Equals(LookAtCollection) && Module1.GetNodeDialog(m_ParentNode) != null)
				{
					// Raised before the native write, so the old value passed is still the current
					// one; handlers get value.Clone() rather than the caller's object.
					raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("LookAtCollection", LookAtCollection, value.Clone()));
					SetNativeLookAts(value);
				}
			}
		}

		[global::System.ComponentModel.Browsable(false)]
		public unsafe MDialogNodeAnimationCollection AnimationCollection
		{
			get
			{
				return MDialogNodeAnimationCollection.Parse(GetText(4));
			}
			set
			{
				// Same guard and order as LookAtCollection: raise with the old value and a clone,
				// then write natively.
				if (m_ParentNode != null && Module1.GetNodeGameData(m_ParentNode) != null && !value.Equals(AnimationCollection) && Module1.GetNodeDialog(m_ParentNode) != null)
				{
					raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("AnimationCollection", AnimationCollection, value.Clone()));
					SetNativeAnimations(value);
				}
			}
		}

		[global::System.ComponentModel.Browsable(false)]
		public virtual AlreRio.MDialogNode ManagedParentNode
		{
			get
			{
				return m_ManagedParentNode;
			}
			set
			{
				m_ManagedParentNode = value;
			}
		}

		[global::System.ComponentModel.Browsable(false)]
		public unsafe MMusicInstrumentSoundCollection MusicInstrumentSounds
		{
			get
			{
				// Starts empty; without a node or game data the empty collection is what the
				// getter returns.
				MMusicInstrumentSoundCollection mMusicInstrumentSoundCollection = new MMusicInstrumentSoundCollection();
				if (m_ParentNode != null && Module1.GetNodeGameData(m_ParentNode) != null)
				{
					eoc.DialogGameData* gameData = (eoc.DialogGameData*)Module1.GetNodeGameData(m_ParentNode);
					// Reads four instruments by casting 0 to 3 to eoc.EMusicInstrument and maps
					// each to its managed enum key.
					for (int i = 0; i < 4; i++)
					{
						mMusicInstrumentSoundCollection.SetAt(MusicInstrumentManager.GetManagedEnum((eoc.EMusicInstrument)i), new string(Module1.GetStringData(Module1.GetMusicInstrumentSound(gameData, (eoc.EMusicInstrument)i))));
					}
					return mMusicInstrumentSoundCollection;
				}
				return mMusicInstrumentSoundCollection;
			}
			set
			{
				// Writes one sound per instrument; raises the change once when any differs.
				if (!CanWrite || value.Equals(MusicInstrumentSounds))
				{
					return;
				}
				// Unlike the other setters, value itself rather than a clone goes into the event,
				// which is raised before the loop writes each instrument's sound into NativeData.
				raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("MusicInstrumentSounds", MusicInstrumentSounds, value));
				foreach (var pair in value.GetInstrumentSounds())
				{
					eoc.DialogGameData.Set(Module1.GetMusicInstrumentSound(NativeData, MusicInstrumentManager.GetNativeEnum(pair.Key)), pair.Value);
				}
			}
		}

		public virtual object Clone()
		{
			return new MEoCGameData(this);
		}

		/// <summary>
		/// Two instances are equal when all ten compared settings match, including both music sound
		/// collections; the parent links are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			MEoCGameData mEoCGameData = obj as MEoCGameData;
			if (mEoCGameData == null)
			{
				return false;
			}
			if (SoundEvent.Equals(mEoCGameData.SoundEvent) && AIPersonas.Equals(mEoCGameData.AIPersonas) && Emotion.Equals(mEoCGameData.Emotion) && CustomMovie.Equals(mEoCGameData.CustomMovie) && ExtraWaitTime.Equals(mEoCGameData.ExtraWaitTime) && CameraTarget.Equals(mEoCGameData.CameraTarget) && LookAtCollection.Equals(mEoCGameData.LookAtCollection) && AnimationCollection.Equals(mEoCGameData.AnimationCollection) && MusicInstrumentSounds.Equals(mEoCGameData.MusicInstrumentSounds))
			{
				return MusicOriginSounds.Equals(mEoCGameData.MusicOriginSounds);
			}
			return false;
		}

		public virtual event AlreRio.DialogPropertyChangedEventHandler DialogPropertyChanged
		{
			// Synchronized makes add and remove lock on the instance, so concurrent subscriptions
			// do not overwrite each other's handlers.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_DialogPropertyChanged = (AlreRio.DialogPropertyChangedEventHandler)global::System.Delegate.Combine(m_DialogPropertyChanged, value);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_DialogPropertyChanged = (AlreRio.DialogPropertyChangedEventHandler)global::System.Delegate.Remove(m_DialogPropertyChanged, value);
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_DialogPropertyChanged(object sender, AlreRio.DialogPropertyChangedEventArgs e)
		{
			// Copying to a local first means a handler removed on another thread between the null
			// check and the call cannot cause a null invocation.
			AlreRio.DialogPropertyChangedEventHandler dialogPropertyChangedEventHandler = m_DialogPropertyChanged;
			if (dialogPropertyChangedEventHandler != null)
			{
				dialogPropertyChangedEventHandler(sender, e);
			}
		}

		/// <summary>
		/// Rewrites each speaker slot index stored in this node after the speaker list changes,
		/// using RemapSpeakerIndex with the new, old and replacement lists. Look-ats and animations
		/// are written through SetNativeLookAts and SetNativeAnimations, skipping the property
		/// setters' guard. The events are therefore raised here by hand, with the already-updated
		/// value as both old and new.
		/// </summary>
		public virtual void OnSpeakerSetUpdated(global::System.Collections.Generic.List<AlreRio.MSpeakerList> oldSpeakers, global::System.Collections.Generic.List<AlreRio.MSpeakerList> newSpeakers, global::System.Collections.Generic.Dictionary<AlreRio.MSpeakerList, AlreRio.MSpeakerList> replaceBy)
		{
			MLookAtCollection mLookAtCollection = LookAtCollection.Clone();
			global::System.Collections.Generic.List<MLookAt> lookAts = new global::System.Collections.Generic.List<MLookAt>();
			foreach (MLookAt lookAt in mLookAtCollection.Speakers)
			{
				MLookAt speaker = lookAt;
				// Source and target are remapped separately, since one look-at can name two
				// different speakers.
				speaker.m_Source = AlreRio.MSpeakerList.RemapSpeakerIndex(speaker.m_Source, newSpeakers, oldSpeakers, replaceBy);
				speaker.m_Target = AlreRio.MSpeakerList.RemapSpeakerIndex(speaker.m_Target, newSpeakers, oldSpeakers, replaceBy);
				lookAts.Add(speaker);
			}
			mLookAtCollection.Speakers = lookAts;
			SetNativeLookAts(mLookAtCollection);
			raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("LookAtCollection", LookAtCollection, LookAtCollection));
			MDialogNodeAnimationCollection mDialogNodeAnimationCollection = AnimationCollection.Clone();
			global::System.Collections.Generic.List<MDialogNodeAnimation> animations = new global::System.Collections.Generic.List<MDialogNodeAnimation>();
			foreach (MDialogNodeAnimation nodeAnimation in mDialogNodeAnimationCollection.Animations)
			{
				MDialogNodeAnimation animation = nodeAnimation;
				animation.Speaker = AlreRio.MSpeakerList.RemapSpeakerIndex(animation.Speaker, newSpeakers, oldSpeakers, replaceBy);
				animations.Add(animation);
			}
			mDialogNodeAnimationCollection.Animations = animations;
			SetNativeAnimations(mDialogNodeAnimationCollection);
			raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("AnimationCollection", AnimationCollection, AnimationCollection));
			// CameraTarget is assigned through its own setter, and the change event is then raised
			// here with the remapped value.
			CameraTarget = AlreRio.MSpeakerList.RemapSpeakerIndex(CameraTarget, newSpeakers, oldSpeakers, replaceBy);
			raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("CameraTarget", CameraTarget, CameraTarget));
		}

		/// <summary>
		/// Compares m_SpeakerSlotIndex against look-at sources and targets, animation speakers and
		/// the camera target, returning true at the first match.
		/// </summary>
		public virtual bool UsesSpeaker(AlreRio.MSpeakerList speaker)
		{
			foreach (MLookAt speaker2 in LookAtCollection.Speakers)
			{
				int speakerSlotIndex = speaker.m_SpeakerSlotIndex;
				if (speaker2.m_Source == speakerSlotIndex || speaker2.m_Target == speakerSlotIndex)
				{
					return true;
				}
			}
			foreach (MDialogNodeAnimation animation in AnimationCollection.Animations)
			{
				if (animation.Speaker == speaker.m_SpeakerSlotIndex)
				{
					return true;
				}
			}
			return CameraTarget == speaker.m_SpeakerSlotIndex;
		}

		/// <summary>
		/// Dispose() passes true, so managed resources go through ReleaseManaged, then finalization
		/// is suppressed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseManaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
