/*
 * Parameter object that carries the target property object, the new value, the property's full
 * name, and the services, patch factory and store info needed to set a value from the screen
 * explorer; its setters are internal, so only this assembly can fill it.
 */
using Bellero.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class ScreenExplorerSetValueArgs
    {
        public PropertyObject PropertyObject { get; internal set; }
        public object Value { get; internal set; }
        public string PropertyFullName { get; internal set; }
        public IScreenDesignService Service { get; internal set; }
        public IPatchFactory PatchFactory { get; internal set; }

        public Domain.Core.BindingSystem.IBindingService BindingService { get; internal set; }
        public IResourceProviderService ResourceProviderService { get; internal set; }
        public IServiceClientFactory ServiceClientFactory { get; internal set; }
        public StoreInfo StoreInfo { get; internal set; }
    }
}
