using System;
using BelraLor;


namespace BelraLor.Property
{
    //entities are objects that can have properties
	public abstract class Entity
    {
        protected PropertyContainer propertyContainer;

        public Guid Id { get; set; }

        //entities can reference the properties of other entities
        public Entity ReferencedEntity { get; set; }

        //ensures that we get the referenced entities's properties if we have a referenced entity
        public PropertyContainer PropertyContainer
        {
            get
            {
                if (ReferencedEntity != null)
                {
                    // The container is resolved through the whole chain of referenced entities, so
                    // edits and loads land in the last entity of the chain.
                    return ReferencedEntity.PropertyContainer;
                }
                else
                {
                    return propertyContainer;
                }
            }
        }

        //default constructor
        protected Entity()
        {
            // Every new entity gets a fresh id; Property.Load and Property.Clear overwrite it
            // later.
            Id = Guid.NewGuid();

            //initializes a new property container
            this.propertyContainer = new PropertyContainer(this);
        }

        //copy constructor
        protected Entity(Entity entity) : this()
        {
        }
	}
}
