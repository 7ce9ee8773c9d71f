using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    public delegate SourceValidateConnectionStatus ValidateConnectionEventHandler(IConnectionTo TheConnection);
    public delegate void ConnectionStatusEventHandler(IConnectionTo TheConnection);
    public delegate void ConnectionParameterEventHandler(ConnectionParameter Sender);

    /// <summary>Where a link reads or writes its symbols: a file, a project, a device.</summary>
    public partial interface IConnectionTo : IDisposable
    {
        string IdentifierName { get; set; }
        SymbolsFormatAccess Direction { get; }
        ConnectionStatus Status { get; }
        ConnectionParametersList Parameters { get; }
        bool Exist();
        void Connect();
        void Disconnect();
        SourceValidateConnectionStatus Validate();
        event ConnectionStatusEventHandler OnStatusChange;
    }

    /// <summary>One named setting of a connection, as shown in the connection panel.</summary>
    public partial class ConnectionParameter
    {
        protected bool _ImpactConnectionStatus = true;
        private string _Value;

        public string Name { get; set; }
        public string Label { get; set; }
        public string Type { get; set; }
        public string DefaultValue { get; set; }
        public bool Mandatory { get; set; }
        /// <summary>Hidden from the panel.</summary>
        public bool Private { get; set; }
        public bool IsConnectionIdentifier { get; set; }
        public string[] ValueList { get; set; }
        /// <summary>The value is forced and the user can't change it.</summary>
        public bool ForceLock { get; set; }

        public bool ImpactConnectionStatus => _ImpactConnectionStatus;

        internal event ConnectionParameterEventHandler OnValueChanged;

        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value == value) return;
                _Value = value;
                OnValueChanged?.Invoke(this);
            }
        }

        /// <summary>Sets the value and locks it.</summary>
        protected void ForceValue(string TheValue)
        {
            ForceLock = true;
            Value = TheValue;
        }
    }

    /// <summary>The parameters of a connection, by position or by name.</summary>
    public partial class ConnectionParametersList : IEnumerable
    {
        private readonly List<ConnectionParameter> _Parameters = new List<ConnectionParameter>();

        internal event ConnectionParameterEventHandler OnParameterChanged;

        public int Count => _Parameters.Count;

        public ConnectionParameter this[int Index] => _Parameters[Index];

        public ConnectionParameter this[string Name] => _Parameters.FirstOrDefault(p => p.Name == Name);

        public void Add(ConnectionParameter TheParameter)
        {
            _Parameters.Add(TheParameter);
            TheParameter.OnValueChanged += p => OnParameterChanged?.Invoke(p);
        }

        public IEnumerator GetEnumerator() => _Parameters.GetEnumerator();
    }

    /// <summary>
    /// Base of the connections: it holds the identifier, the parameters and the state, and
    /// moves from state to state on the transitions the connection reports.
    /// </summary>
    public abstract partial class ConnectionBase : IConnectionTo
    {
        public enum ConnectionManagementState
        {
            NotConfigured = 0,
            Configured,
            Connected,
            Disconnected,
            InError,
        }

        public enum ConnectionManagementTransition
        {
            X_IdentifierSet = 0,
            X_Connect,
            X_Disconnect,
            X_SetupError,
            X_ConnectionError,
        }

        protected string _IdentifierName = string.Empty;
        protected ConnectionManagementState _InternalState = ConnectionManagementState.NotConfigured;
        private ConnectionStatus _Status = ConnectionStatus.NoConnection;
        private readonly SymbolsFormatAccess _Direction;
        private readonly ConnectionParametersList _Parameters = new ConnectionParametersList();
        private bool _SystemError;

        protected ConnectionBase(SymbolsFormatAccess WhishedAccess)
        {
            _Direction = WhishedAccess;
            _Parameters.OnParameterChanged += p => OnConfigurationChanged?.Invoke(p);
        }

        public event ConnectionStatusEventHandler OnStatusChange;
        public event ConnectionParameterEventHandler OnConfigurationChanged;
        public event ValidateConnectionEventHandler OnValidateQuery;
        public event ValidateConnectionEventHandler OnSubscribingValidateQuery;
        public event ValidateConnectionEventHandler OnPublishingValidateQuery;

        public SymbolsFormatAccess Direction => _Direction;

        public ConnectionParametersList Parameters => _Parameters;

        public string IdentifierName
        {
            get { return _IdentifierName; }
            set
            {
                if (_IdentifierName == value) return;
                _IdentifierName = value;
                WhenIdentifierSet();
            }
        }

        public ConnectionStatus Status
        {
            get { return _Status; }
            protected set
            {
                if (_Status == value) return;
                _Status = value;
                OnStatusChange?.Invoke(this);
            }
        }

        public bool HasSystemError => _SystemError;

        protected void DeclareConnectionSystemError(bool InError)
        {
            _SystemError = InError;
        }

        /// <summary>Moves to the state that the transition leads to and sets the status.</summary>
        protected void EvaluateState(ConnectionManagementTransition Transition)
        {
            switch (Transition)
            {
                case ConnectionManagementTransition.X_IdentifierSet:
                    _InternalState = string.IsNullOrEmpty(_IdentifierName) ? ConnectionManagementState.NotConfigured : ConnectionManagementState.Configured;
                    if (Status != ConnectionStatus.SystemError)
                        Status = _InternalState == ConnectionManagementState.Configured ? ConnectionStatus.ConnectionIdentified : ConnectionStatus.NoConnection;
                    break;
                case ConnectionManagementTransition.X_Connect:
                    _InternalState = ConnectionManagementState.Connected;
                    Status = ConnectionStatus.Ready;
                    break;
                case ConnectionManagementTransition.X_Disconnect:
                    _InternalState = ConnectionManagementState.Disconnected;
                    break;
                case ConnectionManagementTransition.X_SetupError:
                    _InternalState = ConnectionManagementState.InError;
                    Status = ConnectionStatus.SystemError;
                    break;
                case ConnectionManagementTransition.X_ConnectionError:
                    _InternalState = ConnectionManagementState.InError;
                    if (Status != ConnectionStatus.AccessDenied) Status = ConnectionStatus.Failure;
                    break;
            }
        }

        protected virtual void WhenIdentifierSet()
        {
            EvaluateState(ConnectionManagementTransition.X_IdentifierSet);
        }

        protected virtual void WhenValidating(SourceValidateConnectionStatus Result)
        {
        }

        protected virtual void WhenDisposing()
        {
        }

        public abstract bool Exist();

        public virtual void Connect()
        {
            if (Exist()) EvaluateState(ConnectionManagementTransition.X_Connect);
            else EvaluateState(ConnectionManagementTransition.X_ConnectionError);
        }

        public virtual void Disconnect()
        {
            EvaluateState(ConnectionManagementTransition.X_Disconnect);
        }

        /// <summary>Asks the module whether the source is one of its format.</summary>
        public SourceValidateConnectionStatus Validate()
        {
            SourceValidateConnectionStatus Result = SourceValidateConnectionStatus.Unknown;
            ValidateConnectionEventHandler Handler = _Direction == SymbolsFormatAccess.ReadSource
                ? (OnSubscribingValidateQuery ?? OnValidateQuery)
                : (OnPublishingValidateQuery ?? OnValidateQuery);
            if (Handler != null) Result = Handler(this);
            WhenValidating(Result);
            return Result;
        }

        public void ConnectionEstablished()
        {
            EvaluateState(ConnectionManagementTransition.X_Connect);
        }

        public void ConnectionError()
        {
            EvaluateState(ConnectionManagementTransition.X_ConnectionError);
        }

        public void SourceAccessDenied()
        {
            Status = ConnectionStatus.AccessDenied;
            EvaluateState(ConnectionManagementTransition.X_ConnectionError);
        }

        public void Dispose()
        {
            WhenDisposing();
            OnStatusChange = null;
            OnConfigurationChanged = null;
            OnValidateQuery = null;
            OnSubscribingValidateQuery = null;
            OnPublishingValidateQuery = null;
        }
    }

    /// <summary>A connection to one file, named by IdentifierName.</summary>
    public partial class SimpleFileConnection : ConnectionBase
    {
        public SimpleFileConnection(SymbolsFormatAccess WhishedAccess) : base(WhishedAccess)
        {
        }

        /// <summary>A file to read must exist; a file to write needs only its folder.</summary>
        public override bool Exist()
        {
            if (string.IsNullOrEmpty(_IdentifierName)) return false;
            if (File.Exists(_IdentifierName)) return true;
            if (Direction == SymbolsFormatAccess.ReadSource) return false;
            string Folder = Path.GetDirectoryName(Path.GetFullPath(_IdentifierName));
            return Directory.Exists(Folder);
        }
    }
}

namespace JaldeMex.SymbolSharing.SymbolsAbstractLayer
{
    /// <summary>A connection whose source is not a file that must exist beforehand.</summary>
    public abstract partial class DynamicConnection : ConnectionBase
    {
        protected DynamicConnection(SymbolsFormatAccess WhishedAccess) : base(WhishedAccess)
        {
        }
    }
}

namespace JaldeMex.SymbolSharing.ConnectController
{
    /// <summary>The connection parameter, as the controller side names it.</summary>
    public partial class ConnectionParameter : JaldeMex.SymbolSharing.ConnectionParameter
    {
    }
}

namespace JaldeMex.SymbolSharing.ConnectController
{
    /// <summary>The connection base, as the controller side names it.</summary>
    public abstract partial class ConnectionBase : JaldeMex.SymbolSharing.ConnectionBase
    {
        protected ConnectionBase(SymbolsFormatAccess WhishedAccess) : base(WhishedAccess)
        {
        }
    }
}
