namespace Bellero.Modules.LanguageTable.Constants
{
    public static class PackUri
    {
        /// <summary>
        /// Pack URI resolving the filter style XAML from the Bellero.CommonControls assembly.
        /// </summary>
        public static string DataFilterStyle = "pack://application:,,,/Bellero.CommonControls;component/DataGrid/CustomDataFilterControl.xaml";

        /// <summary>
        /// Resource keys for icons, not URIs, despite the class name.
        /// </summary>
        public static string GenericDirectoryIcon = "Folder";

        public static string LanguageIcon = "LanguageTable";
    }
}
