/*
 * Maps a VariableUniverseItems value to a tab view model by resolving a named registration from
 * the Unity container, using the view model's class name as the registration name. Symbol and
 * Alias share SymbolViewModel, and values without their own case fall to VariableViewModel.
 */
using System;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.UserDefinedDataType.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.ViewModels
{
  public class VariableViewModelFactory : IVariableViewModelFactory
  {
    private readonly IUnityContainer mContainer;

    private readonly IEventAggregator meventAggregator;

    private readonly ISelectedObjectViewModel mSelectObject;


    public VariableViewModelFactory(IUnityContainer container, ISelectedObjectViewModel selectedObjectViewModel, IEventAggregator eventAggregator)
    {
      mContainer = container;
      mSelectObject = selectedObjectViewModel;
      meventAggregator = eventAggregator;
    }

    /// <summary>
    /// The as cast returns null, rather than throwing, when the resolved object does not implement
    /// IVariablesTabViewModel.
    /// </summary>
    public IVariablesTabViewModel Create(VariableUniverseItems itemType, string symbolFolderName)
      {
      switch (itemType)
      {
        default:
          // default is written first but applies only when no case matches, because case order
          // does not affect selection.
          return mContainer.Resolve<object>(typeof (VariableViewModel).Name) as IVariablesTabViewModel;

       
        case VariableUniverseItems.Symbol:
          { 
                return mContainer.Resolve<object>(typeof(SymbolViewModel).Name) as IVariablesTabViewModel;
          }
        case VariableUniverseItems.Alias:
          // Alias resolves the same SymbolViewModel registration as Symbol.
          return mContainer.Resolve<object>(typeof(SymbolViewModel).Name) as IVariablesTabViewModel;
        case VariableUniverseItems.UserDefinedDataType:
          return mContainer.Resolve<object>(typeof (UserDefinedDataTypeViewModel).Name) as IVariablesTabViewModel;
        case VariableUniverseItems.Structure:
          return mContainer.Resolve<object>(typeof (StructureViewModel).Name) as IVariablesTabViewModel;
        case VariableUniverseItems.Array:
          return mContainer.Resolve<object>(typeof (ArrayViewModel).Name) as IVariablesTabViewModel;
      }
    }
  }
}
