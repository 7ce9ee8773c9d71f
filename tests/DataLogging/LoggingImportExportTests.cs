/*
 * Exports a logging group with two records to a temp text file, deletes one record, and imports
 * the file back with AppendOrUpdate. The import restores the deleted record and leaves out the
 * record the group still logs, naming its variable in InformationParams. It also keeps a single
 * group.
 */
namespace Bellero.Tests.DataLogging
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.DataLoggingManagement;
    using global::Domain.Core.ImportExport;
    using Xunit;

    /// <summary>
    /// The logging editor's export writes the groups and their records to a text file; its import adds them to a
    /// project again, leaves out a record on a variable its group already logs and names that variable.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class LoggingImportExportTests
    {
        [Fact]
        public async Task ExportedGroupsAndRecordsAreImportedAndARecordTheGroupHoldsIsLeftOut()
        {
            // The file exists from here on, and the finally block deletes it whether the test
            // passes or fails.
            var file = Path.GetTempFileName();
            try
            {
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var project = DomainServicesTests.OpenProject(provider);
                var service = provider.Resolve<IServiceClientFactory>().GetInstance<ILoggingService>(project);
                var group = new LoggingGroup { UniqueId = Guid.NewGuid(), Name = "Line1" };
                await service.AddRangeAsync(new[] { group }, new AddOperationOptions());
                // Speed carries the comment "rpm"; Power has no comment and Order 1, after Speed.
                await service.AddRangeAsync(new[]
                {
                    new LoggingRecord { UniqueId = Guid.NewGuid(), VariableName = "Speed", Comments = "rpm", LoggingGroupId = group.UniqueId },
                    new LoggingRecord { UniqueId = Guid.NewGuid(), VariableName = "Power", LoggingGroupId = group.UniqueId, Order = 1 },
                }, new AddOperationOptions());
                // The export runs before the deletion, so the file holds both records.
                Assert.False((await service.ExportAsync(new ExportParams(file), null)).HasError);

                // Only the Power record is deleted; VariableName is compared as a string.
                await service.DeleteRangeAsync((await service.GetByFilterAsync<LoggingRecord>(r => r.VariableName as string == "Power").ToListAsync()).Select(r => r.UniqueId).ToList());
                var result = await service.ImportAsync(new ImportParams(file, ImportFileType.Text, project, null) { ImportOption = ImportOption.AppendOrUpdate });

                Assert.False(result.HasError);
                // Speed is still in the group, so its record in the file is left out and its name
                // is reported.
                Assert.Equal(new object[] { "Speed" }, result.InformationParams);
                Assert.Equal(LoggingImportResultStatus.Import, (LoggingImportResultStatus)result.Status);
                var records = await service.GetByFilterAsync<LoggingRecord>(r => r.LoggingGroupId == group.UniqueId).ToListAsync();
                // Power comes back with an empty comment, hence the trailing space in "Power ",
                // and it follows Speed.
                Assert.Equal(new[] { "Speed rpm", "Power " }, records.Select(r => $"{r.VariableName} {r.Comments}"));
                // The group line in the file updates the existing Line1 instead of adding a second
                // group.
                Assert.Equal("Line1", Assert.Single(await service.GetByFilterAsync<LoggingGroup>().ToListAsync()).Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
