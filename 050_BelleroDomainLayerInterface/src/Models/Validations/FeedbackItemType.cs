namespace Bellero.DomainLayer.Interface.Models.Validations
{
    /// <summary>Kinds of items that can carry feedback.</summary>
    public enum FeedbackItemType
    {
        /// <summary>
        /// Numeric values are explicit and may be stored with feedback items. Append new kinds at
        /// the end and never renumber existing ones.
        /// </summary>
        Variable = 0,
        Alarm = 1,
        Sav = 2,
        Block = 3,
        Converter = 4,
        Information = 5,
        LoggingGroup = 6,
        Language = 7,
        RecipeControl = 8,
        OperationLog = 9,
        LanguageText = 10,
        LoggingRecord = 11,
        Settings = 12,
        Recipe = 13,
        UserGroup = 14,
        Screen = 15,
        ScreenFolder = 16,
        User = 17,
        VariableType = 18,
        Keypad = 19,
        Default = 20,
        ProjectDataLogging = 21,
        VariableFolder = 22,
        RecipeFamily = 23,
        GraphicObject = 24,
        /// <summary>A function block entry (left out of the project's non-screen feedback).</summary>
        FunctionBlockEntry = 25,
        /// <summary>A client socket entry (left out of the project's non-screen feedback).</summary>
        ClientSocketEntry = 26,
        /// <summary>The details of a screen (left out of the project's non-screen feedback).</summary>
        ScreenDetails = 27,
    }
}
