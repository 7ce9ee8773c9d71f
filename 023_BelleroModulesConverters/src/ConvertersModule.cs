/*
 * Registers the converters module with the host. It names the configuration setting for its type
 * register and, once dependencies are initialized, exposes a resolved ConvertersScreenController.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.Converters
{
  public class ConvertersModule : ModuleBase
  {
    private readonly IUIServiceProvider _uiServiceProvider;
    private ScreenControllerBase _screenController;

    /// <summary>
    /// Null until InitializeDependencies has run.
    /// </summary>
    protected override ScreenControllerBase ScreenController => _screenController;

    public ConvertersModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
    {
      _uiServiceProvider = uiServiceProvider;
    }

    protected override string ConfigurationFileMapSettingName()
    {
      return "ConvertersTypeRegister";
    }

    protected override void InitializeDependencies()
    {
      _screenController = _uiServiceProvider.Resolve<ConvertersScreenController>();
    }
  }
} // namespace Bellero.Modules.Converters.ConvertersModule.cs
