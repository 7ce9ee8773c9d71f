using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;


namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// KeyToImageConverter
    /// </summary>
    [CoverageExclude]
    public class KeyToImageConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets AlarmAndEvents
        /// </summary>
        public VisualBrush AlarmAndEvents { get; set; }

        /// <summary>
        /// Gets or sets AlarmGroup
        /// </summary>
        public VisualBrush AlarmGroup { get; set; }

        /// <summary>
        /// Gets or sets AllVariables
        /// </summary>
        public VisualBrush AllVariables { get; set; }

        /// <summary>
        /// Gets or sets Array
        /// </summary>
        public VisualBrush Array { get; set; }

        /// <summary>
        /// Gets or sets BoolAlarm
        /// </summary>
        public VisualBrush BoolAlarm { get; set; }

        /// <summary>
        /// Gets or sets Converter
        /// </summary>
        public VisualBrush Converter { get; set; }

        /// <summary>
        /// Gets or sets DriverName
        /// </summary>
        public VisualBrush DriverName { get; set; }

        /// <summary>
        /// Gets or sets Folder
        /// </summary>
        public VisualBrush Folder { get; set; }

        /// <summary>
        /// Gets or sets GlobalScripts
        /// </summary>
        public VisualBrush GlobalScripts { get; set; }

        /// <summary>
        /// Gets or sets InitialScreen
        /// </summary>
        public VisualBrush InitialScreen { get; set; }

        /// <summary>
        /// Gets or sets LanguageTable
        /// </summary>
        public VisualBrush LanguageTable { get; set; }

        /// <summary>
        /// Gets or sets LevelAlarm
        /// </summary>
        public VisualBrush LevelAlarm { get; set; }

        /// <summary>
        /// Gets or sets LoggingGroup
        /// </summary>
        public VisualBrush LoggingGroup { get; set; }

        /// <summary>
        /// Gets or sets Loggings
        /// </summary>
        public VisualBrush Loggings { get; set; }

        /// <summary>
        /// Gets or sets OperationLog
        /// </summary>
        public VisualBrush OperationLog { get; set; }

        /// <summary>
        /// Gets or sets RecipeControl
        /// </summary>
        public VisualBrush RecipeControl { get; set; }

        /// <summary>
        /// Gets or sets RecipeGroup
        /// </summary>
        public VisualBrush RecipeGroup { get; set; }

        /// <summary>
        /// Gets or sets Recipes
        /// </summary>
        public VisualBrush Recipes { get; set; }

        /// <summary>
        /// Gets or sets ScreenDesign
        /// </summary>
        public VisualBrush ScreenDesign { get; set; }

        /// <summary>
        /// Gets or sets ScreenOrContent
        /// </summary>
        public VisualBrush ScreenOrContent { get; set; }

        /// <summary>
        /// Gets or sets Scripts
        /// </summary>
        public VisualBrush Scripts { get; set; }

        /// <summary>
        /// Gets or sets Security
        /// </summary>
        public VisualBrush Security { get; set; }

        /// <summary>
        /// Gets or sets SecuritySetting
        /// </summary>
        public VisualBrush SecuritySettings { get; set; }

        /// <summary>
        /// Gets or sets Structure
        /// </summary>
        public VisualBrush Structure { get; set; }

        /// <summary>
        /// Gets or sets SymbolLink
        /// </summary>
        public VisualBrush SymbolLink { get; set; }

        /// <summary>
        /// Gets or sets SystemConfiguration
        /// </summary>
        public VisualBrush SystemConfiguration { get; set; }

        /// <summary>
        /// Gets or sets Project
        /// </summary>
        public VisualBrush Project { get; set; }

        /// <summary>
        /// Gets or sets SystemErrorGroup
        /// </summary>
        public VisualBrush SystemErrorGroup { get; set; }

        /// <summary>
        /// Gets or sets Target
        /// </summary>
        public VisualBrush Target { get; set; }

        /// <summary>
        /// Gets or sets UserDataTypes
        /// </summary>
        public VisualBrush UserDataTypes { get; set; }

        /// <summary>
        /// Gets or sets UserGroup
        /// </summary>
        public VisualBrush UserGroup { get; set; }

        /// <summary>
        /// Gets or sets Variables
        /// </summary>
        public VisualBrush Variables { get; set; }

        /// <summary>
        /// Gets or sets IconResourceDictionary
        /// </summary>
        public IDictionary<string, object> IconResourceDictionary { get; set; }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>object</returns>
        [CoverageExclude]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a string, and any null or empty key, gives null, so nothing is
            // shown.
            return this.GetIcon(value as string);
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>object</returns>
        [CoverageExclude]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter is one-way. Nothing is converted back.
            return null;
        }

        private VisualBrush GetIcon(string iconKey)
        {
            if (!string.IsNullOrEmpty(iconKey))
            {
                // Keys are matched case-sensitively and must equal these literals exactly.
                switch (iconKey)
                {
                    case "AlarmAndEvents":
                        return this.AlarmAndEvents;

                    case "AlarmGroup":
                        return this.AlarmGroup;

                    case "AllVariables":
                        return this.AllVariables;

                    case "Array":
                        return this.Array;

                    case "BoolAlarm":
                        return this.BoolAlarm;

                    case "Converter":
                        return this.Converter;

                    case "DriverName":
                        return this.DriverName;

                    case "Folder":
                        return this.Folder;

                    case "GlobalScripts":
                        return this.GlobalScripts;

                    case "LanguageTable":
                        return this.LanguageTable;

                    case "LevelAlarm":
                        return this.LevelAlarm;

                    case "LoggingGroup":
                        return this.LoggingGroup;

                    case "Loggings":
                        return this.Loggings;

                    case "OperationLog":
                        return this.OperationLog;

                    case "RecipeControl":
                        return this.RecipeControl;

                    case "RecipeGroup":
                        return this.RecipeGroup;

                    case "Recipes":
                        return this.Recipes;

                    case "ScreenDesign":
                        return this.ScreenDesign;

                    case "ScreenOrContent":
                        return this.ScreenOrContent;

                    case "InitialScreen":
                        return this.InitialScreen;

                    case "Scripts":
                        return this.Scripts;

                    case "Security":
                        return this.Security;

                    // The key is "SecuritySetting" without a trailing s, while the property is
                    // SecuritySettings. Bindings must use the key form.
                    case "SecuritySetting":
                        return this.SecuritySettings;

                    case "Structure":
                        return this.Structure;

                    case "SymbolLink":
                        return this.SymbolLink;

                    case "SystemConfiguration":
                        return this.SystemConfiguration;

                    case "SystemErrorGroup":
                        return this.SystemErrorGroup;

                    case "Target":
                        return this.Target;

                    case "UserDataTypes":
                        return this.UserDataTypes;

                    case "UserGroup":
                        return this.UserGroup;

                    case "Variables":
                        return this.Variables;

                    case "Project":
                        // A key that is listed but whose brush was never set also returns null.
                        return this.Project;
                    default:
                        break;
                }
            }

            // Unknown keys return null rather than throwing.
            return null;
        }
    }

}
