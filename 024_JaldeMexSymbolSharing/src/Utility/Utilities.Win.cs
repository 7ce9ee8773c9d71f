namespace JaldeMex.SymbolSharing.Utility
{
    public static partial class Utilities
    {
        /// <summary>True when IEC 61131 accepts the name as it is: MakeItemNameIECCompatibleName leaves it unchanged.</summary>
        public static bool IsItemNameIECCompatible(string Name)
        {
            return !string.IsNullOrEmpty(Name) && MakeItemNameIECCompatibleName(Name) == Name;
        }
    }
}
