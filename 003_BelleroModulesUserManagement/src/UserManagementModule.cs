/*
 * Registers the user management module under the "UserManagementTypeRegister" configuration
 * setting. InitializeDependencies resolves the screen controller, and ScreenController stays null
 * until that call.
 */
using Bellero.Core.ViewManagement;
using Bellero.Shared;
using Bellero.UI.Shared.Common;


namespace Bellero.Modules.UserManagement
{

  public class UserManagementModule : ModuleBase
  {
    public UserManagementModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
    {
    }

    protected override ScreenControllerBase ScreenController => _screenController;

    private ScreenControllerBase _screenController;

    protected override string ConfigurationFileMapSettingName()
    {
      return "UserManagementTypeRegister";
    }

    protected override void InitializeDependencies()
    {
      _screenController = UiServiceProvider.Resolve<UserManagementScreenController>();
    }
  }
}
