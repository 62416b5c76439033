/*
 * Base graph view for blueprint documents that mirrors runtime debug state onto the graph's view
 * models. The constructor subscribes to the document instance's NewDebugInfo event. Each report
 * updates connection and state highlighting and socket values, and SetFocusOnGraphView is shared
 * with derived views.
 */
using System.Linq;
using Genome.AnimEditor.Documents;
using Genome.DataModel.StateMachine.States;
using Genome.AnimEditor.MVVM.ViewModels.StateMachine.States;
using GraphLibrary.Views;
using UiLibrary.Documents;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Connections;
using DortaLor;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;

namespace Genome.AnimEditor.Views
{
  public abstract class BaseAnimationBlueprintView : GraphView
  {
    /// <summary>
    /// The cast throws if the document is not a BaseAnimationBlueprintDocument.
    /// </summary>
    protected BaseAnimationBlueprintView(Document document)
      : base(document)
    {
      ((BaseAnimationBlueprintDocument) document).AnimationBlueprintInstance.NewDebugInfo += AnimationBlueprintInstanceOnNewDebugInfo;   
    }

    /// <summary>
    /// While the instance plays, each connection and state socket is switched on or off to match
    /// the reported active ids, and IsActive is assigned only when it changes. Every input and
    /// output socket then takes its current value from the instance. When the instance is not
    /// playing, all highlighting is cleared and socket values are left as they were.
    /// </summary>
    private void AnimationBlueprintInstanceOnNewDebugInfo(object sender, AnimationBlueprintInstance.DebugInfo debugInfo)
    {
      CompoundGraphViewModel compoundGraphViewModel =
        (CompoundGraphViewModel) CompoundGraphViewHost.CompoundGraphView.DataContext;

      // Dictionaries keyed by id give constant-time lookups; ToDictionary throws if an id is
      // repeated in either list.
      var activeConnections = debugInfo.ActiveLinkIds.ToDictionary(item => item, item => item);
      var activeGraphItems = debugInfo.ActiveNodeIds.ToDictionary(item => item, item => item);

      AnimationBlueprintInstance blueprintInstance = (AnimationBlueprintInstance) sender;
      if (blueprintInstance.IsPlaying())
      {
        foreach (ConnectionViewModel connection in compoundGraphViewModel.GraphViewModel.Connections)
        {
          if (connection.IsActive && !activeConnections.ContainsKey(connection.Model.Id))
          {
            connection.IsActive = false;
          }
          else if (!connection.IsActive && activeConnections.ContainsKey(connection.Model.Id))
          {
            connection.IsActive = true;
          }
        }
        foreach (StateViewModel state in
          compoundGraphViewModel.GraphViewModel.GraphItems.OfType<StateViewModel>())
        {
          if (state.Socket.IsActive && !activeGraphItems.ContainsKey(((State) state.GraphItemModel).Id))
          {
            state.Socket.IsActive = false;
          }
          else if (!state.Socket.IsActive && activeGraphItems.ContainsKey(((State) state.GraphItemModel).Id))
          {
            state.Socket.IsActive = true;
          }
        }
        foreach (GraphItemViewModel graphItemViewModel in compoundGraphViewModel.GraphViewModel.GraphItems)
        {
          // Union also drops any socket view model that appears in both lists, so each socket is
          // updated once.
          graphItemViewModel.InputSockets.Union(graphItemViewModel.OutputSockets.Cast<SocketViewModel>()).ToList().ForEach(socketViewModel => 
          {
            socketViewModel.CurrentValue = blueprintInstance.GetSocketValue(socketViewModel.SocketModel.Id);
          });
        }
      }
      else
      {
        foreach (ConnectionViewModel connection in compoundGraphViewModel.GraphViewModel.Connections)
        {
          connection.IsActive = false;
        }
        foreach (StateViewModel state in
          compoundGraphViewModel.GraphViewModel.GraphItems.OfType<StateViewModel>())
        {
          state.Socket.IsActive = false;
        }
      }
    }

    public void SetFocusOnGraphView()
    {
      CompoundGraphViewHost.CompoundGraphView.GraphView.Focus();
    }
  }
}
