/*
 * Maps model types to the view model classes that declare them through ModelTypeAttribute, and
 * creates a matching view model for a given model. Each closed generic form builds its own map
 * once, in its static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using BelraLor.Attributes;

namespace Stats.StatsEditor
{

    public static class UniversalViewModelFactory<TReturnViewModel, TModel>
        where TReturnViewModel : AbstractViewModel
    {

        static UniversalViewModelFactory()
        {
            m_Types = new Dictionary<Type, Type>();
            // Only concrete subclasses of TReturnViewModel in the same assembly as
            // TReturnViewModel are considered.
            foreach (var type in typeof(TReturnViewModel).Assembly.GetTypes().Where(type => !type.IsAbstract && typeof(TReturnViewModel).IsAssignableFrom(type)))
            {
                var attributes = type.GetCustomAttributes(typeof(ModelTypeAttribute), false);
                if (attributes.Any())
                {
                    Type modelType = ((ModelTypeAttribute) attributes.First()).ModelType;
                    // Add throws on a second view model for the same model type. In a static
                    // constructor, that failure surfaces as a TypeInitializationException.
                    m_Types.Add(modelType, type);
                }
            }
        }

        public static TReturnViewModel Create(object owner, TModel model)
        {
            Type viewModelType;
            // The lookup uses the model's exact runtime type, with no fallback to base types. An
            // unmapped type returns null.
            m_Types.TryGetValue(model.GetType(), out viewModelType);
            if (viewModelType != null)
            {
                // The view model class needs a constructor taking the owner and the model, in that
                // order.
                return (TReturnViewModel)Activator.CreateInstance(viewModelType, new[] { owner, model });
            }

            return null;
        }

        private static readonly Dictionary<Type, Type> m_Types;
    }

}
