/*
 * Numeric list editor for converter ranges whose maximum comes from the application limits.
 */
using System;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;

namespace Bellero.Modules.Converters.ViewModels
{
  public class ConverterRangeListPropertyEditorItem : NumericListPropertyEditorItem
  {
    private readonly IApplicationLimits _applicationLimits;

    public ConverterRangeListPropertyEditorItem(IApplicationLimits applicationLimits, PropertyEditorItemContext editorContext) : base(editorContext)
    {
      _applicationLimits = applicationLimits ?? throw new ArgumentNullException(nameof(applicationLimits));
    }

    /// <summary>
    /// Uses the user-defined range converter limit when one is available, otherwise the default
    /// limit.
    /// </summary>
    public override int Max => _applicationLimits.UserDefinedLimits?.RangeConverter ?? _applicationLimits.DefaultLimits.RangeConverter;
  }
} // namespace Bellero.Modules.Converters.ViewModels.ConverterRangeListPropertyEditorItem.cs
