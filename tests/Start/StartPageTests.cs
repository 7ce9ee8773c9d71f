/*
 * Checks how StartPageManager registers welcome-page item providers. A type implementing
 * IStartPageItemProvider, registered twice, yields one provider created from the container; any
 * other type is refused with ArgumentException.
 */
namespace Bellero.Tests.Start
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.Core.ApplicationServices;
    using Bellero.UI.Shared.Common;
    using Unity;
    using Xunit;

    /// <summary>The modules give the welcome page its entries through providers that the start page manager creates.</summary>
    [Collection("UIServiceProvider")]
    public class StartPageTests
    {
        [Fact]
        public void RegisteredProviderIsCreatedFromTheContainerAndOtherTypesAreRefused()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var manager = new StartPageManager(container.Resolve<IUIServiceProvider>());

            manager.RegisterItemProvider(typeof(OneItemProvider));
            // Registering the same type a second time must not add another provider, so
            // GetProviders returns exactly one instance.
            manager.RegisterItemProvider(typeof(OneItemProvider));

            Assert.IsType<OneItemProvider>(manager.GetProviders().Single());
            // string does not implement IStartPageItemProvider.
            Assert.Throws<ArgumentException>(() => manager.RegisterItemProvider(typeof(string)));
        }

        public class OneItemProvider : IStartPageItemProvider
        {
            public IEnumerable<IStartPageItem> GetStartPageItems() => Enumerable.Empty<IStartPageItem>();
        }
    }
}
