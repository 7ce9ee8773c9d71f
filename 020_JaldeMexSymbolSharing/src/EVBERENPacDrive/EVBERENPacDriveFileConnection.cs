using System.IO;

namespace JaldeMex.SymbolSharing.EVBERENPacDrive
{
    /// <summary>The connection to a PacDrive symbol file; the link takes the file's name.</summary>
    public class EVBERENPacDriveFileConnection : SimpleFileConnection
    {
        public EVBERENPacDriveFileConnection(SymbolsFormatAccess WhishedAccess) : base(WhishedAccess)
        {
        }

        /// <summary>The file name without folder and extension; "Unknown" when none is set.</summary>
        public string ConnectionLinkName
        {
            get
            {
                if (string.IsNullOrEmpty(IdentifierName)) return "Unknown";
                return Path.GetFileNameWithoutExtension(IdentifierName);
            }
        }
    }

    public partial class Module
    {
        public override IConnectionTo CreatesNewConnection(SymbolsFormatAccess WhisedAccess)
        {
            return new EVBERENPacDriveFileConnection(WhisedAccess);
        }
    }
}
