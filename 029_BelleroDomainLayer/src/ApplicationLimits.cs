using System.IO;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Utilities;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Provision to accomodate severalspecial functions limits in UI
    /// based on the brand limits
    /// </summary>
    public class ApplicationLimits : IApplicationLimits
    {
        /// <summary>
        /// Gets / Sets the alaram group
        /// </summary>
        public int AlarmGroup { get; set; }
        
        /// <summary>
        /// Gets / Sets the alarm per group
        /// </summary>
        public int AlarmPerGroup { get; set; }

        /// <summary>
        /// Gets the user defined limits
        /// </summary>
        public UserDefinedLimits UserDefinedLimits { get; private set; }

        /// <summary>
        /// Gets / Sets the drivers
        /// </summary>
        public int Drivers { get; set; }
        
        /// <summary>
        /// Gets / Sets the ingredients per group
        /// </summary>
        public int IngredientsPerGroup { get; set; }

        /// <summary>
        /// Gets / Sets the language items
        /// </summary>
        public int LanguageItems { get; set; }

        /// <summary>
        /// Gets / Sets the language table
        /// </summary>
        public int LanguageTables { get; set; }
        
        /// <summary>
        /// Gets / Sets the Linux Image Limit
        /// </summary>
        public int LinuxImageLimit { get; set; }

        /// <summary>
        /// Gets / Sets the logging group
        /// </summary>
        public int LoggingGroup { get; set; }


        /// <summary>
        /// Gets / Sets the object per screen
        /// </summary>
        public int ObjectPerScreen { get; set; }

        /// <summary>
        /// Gets / Sets the pop ups
        /// </summary>
        public int Popups { get; set; }
        
        /// <summary>
        /// Gets / Sets the file manager
        /// </summary>
        public int FileManager { get; set; }

        /// <summary>
        /// Gets / Sets the project file size
        /// </summary>
        public int ProjectFileSize { get; set; }

        /// <summary>
        /// Gets / Sets the range converter
        /// </summary>
        public int RangeConverter { get; set; }
        
        /// <summary>
        /// Gets / Sets the recipe group
        /// </summary>
        public int Recipes { get; set; }

        /// <summary>
        /// Gets / Sets the recipes per group
        /// </summary>
        public int RecipesPerGroup { get; set; }


        /// <summary>
        /// Gets / Sets the screens
        /// </summary>
        public int Screens { get; set; }
        
        /// <summary>
        /// Gets / Sets the user group
        /// </summary>
        public int UserGroup { get; set; }

        /// <summary>
        /// Gets / Sets the user per group
        /// </summary>
        public int UserPerGroup { get; set; }

        /// <summary>
        /// Gets / Sets the variable folder
        /// </summary>
        public int VariableFolder { get; set; }

        /// <summary>
        /// Gets / Sets the variable per logging group
        /// </summary>
        public int VariablePerLoggingGroup { get; set; }
        /// <summary>
        /// Gets / Sets the variables
        /// </summary>
        public int Variables { get; set; }

        /// <summary>
        /// Gets / Sets the windows image limit
        /// </summary>
        public int WindowsImageLimit { get; set; }

        /// <summary>
        /// Method to load the user defined application limit settings
        /// </summary>
        /// <param name="path">Path to settings data file</param>
        public void LoadUserDefinedSettings(string path)
        {
            // A missing file leaves UserDefinedLimits unchanged rather than resetting it to null.
            var dataFile = Path.Combine(path,  "ApplicationLimitSettings.dat");
            if (File.Exists(dataFile))
            {
                using (var stream = File.OpenRead(dataFile))
                {
                    // Whatever the deserializer returns replaces the current limits completely,
                    // with no fallback to the brand values.
                    UserDefinedLimits = JsonHelper.Deserialize<UserDefinedLimits>(stream);
                }
            }
        }
        /// <summary>
        /// Method to update the user defined limits
        /// </summary>
        /// <param name="userDefinedLimits">A user defined limit object</param>
        public void UpdateLimit(UserDefinedLimits userDefinedLimits)
        {
            // Passing null clears the user limits entirely, which is different from passing an
            // object whose values are all zero.
            if (null == userDefinedLimits)
            {
                UserDefinedLimits = null;
                return;
            }

            // A value of 0 means "not set" and falls back to this object's brand limit. For
            // example, with Variables 5000 and a user value of 0, the result is 5000. Only these
            // four limits can be overridden; any other value on the argument is ignored.
            UserDefinedLimits = new UserDefinedLimits
            {
                Variables = 0 == userDefinedLimits.Variables ? Variables : userDefinedLimits.Variables,
                LanguageItems = 0 == userDefinedLimits.LanguageItems ? LanguageItems : userDefinedLimits.LanguageItems,
                LanguageTables = 0 == userDefinedLimits.LanguageTables ? LanguageTables : userDefinedLimits.LanguageTables,
                RangeConverter = 0 == userDefinedLimits.RangeConverter ? RangeConverter : userDefinedLimits.RangeConverter
            };
        }
    }
}
