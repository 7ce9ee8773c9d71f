using System;

namespace JaldeMex.SymbolSharing
{
    public partial interface ISymbolsLink
    {
        /// <summary>Raised when the link or its content changed.</summary>
        event LinkEventHandler OnLinkUpdated;
    }

    public partial class SymbolsLink
    {
        public event LinkEventHandler OnLinkUpdated;

        partial void WhenCreated();

        /// <summary>Any change of the link's information or of its lists of symbols and types is an update of the link.</summary>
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
            if (State != SymbolsLinkState.slsClosed) OnLinkUpdated?.Invoke(this, this);
        }
    }
}
