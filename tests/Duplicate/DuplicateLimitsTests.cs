namespace Bellero.Tests.Duplicate
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Duplicate;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>The screen's duplicate wizard checks the local variables its copies add against what the screen may still take (its limit less those it holds).</summary>
    [Collection("UIServiceProvider")]
    public class DuplicateLimitsTests
    {
        [Fact]
        public async Task CopiesThatFillWhatTheScreenStillTakesOfItsLocalVariableLimitPass()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var dialogs = new Dialogs();
            provider.RegisterInstance<IApplicationService>(dialogs);
            provider.Resolve<IDomainServiceProvider>().AddSingleton<IApplicationLimits>(new Limits());
            var store = DomainServicesTests.OpenProject(provider);
            var factory = provider.Resolve<IServiceClientFactory>();
            var screenId = Guid.NewGuid();
            await factory.GetInstance<ILocalVariableService>(store, screenId).AddRangeAsync(new[] { new LocalVariable { Name = "Counter", DataType = "INT" } }, null);

            var limits = await DuplicateBaseHelper.GetDuplicateLimits(factory, store, screenId);

            Assert.Equal(2, limits.LocalVariables);
            Assert.True(DuplicateBaseHelper.ValidateLimits(provider, limits, new[] { new LocalVariable(), new LocalVariable() }, new Variable[0]));
        }

        private sealed class Limits : IApplicationLimits
        {
            public int UsbBarCodeReader => 0;
            public int ObjectPerScreen => 0;
            public int Popups => 0;
            public int FileManager => 0;
            public int MaxArrayElements => 0;
            public ApplicationLimitValues DefaultLimits { get; } = new ApplicationLimitValues { Variables = 10, LocalVariablesPerScreen = 3 };
            public ApplicationLimitValues UserDefinedLimits { get; set; }
        }

        /// <summary>The application's services without its WPF dialogs, which do not load here (a refusal's message is not reached on this path).</summary>
        private sealed class Dialogs : IApplicationService
        {
            public IApplicationInfo ApplicationInfo => null;
            public IAboutBoxService AboutBoxService => null;
            public IStatusNotificationService StatusNotificationService => null;
            public Bellero.Core.CutCopyPaste.IClipboardService ClipboardService => null;
            public IDialogService DialogService => null;
            public IMessageDialogService MessageDialogService => null;
            public IProgressService ProgressService => null;
            public IAppSettings AppSettings => null;
        }
    }
}
