using Bellero.Core.TabManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>A view of the variables container: it names its tab and opens at the objects a navigation names.</summary>
    public interface IVariableComponent : IDocumentViewModel
    {
        string DisplayName { get; }
    }
}
