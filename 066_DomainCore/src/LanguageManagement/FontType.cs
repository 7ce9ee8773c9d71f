namespace Domain.Core.LanguageManagement
{
    /// <summary>The fonts a language table's <see cref="LanguageTable.FontType"/> names (the ids of <see cref="FontInfoProvider"/>'s fonts).</summary>
    public static class FontType
    {
        /// <summary>The font of a table that names none (the value a new table holds).</summary>
        public const int Default = 0;
    }
}
