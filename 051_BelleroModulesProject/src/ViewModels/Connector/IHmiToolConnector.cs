using SE.Swf;

namespace Bellero.Modules.Project.ViewModels;

/// <summary>
/// The designer's connector to the system environment, as the system facade is handed it.
/// </summary>
public interface IHmiToolConnector : IToolConnector
{
}
