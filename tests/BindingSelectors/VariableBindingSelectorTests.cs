/*
 * Opens VariableBindingSelectorViewModel with options that target a level alarm and allow several
 * rows. It selects both stored variables, ticks the Lo level and presses OK. It then checks the
 * variable bindings and alarm types returned in a VariableBindingDialogResult.
 */
namespace Bellero.Tests.BindingSelectors
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.BindingManagement;
    using Bellero.Modules.Variables.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using Range = Bellero.ThemesShared.Controls.Range;
    using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>
    /// The variable binding selector as the alarm editor opens it for level alarms (several variables at once, the
    /// options handed over before it shows): OK hands back a variable binding per chosen row with the levels picked.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class VariableBindingSelectorTests
    {
        [Fact]
        public async Task TwoVariablesChosenForLevelAlarmsComeBackWithTheLevelsPicked()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            // Both variables have numeric types (INT and REAL), and they are stored with null
            // options.
            await services.GetInstance<IVariableService>(project).AddRangeAsync(new List<Variable> { new Variable { Name = "Level1", DataType = "INT" }, new Variable { Name = "Level2", DataType = "REAL" } }, null);

            var selector = new VariableBindingSelectorViewModel(provider, services);
            // AllowMultiSelection is set on the options before InitializeAsync receives them; the
            // options name LevelAlarm as the target record type.
            await selector.InitializeAsync(new BindingSelectorDialogOptions(BindingType.Variable, ObjectType.VariableRecord, nameof(AlarmRecordType.LevelAlarm), "Variable", project) { AllowMultiSelection = true });
            Assert.True(selector.IsTargetLevelAlarm);
            // Range(0, 1) covers rows 0 and 1, which here means both variables.
            selector.SelectedRanges = new RangeCollection(new[] { new Range(0, 1) });
            // Only Lo is ticked, yet HiHi is also expected in the result, so HiHi is picked
            // without the test setting it.
            selector.IsLoAlarmSelected = true;
            selector.OkCommand.Execute(null);

            var result = Assert.IsType<VariableBindingDialogResult>(selector.DialogContext);
            // The bindings are ordered by text before comparing, so the order of the returned
            // bindings does not matter.
            Assert.Equal(new[] { "Level1", "Level2" }, result.BindingValues.Select(b => b.BindingText).OrderBy(t => t));
            Assert.All(result.BindingValues, b => Assert.Equal(BindingType.Variable, b.BindingType));
            Assert.Equal(new[] { AlarmType.HiHi, AlarmType.Lo }, result.SelectedAlarmTypes);
        }
    }
}
