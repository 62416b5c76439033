/*
 * Connection view for state-machine transitions. It reports SupportsAutoLayout, so
 * StateMachineGraphLayoutManager places it, and it asks its enclosing GraphView to run
 * PerformSpecialLayout after initialization.
 */
using GraphLibrary.MVVM.Views.Connections;
using BelraLor;
using System;
using System.Windows;

namespace Genome.AnimEditor.MVVM.Views.StateMachine.Transitions
{
    public sealed class TransitionView : ConnectionView
    {
        public override bool SupportsAutoLayout
        {
            get
            {
                return true;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.GetParentOfType<GraphLibrary.MVVM.Views.GraphView>().PerformSpecialLayout();
        }
    }
}
