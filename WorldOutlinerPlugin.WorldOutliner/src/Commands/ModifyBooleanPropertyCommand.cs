using System;
using UiLibrary.Commands;
using WorldOutlinerPlugin.AlnoTixDataModel;
using System.Reflection;
using WorldOutlinerPlugin.WorldOutliner;
using WorldOutlinerPlugin.EoCPluginDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    /// <summary>A command which modifies a boolean property of an entity.</summary>
    public sealed class ModifyBooleanPropertyCommand : Command
    {
        /// <summary>The entity which has its property modified.</summary>
        private readonly Entity entity;

        /// <summary>The name of the unique property which is modified.</summary>
        private readonly string propertyName;

        /// <summary>The modified value of the property.</summary>
        private bool modifiedValue;

        /// <summary>Initializes a new instance of the <see cref="ModifyBooleanPropertyCommand"/> class.</summary>
        /// <param name="name">A string denoting the name of the command.</param>
        /// <param name="significant">
        ///   A value indicating whether the command is significant;
        ///   <see langword="true"/> if the command is significant, otherwise, <see langword="false"/>.</param>
        /// <param name="entity">The entity such a property is changed for.</param>
        /// <param name="propertyName">The name of the property being changed.</param>
        /// <param name="modifiedValue">The new value for the property.</param>
        public ModifyBooleanPropertyCommand(string name, bool significant, Entity entity, string propertyName, bool modifiedValue)
            : base(name, significant)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // An empty name is rejected like null, since no property can be found for it.
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            this.entity         = entity;
            this.propertyName   = propertyName;
            this.modifiedValue  = modifiedValue;
        }

        /// <summary>Initializes a new instance of the <see cref="ModifyBooleanPropertyCommand"/> class.</summary>
        /// <param name="entity">The entity such a property is changed for.</param>
        /// <param name="propertyName">The name of the property being changed.</param>
        /// <param name="modifiedValue">The new value for the property.</param>
        public ModifyBooleanPropertyCommand(Entity entity, string propertyName, bool modifiedValue)
            : this("Turn " + propertyName + (modifiedValue ? " On" : " Off"), false, entity, propertyName, modifiedValue)
        {
        }

        /// <summary>Executes the command.</summary>
        public override void Do()
        {
            // The base is notified before the change on Do and Redo, but after it on Undo, so the
            // base steps always bracket the property swap in reverse order.
            base.Do();
            this.ModifyPropertyValue();
        }

        /// <summary>Unexecutes the command.</summary>
        public override void Undo()
        {
            this.ModifyPropertyValue();
            base.Undo();
        }

        /// <summary>Reexecutes the command.</summary>
        public override void Redo()
        {
            base.Redo();
            this.ModifyPropertyValue();
        }

        /// <summary>Modifies the property of the entity.</summary>
        private void ModifyPropertyValue()
        {
            // Looked up by name on the entity's runtime type, so the property must exist there as
            // a public bool; a missing name gives a null property info and a non-bool value fails
            // the cast.
            PropertyInfo propertyInfo   = this.entity.GetType().GetProperty(this.propertyName);
            bool oldValue               = (bool)propertyInfo.GetValue(this.entity, null);

            // The stored value is swapped with the current one, so a single method serves Do, Undo
            // and Redo: each call restores whatever the previous call replaced.
            propertyInfo.SetValue(this.entity, this.modifiedValue, null);
            // After this, the field holds the value to restore on the next call, e.g. true set
            // over false leaves false here for Undo.
            this.modifiedValue = oldValue;
        }
    }
}
