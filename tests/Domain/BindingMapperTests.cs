using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.Converter;
using Bellero.DomainLayer.Models.Binding.DataLogging;
using Bellero.DomainLayer.Models.Binding.Driver;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Xunit;
using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

namespace Bellero.Tests.DomainLayer
{
    public class BindingMapperTests
    {
        [Fact]
        public void AOneWayBindingIsCheckedByTheTypesOfItsVariableAndProperty()
        {
            // The keys are the type names that variables carry; a lower-case name is looked up upper-case.
            Assert.Equal(ErrorLevels.Success, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), "int"));
            // BOOL to STRING is a pair the table holds and forbids, so it gives Error and not
            // NoMatchFound.
            Assert.Equal(ErrorLevels.Error, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), nameof(VariableTypes.STRING)));
            // A click-trigger target never binds, and a source type that no row holds gives no match.
            Assert.Equal(ErrorLevels.NoMatchFound, BindingMapper.GetOneWayBindingMapValue(nameof(VariableTypes.BOOL), nameof(VariableTypes.ClickTrigger)));
            Assert.Equal(ErrorLevels.NoMatchFound, BindingMapper.GetOneWayBindingMapValue("UDT_MOTOR", nameof(VariableTypes.INT)));
        }

        [Fact]
        public void AGraphicObjectSourceWithoutDataSynchronizesAsUndefined()
        {
            // A binding saved without its source data gets an empty source, which stays unresolved.
            var source = new Bellero.DomainLayer.Models.Binding.GraphicObject.GraphicObjectBindingSource(null);

            source.Synchronize();

            Assert.Null(source.SourceObject);
            Assert.Equal(true, source.SourceValue["IsUndefined"]);
        }

        [Fact]
        public void ABindingToAlarmGroupsIsAnErrorOnlyWhenOneOfThemIsMissing()
        {
            var group = Answers.Create<IAlarmGroup>(new Dictionary<string, object> { ["ModelId"] = 4 });
            var alarms = Answers.Create<IAlarmService>(new Dictionary<string, object> { ["AlarmGroups"] = new[] { group } });
            // Builds a source's data whose Contents list holds one entry with the given
            // Expression.
            IDictionary<string, object> Groups(int id) => new Dictionary<string, object> { ["Contents"] = new List<object> { new Dictionary<string, object> { ["Expression"] = id } } };

            var levels = WithService(Answers.Create<ITargetService>(new Dictionary<string, object> { ["AlarmService"] = alarms }),
                () => new[] { UndefinedLevel(new AlarmGroupObjectsBindingSource(Groups(4), AlarmBindObjectType.AlarmGroupObjects), s => s.Synchronize()),
                              UndefinedLevel(new AlarmGroupObjectsBindingSource(Groups(9), AlarmBindObjectType.AlarmGroupObjects), s => s.Synchronize()) });

            // The two sources differ only in that Expression. 4 is the ModelId of the only group
            // the service lists and is expected at None; 9 is no group's and is expected at Error.
            // A source that is found still raises one notification, at None.
            Assert.Equal(new[] { ErrorLevels.None, ErrorLevels.Error }, levels);
        }

        [Fact]
        public void ABindingToADataLoggingGroupIsAnErrorOnlyWhenTheGroupIsMissing()
        {
            // The id lookup answers a group and the name lookup answers null, so the expected
            // levels show that Expression 3 must reach the lookup that finds something and
            // Expression -1 the one that finds nothing.
            var logging = Answers.Create<ILoggingService>(new Dictionary<string, object>
            {
                ["FindLoggingGroupByID"] = Answers.Create<ILoggingGroup>(new Dictionary<string, object>()), ["FindLoggingGroupByName"] = null,
            });

            var levels = WithService(Answers.Create<ITargetService>(new Dictionary<string, object> { ["DataLoggingService"] = logging }),
                () => new[] { UndefinedLevel(new DataLoggingSource(new Dictionary<string, object> { ["Expression"] = 3, ["Name"] = "Log1" }), s => s.Synchronize()),
                              UndefinedLevel(new DataLoggingSource(new Dictionary<string, object> { ["Expression"] = -1, ["Name"] = "Gone" }), s => s.Synchronize()) });

            Assert.Equal(new[] { ErrorLevels.None, ErrorLevels.Error }, levels);
        }

        [Fact]
        public void ABindingsConverterIsReportedUndefinedOnlyWhenTheConverterIsMissing()
        {
            var converters = Answers.Create<IConverterService>(new Dictionary<string, object>
            {
                ["QueryProvider"] = Answers.Create<IConverterQueryProvider>(new Dictionary<string, object>
                {
                    ["FindById"] = Answers.Create<IConverterData>(new Dictionary<string, object>()), ["FindByName"] = null,
                }),
            });

            // As with logging groups, Expression 3 must end at the FindById answer and -1 at the
            // null from FindByName.
            var levels = WithService(Answers.Create<ITargetService>(new Dictionary<string, object> { ["ConverterService"] = converters }),
                () => new[] { UndefinedLevel(new ConverterBindingSource(new Dictionary<string, object> { ["Expression"] = 3, ["ConverterName"] = "Scale1" }), s => s.Synchronize()),
                              UndefinedLevel(new ConverterBindingSource(new Dictionary<string, object> { ["Expression"] = -1, ["ConverterName"] = "Gone" }), s => s.Synchronize()) });

            Assert.Equal(new[] { ErrorLevels.None, ErrorLevels.Error }, levels);
        }

        [Fact]
        public void ABindingToEquipmentIsAnErrorOnlyWhenTheEquipmentIsMissing()
        {
            var drivers = Answers.Create<IDriverService>(new Dictionary<string, object>
            {
                ["GetEquipment"] = Answers.Create<IEquipment>(new Dictionary<string, object>()), ["GetEquipmentBasedOnName"] = null,
            });

            // The driver service is registered by itself, not reached through ITargetService. Here
            // the found case has Expression 0, so 0 must reach the lookup that answers an
            // equipment and -1 the one that answers null.
            var levels = WithService(drivers,
                () => new[] { UndefinedLevel(new DriverBindingSource(new Dictionary<string, object> { ["Expression"] = 0, ["DriverId"] = 1, ["Name"] = "PLC1" }), s => s.Synchronize()),
                              UndefinedLevel(new DriverBindingSource(new Dictionary<string, object> { ["Expression"] = -1, ["DriverId"] = 1, ["Name"] = "Gone" }), s => s.Synchronize()) });

            Assert.Equal(new[] { ErrorLevels.None, ErrorLevels.Error }, levels);
        }

        [Fact]
        public void AnOperationLogBindingLoadedFromAPanelStaysAnOperationLogBinding()
        {
            // The source that the load builds is read back from this object's BindingSourceMapper
            // under the same key.
            var panels = new PanelUnloadedBindingData(null);
            var key = new BindingSourceKeyValuePair { Id = 1, Name = "Screen" };
            var source = new Dictionary<string, object> { ["AlarmBindObjectType"] = "OperationLog", ["Name"] = "OperationLog" };

            Assert.True(new AlarmPanelUnloadedBinding(panels).LoadAlarmGroupSourceFromPanel(
                new GraphicObjectBindingTarget { SourceGuids = new Dictionary<string, Guid>() }, key, new Dictionary<string, object> { ["Source"] = source }));

            // Single fails unless exactly one source was stored under the key, and the cast fails
            // unless that source is an AlarmBindingSource.
            var loaded = (AlarmBindingSource)panels.BindingSourceMapper[key].Values.Single();
            Assert.Equal(AlarmBindObjectType.OperationLog, loaded.AlarmBindType);
        }

        /// <summary>The level of the undefined-source entry that synchronizing the source puts on the property it is bound to.</summary>
        private static ErrorLevels UndefinedLevel<TSource>(TSource source, Action<TSource> synchronize)
            where TSource : Bellero.DomainLayer.Models.Binding.BindingSource
        {
            var property = new Property("Value");
            var levels = new List<ErrorLevels>();
            // Each error notification the property raises adds its level, so the list shows how
            // many came and at what level.
            property.NotifyError += (sender, e) => levels.Add(((ErrorIdentifier)e.errorIdentifier).Level);
            source.SetTargetProperty(property, false);

            synchronize(source);

            // Single throws when there was no notification or more than one, so a source that
            // reports twice, or not at all, fails the test here.
            return levels.Single();
        }

        /// <summary>Runs with the service registered where the binding sources look it up, and takes it away again.</summary>
        private static TResult WithService<TService, TResult>(TService service, Func<TResult> run) where TService : class
        {
            DomainServiceLocator.Default.RegisterInstance(service);
            try
            {
                return run();
            }
            finally
            {
                // The locator's private _instantiatedServices dictionary is reached by reflection,
                // and the entry keyed by TService is taken out. If that field is renamed or
                // changes type, GetField yields null or the cast fails, and the cleanup throws.
                var services = (ConcurrentDictionary<Type, object>)typeof(DomainServiceLocator).GetField("_instantiatedServices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DomainServiceLocator.Default);
                // TryRemove only returns false when no entry has that key; it does not throw.
                services.TryRemove(typeof(TService), out _);
            }
        }
    }
}
