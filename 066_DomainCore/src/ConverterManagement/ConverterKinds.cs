using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.ConverterManagement
{
    /// <summary>The kinds of converters: the "ConverterType" enum definition that the converter editor offers to add, its first the default.</summary>
    public static class ConverterKinds
    {
        public static EnumDefinition Definition { get; } = new EnumDefinition(
            "ConverterType",
            new[] { "Linear", "Truncate", "Range", "Rounding", "Expression" }.Select((name, index) => new EnumValueDefinition { Name = name, Value = index }));
    }
}
