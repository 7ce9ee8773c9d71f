/*
 * Resets a variable's initial value to an empty value that suits its type. Numeric, BCD and octet
 * types get "0", string types get an empty string, BOOL gets "false", and every other type uses
 * the base reset. Nothing happens when the target is not an IVariable.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Services.ScreenDesign.Property;


namespace Bellero.PropertyInspector.ViewModels
{
  public class VariableInitialValuePropertyViewModel : PropertyViewModel
  {
    public VariableInitialValuePropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
      IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
      ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
      : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
    {
    }

    public override void Reset()
    {
      // When the target is not a variable, neither a type-specific reset nor the base reset runs.
      var viewModel = TargetObject as IVariable;
      if (viewModel != null)
      {
        switch (viewModel.VariableType)
        {
          case VariableTypes.USINT:
          case VariableTypes.INT:
          case VariableTypes.DINT:
          case VariableTypes.LINT:
          case VariableTypes.SINT:
          case VariableTypes.UINT:
          case VariableTypes.UDINT:
          case VariableTypes.ULINT:
          case VariableTypes.REAL:
          case VariableTypes.LREAL:
          case VariableTypes.BCD:
          case VariableTypes.BCDHi:
          case VariableTypes.BCDLo:
          case VariableTypes.BCD4:
          case VariableTypes.COctetsH:
          case VariableTypes.COctetStr:
          case VariableTypes.COctetsL:
          case VariableTypes.COctetsH1L2:
            // Every numeric, BCD and octet type listed above starts again from the text "0".
            viewModel.InitialValue = "0";
            break;
          case VariableTypes.STRING:
          case VariableTypes.WSTRING:
            viewModel.InitialValue = string.Empty;
            break;
          case VariableTypes.BOOL:
            // bool.FalseString is "False", so the stored text is the lowercase "false".
            viewModel.InitialValue = bool.FalseString.ToLower();
            break;
          default:
            // Types not listed above fall back to the general property reset.
            base.Reset();
            break;
        }
      }
    }
  }
}
