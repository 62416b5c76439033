using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// An object that can be made from templates of several types, such as scenery that may
    /// use item templates: the root template editor offers the templates of these types.
    /// </summary>
    public interface ITemplateTypeProvider
    {
        List<Type> GetAvailableTemplateTypes();
    }
}
