namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Reflection;
    using UiLibrary.Commands;

    /// <summary>
    /// Sets a bool property of a Stats object, picked by name through reflection, as an undoable
    /// InsignificantCommand. The constructor stores only the name and the wanted value. SwapValues
    /// looks up the property on each call, reads its current value, writes the stored one and keeps
    /// the old one for the reverse step.
    /// </summary>
    public sealed class ChangeStatsBooleanPropertyCommand 
        : InsignificantCommand
    {
        #region Fields

        private Stats.StatsDataModel.Stats.Stats stats;
        /// <summary>
        /// Only the name is kept; no PropertyInfo is cached.
        /// </summary>
        private string propertyName;

        private bool newValue;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Every instance has the same description text, whichever property it targets. The
        /// property name is not resolved here, so an unknown name only surfaces when Do runs.
        /// </summary>
        public ChangeStatsBooleanPropertyCommand(Stats.StatsDataModel.Stats.Stats stats, string propertyName, bool value)
            : base("Change filter options")
        {
            if (null == stats)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            this.propertyName = propertyName;
            this.stats = stats;
            newValue = value;
        }

        #endregion

        #region Public Methods and Operators

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }
        #endregion

        #region Methods

        private void SwapValues()
        {
            // This is looked up against the runtime type of stats on every call, by exact public
            // property name.
            PropertyInfo propertyInfo = stats.GetType().GetProperty(propertyName);
            // The property must be bool, because the unboxing cast throws for any other type.
            var temp = (bool) propertyInfo.GetValue(stats, null);
            propertyInfo.SetValue(stats, newValue, null);
            newValue = temp;
        }
        #endregion
    }
}
