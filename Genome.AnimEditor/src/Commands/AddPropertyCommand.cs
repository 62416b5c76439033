/*
 * Adds a given property to an entity's property container as an undoable command.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	sealed class AddPropertyCommand : Command
	{
		private readonly Entity entity;
		private Property createdProperty;
		/// <summary>
		/// Position recorded at Undo so that Redo can put the property back where it was.
		/// </summary>
		private int propertyIndex;

		#region Constructors

		public AddPropertyCommand(Entity entity, Property createdProperty)
			: base("Add property")
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			if (createdProperty == null)
			{
				throw new ArgumentNullException("createdProperty");
			}

			this.entity = entity;
			this.createdProperty = createdProperty;
		}

		#endregion

		#region Methods
		public override void Do()
		{
			base.Do();
			entity.PropertyContainer.Properties.Add(createdProperty);
		}

		public override void Undo()
		{
			// The index is taken before removal and Redo inserts at it, so a property that sat at
			// index 1 returns to index 1 rather than the end. Do always appends.
			propertyIndex = entity.PropertyContainer.Properties.IndexOf(createdProperty);
			entity.PropertyContainer.Properties.Remove(createdProperty);
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			entity.PropertyContainer.Properties.Insert(propertyIndex, createdProperty);
		}

		#endregion
	}
}
