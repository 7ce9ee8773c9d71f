/*
 * Declares the contract for a data-logging grid editor and a two-value selection type. Each Can*
 * flag pairs with an Add, Copy, Cut, Paste or Remove command. The editor also exposes an undo/redo
 * stack and the logging group it shows, which is set through SetLoggingGroup. Records are looked
 * up by integer ID, singly or in bulk.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public enum LoggingGroupSelectionType
    {
        AllGroups,
        GroupRecords
    }
    public interface IDataLoggingEditorViewModel : IDisposable
    {
        bool CanAdd { get; }
        bool CanCopy { get; }
        bool CanCut { get; }
        bool CanPaste { get; }
        bool CanRemove { get; }
        IUndoRedoStack UndoRedoStack { get; }
        ILoggingGroup LoggingGroup { get; }
        /// <summary>
        /// Raised with the row view models that are selected after a selection change.
        /// </summary>
        event EventHandler<IEnumerable<LoggingRecordsItemsViewModel>> SelectionChanged;

        void Add();
        IDataLoggingItemViewModel Add(ILoggingRecord record);
        /// <summary>
        /// The WhileUndoRedo variants take raw records, or record IDs, plus a group ID that
        /// defaults to -1 when none is given.
        /// </summary>
        void AddWhileUndoRedo(List<ILoggingRecord> records, int groupID = -1);
        void CleanUp();
        void Copy();
        void Cut();
        void ExportLogging();
        IEnumerable<IDataLoggingItemViewModel> GetLoggingRecordByID(IEnumerable<int> recordIds);
        IDataLoggingItemViewModel GetLoggingRecordByID(int recordID);
        void ImportLogging();
        void LoadData();
        void Paste(string jsonData);
        void Remove();
        void Remove(IEnumerable<IDataLoggingItemViewModel> itemsToDelete);
        /// <summary>
        /// Record IDs arrive as List&lt;object&gt;, unlike the int-based lookups above.
        /// </summary>
        void RemoveWhileUndoRedo(List<object> recordIds, int groupID = -1);
        void SelectRows(IList<object> selectedRow);
        void SetLoggingGroup(ILoggingGroup loggingGroup);
        void UpdateProperty(ILoggingRecord record, string propertyName);
        void UpdateVariableNameInEditor();
    }
}
