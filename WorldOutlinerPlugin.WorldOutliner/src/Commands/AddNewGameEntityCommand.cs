/*
 * Undoable command that adds a game entity under an owning outliner entity and keeps a framework
 * game object in step with it. Do and Redo run AddGameEntity after the base step, and Undo runs
 * DeleteGameEntity before it. Adding copies the owner's container and flags, creates and registers
 * a framework object through a nested CommandService command when none is referenced yet, then
 * assigns layers taken from the owner chain. Deleting reverses this through a nested delete
 * command.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin;
    using WorldOutlinerPlugin.AlnoTixDataModel;

    using BelraLor;
    using DortaLor;
    using AlnoTix;

    using Command = UiLibrary.Commands.Command;
    using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

    #endregion

    public sealed class AddNewGameEntityCommand : Command
    {
        private Entity owner;
        private GameEntity newEntity;

        public AddNewGameEntityCommand(Entity owner, GameEntity newEntity) :
            base(string.Format("Add {0} {1}", newEntity.Name, newEntity.UserFriendlyTypeName), true)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            if (newEntity == null) throw new ArgumentNullException("newEntity");

            this.owner = owner;
            this.newEntity = newEntity;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            AddGameEntity();
        }

        // Executes command at undo

        public override void Undo()
        {
            DeleteGameEntity();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            AddGameEntity();
        }

        // Creates game entity and adds it to the parent
        private void AddGameEntity()
        {
            // The owner's container and its hidden and locked flags are copied before any
            // framework object exists.
            newEntity.Owner = owner.Container;
            newEntity.IsHiddenInScene = owner.IsHiddenInScene;
            newEntity.IsLocked = owner.IsLocked;

            // Create the game object
            if (newEntity.ReferencedEntity == null)
            {
                // Without a CommandService, no framework object is created here.
                var service = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
                if (service != null)
                {
                    var createCmd = new CreateCommand();
                    service.StartCommand(createCmd);
                    var newOp = new EntityNewOperation();
                    service.AddOperationToCurrentCommand(newOp);
                    // Commands stay blocked while the object is created and added as a template.
                    // They are unblocked before the object is given to the operation.
                    service.BlockCommands();
                    var gameObject = newEntity.CreateFrameworkEntity();
                    MLayerManager.Instance.AddTemplate((gameObject as MGameObjectTemplate));
                    service.UnBlockCommands();
                    newOp.SetEntity(gameObject);
                    service.StopCommand();
                }
            }

            // Assign the game object to a layer
            if (newEntity.ReferencedEntity != null)
            {
                // Collects ids up the OwnerEntity chain, stopping at the first entity without a
                // grandparent, then reverses the list. Example: owner A under B under C under D,
                // with D unowned, gives [B, A].
                var layerChain = new List<Guid>();
                var parent = owner;
                while (parent != null)
                {
                    if (parent.OwnerEntity != null && parent.OwnerEntity.OwnerEntity != null)
                    {
                        layerChain.Add(parent.Id);
                        parent = parent.OwnerEntity;
                    }
                    else
                    {
                        parent = null;
                    }
                }
                layerChain.Reverse();
                MLayerManager.Instance.SetLayersForTemplate(newEntity.ReferencedEntity as MGameObjectTemplate, layerChain);

                // The owner is unhidden only after a layer assignment. The new entity already
                // copied the owner's hidden flag earlier.
                if (owner.IsHiddenInScene)
                {
                    owner.IsHiddenInScene = false;
                }
            }
        }

        // Deletes game object and removes it from the parent

        private void DeleteGameEntity()
        {
            // Runs while the owner link and the referenced object still exist.
            newEntity.SaveFromFrameworkEntity();
            newEntity.Owner = null;

            var deletedEntity = newEntity.ReferencedEntity;
            var service = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            if (service != null && deletedEntity != null && deletedEntity.CanBeDeleted() )
            {
                // An object not open in version control is checked out synchronously before
                // deletion.
                if (deletedEntity.VersionControlStatus != FileStatus.Open)
                {
                    ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()
                        .GetPlugin<IVersionControlPlugin>().CheckOutEntitiesSync(new[] { deletedEntity });
                }

                service.StartCommand(new DeleteCommand());
                service.AddOperationToCurrentCommand(new EntityDeleteOperation(deletedEntity));
                // If the controller refuses the delete, the delete operation is dropped, but the
                // template is still removed from the layer manager.
                if (!deletedEntity.Controller.Delete(deletedEntity.GUID))
                {
                    service.DeleteLastAddedOperation();
                }
                MLayerManager.Instance.RemoveTemplate((deletedEntity as MGameObjectTemplate));
                service.StopCommand();
            }
        }
    }
}
