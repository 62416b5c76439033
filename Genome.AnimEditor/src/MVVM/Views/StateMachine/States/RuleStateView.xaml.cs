/*
 * Graph item view for rule states; it opts into auto layout and asks its enclosing GraphView to
 * run PerformSpecialLayout once it is initialized.
 */
using GraphLibrary.MVVM.Views.GraphItems;
using BelraLor;
using System;

namespace Genome.AnimEditor.MVVM.Views.StateMachine.States
{
    public sealed class RuleStateView : GraphItemView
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

            // Each new rule state view triggers this after base initialization.
            this.GetParentOfType<GraphLibrary.MVVM.Views.GraphView>().PerformSpecialLayout();
        }
    }
}
