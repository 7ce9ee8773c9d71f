using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations
{
    /// <summary>
    /// Represents the class BaseCompatibilityMigrator
    /// </summary>
    class BaseCompatibilityMigrator
    {
        /// <summary>
        /// AlarmDbMigrator
        /// </summary>
        protected readonly ICompatibilityAlarmDbMigrator AlarmDbMigrator;
        /// <summary>
        /// DriverDbMigrator
        /// </summary>
        protected readonly ICompatibilityDriverDbMigrator DriverDbMigrator;

        /// <summary>
        /// LanguageDbMigrator
        /// </summary>
        protected readonly ICompatibilityLanguageDbMigrator LanguageDbMigrator;

        /// <summary>
        /// RecipeMigrator
        /// </summary>
        protected readonly ICompatibilityRecipeMigrator RecipeMigrator;

        /// <summary>
        /// ScreenMigrator
        /// </summary>
        protected readonly ICompatibilityScreenMigrator ScreenMigrator;

        /// <summary>
        /// VariableDbMigrator
        /// </summary>
        protected readonly ICompatibilityVariableDbMigrator VariableDbMigrator;

        /// <summary>
        /// PanelMigrator
        /// </summary>
        protected readonly ICompatibilityPanelMigrator PanelMigrator;

        /// <summary>
        /// ContentMigrator
        /// </summary>
        protected readonly ICompatibilityContentMigrator ContentMigrator;

        /// <summary>
        /// Initializes an instance of the <see cref="BaseCompatibilityMigrator"/>
        /// </summary>
        /// <param name="currentProjectCachePath">currentProjectCachePath</param>
        public BaseCompatibilityMigrator(string currentProjectCachePath)
        {
            // Every migrator builds its own set of helpers on the same cache path, even the ones
            // it never uses.
            this.ScreenMigrator = new ScreenCompatibilityMigrator(currentProjectCachePath);
            this.AlarmDbMigrator = new AlarmDbCompatibilityMigrator(currentProjectCachePath);
            this.VariableDbMigrator = new VaraibleDbCompatibilityMigrator(currentProjectCachePath);
            this.DriverDbMigrator = new DriverDbCompatibilityMigrator(currentProjectCachePath);
            this.RecipeMigrator = new RecipeCompatibilityMigrator(currentProjectCachePath);
            this.LanguageDbMigrator = new LanguageDbCompatibilityMigrator(currentProjectCachePath);
            this.PanelMigrator = new PanelCompatibilityMigrator(currentProjectCachePath);
            this.ContentMigrator = new ContentCompatibilityMigrator(currentProjectCachePath);
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL literal
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>returns the escaped text</returns>
        protected static string EscapeSql(object value)
        {
            // Doubles single quotes so the value stays one SQL string literal, e.g. O'Neil becomes
            // O''Neil; null becomes empty text.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
