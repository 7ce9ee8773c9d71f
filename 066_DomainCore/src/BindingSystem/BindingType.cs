using System.Collections.ObjectModel;

namespace Domain.Core.BindingSystem
{
    /// <summary>What a binding reads: the kind of project object (or value) its text names.</summary>
    public enum BindingType
    {
        Unknown,
        Variable,
        LocalVariable,
        GraphicObject,
        Target,
        Equipment,
        Alarm,
        Recipe,
        LanguageTableText,
        Value,
        List,
        Array,
        QueryListEntry,
        QueryListField,
        Table,
        TableColumn,
        Qrcode
    }

    /// <summary>The project objects that are referred to by name but not through a binding.</summary>
    public enum NonBindingType
    {
        Converter,
        LanguageTable,
        SecurityMatrix
    }

    /// <summary>The binding types a binding selector offers.</summary>
    public class BindingTypeCollection : Collection<BindingType>
    {
    }
}
