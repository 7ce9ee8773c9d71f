namespace Bellero.Modules.Download
{
	using System;
	using System.Configuration;
	using System.Windows.Forms;

	/// <summary>
	/// Configration file for project folder, project extension
	/// </summary>
	static class ProjectConfiguration
	{
		/// <summary>
		/// Gets the application startup path
		/// </summary>
		/// <value>
		/// The application startup path.
		/// </value>
		public static readonly string ApplicationStartupPath = Application.StartupPath;

		/// <summary>
		/// Blue project extension .blu
		/// </summary>
		/// <value>The blue project extension.</value>
		public static readonly string BlueProjectExtension = ".blu";

		/// <summary>
		/// Gets the name of the company.
		/// </summary>
		/// <value>The name of the company.</value>
		public static readonly string CompanyName = @"Zallanex Electric";

		/// <summary>
		/// Gets the name of the company peltetro.
		/// </summary>
		/// <value>The name of the company peltetro.</value>
		public static readonly string CompanyNamePeltetro = @"Peltetro";

		/// <summary>
		/// Gets the filter blue extension.
		/// </summary>
		/// <value>The filter blue extension.</value>
		public static readonly string FilterBlueExtension = @"blu";

		/// <summary>
		/// Gets the filter zallanex extension.
		/// </summary>
		/// <value>The filter zallanex extension.</value>
		public static readonly string FilterZallanexExtension = @"vxdz";

		/// <summary>
		/// Gets the first name of the project.
		/// </summary>
		/// <value>The first name of the project.</value>
		public static readonly string FirstProjectName = "Project1";

		/// <summary>
		/// Gets the name of the imagine brand.
		/// </summary>
		/// <value>The name of the imagine brand.</value>
		public static readonly string ImagineBrandName = "ZALLANEX";

		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		/// <value>The name of the product.</value>
		public static readonly string ProductName = "Imagine";

		/// <summary>
		/// Gets the name of the profile application brand.
		/// </summary>
		/// <value>The name of the profile application brand.</value>
		public static readonly string PeltetroApplicationBrandName = "BLUE";

		/// <summary>
		/// Gets the name of the profile brand.
		/// </summary>
		/// <value>The name of the profile brand.</value>
		public const string PeltetroBrandName = "PELTETRO";

		/// <summary>
		/// Gets the profile brand specific path.
		/// </summary>
		/// <value>The profile brand specific path.</value>
		public static readonly string PeltetroBrandSpecificPath = @"\Pro-face\BLUE V" + ConfigurationManager.AppSettings["ProductVersion"];

		/// <summary>
		/// Gets the project default template.
		/// </summary>
		/// <value>The project default template.</value>
		public static readonly string ProjectDefaultTemplate = "Blank";

		/// <summary>
		/// Gets the project description.
		/// </summary>
		/// <value>The project description.</value>
		public static readonly string ProjectDescription = @"Temporary Project";

		/// <summary>
		/// Gets the project extension.
		/// </summary>
		/// <value>The project extension.</value>
		public static readonly string ProjectExtension = @".vxdz";

		/// <summary>
		/// Gets the project setting path.
		/// </summary>
		/// <value>The project setting path.</value>
		public static readonly string ProjectSettingPath
			= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
			  + "\\ProjectSettings\\ProjectSettings.xml";

		/// <summary>
		/// Gets the project temporary path.
		/// </summary>
		/// <value>The project temporary path.</value>
		public static readonly string ProjectTemporaryPath = @"\Projects\";

		/// <summary>
		/// Gets the root version.
		/// </summary>
		/// <value>The root version.</value>
		public static readonly string RootVersion = @"0.1";

		/// <summary>
		/// Gets the name of the zallanex application brand.
		/// </summary>
		/// <value>The name of the zallanex application brand.</value>
		public static readonly string ZallanexApplicationBrandName = "ElbeVia Operator Terminal Expert";

		/// <summary>
		/// Gets the zallanex brand specific path.
		/// </summary>
		/// <value>The zallanex brand specific path.</value>
		public static readonly string ZallanexBrandSpecificPath = @"\ElbeVia Operator Terminal Expert V" + ConfigurationManager.AppSettings["ProductVersion"];

		/// <summary>
		/// Gets the version character.
		/// </summary>
		/// <value>The version character.</value>
		public static readonly string VersionChar = "V";
	}
}
