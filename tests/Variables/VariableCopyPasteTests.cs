/*
 * Both tests build the designer with an open project and give an ApplicationContext an editor on
 * that project. They then add one item through an editor's AddCommand, wait for it in the variable
 * service and refresh the editor's page. Next they select the first row, copy it through
 * ClipboardService and paste it back. The service's contents show whether the paste made a new
 * item.
 */
namespace Bellero.Tests.Variables
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.UndoRedo;
    using Bellero.Main.Objects;
    using Bellero.Main.Services;
    using Bellero.Modules.Variables;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// A variable the variable editor copies goes to the clipboard's file, and the editor pastes it from there as a new variable.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableCopyPasteTests
    {
        [Fact]
        public async Task ACopiedVariableIsPastedFromTheClipboard()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            provider.RegisterSingleton<IApplicationService, ApplicationService>();
            provider.Register<IProgressService>(() => null);
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
            var editor = new VariableEditorViewModel(provider, provider.Resolve<IDomainServiceProvider>(), new VariableTypeProvider(provider));
            editor.Activate(project);
            // The command adds the variable asynchronously, so the next line polls the service for
            // up to five seconds until the count reaches one.
            editor.AddCommand.Execute("DINT");
            Assert.True(SpinWait.SpinUntil(() => service.GetAllVariableCountAsync().Result == 1, 5000));

            // The page is refreshed so that its first row holds the new variable before it is
            // selected.
            await editor.PageSource.RefreshAsync();
            // Range(0, 0) selects the first row alone.
            editor.SelectedRanges = new Bellero.ThemesShared.Controls.RangeCollection { new Bellero.ThemesShared.Controls.Range(0, 0) };
            var clipboard = new ClipboardService(provider);
            // The editor's copy result is handed to the clipboard service as IManifoldBackupData.
            await clipboard.Copy((IManifoldBackupData)await editor.Copy(UndoableAction.Copy));
            await editor.Paste(clipboard.GetClipboardInfo());

            var variables = await service.GetByFilterAsync<Variable>().ToListAsync();
            Assert.Equal(new[] { "DINT", "DINT" }, variables.Select(v => v.DataType));
            // Two distinct ids show that the paste added a new variable instead of writing over
            // the copied one.
            Assert.Equal(2, variables.Select(v => v.UniqueId).Distinct().Count());
        }

        [Fact]
        public async Task ACopiedArrayIsPastedInTheArraysAndNotInTheVariables()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterSingleton<IBindingSelectorDialogManager, BindingSelectorDialogManager>();
            provider.RegisterSingleton<IApplicationService, ApplicationService>();
            provider.Register<IProgressService>(() => null);
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IVariableService>(project);
            var arrays = new ArrayEditorViewModel(provider, provider.Resolve<IDomainServiceProvider>(), new VariableTypeProvider(provider));
            arrays.Activate(project);
            // An array added with element type INT is stored as a VariableType, which is why the
            // wait counts VariableType objects and not variables.
            arrays.AddCommand.Execute("INT");
            Assert.True(SpinWait.SpinUntil(() => service.GetByFilterAsync<VariableType>().ToListAsync().Result.Count == 1, 5000));

            await arrays.PageSource.RefreshAsync();
            arrays.SelectedRanges = new Bellero.ThemesShared.Controls.RangeCollection { new Bellero.ThemesShared.Controls.Range(0, 0) };
            var clipboard = new ClipboardService(provider);
            await clipboard.Copy(await arrays.Copy(UndoableAction.Copy));
            // This variable editor is never activated; it is used only to ask whether it accepts
            // the clipboard's content.
            var variables = new VariableEditorViewModel(provider, provider.Resolve<IDomainServiceProvider>(), new VariableTypeProvider(provider));
            // The content copied from the arrays editor is refused by the variable editor and
            // accepted by the arrays editor.
            Assert.False(variables.CanPaste(clipboard.GetClipboardInfo()));
            Assert.True(arrays.CanPaste(clipboard.GetClipboardInfo()));
            await arrays.Paste(clipboard.GetClipboardInfo());

            // One array was added and one pasted, so two VariableType objects.
            Assert.Equal(2, (await service.GetByFilterAsync<VariableType>().ToListAsync()).Count);
        }
    }
}
