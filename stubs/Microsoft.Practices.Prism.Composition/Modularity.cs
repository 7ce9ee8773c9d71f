// Stand-in for Prism 5's Microsoft.Practices.Prism.Modularity.IModule (outside library, not served by NuGet):
// a module that the module manager initializes once it is loaded.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
