using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A material resource: a material and the values of its parameters.
    /// </summary>
    public class MaterialResource : Resource
    {
    }
}
