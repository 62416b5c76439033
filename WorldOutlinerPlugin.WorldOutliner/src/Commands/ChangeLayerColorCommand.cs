/*
 * Undoable change of a layer's overlay colour, swapping two stored colours each time Do, Undo or
 * Redo applies one.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using UiLibrary.Commands;
    using System.Windows.Media;
    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion
    internal class ChangeLayerColorCommand : Command
    {
        private LayerEntity m_Layer;
        private Color m_OldColor;
        private Color m_NewColor;

        public ChangeLayerColorCommand(LayerEntity layer, Color newColor)
            : base("Change color command")
        {
            m_Layer = layer;
            m_NewColor = newColor;
            // The old colour is read at construction, so Undo restores the colour the layer had
            // then, not at Do.
            m_OldColor = layer.OverlayColor;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            Swap();
        }

        // Executes command at undo

        public override void Undo()
        {
            Swap();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            Swap();
        }

        /// <summary>
        /// Example: layer red, new colour blue. Do applies blue and leaves new red and old blue;
        /// Undo applies red and swaps them back.
        /// </summary>
        private void Swap()
        {
            m_Layer.OverlayColor = m_NewColor;
            var appliedColor = m_NewColor;
            m_NewColor = m_OldColor;
            m_OldColor = appliedColor;
        }
    }
}
