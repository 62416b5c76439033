/*
 * Reads and writes a dialog node's game data directly in the native block returned by
 * Module1.GetNodeGameData. On a node with no block, reads give defaults: empty text, 0, or -1 for
 * the camera target. The string fields share GetText and SetText, chosen by a field number, and
 * the numeric fields and music origin sounds follow the same check-raise-write pattern inline.
 * SetNativeLookAts and SetNativeAnimations store collections as their text form without raising
 * events or checking the dialog.
 */
using System.ComponentModel;

namespace EoCPlugin
{
	/// <summary>
	/// The game's data on a dialog node (sound, emotion, camera, look-ats, animations, music),
	/// kept in the node's native game data block. A write goes through only while the node sits in
	/// a dialog and the value differs; listeners get the change before the write.
	/// </summary>
	public partial class MEoCGameData : AlreRio.IGameDataObject
	{
		[Browsable(false)]
		public override unsafe LSDialogs.DialogNode* ParentNode
		{
			get { return m_ParentNode; }
			set { m_ParentNode = value; }
		}

		private unsafe eoc.DialogGameData* NativeData
		{
			// The block is looked up again on every access, so a new ParentNode takes effect at
			// once; a null ParentNode gives no block.
			get { return m_ParentNode != null ? (eoc.DialogGameData*)Module1.GetNodeGameData(m_ParentNode) : null; }
		}

		private unsafe bool CanWrite
		{
			get { return NativeData != null && Module1.GetNodeDialog(m_ParentNode) != null; }
		}

		private unsafe string GetText(int field)
		{
			eoc.DialogGameData* data = NativeData;
			if (data == null)
				return "";
			// Field numbers are 0 for the sound event, 1 for the custom movie, 2 for AI personas
			// and 3 for look-ats; any other number reads the animations.
			switch (field)
			{
				case 0: return eoc.DialogGameData.Get(&data->m_SoundEvent);
				case 1: return eoc.DialogGameData.Get(&data->m_CustomMovie);
				case 2: return eoc.DialogGameData.Get(&data->m_AIPersonas);
				case 3: return eoc.DialogGameData.Get(&data->m_LookAts);
				default: return eoc.DialogGameData.Get(&data->m_Animations);
			}
		}

		private unsafe void SetText(int field, string name, string value)
		{
			string old = GetText(field);
			// A null value counts as an empty string, so clearing an already empty field raises
			// nothing, while the event for a real change still carries null as the new value.
			if (!CanWrite || old == (value ?? ""))
				return;
			raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs(name, old, value));
			eoc.DialogGameData* data = NativeData;
			switch (field)
			{
				case 0: eoc.DialogGameData.Set(&data->m_SoundEvent, value); break;
				case 1: eoc.DialogGameData.Set(&data->m_CustomMovie, value); break;
				case 2: eoc.DialogGameData.Set(&data->m_AIPersonas, value); break;
				case 3: eoc.DialogGameData.Set(&data->m_LookAts, value); break;
				default: eoc.DialogGameData.Set(&data->m_Animations, value); break;
			}
		}

		[Category("Sound"), Description("The sound event played with this node.")]
		public string SoundEvent
		{
			get { return GetText(0); }
			set { SetText(0, "SoundEvent", value); }
		}

		[Category("Cinematics"), Description("The movie played with this node.")]
		public string CustomMovie
		{
			get { return GetText(1); }
			set { SetText(1, "CustomMovie", value); }
		}

		[Category("AI"), Description("The AI personas this node is meant for.")]
		public string AIPersonas
		{
			get { return GetText(2); }
			set { SetText(2, "AIPersonas", value); }
		}

		[Category("Cinematics"), TypeConverter(typeof(MEmotionTypeConverter))]
		public unsafe int Emotion
		{
			get { return NativeData != null ? NativeData->m_Emotion : 0; }
			set
			{
				if (CanWrite && value != Emotion)
				{
					// The old value in the event is read before the write, so listeners receive
					// both the old and the new value.
					raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("Emotion", Emotion, value));
					NativeData->m_Emotion = value;
				}
			}
		}

		[Category("Timing"), Description("Seconds waited after this node on top of its own time.")]
		public unsafe float ExtraWaitTime
		{
			get { return NativeData != null ? NativeData->m_ExtraWaitTime : 0f; }
			set
			{
				if (CanWrite && value != ExtraWaitTime)
				{
					raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("ExtraWaitTime", ExtraWaitTime, value));
					NativeData->m_ExtraWaitTime = value;
				}
			}
		}

		[Category("Cinematics"), Description("The speaker slot the camera looks at (-1 = none)."), TypeConverter(typeof(AlreRio.MSpeakerTypeConverter))]
		public unsafe int CameraTarget
		{
			get { return NativeData != null ? NativeData->m_CameraTarget : -1; }
			set
			{
				if (CanWrite && value != CameraTarget)
				{
					raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("CameraTarget", CameraTarget, value));
					NativeData->m_CameraTarget = value;
				}
			}
		}

		[Browsable(false)]
		public unsafe MMusicOriginSounds MusicOriginSounds
		{
			get
			{
				// A new object is built on every read, so changing its fields does not touch the
				// node; the whole value has to be assigned back to store it.
				MMusicOriginSounds sounds = new MMusicOriginSounds();
				eoc.DialogGameData* data = NativeData;
				if (data != null)
				{
					sounds.m_Theme = (EMusicOriginTheme)data->m_OriginTheme;
					sounds.m_Origin = (EMusicOrigin)data->m_Origin;
					sounds.m_AddInstrument = data->m_AddInstrument != 0;
				}
				return sounds;
			}
			set
			{
				// The comparison uses MMusicOriginSounds.Equals against a freshly read copy of the
				// native values.
				if (!CanWrite || value.Equals(MusicOriginSounds))
					return;
				raise_DialogPropertyChanged(this, new AlreRio.DialogPropertyChangedEventArgs("MusicOriginSounds", MusicOriginSounds, value));
				NativeData->m_OriginTheme = (int)value.m_Theme;
				NativeData->m_Origin = (int)value.m_Origin;
				NativeData->m_AddInstrument = (byte)(value.m_AddInstrument ? 1 : 0);
			}
		}

		protected unsafe void SetNativeLookAts(MLookAtCollection lookAts)
		{
			// Unlike the property setters, this writes without the dialog check and without
			// raising an event.
			if (NativeData != null)
				eoc.DialogGameData.Set(&NativeData->m_LookAts, lookAts.ToString());
		}

		protected unsafe void SetNativeAnimations(MDialogNodeAnimationCollection animations)
		{
			if (NativeData != null)
				eoc.DialogGameData.Set(&NativeData->m_Animations, animations.ToString());
		}

		public override int GetHashCode()
		{
			// The hash depends only on the sound event text, so it changes whenever the native
			// sound event changes.
			return SoundEvent.GetHashCode();
		}
	}
}
