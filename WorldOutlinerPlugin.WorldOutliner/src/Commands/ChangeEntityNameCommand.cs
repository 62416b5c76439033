/*
 * Undoable rename of an entity, swapping the stored name with the entity's current one on Do, Undo
 * and Redo.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeEntityNameCommand : Command
    {
        private Entity entity;
        private string name = string.Empty;

        public ChangeEntityNameCommand(Entity entity, string name) :  base ("Change Name", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");
            // An empty name is rejected too, with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            this.entity = entity;
            this.name = name;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            ChangeName();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeName();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeName();
        }

        /// <summary>
        /// Example: entity named Tree renamed to Oak. Do sets Oak and stores Tree, Undo sets Tree
        /// and stores Oak, and Redo sets Oak.
        /// </summary>
        private void ChangeName()
        {
            var lastName = entity.Name;
            entity.Name = name;
            name = lastName;
        }
    }
}
