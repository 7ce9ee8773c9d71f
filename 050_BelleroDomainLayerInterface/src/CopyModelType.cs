namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Specifies the different types of copyable objects.
    /// </summary>
    public enum CopyModelType
    {
        /// <summary>
        /// The values are implicit, in declaration order starting at 0. Inserting a member shifts
        /// every later value, which matters if the numbers are stored.
        /// </summary>
        None,

        Alarm,

        AlarmGroup,

        DataLoggingGroup,

        DataLoggingRecord,

        Variable,

        LanguageText,

        LanguageRegion,

        ScreenObject,

        ContentObject,

        Screen,

        Content,

        Block,

        VariableFolder,

        StructureElement,

        Structure,

        Array,

        Converter,

        LoggingGroup,

        RecipeFamily,

        RecipeGroup,

        Recipe,

        Ingredient,

        UserGroup,

        User,

        PipePointsBranch,

        Panel,

        PanelLinked,

        /// <summary>A screen copied as a sub screen; its new name is checked against the screens.</summary>
        SubScreen,

        /// <summary>A content copied as a sub content; its new name is checked against the contents.</summary>
        SubContent,

        /// <summary>Graphic objects copied from a screen or content (the older screen editor's copy and paste).</summary>
        GraphicObject,

        /// <summary>Panels copied in the screen (view) module of the older panel tree.</summary>
        View,

        /// <summary>Panels or contents copied in the older panel tree that the rule module may paste as well.</summary>
        ViewAndRule,
    }
}
