namespace JaldeMex.SymbolSharing
{
    public abstract partial class SymbolBase
    {
        /// <summary>The item has an access of its own instead of the default one.</summary>
        public bool AsLocalAccess => Access != AccessMode.Default;
    }

    public partial class Symbol
    {
        private bool _SupportsSynchronousProperty = true;

        public event ItemCommonPropertiesEventHandler OnSupportsSynchronousChanged;

        /// <summary>The link's format keeps the Synchronous property of the symbol.</summary>
        public bool SupportsSynchronousProperty
        {
            get { return _SupportsSynchronousProperty; }
            set
            {
                if (_SupportsSynchronousProperty == value) return;
                _SupportsSynchronousProperty = value;
                OnSupportsSynchronousChanged?.Invoke(this);
            }
        }
    }
}
