/*
 * Holds application-wide names, file extensions and paths as static fields, initialized once when
 * the type is first used, so callers read them without creating an instance. Extensions come both
 * with a leading dot and without one, and the bare forms are the ones named as filters.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace Bellero.Modules.Download.Defines
{
    public class ProjectConfiguration
    {
        public ProjectConfiguration()
        {
        }

        public static readonly string ApplicationStartupPath = Application.StartupPath;
        public static readonly string BlueProjectExtension = ".blu";
        public static readonly string CompanyName = "Zallanex Electric";
        public static readonly string CompanyNamePeltetro = "Peltetro";
        public static readonly string FilterBlueExtension = "blu";
        public static readonly string FilterZallanexExtension = "vxdz";
        public static readonly string FirstProjectName = "Project1";
        public static readonly string ImagineBrandName = "ZALLANEX";
        public static readonly string ProductName = "Imagine";
        public static readonly string PeltetroApplicationBrandName = "BLUE";
        public static readonly string ProjectDefaultTemplate = "Blank";
        public static readonly string ProjectDescription = "Temporary Project";
        public static readonly string ProjectExtension = ".vxdz";
        /// <summary>
        /// Joins the user's Documents folder with a fixed relative file, e.g. D:\Docs gives
        /// D:\Docs\ProjectSettings\ProjectSettings.xml.
        /// </summary>
        public static readonly string ProjectSettingPath = String.Concat(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "\\ProjectSettings\\ProjectSettings.xml");

        public static readonly string ProjectTemporaryPath = "\\Projects\\";
        public static readonly string RootVersion = "0.1";
        public static readonly string ZallanexApplicationBrandName = "ElbeVia Operator Terminal Expert";
        public static readonly string VersionChar = "V";
        /// <summary>
        /// These last three fields are not readonly, so any code can reassign them at run time.
        /// </summary>
        public static string PeltetroBrandName = "PELTETRO";
        /// <summary>
        /// A ProductVersion setting of 2.1 ends the path in V2.1; a missing key ends it in a bare
        /// V, since adding null to a string contributes nothing.
        /// </summary>
        public static string PeltetroBrandSpecificPath = "\\Peltetro\\BLUE V" + ConfigurationManager.AppSettings["ProductVersion"];
        public static string ZallanexBrandSpecificPath = "\\ElbeVia Operator Terminal Expert V" + ConfigurationManager.AppSettings["ProductVersion"];
    }
}
