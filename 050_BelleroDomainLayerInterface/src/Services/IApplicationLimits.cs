/*
 * Exposes numeric caps for project contents such as alarms, drivers, recipes, screens, users,
 * variables and image sizes. User-defined limits come from LoadUserDefinedSettings or are replaced
 * wholesale through UpdateLimit.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public interface IApplicationLimits
    {
        int AlarmGroup { get; }

        int AlarmPerGroup { get; }

        int Drivers { get; }

        int IngredientsPerGroup { get; }

        /// <summary>
        /// LanguageItems, LanguageTables, RangeConverter and Variables are the only limits here
        /// with a setter; the rest are read-only.
        /// </summary>
        int LanguageItems { get; set; }

        int LanguageTables { get; set; }

        int LinuxImageLimit { get; }

        int LoggingGroup { get; }

        int ObjectPerScreen { get; }

        int Popups { get; }

        int FileManager { get; }

        int ProjectFileSize { get; }

        int RangeConverter { get; set; }

        int Recipes { get; }

        int RecipesPerGroup { get; }

        int Screens { get; }

        int UserGroup { get; }

        int UserPerGroup { get; }

        int VariableFolder { get; }

        int VariablePerLoggingGroup { get; }

        int Variables { get; set; }

        int WindowsImageLimit { get; }

        /// <summary>
        /// Holds the user-defined limit set that UpdateLimit replaces.
        /// </summary>
        UserDefinedLimits UserDefinedLimits { get; }

        void LoadUserDefinedSettings(string path);

        void UpdateLimit(UserDefinedLimits userDefinedLimits);
    }
}
