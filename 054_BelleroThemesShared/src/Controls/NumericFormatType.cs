namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// The base in which IntegerUpDown shows and parses its value.
    /// </summary>
    public enum NumericFormatType
    {
        Decimal,
        Hex,
        Octal,
    }
}
