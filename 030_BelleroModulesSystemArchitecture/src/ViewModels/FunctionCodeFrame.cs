/*
 * Bindable row describing one function-code frame, with its start address, read and write
 * boundaries, function codes, allowed ranges and enable flags, plus per-property validation
 * errors. Errors are kept in a dictionary holding one message per property name and exposed
 * through INotifyDataErrorInfo so bound controls can show them. SetError adds, replaces or removes
 * a single message, and ClearError drops them all; each raises ErrorsChanged for every property
 * whose state changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.Core;
using Domain.Core.ValidationSystem;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class FunctionCodeFrame : BindableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Maps a property name to its single current error message; setting a new message for a
        /// name overwrites the old one.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        private string _startAddress;
        private int? _readBoundary;
        private int? _range;
        private FunctionCodeValue _readFunctionCode;
        private int? _writeBoundary;
        private FunctionCodeValue _writeFunctionCode;
        private int _readBoundaryMin;
        private int _readBoundaryMax;
        private int _writeBoundaryMin;
        private int _writeBoundaryMax;
        private bool _isWriteFieldsEnabled;
        private bool _isWriteBoundaryEnabled;
        private bool _isReadFieldsEnabled;
        private IList<FunctionCodeValue> _supportedWriteFunctionCodes;
        private bool _suspendValidationAndArrange;

        /// <summary>
        /// Constant: this frame always reports Fatal as its first error level.
        /// </summary>
        public ErrorLevel FirstErrorLevel => ErrorLevel.Fatal;

        public bool ResetFields { get; set; } = true;

        public string StartAddress
        {
            get => _startAddress;
            set => SetProperty(ref _startAddress, value);
        }

        public bool IsReadFieldsEnabled
        {
            get => _isReadFieldsEnabled;
            set => SetProperty(ref _isReadFieldsEnabled, value);
        }

        public bool IsWriteFieldsEnabled
        {
            get => _isWriteFieldsEnabled;
            set => SetProperty(ref _isWriteFieldsEnabled, value);
        }

        public int ReadBoundaryMin
        {
            get => _readBoundaryMin;
            set => SetProperty(ref _readBoundaryMin, value);
        }

        public int ReadBoundaryMax
        {
            get => _readBoundaryMax;
            set => SetProperty(ref _readBoundaryMax, value);
        }

        public int WriteBoundaryMin
        {
            get => _writeBoundaryMin;
            set => SetProperty(ref _writeBoundaryMin, value);
        }

        public int WriteBoundaryMax
        {
            get => _writeBoundaryMax;
            set => SetProperty(ref _writeBoundaryMax, value);
        }

        public bool IsWriteBoundaryEnabled
        {
            get => _isWriteBoundaryEnabled;
            set => SetProperty(ref _isWriteBoundaryEnabled, value);
        }

        public int? Range
        {
            get => _range;
            set => SetProperty(ref _range, value);
        }

        public int? ReadBoundary
        {
            get => _readBoundary;
            set => SetProperty(ref _readBoundary, value);
        }

        public FunctionCodeValue ReadFunctionCode
        {
            get => _readFunctionCode;
            set => SetProperty(ref _readFunctionCode, value);
        }

        public int? WriteBoundary
        {
            get => _writeBoundary;
            // Null, zero and negative values are all stored as null, e.g. 0 or -5 becomes null
            // while 3 stays 3.
            set => SetProperty(ref _writeBoundary, value is > 0 ? value : null);
        }

        public FunctionCodeValue WriteFunctionCode
        {
            get => _writeFunctionCode;
            set => SetProperty(ref _writeFunctionCode, value);
        }

        public IList<FunctionCodeValue> SupportedWriteFunctionCodes
        {
            get => _supportedWriteFunctionCodes;
            set => SetProperty(ref _supportedWriteFunctionCodes, value);
        }

        public bool SuspendValidationAndArrange
        {
            get => _suspendValidationAndArrange;
            set => SetProperty(ref _suspendValidationAndArrange, value);
        }

        public bool HasErrors => _errors.Count > 0;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null property name returns every stored message; an unknown name returns an empty
            // sequence, and a known one a single-element list.
            return propertyName is null ? _errors.Values : _errors.TryGetValue(propertyName, out var error) ? [error] : Enumerable.Empty<string>();
        }

        public void SetError(string propertyName, string error)
        {
            // A null or empty property name is ignored, so no error can be stored for the whole
            // object.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            // A null or empty message clears the property's error; ErrorsChanged is raised only if
            // one was actually removed.
            if (string.IsNullOrEmpty(error))
            {
                if (!_errors.Remove(propertyName))
                {
                    return;
                }
            }
            else
            {
                _errors[propertyName] = error;
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public void ClearError()
        {
            if (_errors.Count == 0)
            {
                return;
            }

            // Keys are copied before clearing so each former key can still be reported after the
            // dictionary is emptied; handlers then see no errors for it.
            var keysCopy = _errors.Keys.ToList();
            _errors.Clear();
            keysCopy.ForEach(p =>
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(p));
            });

            // HasErrors is derived from the dictionary, so its change is announced explicitly.
            OnPropertyChanged(nameof(HasErrors));
        }
    }
}
