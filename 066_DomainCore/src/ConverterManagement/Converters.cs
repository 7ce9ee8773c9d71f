using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.ConverterManagement
{
    /// <summary>A user-defined converter of the project: it converts a value between two units, ranges or types.</summary>
    public class Converter : PropertyObject
    {
        public Converter()
        {
            Type = ObjectType.Converter;
        }

        /// <summary>The name of the converter's kind (a value of the "ConverterType" enum definition).</summary>
        public string ConverterType { get; set; }

        /// <summary>The kind's name in the application's language.</summary>
        public string ConverterTypeDisplayName { get; set; }

        public long Order { get; set; }
    }

    /// <summary>The domain service of the converters of a store.</summary>
    public interface IConverterService : IServiceBase
    {
    }
}
