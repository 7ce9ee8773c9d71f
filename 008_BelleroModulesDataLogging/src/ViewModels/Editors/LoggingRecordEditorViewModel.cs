/*
 * Configures the base logging editor for a logging group's records. Import and export are off and
 * adding records is on. Each record is wrapped in a LoggingRecordItem row. The view key matches
 * the one used by the record undo commands to navigate back here.
 */
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Modules.DataLogging.ViewModels.Editors.RowItems;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.ViewModels.Editors;

public class LoggingRecordEditorViewModel : LoggingEditorViewModelBase
{
    public LoggingRecordEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
        : base(uiServiceProvider, serviceClientFactory)
    {
    }

    protected override bool CanImport => false;

    protected override bool CanExport => false;

    protected override bool CanAddLoggingRecord => true;

    /// <summary>
    /// Rejects a null record with an argument-null exception instead of creating an empty row.
    /// </summary>
    protected override GridViewItem CreateLoggingItem(LoggingRecord loggingRecord)
    {
        if (loggingRecord is null)
        {
            throw Exceptions.ArgumentNull(nameof(loggingRecord));
        }

        return new LoggingRecordItem(loggingRecord);
    }

    protected override string ViewKey => "LoggingGroupEditor";
}
