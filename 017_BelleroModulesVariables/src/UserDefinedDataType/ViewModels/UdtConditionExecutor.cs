/*
 * Sets whether property-inspector inputs accept edits, based on the object behind another
 * property. Each instance is built for one condition kind and resolves the variable and target
 * services from the Unity container held as an application resource. Execute reads the
 * determiner's target object and acts only for the ElementTypeName kind. For that kind it enables
 * the impacted inputs when the type is a union or structure that is not a symbol, and disables
 * them for any other non-null type.
 */
using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
  public class UdtConditionExecutor : IConditionExecutor
  {
    #region Constructor(s)

    public UdtConditionExecutor(RecipeConditionTypes conditionType)
    {
      // If the resource is missing or is not a Unity container, the cast yields null and both
      // services stay null instead of throwing.
      var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
      this.variableService = container?.Resolve<IVariableService>();
      targetService        = container?.Resolve<ITargetService>();

      this.recipeConditionType = conditionType;
    }

    #endregion

    #region Enums

    public enum RecipeConditionTypes
    {
      VariableType,
      OverwriteInputRange,
      BaseAddress,
      Source,
      DeviceAddress,
      InputRange,
      ElementTypeName
    }

    #endregion

    #region Private Fields

    private readonly RecipeConditionTypes recipeConditionType;

    #endregion

    #region Private Members

    private ITargetService             targetService;
    private IVariableService variableService;

    #endregion

    #region IConditionExecutor Implementation

    public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
    {
      // The direct cast throws InvalidCastException if the determiner is not an
      // AbstractPropertyViewModel; every impacted item is cast the same way in the loop.
      var determinerSourceObj = ((AbstractPropertyViewModel)conditionDeterminer).TargetObject;

      // Only ElementTypeName has a case, so the other six condition kinds leave every impacted
      // property unchanged.
      switch (this.recipeConditionType)
      {
        case RecipeConditionTypes.ElementTypeName:
        {
          foreach (AbstractPropertyViewModel propertyViewModel in conditionImpactedProperties)
          {
            // A null type leaves the property's enabled state as it was.
            if (determinerSourceObj.Type == null) continue;
            if (determinerSourceObj.Type == UdtTypes.Union.ToString() || determinerSourceObj.Type == UdtTypes.Structure.ToString())
            {
              // A target object that is not an IVariableType counts as a non-symbol, so for a
              // union or structure its inputs end up enabled; a Structure whose IsSymbol is true
              // gets disabled.
              var isSymbol = (determinerSourceObj as IVariableType)?.IsSymbol ?? false;
              propertyViewModel.IsPropertyInputEnabled = isSymbol == false;
            }
            else
            {
              propertyViewModel.IsPropertyInputEnabled = false;
            }
          }
        }
          break;
      }
    }

    #endregion
  }
}
