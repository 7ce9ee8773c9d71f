/*
 * Chooses property-inspector editors for converter properties. A custom context is created only
 * for the "Range" property. Editor info is picked by full property name first; only when no name
 * matches does the presentation type "RangeListItem" get a per-item range editor. The range list
 * editor receives the application limits, which are resolved once in the constructor.
 */
using System;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Converters.ViewModels
{
  public class ConverterPropertyEditorProvider : PropertyEditorProvider
  {
    #region Fields

    /// <summary>
    /// Relative URI of a resource dictionary inside this assembly, built from the assembly's full
    /// name and shared by every instance.
    /// </summary>
    private static readonly Uri TemplateUriShared = new($"/{typeof(ConverterPropertyEditorProvider).Assembly.FullName};component/Views/PropertyInspector/Resources/CustomTemplatesResources.xaml", UriKind.Relative);
    private readonly IApplicationLimits _appLimits;

    #endregion

    #region Constructors

    public ConverterPropertyEditorProvider()
    {
      // Resolved through the static service provider instance, so that provider must be set up
      // before an instance is created.
      _appLimits = UIServiceProvider.Instance.Resolve<IDomainServiceProvider>().GetService<IApplicationLimits>();
    }

    #endregion

    #region Properties

    protected override Uri TemplateUri => TemplateUriShared;

    #endregion

    #region Methods

    protected override PropertyEditorItemContext CreateCustomContextOverride(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context)
    {
      // Every other property returns null here.
      return fullName switch
      {
        "Range" => new RangePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition),
        _ => null
      };
    }

    protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
    {
      if (editorItemContext == null)
      {
        throw new ArgumentNullException(nameof(editorItemContext));
      }

      PropertyEditorInfo propertyEditorInfo = null;

      switch (editorItemContext.FullName)
      {
        case "Range":
          propertyEditorInfo = CreateEditorInfo(new ConverterRangeListPropertyEditorItem(_appLimits, editorItemContext));
          break;

        case "Expression":
          propertyEditorInfo = CreateEditorInfo(new ExpressionPropertyEditorItem(editorItemContext), "ExpressionSelector");
          break;

        case "RangeCondition":
          propertyEditorInfo = CreateEditorInfo("RangeConditionEnumEditor");
          break;
      }

      // A full-name match wins, so a "Range" property is never treated as a range list item, even
      // if its presentation type says so.
      if (propertyEditorInfo != null)
      {
        return propertyEditorInfo;
      }

      if (editorItemContext.PresentationType == "RangeListItem")
      {
        propertyEditorInfo = CreateEditorInfo(new RangePropertyEditorItem(editorItemContext), "RangeListItem");
      }

      // Null when neither the full name nor the presentation type matches.
      return propertyEditorInfo;
    }

    #endregion
  }
} // namespace Bellero.Modules.Converters.ConverterPropertyEditorProvider.cs
