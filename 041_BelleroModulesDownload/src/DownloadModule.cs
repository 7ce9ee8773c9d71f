namespace Bellero.Modules.Download
{
	using Bellero.Core;
	using Bellero.Core.Events;
	using Bellero.Core.ViewManagement;
	using Bellero.UI.Shared;
	using Bellero.UI.Shared.Common;

	/// <summary>
	///  Module to handle the download step
	/// </summary>
	public class DownloadModule : ModuleBase
	{
		#region [Constructors]

		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadModule"/> class.
		/// </summary>
		/// <param name="uiServiceProvider">The service provider.</param>
		public DownloadModule(IUIServiceProvider uiServiceProvider)
			: base(uiServiceProvider)
		{
		}

		#endregion [Constructors]

		#region [ModuleBase members]

		/// <summary>
		/// Gets the screen controller.
		/// </summary>
		/// <value>The screen controller.</value>
		protected override ScreenControllerBase ScreenController => _screenController;

		/// <summary>
		/// Configures the file map.
		/// </summary>
		/// <returns>Returns the configuration file map name</returns>
		protected override string ConfigurationFileMapSettingName()
		{
			// This name selects the type register the base class reads for this module, so it must
			// match the configuration entry exactly.
			return "DownloadTypeRegister";
		}

		/// <summary>
		/// Initializes the dependencies.
		/// </summary>
		protected override void InitializeDependencies()
		{
			// The controller is resolved from the container instead of being constructed here, so
			// its own dependencies are injected and its constructor sets the shared instance.
			_screenController = UiServiceProvider.Resolve<DownloadScreenController>();
		}

		#endregion [ModuleBase method]
		#region [Attributes]
		private ScreenControllerBase _screenController;
		#endregion [Attributes]
	}
}
