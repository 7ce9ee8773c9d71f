/*
 * A target's certificate file is taken into the open project through the undo command manager, its
 * content hash is recorded, and the resource is removed. A second command manager then sets the
 * same value again, and the file must come back under the same hash. Both managers work on the one
 * provider that the service client factory gives for the opened project.
 */
namespace Bellero.Tests.SystemArchitecture
{
    using System.IO;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// A target's certificate file is taken into the open project, removed with its list item, and brought back by the
    /// resource step of the undo, under the same content hash.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ResourceProviderTests
    {
        [Fact]
        public async Task ARemovedResourceComesBackWhenItsValueIsSetAgain()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var resources = provider.Resolve<IServiceClientFactory>().GetInstance<IResourceProviderFactory>().GetProvider(project);
            var userFile = Path.GetTempFileName();
            File.WriteAllText(userFile, "certificate");
            var value = new ResourceValue("server.crt");

            await new ResourceValueChangeCommandManager(resources).UpdateResourceAsync(null, new ResourceFileNameMap(userFile, "server.crt"));
            // The hash is read before the removal, so the last assertion has the original content
            // to compare against.
            var hash = resources.GetFileHash(resources.GetResourcePath(value));
            resources.RemoveResource(value);
            Assert.False(resources.DoesResourceExist("server.crt", ResourceType.File));

            // Only the resource name is passed here, not the temporary file; the equal hash shows
            // that the content brought back is the content that was removed.
            await new ResourceValueChangeCommandManager(resources).UpdateResourceAsync(null, value);
            Assert.Equal(hash, resources.GetFileHash(resources.GetResourcePath(value)));
        }
    }
}
