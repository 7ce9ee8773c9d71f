using System;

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
