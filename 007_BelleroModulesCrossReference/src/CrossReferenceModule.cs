/*
 * Plugs the cross-reference feature into the module framework: InitializeDependencies resolves its
 * CrossReferenceScreenController from the UI service provider, and ConfigurationFileMapSettingName
 * supplies the setting name for its type register.
 */
using Domain.Core.Common;
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.CrossReference
{
	public class CrossReferenceModule : ModuleBase
	{
		private ScreenControllerBase _screenController;
		public CrossReferenceModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider) { }
		/// <summary>
		/// Null until InitializeDependencies has run.
		/// </summary>
		protected override ScreenControllerBase ScreenController { get { return _screenController; } }

		protected override string ConfigurationFileMapSettingName()
		{
			return "CrossReferenceTypeRegister";
		}

		protected override void InitializeDependencies()
		{
			_screenController = UiServiceProvider.Resolve<CrossReferenceScreenController>();
		}
	}
}
