namespace Bellero.Modules.CrossReference.Constants
{
    /// <summary>The keys of the cross-reference view's texts in "Bellero.CrossReference.Localization".</summary>
    public static class CrossReferenceLocalizationKeys
    {
        public const string FullReplace = nameof(FullReplace);
        public const string ReplaceTooltip = nameof(ReplaceTooltip);
        public const string ReplaceProgressMessage = nameof(ReplaceProgressMessage);
        public const string UndoTooltip = nameof(UndoTooltip);
        public const string TextEditorReplaceTooltipKey = nameof(TextEditorReplaceTooltipKey);
    }

    /// <summary>The names of the groups of search scopes.</summary>
    public static class Constants
    {
        public const string Screens = nameof(Screens);
        public const string Contents = nameof(Contents);
        public const string Scripts = nameof(Scripts);
    }
}
