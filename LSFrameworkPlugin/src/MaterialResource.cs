using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A material resource: the material it instances and the values of its parameters.
    /// </summary>
    public class MaterialResource : Resource
    {
        private readonly List<MaterialScalarParameter> m_ScalarParameters = new List<MaterialScalarParameter>();
        private readonly List<MaterialTexture2DParameter> m_Texture2DParameters = new List<MaterialTexture2DParameter>();
        private readonly List<MaterialVectorParameter> m_VectorParameters = new List<MaterialVectorParameter>();

        public unsafe MaterialResource(ResourceManager resourceManager, ls.MaterialResource* resource)
            : base((ls.Resource*)resource)
        {
        }

        /// <summary>
        /// Kept by the engine resource, so the name outlives the wrapper when the bank reloads.
        /// </summary>
        public unsafe string MaterialName
        {
            get { return ls.Globals.Material_GetName(m_Resource); }
            set { ls.Globals.Material_SetName(m_Resource, value); }
        }

        public List<MaterialScalarParameter> ScalarParameters
        {
            get { return m_ScalarParameters; }
        }

        public List<MaterialTexture2DParameter> Texture2DParameters
        {
            get { return m_Texture2DParameters; }
        }

        public List<MaterialVectorParameter> VectorParameters
        {
            get { return m_VectorParameters; }
        }

        /// <summary>
        /// Has the engine take the edited parameter values into the loaded material.
        /// </summary>
        public unsafe void RefreshLoadedMaterial()
        {
            ls.Globals.Material_Refresh(m_Resource);
        }

        public override string TypeId
        {
            get { return "MaterialResource"; }
        }
    }
}
