using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using BelraLor.Graph;

using GraphLibrary.MVVM.ViewModels.Links;

namespace GraphLibrary.MVVM.ViewModels.Connections
{
    // A map allowing for reflection on the connections, automatically
    // updated whenever a new factory has to be defined.
    public static class ConnectionViewModelFactory
    {
        /// <summary>
        /// Caches model type to view-model type; filled lazily, and also records fallbacks so
        /// reflection runs only once per unknown type.
        /// </summary>
        private static readonly Dictionary<Type, Type> ModelTypeToViewModelTypeMap = new Dictionary<Type, Type>();

        // For all created viewmodels we update the type of their model.
        // If a new one is created, recompute the map.
        public static ConnectionViewModel CreateLinkViewModel(GraphViewModel owner, Connection connection)
        {
            // Fast path: a known model type is instantiated directly through its (owner,
            // connection) constructor.
            var modelType = connection.GetType();
            if (ModelTypeToViewModelTypeMap.ContainsKey(modelType))
            {
                return ((ConnectionViewModel)Activator.CreateInstance(ModelTypeToViewModelTypeMap[modelType], owner, connection)).SyncToModel();
            }

            // Use reflection to get all types that inherit from ConnectionViewModel
            // and have a DataModelTypeAttribute associated.
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(BelraLor.AssemblyExtension.GetLoadableTypes)
                .Where(type => type.IsSubclassOf(typeof(ConnectionViewModel)))
                .Where(type => type.GetCustomAttributes(typeof(DataModelTypeAttribute), true).Any())
                .ToList();

            // Rescans every loaded assembly, so view-models in assemblies loaded since the last
            // scan are picked up; a later type for the same model type overwrites an earlier one.
            foreach (var type in types)
            {
                var modelTypeAttribute = type.GetCustomAttributes(typeof(DataModelTypeAttribute), true).Cast<DataModelTypeAttribute>().First();
                var lookedUpModelType = modelTypeAttribute.ModelType;

                ModelTypeToViewModelTypeMap[lookedUpModelType] = type;
            }

            if (ModelTypeToViewModelTypeMap.ContainsKey(modelType))
            {
                return ((ConnectionViewModel)Activator.CreateInstance(ModelTypeToViewModelTypeMap[modelType], owner, connection)).SyncToModel();
            }

            // No registered view-model: remember LinkViewModel as the default; the cast requires
            // the connection to be a Link.
            ModelTypeToViewModelTypeMap[modelType] = typeof(LinkViewModel);
            return new LinkViewModel(owner, (Link)connection).SyncToModel();
        }
    }
}
