namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    /// <summary>
    /// Kinds of data that cross reference items are grouped by before a replace. The names match
    /// the item types of the reference targets; None (0) is what an unmatched type falls back to,
    /// and no replace executor handles it.
    /// </summary>
    public enum OrganizedDataType
    {
        None = 0,
        Variable,
        Screen,
        ScreenContent,
        Alarm,
        AlarmGroup,
        Converter,
        Logging,
        LoggingGroup,
        RecipeGroup,
        RecipeElement,
        Target,
        Script,
        SystemKeypad,
        LanguageText,
        UserGroup
    }
}
