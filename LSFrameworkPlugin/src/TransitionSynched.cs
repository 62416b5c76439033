/*
 * A transition with an editable duration and offset, both shown as track bars under Settings,
 * which the property panel writes back to its dialog.
 */
using System.Windows;


using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
	public class TransitionSynched : Transition
	{
		protected double m_Duration;
		protected double m_Offset;

		[TrackBarSettings(0.1f,0.1f,0.1f)]
		[SortedCategory("Settings",2)]
		public double Duration
		{
			get { return m_Duration; }
			set { m_Duration = value; }
		}

		[TrackBarSettings(0.1f,0.1f,0.1f)]
		[SortedCategory("Settings",3)]
		public double Offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}
	}
}
