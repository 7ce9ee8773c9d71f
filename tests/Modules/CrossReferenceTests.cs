/*
 * Stores alarms and a logging record through the alarm service, then drives the cross-reference
 * service's search, replace and inconsistency check over them. The first test searches, replaces
 * each hit in part, and then restores the old text from the hits. The second test changes a hit's
 * object after the search and expects that hit back as inconsistent. The hits returned by
 * SearchAsync are passed back as both the binding ids and the target info of each replace request.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.BindingSystem;
    using global::Domain.Core.Common;
    using global::Domain.Core.CrossReferenceManagement;
    using global::Domain.Core.DataLoggingManagement;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// The cross-reference screen's searches and replaces, as its view model sends them to the service the designer
    /// registers (the view model needs WPF, which Mono lacks): a variable's name is found where an alarm and a logging
    /// record use it, replace-all renames it there, and the view model's undo (a replace of each group of hits with the
    /// text they had) writes the old name back.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class CrossReferenceTests
    {
        [Fact]
        public async Task AVariableUsedByAnAlarmIsFoundAndRenamedThereAndTheUndoRestoresIt()
        {
            var alarm = new BoolAlarm { UniqueId = Guid.NewGuid(), Name = "Overheat", VariableName = new BindingValue { BindingText = "Motor1" } };
            var record = new LoggingRecord { UniqueId = Guid.NewGuid(), Name = "Speed", VariableName = "Recipes[Motor1].Speed" };
            // "Motor12" contains "Motor1" as text but is not found, so the search matches the
            // variable name as a whole and not as a substring.
            var other = new BoolAlarm { UniqueId = Guid.NewGuid(), Name = "Other", VariableName = new BindingValue { BindingText = "Motor12" } };
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            await services.GetInstance<IAlarmService>(project).AddRangeAsync(new PropertyObject[] { alarm, record, other }, null);
            var crossReference = services.GetInstance<ICrossReferenceService>();

            // The lowercase "motor1" finds "Motor1", so without IsCaseSensitive the search ignores
            // case.
            var found = await crossReference.SearchAsync(new BindingSearchInfo { BindingType = BindingType.Variable, SearchText = "motor1", StoreInfo = project }).ToListAsync();

            // Each hit gives the object's type, its name as the path, the property, and the full
            // binding text; the logging record's hit is the whole "Recipes[Motor1].Speed", where
            // the name sits inside an index.
            Assert.Equal(new[] { "BoolAlarm Overheat VariableName Motor1", "LoggingRecord Speed VariableName Recipes[Motor1].Speed" },
                found.Select(i => $"{i.TargetType} {i.TargetPath} {i.TargetPropertyName} {i.SourcePath}").OrderBy(s => s));
            var hits = found.Cast<BindingReferenceItem>().ToList();
            // Partial replaces only the matched name inside each binding text, so
            // "Recipes[Motor1].Speed" becomes "Recipes[Pump1].Speed". The result is 2, one per
            // hit.
            Assert.Equal(2, await crossReference.ReplaceAsync(new BindingReplaceInfo
            {
                ReplaceText = "Pump1", ReplaceOption = ReplaceOption.Partial,
                BindingIds = hits.Select(h => h.BindingId).ToList(), TargetInfo = hits, StoreInfo = project
            }));
            // These checks read the local objects, so the replace changed the same instances the
            // test added, and "Motor12" is left as it was.
            Assert.Equal(new[] { "Pump1", "Recipes[Pump1].Speed", "Motor12" },
                new[] { ((BindingValue)alarm.VariableName).BindingText, (string)record.VariableName, ((BindingValue)other.VariableName).BindingText });

            // Each group here holds one hit, because the two source texts differ. FullReplace
            // writes the group key as the entire binding text, so "Recipes[Pump1].Speed" goes
            // straight back to "Recipes[Motor1].Speed".
            foreach (var group in hits.GroupBy(h => h.SourcePath))
            {
                await crossReference.ReplaceAsync(new BindingReplaceInfo
                {
                    ReplaceText = group.Key, ReplaceOption = ReplaceOption.FullReplace,
                    BindingIds = group.Select(h => h.BindingId).ToList(), TargetInfo = hits, StoreInfo = project
                });
            }

            Assert.Equal(new[] { "Motor1", "Recipes[Motor1].Speed" }, new[] { ((BindingValue)alarm.VariableName).BindingText, (string)record.VariableName });
        }

        [Fact]
        public async Task AHitChangedSinceTheSearchIsInconsistent()
        {
            var alarm = new BoolAlarm { UniqueId = Guid.NewGuid(), Name = "Overheat", VariableName = new BindingValue { BindingText = "Motor1" } };
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            var alarms = services.GetInstance<IAlarmService>(project);
            await alarms.AddRangeAsync(new PropertyObject[] { alarm }, null);
            var crossReference = services.GetInstance<ICrossReferenceService>();
            // A case-sensitive search for the exact "Motor1" returns the one alarm.
            var hits = (await crossReference.SearchAsync(new BindingSearchInfo { BindingType = BindingType.Variable, SearchText = "Motor1", IsCaseSensitive = true }).ToListAsync()).Cast<BindingReferenceItem>().ToList();

            // The patch goes to the alarm service directly, so the hit's recorded text "Motor1" no
            // longer matches the stored "Motor2".
            await alarms.ApplyPatchesAsync(new List<IPatch<AlarmObject>> { new Patch<AlarmObject>(alarm.UniqueId).Replace(nameof(AlarmObject.VariableName), new BindingValue { BindingText = "Motor2" }) });

            var inconsistent = await crossReference.GetInconsistentItems(new BindingReplaceInfo { ReplaceText = "Pump1", BindingIds = hits.Select(h => h.BindingId).ToList(), TargetInfo = hits }).ToListAsync();
            // Assert.Same shows that the inconsistent item is the very hit object passed in the
            // target info, not a copy.
            Assert.Same(hits.Single(), inconsistent.Single());
        }
    }
}
