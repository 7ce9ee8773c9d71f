namespace Domain.Core.Common
{
    /// <summary>
    /// The kind of value a recipe ingredient holds, as its editors tell them apart; parsed by name (case ignored) from
    /// the ingredient's type, <see cref="Undefined"/> when the name is none of them.
    /// </summary>
    public enum VariableTypes
    {
        Undefined = 0,
        Invalid,
        Boolean,
        Quantity,
        Text,
        Time,
        Timer,
        StopWatch,
        FormattedTime,
        Date,
        DateTime,
        UtcDateTime,
        RawDateTime
    }

    public static class VariableTypesExtensions
    {
        /// <summary>Whether values of <paramref name="variableType"/> are plain numbers, which an input range applies to.</summary>
        public static bool IsNumericVariableType(this VariableTypes variableType) => variableType == VariableTypes.Quantity;
    }
}
