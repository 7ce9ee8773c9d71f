namespace Bellero.Infrastructure.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.Utilities;

    /// <summary>
    /// This class holds the copy information of a panel instance
    /// The panel data is stored compressed to reduce the storage consumed on the clipboard.
    /// </summary>
    [Serializable]
    public class PanelCopyClipboardData : IPanelCopyClipboardData
    {
        /// <summary>
        /// The backing store panel data.
        /// </summary>
        private byte[] backingStorePanelData;

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelCopyClipboardData"/> class.
        /// </summary>
        public PanelCopyClipboardData()
        {
            // The list starts empty so callers can add children without a null check.
            this.ChildData = new List<IPanelCopyClipboardData>();
        }

        /// <summary>
        /// Gets or sets the child data.
        /// This child data is used if the current panel instance is a Container.
        /// </summary>
        /// <value>
        /// The child data.
        /// </value>
        public List<IPanelCopyClipboardData> ChildData { get; set; }

        /// <summary>
        /// Gets or sets the name of the folder.
        /// </summary>
        /// <value>
        /// The name of the folder.
        /// </value>
        public string FolderName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is overwrite.
        /// This flag is used when resolving the panel conflict.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is overwrite; otherwise, <c>false</c>.
        /// </value>
        public bool IsOverwrite { get; set; }

        /// <summary>
        /// Gets or sets the panel data.
        /// </summary>
        /// <value>
        /// The panel data.
        /// </value>
        public IDictionary<string, object> PanelData
        {
            get
            {
                // Each get decompresses and deserializes again and returns a new dictionary, so
                // editing the returned dictionary does not change the stored data; assign it back
                // to keep the change.
                if (this.backingStorePanelData != null)
                {
                    return JsonHelper.Deserialize(PanelCopyClipboardData.Decompress(this.backingStorePanelData)) as IDictionary<string, object>;
                }

                // With nothing stored, an empty dictionary is returned rather than null.
                return new Dictionary<string, object>();
            }

            set
            {
                // Assigning null is ignored and keeps the previous data.
                if (value != null)
                {
                    this.backingStorePanelData = PanelCopyClipboardData.Compress(JsonHelper.Serialize(value, true));
                }
            }
        }

        /// <summary>
        /// Gets or sets the panel instance unique ID.
        /// </summary>
        /// <value>
        /// The panel ID.
        /// </value>
        public int PanelId { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type { get; set; }

        /// <summary>
        /// Compresses the specified text.
        /// </summary>
        /// <param name="text">The text string to compress.</param>
        /// <returns>Returns the byte array value of the compressed string.</returns>
        private static byte[] Compress(string text)
        {
            // UTF-16 bytes, decoded again with Encoding.Unicode in Decompress.
            byte[] rawdataInput = Encoding.Unicode.GetBytes(text);
            byte[] zippedDataOutput = null;
            using (MemoryStream msOutput = new MemoryStream())
            {
                // leaveOpen is true so the memory stream is still usable after the gzip stream is
                // closed.
                using (GZipStream gzip = new GZipStream(msOutput, CompressionMode.Compress, true))
                {
                    gzip.Write(rawdataInput, 0, rawdataInput.Length);
                    // Close must come before ToArray, because the gzip footer is only written on
                    // close; reading earlier gives truncated data.
                    gzip.Close();
                    zippedDataOutput = msOutput.ToArray();
                    return zippedDataOutput;
                }
            }
        }

        /// <summary>
        /// Decompresses the specified text bytes.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <returns>Returns the decompressed string.</returns>
        private static string Decompress(byte[] destination)
        {
            using (MemoryStream sourceStream = new MemoryStream(destination))
            {
                using (GZipStream gzip = new GZipStream(sourceStream, CompressionMode.Decompress))
                {
                    StringBuilder sb = new StringBuilder();
                    byte[] myBytes = new byte[4096];
                    int byteRed = 0;
                    Decoder decoder = Encoding.Unicode.GetDecoder();
                    char[] myChars = new char[myBytes.Length];
                    while ((byteRed = gzip.Read(myBytes, 0, myBytes.Length)) > 0)
                    {
                        // The decoder keeps any byte left over from one read and joins it to the
                        // next, so a character split across reads decodes whole.
                        int charCount = decoder.GetChars(myBytes, 0, byteRed, myChars, 0);
                        sb.Append(myChars, 0, charCount);
                    }

                    gzip.Close();
                    return sb.ToString();
                }
            }
        }
    }
}
