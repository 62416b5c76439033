/*
 * A transition with one editable duration, shown as a track bar under Settings.
 */
using System.Windows;


using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
	public class TransitionCross : Transition
	{
		protected double m_Duration;

		[TrackBarSettings(0.1f, 0.1f, 0.1f)]
		[SortedCategory("Settings",2)]
		public double Duration
		{
			get { return m_Duration; }
			set { m_Duration = value; }
		}
	}
}
