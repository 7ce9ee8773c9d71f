namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// This class will store all the codec headers used 
    /// so these headers will always be uniqe
    /// This is static because the headers are not tied to any object
    /// </summary>
    public static class CodecHeaders
    {
        /// <summary>
        /// The two headers differ only in their first byte, so any check that tells old data from
        /// new data has to compare that byte as well.
        /// </summary>
        internal static readonly byte[] TripleDesHeader = new byte[] { 0x5C, 0x33, 0x75, 0x55, 0xBD, 0x4C, 0x58, 0xC8, 0xE7, 0x7F };
        internal static readonly byte[] NewTripleDesHeader = new byte[] { 0x5D, 0x33, 0x75, 0x55, 0xBD, 0x4C, 0x58, 0xC8, 0xE7, 0x7F };
        /// <summary>
        /// Both arrays are created zero-filled and their lengths are fixed here; nothing in this
        /// class ever writes to them.
        /// </summary>
        internal static readonly byte[] Method = new byte[8];
        internal static readonly byte[] Property = new byte[24];
    }
}
