/*
 * Registers the language table feature as a module: it supplies the setting name for its type
 * register and, when its dependencies are initialized, resolves the screen controller that the
 * base class reads through ScreenController.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.LanguageTable;

public sealed class LanguageTableModule : ModuleBase
{
	private LanguageTableScreenController _screenController;

	protected override ScreenControllerBase ScreenController => _screenController;

	public LanguageTableModule(IUIServiceProvider uiServiceProvider)
		: base(uiServiceProvider)
	{
	}

	protected override string ConfigurationFileMapSettingName()
	{
		return "LanguageTableTypeRegister";
	}

	protected override void InitializeDependencies()
	{
		_screenController = UiServiceProvider.Resolve<LanguageTableScreenController>();
	}
}
