/*
 * Adds a sub-layer under an owner layer in both the outliner model and the layer manager. Redo
 * repeats Do's steps after the base step, and Undo reverses them before it.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using DortaLor;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.EoCPluginDataModel;
    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    /// <summary>
    /// Undoable command that attaches a sub-layer under a layer, inheriting its hidden and locked
    /// flags; the layer manager keeps the layer until the command is undone.
    /// </summary>
    public sealed class AddNewLayerCommand : Command
    {
        private readonly LayerEntity ownerLayer;
        private readonly SubLayerEntity createdLayer;

        public AddNewLayerCommand(LayerEntity ownerLayer, SubLayerEntity createdLayer) :
            base("Add New Layer", true)
        {
            if (ownerLayer == null) throw new ArgumentNullException("ownerLayer");

            this.ownerLayer = ownerLayer;
            this.createdLayer = createdLayer;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();

            createdLayer.Owner = ownerLayer.Container;
            // A LocalLevelLayerEntity owner registers the new layer under the layer manager's root
            // id rather than its own id. Any other owner uses its own Id as the parent.
            MLayerManager.Instance.EnsureLayerExists((ownerLayer is LocalLevelLayerEntity) ? MLayerManager.Instance.GetRootLayerId() : ownerLayer.Id, createdLayer.Id, createdLayer.Name);
            // The flags are copied only after the layer exists in the manager.
            createdLayer.IsHiddenInScene = ownerLayer.IsHiddenInScene;
            createdLayer.IsLocked = ownerLayer.IsLocked;
        }

        // Executes command at undo

        public override void Undo()
        {
            // Undo clears the owner and resets both flags to false instead of restoring earlier
            // values, then removes the layer from the manager.
            createdLayer.Owner = null;
            createdLayer.IsHiddenInScene = false;
            createdLayer.IsLocked = false;
            MLayerManager.Instance.RemoveLayer(createdLayer.Id);
            
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();

            createdLayer.Owner = ownerLayer.Container;
            MLayerManager.Instance.EnsureLayerExists((ownerLayer is LocalLevelLayerEntity) ? MLayerManager.Instance.GetRootLayerId() : ownerLayer.Id, createdLayer.Id, createdLayer.Name);
            createdLayer.IsHiddenInScene = ownerLayer.IsHiddenInScene;
            createdLayer.IsLocked = ownerLayer.IsLocked;
        }
    }
}
