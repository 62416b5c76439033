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
				// This replaces rather than appends. Assigning a list stores a copy of its items
				// in place of the existing ones.
				m_ChainedAnimations = new List<string>(value);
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
