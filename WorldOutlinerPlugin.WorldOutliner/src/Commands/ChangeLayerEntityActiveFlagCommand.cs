/*
 * Undoable change of a layer's active flag. Do, Undo and Redo all call one swap that applies the
 * stored flag and keeps the replaced one.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeLayerEntityActiveFlagCommand : Command
    {
        private readonly LayerEntity entity;
        /// <summary>
        /// After construction it holds the requested flag; after each swap it holds the flag that
        /// was just replaced.
        /// </summary>
        private bool isActive;

        #region Constructors and Destructors

        public ChangeLayerEntityActiveFlagCommand(LayerEntity entity, bool isActive) :
            base("Change Entity Active Flag", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            this.entity = entity;
            this.isActive = isActive;
        }

        #endregion

        // Executes command at first time

        #region Public Methods and Operators

        public override void Do()
        {
            base.Do();
            ChangeActiveFlag();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeActiveFlag();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeActiveFlag();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: active layer, command built with false. Do deactivates and stores true, Undo
        /// reactivates and stores false, and Redo deactivates.
        /// </summary>
        private void ChangeActiveFlag()
        {
            var lastActiveFlag = entity.IsActive;
            entity.IsActive = isActive;
            isActive = lastActiveFlag;
        }

        #endregion
    }
}
