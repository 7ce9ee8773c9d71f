/*
 * Grid row that wraps a Converter model. It exposes the converter's type as an enum value
 * definition taken from ConvertersViewModel.ConverterTypeCollection, and it returns raw model
 * values for the type columns.
 */
using System.Linq;
using Bellero.Core.TabManagement;
using Domain.Core.ConverterManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Converters.ViewModels
{
  public class ConverterItem : GridViewItem<Converter>
  {
    public ConverterItem(Converter model) : base(model)
    {
    }

    public EnumValueDefinition ConverterType
    {
      // Matches by name against the text of the model's enum value, and returns null when no
      // definition has that name. The setter stores the name, or null.
      get => ConvertersViewModel.ConverterTypeCollection.FirstOrDefault(x => x.Name == Model.ConverterType.ToString());
      set => SetValue(value?.Name);
    }

    protected override object GetValueOverride(string propertyFullName)
    {
      return propertyFullName switch
      {
        nameof(ConverterType) => Model.ConverterType,
        "ConverterTypeDisplayName" => Model.ConverterTypeDisplayName,
        _ => base.GetValueOverride(propertyFullName)
      };
    }
  }
} // namespace Bellero.Modules.Converters.ViewModels.ConverterItem.cs
