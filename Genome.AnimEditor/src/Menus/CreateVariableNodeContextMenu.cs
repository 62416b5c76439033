/*
 * A context menu that offers to create a Get or Set node for one variable at the point where the
 * menu was requested. Initialize, called from the constructor, adds one item for each. A click
 * asks GraphItemDescriptorFactory for the matching descriptor. The node is added through the
 * document only when the current context's graph type is among the contexts the factory allows for
 * that node type. The menu closes when the document's modified status changes and unsubscribes
 * once it is closed.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Genome.AnimEditor.Documents;
using Genome.DataModel.Variables;
using BelraLor;
using UiLibrary.Documents;

#endregion

namespace Genome.AnimEditor.Menus
{
    public sealed class CreateVariableNodeContextMenu : ContextMenuStrip
    {
        private readonly AnimationBlueprintDocument document;
        private readonly Variable variable;
        /// <summary>
        /// Kept from construction and cast to Vector2 as the new node's position.
        /// </summary>
        private Point clickPosition;

        public CreateVariableNodeContextMenu(AnimationBlueprintDocument document, Variable variable, Point clickPosition)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }

            this.document = document;
            this.variable = variable;
            this.clickPosition = clickPosition;

            document.ModifiedStatusChanged += DocumentOnModifiedStatusChanged;
            Closed += OnClosed;

            Initialize();
        }

        /// <summary>
        /// Detaching here releases the document's reference to this menu after it closes.
        /// </summary>
        private void OnClosed(object sender, ToolStripDropDownClosedEventArgs toolStripDropDownClosedEventArgs)
        {
            document.ModifiedStatusChanged -= DocumentOnModifiedStatusChanged;
        }

        private void DocumentOnModifiedStatusChanged(object sender, ModifiedStatusEventArgs modifiedStatusEventArgs) => Close();


        #region Utility Methods

        /// <summary>
        /// Public and unguarded, so a second call appends another pair of items.
        /// </summary>
        public void Initialize()
        {
            Renderer = ContextMenuRenderer.Instance;

            // Add Create Get Node
            ToolStripMenuItem createGetVariableItem = new ToolStripMenuItem(string.Format("Create Get Variable Node for {0}", variable.Name));
            createGetVariableItem.Click += (object sender, EventArgs args) => CreateGetVariableNode();
            Items.Add(createGetVariableItem);

            // Add Create Set Node
            ToolStripMenuItem createSetVariableItem = new ToolStripMenuItem(string.Format("Create Set Variable Node for {0}", variable.Name));
            createSetVariableItem.Click += (object sender, EventArgs args) => CreateSetVariableNode();
            Items.Add(createSetVariableItem);
        }

        private void CreateGetVariableNode()
        {
            DataModel.GraphTypes context = document.AnimationBlueprint.CurrentContext.Type;
           
            // This passes false, and CreateSetVariableNode passes true; that flag is the only
            // difference between the two create methods.
            var descriptor = DataModel.GraphItemDescriptorFactory.GetDescriptorForVariable(variable, false);

            // If the node type does not apply to the current context, the click does nothing and
            // nothing is reported.
            if (DataModel.GraphItemDescriptorFactory.GetApplicableContextsForGraphItem(descriptor.GraphItemType).Contains(context))
            {
                document.AddNewNode(descriptor, (Vector2)clickPosition);
            }
        }

        private void CreateSetVariableNode()
        {
            DataModel.GraphTypes context = document.AnimationBlueprint.CurrentContext.Type;

            var descriptor = DataModel.GraphItemDescriptorFactory.GetDescriptorForVariable(variable, true);

            if (DataModel.GraphItemDescriptorFactory.GetApplicableContextsForGraphItem(descriptor.GraphItemType).Contains(context))
            {
                document.AddNewNode(descriptor, (Vector2)clickPosition);
            }
        }

        #endregion
    }
}
