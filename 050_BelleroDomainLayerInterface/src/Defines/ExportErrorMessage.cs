namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// Class contains the error description of platform project export.
    /// </summary>
    public static class ExportErrorMessage
    {
        /// <summary>
        /// Error message for exceeds the maximum of .sub output files limit in export.
        /// </summary>
        public const string ExportSubFileExceedLimitError = "Capacity of content data may exceed maximum size of 32 MB when CPF or platform data or data logging data are exported. Export is failed.";

        /// <summary>
        /// Error message for exceed maximum clicable area limit with arrow screen objects in export.
        /// </summary>
        public const string ExportMaximumClicableAreaExceededError = "When platform data is exported, a graphical object that can become a touch target exceeds 128 in one screen. Export is failed.";

        /// <summary>
        /// Represents error message when there are some incorrect values in "Recipe" setting which can cause incorrect operational behavior on the target device.
        /// </summary>
        public const string RecipeSettingError = "There is an error in recipe setting in this project file. Please check recipe setting and export again.";

        /// <summary>
        /// Represents error message when total variable length exceeds the maximum output environment.
        /// </summary>
        public const string TotalVariableLengthIsExceedingError = "Total variable length may exceed {0}. Export is failed.";

        /// <summary>
        /// Represents error messag when subnet mask is not set as "255.255.255.0".
        /// </summary>
        public const string InvalidSubnetError = "Subnet mask can only be '255.255.255.0'. Please edit subnet mask setting and export again.";

        /// <summary>
        /// Represents error message when the screen objects' coordinates exceed the platform display area.
        /// </summary>
        public const string ExportScreenObjectCoordinatesExceededPlatformDisplayAreaError = "When platform data is exported, a graphical object may coordinate outside the range of the specified display.";

        /// <summary>
        /// Represents error message when any input setting is incorrect.
        /// </summary>
        public const string WrongSettingError = "There is an error in setting in this project file. Please check your setting and export again.";
    }
}
