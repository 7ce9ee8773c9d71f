namespace Domain.Core.Common
{
    /// <summary>Where a cross-reference search looks: the screens and contents, the scripts, and the parts of a binding.</summary>
    public enum TargetScope
    {
        Screen,
        SharedScreen,
        ScreenContent,
        SharedContent,
        PrimaryButtonScript,
        SecondaryButtonScript,
        InitScript,
        TerminateScript,
        Formula,
        Indirect,
        Path,
        NamedValue,
        Expression,
        Unit,
        LanguageIndex,
        SecurityDefinition,
        FilterExpression
    }
}
