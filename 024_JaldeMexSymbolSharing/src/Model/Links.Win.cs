using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// How a link follows its source: not at all, when asked (UpdateNow), or by itself when the
    /// source changes. The editors name the same modes in two vocabularies.
    /// </summary>
    public enum SymbolsLinkUpdateMode
    {
        None = 0,
        DISABLE = None,
        OnDemand = 1,
        ON_DEMAND = OnDemand,
        Dynamic = 2,
        AUTOMATIC = Dynamic,
    }
}

namespace JaldeMex.SymbolSharing
{
    /// <summary>What the editors read and change of a link beside its content.</summary>
    public partial interface ISymbolsLink
    {
        SymbolsLinkUpdateMode UpdateMode { get; set; }
        event LinkEventHandler OnUpdateModeChanged;
    }

    public partial class SymbolsLink
    {
        private SymbolsLinkUpdateMode _UpdateMode = SymbolsSharingManager.DefaultLinkUpdateMode;

        public event LinkEventHandler OnUpdateModeChanged;

        public SymbolsLinkUpdateMode UpdateMode
        {
            get { return _UpdateMode; }
            set
            {
                if (_UpdateMode == value) return;
                _UpdateMode = value;
                OnUpdateModeChanged?.Invoke(this, this);
            }
        }
    }
}

namespace JaldeMex.SymbolSharing
{
    /// <summary>Where a link stands: opening, read from its source, written to its target, cut off, closed.</summary>
    public enum SymbolsLinkState
    {
        sslsOpening = 0,
        Loading = sslsOpening,
        CONNECTED,
        TARGET_CONNECTED,
        DISCONNECTED,
        slsClosed,
    }

    /// <summary>A set of links closed together.</summary>
    public class SymbolsLinkGroup
    {
        public List<ISymbolsLink> Links { get; } = new List<ISymbolsLink>();
    }

    public partial class SymbolsLinkList
    {
        /// <summary>Removes (and closes) the links of the group, or every link when no group is given.</summary>
        public void Clear(SymbolsLinkGroup OfGroup)
        {
            foreach (ISymbolsLink TheLink in _Links.ToList())
                if (OfGroup == null || OfGroup.Links.Contains(TheLink)) Remove(TheLink);
        }

        public ISymbolsLink GetByID(string ID) => _Links.FirstOrDefault(l => l.ID == ID);
    }

    public partial interface ISymbolsLink
    {
        SymbolsLinkState State { get; }
        /// <summary>Copies the link's content to a destination of the format and writes it there; the link then publishes there.</summary>
        bool PublishAs(LinkFormat WithFormat, IConnectionTo WithConnection, bool AllowOverwrite);
        /// <summary>A new, unset connection of the format, as the format's module makes it.</summary>
        IConnectionTo GetVirginConnection(LinkFormat OfFormat, SymbolsFormatAccess WishedAccess);
        /// <summary>A new, unset connection of the same kind as the given one.</summary>
        IConnectionTo GetVirginConnection(IConnectionTo LikeConnection);
        /// <summary>Reads the link again from another source of its format.</summary>
        void ChangeConnection(IConnectionTo NewConnection);
        event LinkEventHandler OnStateChanged;
        /// <summary>Raised when the link or its content changed.</summary>
        event LinkEventHandler OnLinkUpdated;
        event LinkEventHandler OnLinkClosing;
    }

    public partial class SymbolsLink
    {
        private SymbolsLinkState _State = SymbolsLinkState.CONNECTED;
        private bool _Closed;

        public event LinkEventHandler OnStateChanged;
        public event LinkEventHandler OnLinkUpdated;
        public event LinkEventHandler OnLinkClosing;

        public SymbolsLinkState State
        {
            get { return _Closed ? SymbolsLinkState.slsClosed : _State; }
        }

        partial void WhenCreated();

        partial void WhenCreated()
        {
            OnNameChanged += (o, l) => RaiseLinkUpdated();
            OnLinkInformationChanged += (o, l) => RaiseLinkUpdated();
            OnSymbolsLinkSourceApplicativeStatusChanged += (o, l) => RaiseLinkUpdated();
            _Symbols.OnElementAdded += (l, e) => RaiseLinkUpdated();
            _Symbols.OnElementRemoved += (l, e) => RaiseLinkUpdated();
            _DataTypes.OnElementAdded += (l, e) => RaiseLinkUpdated();
            _DataTypes.OnElementRemoved += (l, e) => RaiseLinkUpdated();
        }

