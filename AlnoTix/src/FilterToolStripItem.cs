using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

namespace AlnoTix
{
	/// <summary>
	/// Button to toggle the enabled state of a filter.
	/// </summary>
	public class FilterToolStripItem : System.Windows.Forms.ToolStripItem
	{
		private EditableObjectFilter m_Filter;

		/// <summary>
		/// Gets the filter associated with this button.
		/// </summary>
		public EditableObjectFilter Filter
		{
			get { return m_Filter; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filter">Filter to toggle the enabled state of.</param>
		public FilterToolStripItem(EditableObjectFilter filter)
		{
			// If storing the filter throws, the finally block disposes the partially built item
			// before the exception leaves the constructor.
			bool success = false;
			try
			{
				m_Filter = filter;
				success = true;
			}
			finally
			{
				if (!success)
					Dispose(true);
			}
		}

		/// <summary>
		/// Setup UI elements.
		/// </summary>
		/// <param name="e">E.</param>
		protected override void OnLayout(LayoutEventArgs e)
		{
			// Display properties are copied from the filter on every layout pass, so changes to
			// the filter's name, description or icon show up at the next layout.
			this.Name = m_Filter.Name;
			this.Text = m_Filter.Description;
			this.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.Image = m_Filter.Icon;
			this.AutoSize = false;
			this.ImageScaling = ToolStripItemImageScaling.None;

			base.OnLayout(e);
		}

		/// <summary>
		/// Respond to clicking the UI element.
		/// </summary>
		/// <param name="e">E.</param>
		protected override void OnClick(EventArgs e)
		{
			// OnClick never calls the base method, so the Click event is not raised for this item.
			Filter.Enabled = !Filter.Enabled;
		}
	}
}
