namespace JaldeMex.SymbolSharing
{
    /// <summary>Origins that the screens compare an item's OriginType against.</summary>
    public static class Origin
    {
        /// <summary>An item whose origin is not told: the screens hide the origin chooser.</summary>
        public const OriginType Unknown = (OriginType)(-1);
    }
}
