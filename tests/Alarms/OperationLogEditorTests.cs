namespace Bellero.Tests.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.AlarmManagement.ViewModels.Editors;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.Common;
    using Xunit;
    using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

    /// <summary>The operation log editor of the alarms: its rows come from the alarm service when it is first shown.</summary>
    public class OperationLogEditorTests
    {
        /// <summary>Hands out the alarm service and the patch factory that the editor asks for.</summary>
        private sealed class Services : IServiceClientFactory
        {
            public IAlarmService Alarms { get; set; }

            /// <summary>
            /// Any type other than the alarm service gets a new PatchFactory, so asking for a type
            /// that PatchFactory is not fails here with an InvalidCastException.
            /// </summary>
            public T GetInstance<T>() => (T)(typeof(T) == typeof(IAlarmService) ? Alarms : (object)new PatchFactory());

            /// <summary>
            /// The project-bound overloads throw, so the test fails if the editor reaches for a
            /// service of a project; it is activated with none.
            /// </summary>
            public T GetInstance<T>(StoreInfo storeInfo) => throw new NotSupportedException();

            public Task WaitForAllRunningTasks() => Task.CompletedTask;

            public T GetInstance<T>(StoreInfo storeInfo, Guid screenId) => throw new NotSupportedException();
        }

        [Fact]
        public void AnOperationLogThatTheAlarmServiceFailsToGiveLeavesTheEditorEmpty()
        {
            var alarms = Answers.Create<IAlarmService>(new Dictionary<string, object>
            {
                ["GetOperationLogAsync"] = Task.FromException<OperationLog>(new TimeoutException())
            });
            var ui = Answers.Create<IUIServiceProvider>(new Dictionary<string, object> { ["Resolve"] = new EventManagerImpl(new Prism.Events.EventAggregator()) });
            var editor = new OperationLogViewModel(ui, new Services { Alarms = alarms });

            editor.Activate(null);

            Assert.Null(editor.OperationLogItems);
        }
    }
}