        private void RaiseLinkUpdated()
        {
            if (!_Closed) OnLinkUpdated?.Invoke(this, this);
        }

        private void SetState(SymbolsLinkState NewState)
        {
            if (_State == NewState) return;
            _State = NewState;
            OnStateChanged?.Invoke(this, this);
        }

        /// <summary>Tells the editors the link closes; the link list does it before it disposes the link.</summary>
        internal void Close()
        {
            if (_Closed) return;
            OnLinkClosing?.Invoke(this, this);
            _Closed = true;
            OnStateChanged?.Invoke(this, this);
        }

        public IConnectionTo GetVirginConnection(LinkFormat OfFormat, SymbolsFormatAccess WishedAccess)
        {
            if (OfFormat == null) return null;
            IModuleExtension TheModule = OfFormat.CreatesModule();
            LinkFactory.InitializeModuleOf(TheModule, OfFormat);
            IConnectionTo Result = TheModule.CreatesNewConnection(WishedAccess);
            TheModule.ConnectionInfo = Result;
            _PendingModules[Result] = TheModule;
            return Result;
        }

        public IConnectionTo GetVirginConnection(IConnectionTo LikeConnection)
        {
            SymbolsFormatAccess Access = LikeConnection != null ? LikeConnection.Direction : SymbolsFormatAccess.ReadSource;
            return GetVirginConnection(_Format, Access);
        }

        private readonly Dictionary<IConnectionTo, IModuleExtension> _PendingModules = new Dictionary<IConnectionTo, IModuleExtension>();

        private IModuleExtension TakeModuleFor(LinkFormat TheFormat, IConnectionTo TheConnection)
        {
            IModuleExtension TheModule;
            if (_PendingModules.TryGetValue(TheConnection, out TheModule)) _PendingModules.Remove(TheConnection);
            else
            {
                TheModule = TheFormat.CreatesModule();
                LinkFactory.InitializeModuleOf(TheModule, TheFormat);
            }
            return TheModule;
        }

        public bool PublishAs(LinkFormat WithFormat, IConnectionTo WithConnection, bool AllowOverwrite)
        {
            if (WithFormat == null || WithConnection == null) return false;
            if (!AllowOverwrite && System.IO.File.Exists(WithConnection.IdentifierName ?? string.Empty)) return false;
            IModuleExtension TheModule = TakeModuleFor(WithFormat, WithConnection);
            IModuleExtension OldModule = _Module;
            IConnectionTo OldConnection = _Connection;
            LinkFormat OldFormat = _Format;
            _Format = WithFormat;
            _Connection = WithConnection;
            AttachModule(TheModule);
            bool Result;
            try
            {
                Result = TheModule.Publish(WithFormat, WithConnection) == PublishResult.Success;
            }
            catch (Exception Ex)
            {
                SymbolsSharingManager.RaiseError(ErrorCodes.ModulePublishError, Ex.Message);
                Result = false;
            }
            if (Result)
            {
                if (OldModule != null && OldModule != TheModule) OldModule.Dispose();
                SetState(SymbolsLinkState.TARGET_CONNECTED);
                RaiseLinkUpdated();
            }
            else
            {
                // The link keeps writing where it did before.
                _Format = OldFormat;
                _Connection = OldConnection;
                AttachModule(OldModule);
                TheModule.Dispose();
            }
            return Result;
        }

        public void ChangeConnection(IConnectionTo NewConnection)
        {
            if (NewConnection == null || _Format == null) return;
            IModuleExtension TheModule = TakeModuleFor(_Format, NewConnection);
            _Module?.Dispose();
            _Connection = NewConnection;
            _Symbols.Clear();
            _DataTypes.Clear();
            _DataErrors.Clear();
            AttachModule(TheModule);
            SubscribeResult Result = Read();
            if (Result != SubscribeResult.Success)
                AddDataErrorInfo(DataExchangeErrorCode.DataAccessError, "Read of " + NewConnection.IdentifierName + " : " + Result);
            SetState(Result == SubscribeResult.Success ? SymbolsLinkState.CONNECTED : SymbolsLinkState.DISCONNECTED);
            RaiseLinkUpdated();
        }
    }
}
