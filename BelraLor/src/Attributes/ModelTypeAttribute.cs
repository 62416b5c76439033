using System;

namespace BelraLor.Attributes
{
    /// <summary>
    /// Names the model type that a view model, compiler or editor class is made for; factories
    /// find the class for a model by this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ModelTypeAttribute : Attribute
    {
        public ModelTypeAttribute(Type modelType)
        {
            ModelType = modelType;
        }

        public Type ModelType { get; }
    }
}
