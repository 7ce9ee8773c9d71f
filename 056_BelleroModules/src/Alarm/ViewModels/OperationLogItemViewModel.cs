/*
 * Backs one operation-log setting row, which is a bool stored in an IOperationLog under a key such
 * as "Operation Log;ScreenChange". Reading Value reads the log entry. Writing a different value
 * first pushes an undo command that captures the old and new values, then stores the new value.
 * The display Name is looked up through a fixed map from key to localization key, so every key
 * used must be in that map. The owner calls OnLocalizationChange and RefreshValue to re-raise Name
 * and Value for bindings.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.Infrastructure.Constants;
    using Bellero.Modules.Alarm.UndoableCommands;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Mvvm;
    using BRASANO.MiviTia.Interfaces.Internal;

    public sealed class OperationLogItemViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// This prefix, ending in a semicolon, starts every key in the map. It must match the keys
        /// that the owner passes as name.
        /// </summary>
        private const string _propNameConst = "Operation Log;";
        private ILocalizationFactory _localizationFactory;
        private IOperationLog _opertationLogGroup;
        private string _propertyKey;
        private IUndoRedoStack _undoRedoStack;

        /// <summary>
        /// Looking up a key that is missing from this map makes Name throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _localizationKeyDictionary = new Dictionary<string, string>
        {
            { _propNameConst + "GraphicalObjectsWithTouchFunction", "PI_TOUCH" },
            { _propNameConst + "HardwareConfigurationChange", "PI_HARDWARECONFIGCHANGE" },
            { _propNameConst + "HMIBootShutdownReboot", "PI_HMIBOOTSHUTDOWN" },
            { _propNameConst + "ScreenChange", "PI_SCREENCHANGE" },
            { _propNameConst + "RuntimeLanguageChange", "PI_RUNTIMELANGUAGECHANGE" },
            { _propNameConst + "TargetDateTimeChange", "PI_TARGETDATETIMECHANGE" },
            { _propNameConst + "TransferProject", "PI_TRANSFERPROJECT" },
            { _propNameConst + "UserLoginStatus", "PI_USERLOGINSTATUS" },
        };

        public OperationLogItemViewModel(IOperationLog operationLogGroup, string name, ILocalizationFactory localizationFactory, IUndoRedoStack undoRedoStack)
        {
            _opertationLogGroup = operationLogGroup;
            _propertyKey = name;
            _localizationFactory = localizationFactory;
            _undoRedoStack = undoRedoStack;
        }

        /// <summary>
        /// The localized text is read on every access, so after a language change only a
        /// PropertyChanged for Name is needed.
        /// </summary>
        public string Name => _localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + this._localizationKeyDictionary[this.PropertyKey]);

        public string PropertyKey => _propertyKey;
        
        public bool Value
        {
            get
            {
                // With no log group, or after Dispose, the row reads as false.
                if (_opertationLogGroup == null)
                {
                    return false;
                }

                // The cast assumes the log stores a boxed bool under the key.
                return (bool)_opertationLogGroup[PropertyKey];
            }

            set
            {
                // Setting the same value does nothing, so no empty undo entry is pushed.
                if (_opertationLogGroup == null || Value == value)
                {
                    return;
                }

                // The push happens before the write, so the getter still returns the old value
                // that the command records.
                PushToStack(Value, value);
                _opertationLogGroup[PropertyKey] = value;
            }
        }

        /// <summary>
        /// Dispose drops the group and the stack, so later writes are ignored. It also empties the
        /// name map.
        /// </summary>
        public void Dispose()
        {
            _opertationLogGroup = null;
            _localizationKeyDictionary?.Clear();
            _localizationFactory = null;
            _undoRedoStack = null;
        }

        public void OnLocalizationChange()
        {
            OnPropertyChanged(() => Name);
        }

        public void RefreshValue()
        {
            OnPropertyChanged(() => Value);
        }

        private void PushToStack(object oldValue, object newValue)
        {
            // The undo command takes the dotted form of the key, so "Operation Log;ScreenChange"
            // becomes "Operation Log.ScreenChange".
            var command = new OperationLoggingUndoRedoCommand(PropertyKey.Replace(';', '.'), _opertationLogGroup, oldValue, newValue);
            command.Description = Name + " Value Changed";
            _undoRedoStack.Push(command, false, false);
        }
    }
}
