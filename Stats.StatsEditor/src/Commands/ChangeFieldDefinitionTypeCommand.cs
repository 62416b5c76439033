/*
 * Replaces a named field definition in a container with a new definition of another type, as an
 * undoable command. The constructor builds the replacement once through the factory from the type
 * name. ChangeField copies data from the current definition into the stored one, puts it under the
 * same key and initializes it. It then keeps the displaced definition, so Do, Undo and Redo each
 * switch the container between the same two instances.
 */
using System;

using UiLibrary.Commands;

using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing stat definition type
    /// </summary>
    public sealed class ChangeFieldDefinitionTypeCommand : Command
    {
        #region Private fields

        /// <summary>
        /// Holds the instance not currently in the container: the factory-made definition before
        /// Do, and the original definition after Do.
        /// </summary>
        private StatObjectFieldDefinition m_Field;

        private readonly string m_FieldName;

        /// <summary>
        /// Field definition container
        /// </summary>
        private readonly StatObjectFieldDefinitionContainer m_FieldDefinitionContainer;

        /// <summary>
        /// Field Type
        /// </summary>
        private readonly FieldTypeNameAttribute m_FieldType;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeFieldDefinitionTypeCommand
        /// </summary>
        /// <param name="fieldDefinitionContainer">Field definition container</param>
        /// <param name="fieldName">Field name</param>
        /// <param name="fieldType">Field type</param>
        public ChangeFieldDefinitionTypeCommand(StatObjectFieldDefinitionContainer fieldDefinitionContainer, string fieldName, FieldTypeNameAttribute fieldType)
            : base(string.Format("Change {0} field definition type", fieldName))
        {
            if (null == fieldDefinitionContainer)
            {
                throw new ArgumentNullException(nameof(fieldDefinitionContainer));
            }

            // An empty or null name is rejected because ChangeField uses it as the container key.
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new NullReferenceException(nameof(fieldName));
            }

            if (null == fieldType)
            {
                throw new ArgumentNullException(nameof(fieldType));
            }

            m_FieldName = fieldName;
            m_FieldDefinitionContainer = fieldDefinitionContainer;
            m_FieldType = fieldType;
            // The replacement is created by the type name carried in the attribute. A null result
            // is rejected below, so ChangeField never works on a null definition.
            m_Field = new StatObjectFieldDefinitionFactory().Create(m_FieldType.FieldTypeName);

            if (null == m_Field)
            {
                throw new NullReferenceException("Replacement stat field definition is null");
            }
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            ChangeField();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            ChangeField();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            ChangeField();
        }

        /// <summary>
        /// Changes StatObjectFieldDefinition in Dictionary
        /// </summary>
        private void ChangeField()
        {
            // The name must exist as a key when the command runs, because the indexer lookup needs
            // an existing entry.
            StatObjectFieldDefinition temp = m_FieldDefinitionContainer.Items[m_FieldName];
            // The incoming definition takes its data from the outgoing one, so changes made to the
            // current definition between Do and Undo carry over to the other instance.
            m_Field.CopyFrom(temp);
            m_FieldDefinitionContainer.Items[m_FieldName] = m_Field;
            // Init runs after the definition is placed under the key, binding it to this
            // container.
            m_Field.Init(m_FieldDefinitionContainer);
            // The displaced definition is kept so the next call swaps it back in.
            m_Field = temp;
        }
    }
}
