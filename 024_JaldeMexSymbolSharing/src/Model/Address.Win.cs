using System;

namespace JaldeMex.SymbolSharing
{
    /// <summary>An error of the symbol-sharing engine that the application is shown.</summary>
    public class SymbolsSharingException : Exception
    {
        public SymbolsSharingException(string Message) : base(Message)
        {
        }
    }

    public partial class UnlocatedAddress
    {
        private uint _Base;
        private uint _Offset;
        private uint _IndirectOffset;

        /// <summary>The block (data block number) the value lives in.</summary>
        public uint Base
        {
            get { return _Base; }
            set { if (_Base != value) { _Base = value; OnChanged?.Invoke(); } }
        }

        /// <summary>The offset of the value in its block.</summary>
        public uint Offset
        {
            get { return _Offset; }
            set { if (_Offset != value) { _Offset = value; OnChanged?.Invoke(); } }
        }

        /// <summary>The offset added to the pointer when the value is reached through one.</summary>
        public uint IndirectOffset
        {
            get { return _IndirectOffset; }
            set { if (_IndirectOffset != value) { _IndirectOffset = value; OnChanged?.Invoke(); } }
        }
    }

    public partial class SymbolAddress
    {
        // Each change of the address is told once, through OnAddressChanged; the screens follow
        // the parts they show through these names.
        public event SymbolAddressEventHandler OnIndirectModeChanged
        {
            add { OnAddressChanged += value; }
            remove { OnAddressChanged -= value; }
        }

        public event SymbolAddressEventHandler OnLocatedChanged
        {
            add { OnAddressChanged += value; }
            remove { OnAddressChanged -= value; }
        }

        public event SymbolAddressEventHandler OnNetworkAddressChanged
        {
            add { OnAddressChanged += value; }
            remove { OnAddressChanged -= value; }
        }

        public event SymbolAddressEventHandler OnUnlocatedAddressChanged
        {
            add { OnAddressChanged += value; }
            remove { OnAddressChanged -= value; }
        }
    }
}
