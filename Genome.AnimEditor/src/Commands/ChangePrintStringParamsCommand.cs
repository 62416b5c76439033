/*
 * Rebuilds a PrintStringNode's string parameter sockets from the placeholders in a format string,
 * as an undoable command. Do saves the current sockets, creates one new socket per placeholder
 * index and swaps them in. Undo clears the node and restores the saved sockets, and Redo installs
 * the same new sockets again.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.EventGraph.Nodes;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class ChangePrintStringParamsCommand : Command
	{
		private readonly PrintStringNode printNode;
		private string defaultValue;
		private List<StringInputSocket> oldParams;
		private List<StringInputSocket> newParams;

		public ChangePrintStringParamsCommand(PrintStringNode printNode, string defaultValue) : base(string.Format("Change {0} paramList", printNode.Name))
		{
			if (printNode == null)
			{
				throw new ArgumentNullException("printNode");
			}
			this.printNode = printNode;
			this.defaultValue = defaultValue;
		}

		#region Methods

		public override void Do()
		{
			base.Do();

			PrepareRemove();
			CreateNewSockets();

			RemoveCurrentSockets();
			AddNewSockets();
			printNode.UpdateInputSockets();
		}

		public override void Undo()
		{
			RemoveCurrentSockets();
			RestoreOldSockets();
			base.Undo();
			printNode.UpdateInputSockets();
		}

		public override void Redo()
		{
			base.Redo();

			RemoveCurrentSockets();
			AddNewSockets();
			printNode.UpdateInputSockets();
		}

		private void PrepareRemove()
		{
			oldParams = new List<StringInputSocket>();
			// Copied before RemoveCurrentSockets clears printNode.Params, so the saved sockets
			// survive the clear.
			oldParams.AddRange(printNode.Params);
		}

		private void CreateNewSockets()
		{
			newParams = new List<StringInputSocket>();

			if (defaultValue.Length > 0)
			{
				// count is the highest placeholder index, so sockets are made for 0 through count.
				// "x {0} y {2}" gives 3 sockets, while no placeholder gives -1 and no sockets.
				int count = StringParameterCount(defaultValue);
				if ( count >= 0 )
				{
					for ( int index = 0; index <= count; ++index )
					{
						StringInputSocket newParamSocket = new StringInputSocket(string.Format("PrintStringNodeParamSocket {0}", index ) ) { Id = Guid.NewGuid() };
						newParams.Add(newParamSocket);
					}
				}
			}
		}

		private void AddNewSockets()
		{
			if (newParams.Count > 0)
			{
				printNode.Params.AddRange(newParams);
				// Params was cleared just before, so this loop only touches the new sockets.
				foreach (StringInputSocket param in printNode.Params)
				{
					param.Owner = printNode;
				}
			}
		}

		private void RemoveCurrentSockets()
		{
			foreach (StringInputSocket param in printNode.Params)
			{
				param.Owner = null;
			}
			printNode.Params.Clear();
		}

		private void RestoreOldSockets()
		{
			if (oldParams.Count > 0)
			{
				printNode.Params.AddRange(oldParams);
				foreach (StringInputSocket param in printNode.Params)
				{
					param.Owner = printNode;
				}
			}
		}

		private int StringParameterCount( string value )
		{
			// Matches a brace, one digit and a brace, so only indices 0 to 9 are seen and "{10}"
			// is skipped. GetNumericValue reads the digit at position 1.
			Match m = Regex.Match(value, @"{\d}");
			int maxValue = -1;
			for (; m.Success; m = m.NextMatch())
			{
				if (maxValue < char.GetNumericValue(m.Value, 1))
				{
					maxValue = (int)char.GetNumericValue(m.Value, 1);
				}
			}
			return maxValue;
		}
		#endregion
	}
}
