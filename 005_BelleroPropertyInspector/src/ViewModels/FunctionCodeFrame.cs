using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;

using Microsoft.Practices.Prism.Mvvm;

using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Represents the viewmodel for a function code frame.
    /// </summary>
    public class FunctionCodeFrame : BindableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Every setter in this class goes through SetProperty, so a change notification is raised
        /// only when the new value differs from the stored one.
        /// </summary>
        private string _startAddress;
        private bool _isReadFieldsEnabled;
        private bool _isWriteFieldsEnabled;
        private int? _range;
        private int? _readBoundary;
        private FunctionCodeValue _readFunctionCode;
        private int? _writeBoundary;
        private FunctionCodeValue _writeFunctionCode;
        private int _readBoundaryMin;
        private int _readBoundaryMax;
        private int _writeBoundaryMin;
        private int _writeBoundaryMax;
        private bool _isWriteBoundaryEnabled;
        private IList<FunctionCodeValue> _supportedWriteFunctionCodes;
        /// <summary>
        /// Stored and announced here only; this class reads it nowhere, so any suspension of
        /// validation or arranging belongs to whoever binds to it.
        /// </summary>
        private bool _suspendValidationAndArrange;

        /// <summary>
        /// Gets the first error level.
        /// </summary>
        /// <value>
        /// The first error level.
        /// </value>
        public ErrorLevels FirstErrorLevel
        {
            get
            {
                // Always None, whatever errors are recorded in _errors, so callers cannot use this
                // to tell an erroneous frame from a clean one.
                return ErrorLevels.None;
            }
        }

        /// <summary>
        /// Gets or sets the start address.
        /// </summary>
        /// <value>
        /// The start address.
        /// </value>
        public string StartAddress
        {
            get
            {
                return _startAddress;
            }

            set
            {
                SetProperty(ref _startAddress, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Read fields are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the Read fields are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadFieldsEnabled
        {
            get
            {
                return _isReadFieldsEnabled;
            }

            set
            {
                SetProperty(ref _isReadFieldsEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Write fields are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the Write fields are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsWriteFieldsEnabled
        {
            get
            {
                return _isWriteFieldsEnabled;
            }

            set
            {
                SetProperty(ref _isWriteFieldsEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets the read boundary min value.
        /// </summary>
        /// <value>
        /// The read boundary min value.
        /// </value>
        public int ReadBoundaryMin
        {
            get
            {
                return _readBoundaryMin;
            }

            set
            {
                SetProperty(ref _readBoundaryMin, value);
            }
        }

        /// <summary>
        /// Gets or sets the read boundary maximum value.
        /// </summary>
        /// <value>
        /// The read boundary maximum value.
        /// </value>
        public int ReadBoundaryMax
        {
            get
            {
                return _readBoundaryMax;
            }

            set
            {
                SetProperty(ref _readBoundaryMax, value);
            }
        }

        /// <summary>
        /// Gets or sets the write boundary minimum value.
        /// </summary>
        /// <value>
        /// The write boundary minimum value.
        /// </value>
        public int WriteBoundaryMin
        {
            get
            {
                return _writeBoundaryMin;
            }

            set
            {
                SetProperty(ref _writeBoundaryMin, value);
            }
        }

        /// <summary>
        /// Gets or sets the write boundary maximum value.
        /// </summary>
        /// <value>
        /// The write boundary maximum value.
        /// </value>
        public int WriteBoundaryMax
        {
            get
            {
                return _writeBoundaryMax;
            }

            set
            {
                SetProperty(ref _writeBoundaryMax, value);
            }
        }

        /// <summary>
        /// Gets or sets the a value indicating whether writing of the boundary values is allowed.
        /// </summary>
        /// <value>
        /// The a value indicating whether writing of the boundary values is allowed.
        /// </value>
        public bool IsWriteBoundaryEnabled
        {
            get
            {
                return _isWriteBoundaryEnabled;
            }

            set
            {
                SetProperty(ref _isWriteBoundaryEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value>
        /// The range.
        /// </value>
        public int? Range
        {
            get
            {
                return _range;
            }

            set
            {
                SetProperty(ref _range, value);
            }
        }

        /// <summary>
        /// Gets or sets the read boundary.
        /// </summary>
        /// <value>
        /// The read boundary.
        /// </value>
        public int? ReadBoundary
        {
            get
            {
                return _readBoundary;
            }

            set
            {
                SetProperty(ref _readBoundary, value);
            }
        }

        /// <summary>
        /// Gets or sets the read function code.
        /// </summary>
        /// <value>
        /// The read function code.
        /// </value>
        public FunctionCodeValue ReadFunctionCode
        {
            get
            {
                return _readFunctionCode;
            }

            set
            {
                SetProperty(ref _readFunctionCode, value);
            }
        }

        /// <summary>
        /// Gets or sets the write boundary.
        /// </summary>
        /// <value>
        /// The write boundary.
        /// </value>
        public int? WriteBoundary
        {
            get
            {
                return _writeBoundary;
            }

            set
            {
                // A zero or negative boundary is stored as null, so the field shows empty instead
                // of a value that is not positive; null itself stays null because the lifted
                // comparison is false.
                if (value <= 0)
                {
                    value = null;
                }

                SetProperty(ref _writeBoundary, value);
            }
        }

        /// <summary>
        /// Gets or sets the write function code.
        /// </summary>
        /// <value>
        /// The write function code.
        /// </value>
        public FunctionCodeValue WriteFunctionCode
        {
            get
            {
                return _writeFunctionCode;
            }

            set
            {
                SetProperty(ref _writeFunctionCode, value);
            }
        }

        /// <summary>
        /// Gets or sets the supported write func codes.
        /// </summary>
        /// <value>
        /// The supported write func codes.
        /// </value>
        public IList<FunctionCodeValue> SupportedWriteFunctionCodes
        {
            get
            {
                return _supportedWriteFunctionCodes;
            }

            set
            {
                SetProperty(ref _supportedWriteFunctionCodes, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [suspend validation and arrange].
        /// </summary>
        /// <value>
        /// <c>true</c> if [suspend validation and arrange]; otherwise, <c>false</c>.
        /// </value>
        public bool SuspendValidationAndArrange
        {
            get
            {
                return _suspendValidationAndArrange;
            }

            set
            {
                SetProperty(ref _suspendValidationAndArrange, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the has errors.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                // True as soon as any property holds an error; each property keeps at most one
                // message.
                return _errors.Count > 0;
            }
        }

        /// <summary>
        /// Occurs when the validation errors have changed for a property or for the entire object.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Gets the error collection.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The error collection for the requested property name.</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // An unknown name yields an empty sequence rather than null, which is what WPF
            // validation expects from INotifyDataErrorInfo.
            string error;
            if (!_errors.TryGetValue(propertyName, out error))
            {
                return Enumerable.Empty<string>();
            }

            // Only one message is kept per property, so the sequence always has exactly one
            // element.
            IEnumerable<string> result = new[] { error };
            return result;
        }

        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="error">The error.</param>
        public void SetError(string propertyName, string error)
        {
            // A null or empty name is ignored, so this method never raises an entity-level error.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (string.IsNullOrEmpty(error))
            {
                // Clearing a property that had no error returns early, so ErrorsChanged is raised
                // only when the stored state actually changes.
                if (!_errors.Remove(propertyName))
                {
                    return;
                }
            }
            else
            {
                // A second message for the same property replaces the first instead of adding to
                // it.
                _errors[propertyName] = error;
            }

            // Unlike ClearError, no HasErrors change notification is raised here, so a binding to
            // HasErrors does not refresh on this path.
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Clears the error.
        /// </summary>
        public void ClearError()
        {
            if (_errors.Count == 0)
            {
                return;
            }

            // The keys are copied before clearing so that each formerly failing property can still
            // be reported after the dictionary is empty.
            List<string> keys = _errors.Keys.ToList();
            _errors.Clear();

            keys.ForEach(
                p =>
                {
                    if (ErrorsChanged != null)
                    {
                        ErrorsChanged(this, new DataErrorsChangedEventArgs(p));
                    }
                });

            // Raised once after all per-property events, when HasErrors has just gone from true to
            // false.
            OnPropertyChanged("HasErrors");
        }

        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets a value indicating whether to reset the fields.
        /// </summary>
        /// <value>
        /// <c>true</c> if [reset field]; otherwise, <c>false</c>.
        /// </value>
        public bool ResetFields
        {
            // Starts as true; this class never reads it, so its effect depends on the code that
            // uses the frame.
            get;
            set;
        } = true;
    }

    /// <summary>
    /// Defines a function code value with a string representation (text).
    /// </summary>
    public class FunctionCodeValue
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public int Value { get; private set; }

        /// <summary>
        /// Gets or sets the address representation (prefix for the address).
        /// </summary>
        /// <value>
        /// The address representation.
        /// </value>
        public string AddressRepresentation { get; set; }

        /// <summary>
        /// Gets or sets the address format (for example, X4).
        /// </summary>
        /// <value>
        /// The address format.
        /// </value>
        public string AddressFormat { get; set; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; private set; }

        /// <summary>
        /// Gets or sets the detailed text (for look-up tables, for example).
        /// </summary>
        /// <value>
        /// The detailed text.
        /// </value>
        public string DetailedText { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionCodeValue"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="text">The text.</param>
        /// <param name="detailedText">The string representation.</param>
        public FunctionCodeValue(int value, string text, string detailedText = null)
        {
            // Value is the numeric code; Text and DetailedText are only for display.
            Value = value;
            // Text is required; a null text throws instead of producing an item that cannot be
            // displayed.
            Text = text ?? throw new ArgumentNullException("text");
            // When no detailed text is given, the short text is used, so ToString never returns
            // null.
            DetailedText = detailedText ?? text;
        }

        // ReSharper disable once StyleCop.SA1202
        public override string ToString() => DetailedText;
    }
}
