using System.Collections.ObjectModel;

namespace Domain.Core.BindingSystem
{
    /// <summary>The project objects that are referred to by name but not through a binding.</summary>
    public enum NonBindingType
    {
        Converter,
        LanguageTable,
        SecurityMatrix
    }

    /// <summary>Which way a binding carries the value: to the object, back to the source, both ways, once, or only for viewing.</summary>
    public enum BindingMode
    {
        OneWay,
        TwoWay,
        OneTime,
        OneWayToSource,
        View
    }

    /// <summary>The binding types a binding selector offers.</summary>
    public class BindingTypeCollection : Collection<BindingType>
    {
    }
}
