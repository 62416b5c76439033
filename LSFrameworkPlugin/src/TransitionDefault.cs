using System.Windows;


using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
	public class TransitionDefault : TransitionCross
	{
		/// <summary>
		/// Shows the inherited duration read-only and disabled in the grid.
		/// </summary>
		[PropertyDisable()]
		public double Duration
		{
			get { return m_Duration; }
		}
	}
}
