namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Kind of value a property is bound to, used to pick a binding selector.
    /// </summary>
    public enum BindingMarkerType
    {
        Constant,
        Reset,
        LanguageFontType,
        LanguageFontSize,
        LanguageTableId,
        LanguageTable,
        GraphicObject,
        CrossReferenceGraphicObject,
        Alarm,
        Recipe,
        Target,
        Variable,
        LoggingGroup,
        External,
        Language,
        VariableType,
        VariableForOtherPurpose,
        Common,
        Binding,
        All
    }
}
