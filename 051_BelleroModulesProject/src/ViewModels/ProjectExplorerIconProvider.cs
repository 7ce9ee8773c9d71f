using System.Windows.Media;

namespace Bellero.Modules.Project.ViewModels
{
    #region usings

    using Core.ExplorerManagement;

    #endregion

    /// <summary>
    /// This class provides the icons for the project explorer.
    /// </summary>
    public class ProjectExplorerIconProvider : IIconProvider
    {
        /// <summary>
        /// Gets or sets the value of the property <see cref="AlarmAndEvents"/>.
        /// </summary>
        public VisualBrush AlarmAndEvents { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="AlarmGroup"/>.
        /// </summary>
        public VisualBrush AlarmGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="AllVariables"/>.
        /// </summary>
        public VisualBrush AllVariables { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Array"/>.
        /// </summary>
        public VisualBrush Array { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="BoolAlarm"/>.
        /// </summary>
        public VisualBrush BoolAlarm { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Converter"/>.
        /// </summary>
        public VisualBrush Converter { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="DriverName"/>.
        /// </summary>
        public VisualBrush DriverName { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Folder"/>.
        /// </summary>
        public VisualBrush Folder { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="GlobalScripts"/>.
        /// </summary>
        public VisualBrush GlobalScripts { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="InitialScreen"/>.
        /// </summary>
        public VisualBrush InitialScreen { get; set; }
        /// <summary>
        /// Gets or sets the value of the property <see cref="LanguageTable"/>.
        /// </summary>
        public VisualBrush LanguageTable { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="LevelAlarm"/>.
        /// </summary>
        public VisualBrush LevelAlarm { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="LoggingGroup"/>.
        /// </summary>
        public VisualBrush LoggingGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Loggings"/>.
        /// </summary>
        public VisualBrush Loggings { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="OperationLog"/>.
        /// </summary>
        public VisualBrush OperationLog { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="RecipeControl"/>.
        /// </summary>
        public VisualBrush RecipeControl { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="RecipeGroup"/>.
        /// </summary>
        public VisualBrush RecipeGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Recipes"/>.
        /// </summary>
        public VisualBrush Recipes { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="ScreenDesign"/>.
        /// </summary>
        public VisualBrush ScreenDesign { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="ScreenOrContent"/>.
        /// </summary>
        public VisualBrush ScreenOrContent { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Scripts"/>.
        /// </summary>
        public VisualBrush Scripts { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Security"/>.
        /// </summary>
        public VisualBrush Security { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="SecuritySettings"/>.
        /// </summary>
        public VisualBrush SecuritySettings { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Structure"/>.
        /// </summary>
        public VisualBrush Structure { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="SymbolLink"/>.
        /// </summary>
        public VisualBrush SymbolLink { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="SystemConfiguration"/>.
        /// </summary>
        public VisualBrush SystemConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Project"/>.
        /// </summary>
        public VisualBrush Project { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="SystemErrorGroup"/>.
        /// </summary>
        public VisualBrush SystemErrorGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Target"/>.
        /// </summary>
        public VisualBrush Target { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="UserDataTypes"/>.
        /// </summary>
        public VisualBrush UserDataTypes { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="UserGroup"/>.
        /// </summary>
        public VisualBrush UserGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of the property <see cref="Variables"/>.
        /// </summary>
        public VisualBrush Variables { get; set; }

        /// <summary>
        /// Gets the icon with the given name.
        /// </summary>
        /// <param name="iconName">The name of the icon to retrieve.</param>
        /// <returns>The icon which was found with the given name or null, if not found.</returns>
        public VisualBrush GetIcon(string iconName)
        {
            // Null or empty names return no icon rather than falling into the switch.
            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }

            // Matching is case-sensitive and exact. Each case returns its property, which stays
            // null until it is assigned, so an unassigned brush also gives null.
            switch (iconName)
            {
                case "AlarmAndEvents":
                    return AlarmAndEvents;

                case "AlarmGroup":
                    return AlarmGroup;

                case "AllVariables":
                    return AllVariables;

                case "Array":
                    return Array;

                case "BoolAlarm":
                    return BoolAlarm;

                case "Converter" :
                    return Converter;

                case "DriverName":
                    return DriverName;

                case "Folder":
                    return Folder;

                case "GlobalScripts":
                    return GlobalScripts;

                case "LanguageTable":
                    return LanguageTable;

                case "LevelAlarm":
                    return LevelAlarm;

                case "LoggingGroup":
                    return LoggingGroup;

                case "Loggings":
                    return Loggings;

                case "OperationLog":
                    return OperationLog;

                case "RecipeControl":
                    return RecipeControl;

                case "RecipeGroup":
                    return RecipeGroup;

                case "Recipes":
                    return Recipes;

                case "ScreenDesign":
                    return ScreenDesign;

                case "ScreenOrContent":
                    return ScreenOrContent;
                
                case "InitialScreen":
                    return InitialScreen;

                case "Scripts":
                    return Scripts;

                case "Security":
                    return Security;

                // The key is singular, "SecuritySetting", while the property is plural.
                // ProjectExplorerItem supplies this exact key, so renaming either side breaks the
                // lookup.
                case "SecuritySetting":
                    return SecuritySettings;

                case "Structure":
                    return Structure;

                case "SymbolLink":
                    return SymbolLink;

                case "SystemConfiguration":
                    return SystemConfiguration;

                case "SystemErrorGroup":
                    return SystemErrorGroup;

                case "Target":
                    return Target;

                case "UserDataTypes":
                    return UserDataTypes;

                case "UserGroup":
                    return UserGroup;

                case "Variables":
                    return Variables;

                case "Project":
                    return Project;
                
                // Unknown names return null rather than throwing, so callers must handle a missing
                // icon.
                default:
                    return null;
            }
        }
    }
}
