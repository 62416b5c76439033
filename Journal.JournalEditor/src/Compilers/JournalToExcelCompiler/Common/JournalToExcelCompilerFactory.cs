/*
 * Maps view model types to the compiler classes that handle them and builds a compiler for a given
 * model. The constructor scans the executing assembly once for AbstractExcelCompiler subclasses.
 * Create then instantiates the registered class with the model as its constructor argument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

using AlnoTix;
using BelraLor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Common;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common
{
  public sealed class JournalToExcelCompilerFactory
  {
    public Dictionary<Type, Type> PageTypes { get; }

    public JournalToExcelCompilerFactory()
    {
      PageTypes = new Dictionary<Type, Type>();
      BelraLor.AssemblyExtension.GetLoadableTypes(Assembly.GetExecutingAssembly())
        .Where(type => type.IsSubclassOf(typeof(AbstractExcelCompiler)))
        .ToList()
        .ForEach(item =>
        {
          item.GetCustomAttributes(typeof(ModelTypeAttribute), false)
            .Cast<ModelTypeAttribute>()
            .ToList()
            .ForEach(modelTypeAttribute =>
            {
              // Dictionary.Add throws if two compilers declare the same model type, so each model
              // type may be claimed only once.
              PageTypes.Add(modelTypeAttribute.ModelType, item);
            });
        });
    }

    public AbstractExcelCompiler Create(AbstractItemViewModel model)
    {
      if (model == null)
      {
        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalToExcelCompilerFactory] Model was nullptr!");
        return null;
      }

      Type key;
      // Lookup uses the exact runtime type, so a subclass of a registered model finds no compiler
      // and Create posts the error and returns null.
      bool hasPage = PageTypes.TryGetValue(model.GetType(), out key);

      if (hasPage)
        return Activator.CreateInstance(key, model) as AbstractExcelCompiler;

      ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalToExcelCompilerFactory] No compiler found for journal item of type {model.GetType().ToString()}!");
      return null;
    }
  }
}
