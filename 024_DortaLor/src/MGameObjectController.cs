using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the game objects of one kind in the level.
    /// </summary>
    public class MGameObjectController : AlnoTix.EntityController
    {
        private readonly Dictionary<Guid, Entity> m_LevelTemplateObjects = new Dictionary<Guid, Entity>();

        public MGameObjectController()
        {
        }

        public MGameObjectController(string name)
            : base(name)
        {
        }

        private string m_DefaultXML = string.Empty;

        /// <summary>
        /// The start of the name of the files the kind's objects are saved in.
        /// </summary>
        protected string DefaultXML
        {
            get { return m_DefaultXML; }
            set { m_DefaultXML = value; }
        }

        /// <summary>
        /// The objects that belong to the level's templates rather than to the level itself.
        /// </summary>
        protected Dictionary<Guid, Entity> LevelTemplateObjects
        {
            get { return m_LevelTemplateObjects; }
        }

        /// <summary>
        /// Collects the references that the objects of this controller hold to the resource.
        /// </summary>
        public virtual void FindResourceReferences(IResource resource, ref List<IReference> outReferences)
        {
            foreach (Entity entity in Objects.Values)
                entity.FindResourceReferences(resource, ref outReferences);
        }

        /// <summary>
        /// Collects the objects of this controller that are made from the template.
        /// </summary>
        public virtual void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> outReferences)
        {
            foreach (Entity entity in Objects.Values)
                entity.FindTemplateReferences(templateEntity, ref outReferences);
        }

        /// <summary>
        /// The file the kind's objects are saved to by default.
        /// </summary>
        public Path DefaultFileName
        {
            get { return new Path(System.IO.Path.Combine(DataRoot ?? string.Empty, DefaultXML + ".lsx")); }
        }
    }
}
