/*
 * Event data carrying the graph item a user clicked in the library list.
 */
using System;
using Genome.DataModel;

namespace Genome.AnimEditor.Controls
{
	partial class LibraryControl
	{
		#region Event Handling
		#region LibraryItemClicked
		public class LibraryItemClickedEventArgs : EventArgs
		{
			#region Properties
			/// <summary>
			/// Null when the clicked list item's data is not a GraphItemDescriptor, as for category
			/// headers.
			/// </summary>
			public GraphItemDescriptor ClickedItem { get; set; }
			#endregion Properties
		}
		#endregion LibraryItemClicked
		#endregion Events
	}
}
