/*
 * Records a converter add, delete or property edit so it can be undone and redone. Undo and redo
 * mirror each other: Add redoes through AddConverter and undoes through Delete, Delete does the
 * reverse, and Edit applies NewValue or OldValue. Removed converters are snapshotted by
 * SaveTempLocation into a numbered file under the project temp directory, and AddConverter later
 * rebuilds them from that file. After each add or delete, the converters view model list and
 * selection are refreshed, with failures only logged.
 */
namespace Bellero.Modules.Converters.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Converter;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Converters;
    using Bellero.Logging.Services;
    using BRASANO.MiviTia.Interfaces;
    using WPFLocalizeExtension.Extensions;

    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class ConverterUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Shared by every instance so that each snapshot file gets a distinct numeric prefix; it
        /// is incremented per snapshot and decremented when an Add redo deletes its file.
        /// </summary>
        private static int _tempFileId;
        private ConverterUndoableCommandArgs _mArgs;
        /// <summary>
        /// Full path of the snapshot file. It stays null until SaveTempLocation runs with a temp
        /// directory set, and while no such file exists AddConverter does nothing.
        /// </summary>
        private string _mFileName;
        private SharedInterfaces.Interfaces.ISelectedObjectViewModel _selectedObjectViewModel;

        /// <summary>
        /// Gets arguments for undo/redo operations
        /// </summary>
        public ConverterUndoableCommandArgs ConverterUndoableCommandArgs
        {
            get { return _mArgs; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterUndoableCommand"/> class
        /// </summary>
        /// <param name="args">undo/redo arguments</param>
        /// <param name="selectedObjectViewModel">
        /// The selected Object View Model
        /// </param>
        public ConverterUndoableCommand(ConverterUndoableCommandArgs args, SharedInterfaces.Interfaces.ISelectedObjectViewModel selectedObjectViewModel) : base(selectedObjectViewModel)
        {
            _mArgs = args;
            _selectedObjectViewModel = selectedObjectViewModel;
            if (_mArgs.Action == UndoableAction.Edit)
            {
                // Description is reassigned on each pass, so with several ids only the last
                // converter's text remains. It is empty when the service holds no converters, and
                // otherwise joins name, property name, the localized changed-to text and NewValue
                // with spaces.
                foreach (var id in _mArgs.Ids)
                {
                    Description = _mArgs.Service.QueryProvider.GetAllConverters().Any() ?
                      _mArgs.Service.QueryProvider.FindById(id).Name + " " + _mArgs.PropertyName + " " + LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + Infrastructure.Constants.Localization.ChangedTo, null, null) + _mArgs.NewValue : string.Empty;
                }
            }

            // A Delete is snapshotted here, before anything is removed, so that undo can rebuild
            // the converters from the file.
            if (_mArgs.Action == UndoableAction.Delete)
            {
                SaveTempLocation();
            }
        }

        /// <summary>
        /// Save a temporary location of file.
        /// </summary>
        public void SaveTempLocation()
        {
            _tempFileId++;
            // Ids with no converter are dropped. ToDictionary throws if two ids resolve to the
            // same converter Id, for example ids [3, 3].
            var converters = _mArgs.Ids.Select(id => _mArgs.Service.QueryProvider.FindById(id)).Where(converter => converter != null).ToDictionary(converter => converter.Id);

            // With no temp directory nothing is saved, and _mFileName keeps any earlier value.
            if (ProjectPaths.TempDirectoryName != null)
            {
                // FileMode.Create truncates an existing file. The stream is opened only to create
                // the file and capture its full path, and is closed before serializing. A counter
                // of 4 gives "4Converter.dat".
                using (var fs = System.IO.File.Open(ProjectPaths.TempDirectoryName + "\\" + _tempFileId + "Converter.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    _mFileName = fs.Name;
                }

                var toBeSerialized = new Dictionary<int, IDictionary<string, object>>();
                foreach (var converter in converters)
                {
                    // Each converter must implement IDictionarySerializer; otherwise the cast
                    // throws InvalidCastException.
                    var savedConverter = ((SharedInterfaces.Interfaces.IDictionarySerializer)converter.Value).GetSaveDictionary();
                    toBeSerialized.Add(converter.Key, savedConverter);
                }

                UndoRedoHelper.Serialize(toBeSerialized, _mFileName);
            }
        }

        /// <summary>
        /// Implement redo operation in derived class
        /// </summary>
        protected override void ConcreteRedo()
        {
            switch (_mArgs.Action)
            {
                case UndoableAction.Add:
                    // For an Add, redo restores from the snapshot that Delete wrote when the add
                    // was undone.
                    AddConverter();
                    break;
                case UndoableAction.Delete:
                    Delete();
                    break;
                case UndoableAction.Edit:
                    SetProperty(_mArgs.NewValue, _mArgs.NewProperties);
                    break;
            }
        }

        /// <summary>
        /// Implement undo operation in derived class
        /// </summary>
        protected override void ConcreteUndo()
        {
            switch (_mArgs.Action)
            {
                case UndoableAction.Add:
                    Delete();
                    break;
                case UndoableAction.Delete:
                    AddConverter();
                    break;
                case UndoableAction.Edit:
                    SetProperty(_mArgs.OldValue, _mArgs.OldProperties);
                    break;
            }
        }

        /// <summary>
        /// Add a converter to converter collection
        /// </summary>
        private void AddConverter()
        {
            // Without a snapshot file this returns without creating converters or refreshing the
            // view model.
            if (System.IO.File.Exists(_mFileName))
            {
                var prevState = UndoRedoHelper.Deserialize(_mFileName) as Dictionary<int, IDictionary<string, object>>;
                var converters = new Dictionary<int, IConverterData>();
                if (prevState != null)
                {
                    foreach (var convert in prevState)
                    {
                        var converter = _mArgs.Service.CreateConverterFromData(convert.Value, false);
                        // Converters whose Type matches the Expression converter type also get
                        // ExpressionConverterBindingCreation after being created from their saved
                        // data.
                        if (converter.Type == ConverterTypes.Expression.ToString())
                        {
                            _mArgs.Service.ExpressionConverterBindingCreation(converter);
                        }

                        converters.Add(convert.Key, converter);
                    }
                }

                if (converters.Any())
                {
                    foreach (var converter in converters)
                    {
                        // All converters are created first, then a single count-changed event is
                        // raised for the batch.
                        _mArgs.Service.CreateConverterWithArgs(converter.Value);
                    }

                    _mArgs.Service.RaiseConverterCountChangedEvent();
                }

                // An Add snapshot is used once and removed, so the next undo writes a fresh one. A
                // Delete keeps its constructor snapshot for repeated undo, since Delete never
                // re-saves for that action.
                if (_mArgs.Action == UndoableAction.Add)
                {
                    System.IO.File.Delete(_mFileName);
                    _tempFileId--;
                }

                // Refresh errors are logged and swallowed, so the model change already made stays
                // in place.
                try
                {
                    _mArgs.ConvertersViewModel.SetConverters(_mArgs.ConvertersViewModel);
                    _mArgs.ConvertersViewModel.SetItemSelection();
                }
                catch (Exception ex)
                {
                    LogService.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Delete a converter from converter collection
        /// </summary>
        private void Delete()
        {
            // Only an Add needs a snapshot taken here, just before removal; a Delete saved its
            // snapshot in the constructor.
            if (_mArgs.Action == UndoableAction.Add)
            {
                SaveTempLocation();
            }

            if (_mArgs.Ids.Any())
            {
                foreach (var id in _mArgs.Ids)
                    _mArgs.Service.Remove(id, false);

                _mArgs.Service.RaiseConverterCountChangedEvent();
            }

            try
            {
                _mArgs.ConvertersViewModel.SetConverters(_mArgs.ConvertersViewModel);
                _mArgs.ConvertersViewModel.SetItemSelection();
            }
            catch (Exception ex)
            {
                LogService.LogError(ex);
            }
        }

        /// <summary>
        /// Set a property of a converter from converter collection
        /// </summary>
        /// <param name="oldValue">previous value</param>
        /// <param name="oldProperties">previous properties of converter</param>
        private void SetProperty(object oldValue, IDictionary<string, object> oldProperties)
        {
            // When the value is an IConvertTypeValue, the reflected property receives its
            // ConverterType as a string; otherwise it receives the raw value.
            var converterType = oldValue as IConvertTypeValue;

            foreach (var id in _mArgs.Ids)
            {
                // The args constructor sets IsUnderPropertyCollection for every Edit, so this
                // branch goes through UpdateProperty unless a caller clears the flag.
                if (_mArgs.IsUnderPropertyCollection)
                {
                    var converter = _mArgs.Service.QueryProvider.FindById(id);
                    if (converter != null)
                    {
                        UpdateProperty(converter, _mArgs.PropertyName, oldValue, false);
                    }
                }
                else
                {
                    var converter = (object)_mArgs.Service.QueryProvider.FindById(id);
                    if (converter != null)
                    {
                        // If the converter has no public property with that name, the
                        // null-conditional call skips the assignment silently.
                        converter.GetType().GetProperty(_mArgs.PropertyName)?.SetValue(converter, converterType != null ? converterType.ConverterType.ToString() : oldValue);
                        // After a Type change, the converter is refreshed with the given property
                        // dictionary. The selection is set to null and then to the converter
                        // alone, so the property inspector rebinds to it.
                        if (_mArgs.PropertyName == "Type")
                        {
                            _mArgs.Service.RefreshConverterForUndoRedo(converter as IConverterData, oldProperties);
                            _selectedObjectViewModel.SelectedObjectModels = null;
                            _selectedObjectViewModel.SelectedObjectModels = new System.Collections.ObjectModel.ObservableCollection<SharedInterfaces.Interfaces.IPropertyObject> { converter as SharedInterfaces.Interfaces.IPropertyObject };
                            _selectedObjectViewModel.UpdateUndoStack = _mArgs.ConvertersViewModel.UpdateUndoStackFromPropertyInspector;
                        }
                    }
                }
            }

            if (_mArgs.ConvertersViewModel != null)
            {
                ConverterItemViewModel converterItem = null;
                foreach (var id in _mArgs.Ids)
                {
                    converterItem = _mArgs.ConvertersViewModel.Converters?.FirstOrDefault(x => x.Id == id);
                    if (converterItem != null)
                    {
                        if (_mArgs.IsOnlyViewModelChange)
                        {
                            // A non-public instance method named ViewModelPropertyName plus
                            // "Changed" is invoked with the value, so "Scale" calls
                            // "ScaleChanged". If no such method exists, the call is skipped.
                            converterItem.GetType().GetMethod(_mArgs.ViewModelPropertyName + "Changed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(converterItem, new object[] { oldValue });
                        }

                        converterItem.OnPropertiesPropertyChanged(this, new SharedInterfaces.Events.PropertyChangedWithNameEventArgs(_mArgs.ViewModelPropertyName) { ActualPropertyName = _mArgs.ViewModelPropertyName });

                        if (_selectedObjectViewModel != null)
                        {
                            // Focus is cleared and then moved to each matching converter in turn,
                            // so with several ids the last one keeps focus.
                            _selectedObjectViewModel.ClearFocus();
                            _selectedObjectViewModel.SetFocus(converterItem.ConverterData);
                            _selectedObjectViewModel.UpdateUndoStack = _mArgs.ConvertersViewModel.UpdateUndoStackFromPropertyInspector;
                        }
                    }
                }
            }
        }
    }
}
