namespace Bellero.Tests.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.AlarmManagement;
    using Bellero.Modules.AlarmManagement.Interfaces;
    using Bellero.Modules.AlarmManagement.ViewModels.Editors;
    using Bellero.Modules.AlarmManagement.ViewModels.Explorer;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.Serialization;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// The alarm module as the designer's start creates it, from the type register that ships with 058: the bool-alarm
    /// editor of a group adds an alarm on the variable the binding selector hands back, and an edit of the alarm's
    /// message is an undoable step; the selector is told which variables have their alarms already. (The explorer, which
    /// adds groups, asks the message dialogs, which are WPF.)
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AlarmModuleTests
    {
        [Fact]
        public async Task AnAlarmOnAVariableIsAddedToAGroupByItsEditorAndEdited()
        {
            var (context, service, editor, group, picker) = await StartBoolAlarmEditorAsync();

            editor.AddCommand.Execute(null);
            var alarm = Assert.Single(await Until(async () => (await service.GetByFilterAsync<AlarmObject>().ToListAsync()).ToList()));
            Assert.Equal(new object[] { group.UniqueId, "Motor1", AlarmRecordType.BoolAlarm }, new object[] { alarm.AlarmGroupId, ((BindingValue)alarm.VariableName).BindingText, alarm.AlarmRecordType });

            await context.AddToUndoStack(await editor.CreatePatchCommandAsync(new ApplyPatchParams(new List<PropertyObject> { alarm }, nameof(AlarmObject.MessageString), new Dictionary<Guid, object> { [alarm.UniqueId] = "Motor hot" })));
            Assert.Equal("Motor hot", (await service.GetByIdAsync<AlarmObject>(alarm.UniqueId)).MessageString);
            await context.Undo();
            Assert.Null((await service.GetByIdAsync<AlarmObject>(alarm.UniqueId)).MessageString);

            // A variable takes one bool alarm: the selector of the next one leaves Motor1 out, and only it.
            editor.AddCommand.Execute(null);
            await Until(async () => await Task.FromResult(picker.Asked.Count > 1 ? picker.Asked : new List<BindingSelectorDialogOptions>()));
            Assert.Null(picker.Asked[0].Filters?.FirstOrDefault());
            var filter = Assert.Single(picker.Asked[1].Filters);
            Assert.Equal(new object[] { "FullName", FilterConditionType.NOT_IN, "Motor1" }, new object[] { filter.PropertyName, filter.ConditionType, Assert.Single(filter.Values) });
        }

        /// <summary>
        /// The designer's start with the alarm module initialized from its shipped type register, the project holding the
        /// variables Motor1 and Pump1 and the group Motors, and the bool-alarm editor of the group open.
        /// </summary>
        private static async Task<(ApplicationContext, IAlarmService, BoolAlarmViewModel, AlarmGroup, VariablePicker)> StartBoolAlarmEditorAsync()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var picker = new VariablePicker("Motor1");
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance((IProgressService)new Silent(typeof(IProgressService)).GetTransparentProxy());
            provider.RegisterInstance<IBindingSelectorDialogManager>(picker);
            provider.Resolve<IDomainServiceProvider>().AddSingleton((IPropertyObjectSerializer)new Silent(typeof(IPropertyObjectSerializer)).GetTransparentProxy());
            provider.Resolve<IDomainServiceProvider>().AddSingleton((IApplicationLimits)new Silent(typeof(IApplicationLimits)).GetTransparentProxy());
            var project = DomainServicesTests.OpenProject(provider);
            var context = new ApplicationContext(events);
            using (ShippedTypeRegister.InCurrentDirectory("Alarm", "AlarmTypeRegister.config"))
            {
                new AlarmModule(provider).OnInitialized(null);
            }

            var services = provider.Resolve<IServiceClientFactory>();
            await services.GetInstance<IVariableService>(project).AddRangeAsync(new List<Variable> { new Variable { Name = "Motor1", DataType = "BOOL" }, new Variable { Name = "Pump1", DataType = "BOOL" } }, null);
            var service = services.GetInstance<IAlarmService>(project);
            var group = new AlarmGroup { UniqueId = Guid.NewGuid(), Name = "Motors" };
            await service.AddRangeAsync(new List<AlarmGroup> { group }, null);

            var editor = (BoolAlarmViewModel)provider.Resolve<object>(AlarmScreenController.BoolAlarmViewCompositionKey.ViewModelKey);
            context.SetCurrentEditor(editor);
            editor.Activate(project);
            var boolAlarms = new AlarmGroupExplorerItem(service, group.UniqueId, group.Name, null, null, 0).Children.OfType<BoolAlarmExplorerItem>().Single();
            await editor.InitializeViewAsync(boolAlarms, new NavigateToViewEventArgs("BoolAlarmEditor"), false);
            return (context, service, editor, group, picker);
        }

        /// <summary>The list once it holds something (the explorer and the editor add in the background), within a few seconds.</summary>
        private static async Task<List<T>> Until<T>(Func<Task<List<T>>> read)
        {
            for (var i = 0; i < 100; i++)
            {
                var items = await read();
                if (items.Count > 0)
                {
                    return items;
                }

                await Task.Delay(50);
            }

            return await read();
        }

        /// <summary>The binding selector as the user answers it: the variable picked, as a bool alarm.</summary>
        private sealed class VariablePicker : IBindingSelectorDialogManager
        {
            private readonly string _variable;

            public VariablePicker(string variable) => _variable = variable;

            public List<BindingSelectorDialogOptions> Asked { get; } = new List<BindingSelectorDialogOptions>();

            public bool IsDialogOpen => false;

            public BindingDialogResult ShowDialog(BindingSelectorDialogOptions options)
            {
                Asked.Add(options);
                return new Picked(new List<BindingValue> { new BindingValue(options.BindingType, _variable) }) { DialogResult = true };
            }

            public void RegisterBindingSelector(BindingType bindingType, ViewCompositionKey selectorKey)
            {
            }

            private sealed class Picked : BindingDialogResult, IAlarmTypeProvider
            {
                public Picked(IList<BindingValue> bindingValues)
                    : base(bindingValues)
                {
                }

                public IList<AlarmType> SelectedAlarmTypes { get; } = new List<AlarmType> { AlarmType.Bool };
            }
        }

        /// <summary>The progress window, the clipboard's reader and the panel's limits (not read here): no call answers with anything.</summary>
        private sealed class Silent : RealProxy
        {
            public Silent(Type shown)
                : base(shown)
            {
            }

            public override IMessage Invoke(IMessage msg) => new ReturnMessage(null, null, 0, ((IMethodCallMessage)msg).LogicalCallContext, (IMethodCallMessage)msg);
        }
    }
}
