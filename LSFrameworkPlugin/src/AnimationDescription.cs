/*
 * Holds the settings for one animation, keyed by its simple name: preload, looping, whether
 * looping may be edited, and its layer id. The shorter constructors default looping editing to
 * false and the layer to 0.
 */
namespace DortaLor
{
	public class AnimationDescription
	{
		public string m_SimpleName;
		public bool m_Preload;
		public bool m_Looping;
		public bool m_CanEditLooping;
		public byte m_LayerId;

		public AnimationDescription(string simple, bool preload, bool looping)
		{
			m_SimpleName = simple;
			m_Preload = preload;
			m_Looping = looping;
			m_CanEditLooping = false;
			m_LayerId = 0;
		}

		public AnimationDescription(string simple, bool preload, bool looping, bool canEditLooping)
		{
			m_SimpleName = simple;
			m_Preload = preload;
			m_Looping = looping;
			m_CanEditLooping = canEditLooping;
			m_LayerId = 0;
		}

		public AnimationDescription(string simple, bool preload, bool looping, bool canEditLooping, byte layerId)
		{
			m_SimpleName = simple;
			m_Preload = preload;
			m_Looping = looping;
			m_CanEditLooping = canEditLooping;
			m_LayerId = layerId;
		}
	}
}
