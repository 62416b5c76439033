using System.Collections.Generic;
using System.Windows;


using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
	public class TransitionChain : Transition
	{
		protected List<string>	m_ChainedAnimations;
		protected double			m_Duration;

		[PropertyFeel("button")]
		[SortedCategory("Settings",2)]
		public List<string>	ChainedAnimations
		{
			get { return m_ChainedAnimations; }
			set 
			{ 
				// This appends rather than replaces. Assigning a list adds its items after the
				// existing ones, and a null m_ChainedAnimations throws.
				m_ChainedAnimations.AddRange(value.GetRange(0, value.Count));
			}
		}

		[SortedCategory("Settings",3)]
		[TrackBarSettings(0.1f, 0.1f, 0.1f)]
		public double Duration
		{
			// There is no setter, so the grid cannot change this value; it changes only through
			// m_Duration.
			get { return m_Duration; }
		}
	}
}
