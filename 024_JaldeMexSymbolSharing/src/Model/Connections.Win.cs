using System;

namespace JaldeMex.SymbolSharing
{
    /// <summary>Whether the application gives a connection parameter (In) or reads it back (Out).</summary>
    public enum ParameterDirection
    {
        In = 0,
        Out,
        InOut,
    }

    /// <summary>What the connection panels (the parameter inspector) read and follow of a connection.</summary>
    public partial interface IConnectionTo
    {
        /// <summary>The identifier is kept relative to the project file.</summary>
        bool IsRelativeConnection { get; set; }
        /// <summary>The connection is a file and nothing else (no device, no project).</summary>
        bool IsOnlyFile { get; }
        event ConnectionStatusEventHandler OnIdentifierNameChanged;
    }

    public abstract partial class ConnectionBase
    {
        public bool IsRelativeConnection { get; set; }

        public bool IsOnlyFile
        {
            get { return this is SimpleFileConnection; }
        }

        public event ConnectionStatusEventHandler OnIdentifierNameChanged;
    }

    /// <summary>
    /// The state of a parameter as the inspector shows it: locked, read-only, in error, and the
    /// events that keep the inspector rows in step.
    /// </summary>
    public partial class ConnectionParameter
    {
        private bool _ReadOnly;

        public ConnectionParameter()
        {
            OnValueChanged += p => OnConnectionParameterValueChanged?.Invoke(p);
        }

        public event ConnectionParameterEventHandler OnConnectionParameterValueChanged;
        public event ConnectionParameterEventHandler OnConnectionParameterSettingsChanged;
        public event ConnectionParameterEventHandler OnConnectionParameterTypeChanged;
        public event ConnectionParameterEventHandler OnConnectionParameterReadOnlyChanged;

        public ParameterDirection Direction { get; set; }

        /// <summary>A forced value is locked: the user can't change it.</summary>
        public bool Locked
        {
            get { return ForceLock; }
        }

        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set
            {
                if (_ReadOnly == value) return;
                _ReadOnly = value;
                OnConnectionParameterReadOnlyChanged?.Invoke(this);
            }
        }

        /// <summary>A mandatory parameter without a value, or a selection outside its list, is in error.</summary>
        public bool ParameterValueInError
        {
            get
            {
                if (Mandatory && string.IsNullOrEmpty(Value)) return true;
                if (Type == "Selection" && ValueList != null && !string.IsNullOrEmpty(Value))
                    return Array.IndexOf(ValueList, Value) < 0;
                return false;
            }
        }
    }
}
