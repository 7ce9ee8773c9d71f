/*
 * Undoes and redoes adding, removing and pasting logging records, and a change to one record
 * property. The constructor maps each UndoableAction to one redo method and one undo method, and
 * ConcreteRedo and ConcreteUndo dispatch through those maps. Add and paste redo through Add and
 * undo through Remove; remove does the reverse; an update writes NewValue or OldValue. Records are
 * carried across steps as JSON in a numbered temp file. Remove snapshots the records from the
 * logging service before deleting them, and Add reads the file back, re-adds the records and
 * deletes the file. In RecordIds each key is a record id and each value is that record's group id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.DataLogging.Constants;
using Bellero.Modules.DataLogging.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    public class LoggingRecordUndoRedoCommand : ExtendedUndoableCommand
    {
        #region Fields

        /// <summary>
        /// Shared by every instance. It is incremented for each file name tried and decremented
        /// after Add consumes a file, so numbers can come round again.
        /// </summary>
        private static int _tempFileId;
        private UndoRedoRecordArgs _args;
        private string _fileName;
        private ILocalizationFactory _localizationFactory;
        private ILoggingService _loggingService;
        /// <summary>
        /// Both maps cover exactly four actions. Any other action makes ConcreteRedo or
        /// ConcreteUndo throw KeyNotFoundException.
        /// </summary>
        private Dictionary<UndoableAction, Action> _redoActionDictionary;
        private Dictionary<UndoableAction, Action> _undoActionDictionary;

        #endregion
        #region Constructros

        public LoggingRecordUndoRedoCommand(UndoRedoRecordArgs args, IScreenFocusManager focusManager = null) : base(focusManager)
        {
            _args = args;
            _loggingService = args.TargetService.DataLoggingService;

            _redoActionDictionary = new Dictionary<UndoableAction, Action>()
            {
                { UndoableAction.AddRecord, Add },
                { UndoableAction.RemoveRecord, Remove },
                { UndoableAction.PasteRecord, Add },
                { UndoableAction.UpdateProperty, RedoUpdate }
            };

            _undoActionDictionary = new Dictionary<UndoableAction, Action>()
            {
                { UndoableAction.AddRecord, Remove },
                { UndoableAction.RemoveRecord, Add },
                { UndoableAction.PasteRecord, Remove },
                { UndoableAction.UpdateProperty, UndoUpdate }
            };

            // A remove command snapshots its records at construction, while they can still be
            // found. Each later Remove writes another snapshot under a fresh name.
            if (_args.UndoAction == UndoableAction.RemoveRecord)
                SaveTempLocation();

            _localizationFactory = _args.LocalizationFactory;
            // Must come after the assignment above, because SetDescription reads
            // _localizationFactory.
            SetDescription();
        }

        #endregion Constructros



        #region Properties

        /// <summary>
        /// Has no UpdateProperty entry, since SetDescription never asks for a key for updates.
        /// </summary>
        private Dictionary<UndoableAction, string> _discriptionActionKeyDictionary =

            new Dictionary<UndoableAction, string>()
        {
            { UndoableAction.AddRecord, StringConstants.TXT_UNDOREDO_ADDRECORD },
            { UndoableAction.RemoveRecord, StringConstants.TXT_UNDOREDO_REMOVERECORD },
            { UndoableAction.PasteRecord, StringConstants.TXT_UNDOREDO_PASTERECORD }
        };





        /// <summary>
        /// Only remove and paste have plural texts, because AddRecord always takes the
        /// single-record key.
        /// </summary>
        private Dictionary<UndoableAction, string> _discriptionMultiActionKeyDictionary =

           new Dictionary<UndoableAction, string>()
        {
            { UndoableAction.RemoveRecord, StringConstants.TXT_UNDOREDO_REMOVERECORDS },
            { UndoableAction.PasteRecord, StringConstants.TXT_UNDOREDO_PASTERECORDS }
        };





        /// <summary>
        /// The group id of the first RecordIds entry, or 0 when the service, args or ids are
        /// missing or empty. Add and Remove pass this one id to the grid for every record they
        /// handle.
        /// </summary>
        public int ParentGroupID
        {
            get
            {
                if (_loggingService == null || _args == null || _args.RecordIds == null || !_args.RecordIds.Any())
                    return 0;
                return _args.RecordIds.Values.FirstOrDefault();
            }
        }

        #endregion Properties


        #region Private Methods

        /// <summary>
        /// Restores records from the snapshot. The records are deserialized against GroupName, each
        /// is added to the service, and the grid receives the list. Deleting the file afterwards
        /// makes the next Remove write a fresh one.
        /// </summary>
        private void Add()
        {
            if (!File.Exists(_fileName))
                return;
            var jsonString = File.ReadAllText(_fileName);
            if (String.IsNullOrEmpty(jsonString))
            {
                File.Delete(_fileName);
                // Stepping back lets a lower number be reused. The existence loop in
                // SaveTempLocation keeps a reused number from overwriting a file.
                _tempFileId--;
                return;
            }

            var context = new JsonLoggingRecordParameter(jsonString, _args.GroupName, false);
            var recordList = _loggingService.JsonDeserializeRecord(context, _args.TargetService).ToList();
            recordList.ForEach(record => _loggingService.AddLoggingRecord(record, true));
            _args.CurrentViewModel.AddWhileUndoRedo(recordList, ParentGroupID);
            File.Delete(_fileName);
            _tempFileId--;
        }

        /// <summary>
        /// Collects the save dictionary of every record that can still be found, looking up the
        /// group by value and the record by key. Returns null when nothing is found. For example,
        /// ids {5→2} with group 2 gone give null.
        /// </summary>
        private string GetjsonData()
        {
            var recordDictionary = new List<IDictionary<string, object>>();
            if (_args == null || _args.RecordIds == null || _loggingService == null)
                return null;
            foreach (var record in _args.RecordIds)
            {
                var group = _loggingService.FindLoggingGroupByID(record.Value);
                if (group == null)
                    continue;
                var item = _loggingService.FindLoggingRecordByID(group, record.Key);
                if (item == null)
                    continue;
                recordDictionary.Add(item.GetSaveDictionary());
            }

            if (recordDictionary != null && recordDictionary.Any())
                return JsonHelper.Serialize(recordDictionary, false);

            return null;
        }

        /// <summary>
        /// Only the first RecordIds entry is updated. The inherited UpdateProperty writes NewValue,
        /// then the grid is told which property changed.
        /// </summary>
        private void RedoUpdate()
        {
            if (_args == null || _args.RecordIds == null || !_args.RecordIds.Any() || _args.CurrentViewModel == null)
                return;
            var @record = _args.RecordIds.FirstOrDefault();
            var group = _loggingService.FindLoggingGroupByID(@record.Value);
            var item = _loggingService.FindLoggingRecordByID(group, @record.Key);
            if (item != null)
            {
                UpdateProperty(item, _args.ParameterName, _args.NewValue);
                _args.CurrentViewModel.UpdateProperty(item, _args.ParameterName);
            }
        }

        /// <summary>
        /// Writes the snapshot first and stops if nothing could be serialized, so records are
        /// deleted only when Add has data to restore them. Each record found is removed and its Id
        /// collected for the grid.
        /// </summary>
        private void Remove()
        {
            if (!SaveTempLocation())
                return;
            if (_args == null || _args.RecordIds == null || _args.CurrentViewModel == null)
                return;
            var removedIdsList = new List<object>();
            foreach (var record in _args.RecordIds)
            {
                var group = _loggingService.FindLoggingGroupByID(record.Value);
                if (group == null)
                    continue;

                var item = _loggingService.FindLoggingRecordByID(group, record.Key);
                if (item != null)
                {
                    _loggingService.RemoveLoggingRecord(item);
                    removedIdsList.Add(item.Id);
                }
            }
            _args.CurrentViewModel.RemoveWhileUndoRedo(removedIdsList, ParentGroupID);
        }

        /// <summary>
        /// Advances the shared counter until the name is free. For example, with 3 and 4 already
        /// taken and the counter at 3, it picks 5DataLoggingRecord.dat and leaves the counter at 6.
        /// Returns false and writes nothing when GetjsonData gives null or empty, though the
        /// counter stays advanced.
        /// </summary>
        private bool SaveTempLocation()
        {
            do
                _fileName = ProjectPaths.TempDirectoryName + "\\" + _tempFileId++ + "DataLoggingRecord.dat";
            while (File.Exists(_fileName));
            var jsonData = GetjsonData();
            if (!String.IsNullOrEmpty(jsonData))
            {
                File.WriteAllText(_fileName, jsonData);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null args or ids, and UpdateProperty commands, leave Description unset.
        /// </summary>
        private void SetDescription()
        {
            if (_args == null || _args.RecordIds == null)
                return;
            var recordListCount = _args.RecordIds.Count;
            if(_args.UndoAction != UndoableAction.UpdateProperty)
                SetDescription(recordListCount);
        }

        /// <summary>
        /// AddRecord always uses the single-record text, and so does any action with zero or one
        /// record. Otherwise the plural text is formatted with the count as its only argument;
        /// three removed records pass 3.
        /// </summary>
        private void SetDescription(int recordListCount)
        {
            string stringKey;
            if (_args.UndoAction == UndoableAction.AddRecord || recordListCount <= 1)
            {
                stringKey = _discriptionActionKeyDictionary[_args.UndoAction];
                Description = _localizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + stringKey);

            }
            else
            {
                var stringKeyTxt = _discriptionMultiActionKeyDictionary[_args.UndoAction];
                Description = String.Format(CultureInfo.InvariantCulture, 
                    _localizationFactory.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + stringKeyTxt), recordListCount);

            }
        }

        /// <summary>
        /// Mirrors RedoUpdate but writes OldValue back into the first record.
        /// </summary>
        private void UndoUpdate()
        {
            if (_args == null || _args.RecordIds == null || !_args.RecordIds.Any() || _args.CurrentViewModel == null)
                return;
            var @record = _args.RecordIds.FirstOrDefault();
            var group = _loggingService.FindLoggingGroupByID(@record.Value);
            var item = _loggingService.FindLoggingRecordByID(group, @record.Key);
            if (item != null)
            {
                UpdateProperty(item, _args.ParameterName, _args.OldValue);
                _args.CurrentViewModel.UpdateProperty(item, _args.ParameterName);
            }
        }

        #endregion Private Methods

        #region Protected Methods

        /// <summary>
        /// Runs the method mapped to the action, so the same instance can be redone again after
        /// each undo.
        /// </summary>
        protected override void ConcreteRedo()
        {
            _redoActionDictionary[_args.UndoAction].Invoke();
        }

        protected override void ConcreteUndo()
        {
            _undoActionDictionary[_args.UndoAction].Invoke();
        }

        #endregion Protected Methods
    }
}
