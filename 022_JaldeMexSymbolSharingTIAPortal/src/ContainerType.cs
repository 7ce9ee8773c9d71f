using System.Diagnostics.CodeAnalysis;
using JaldeMex.SymbolSharing.Logging;
using JaldeMex.SymbolSharing.ConnectController;
using static JaldeMex.SymbolSharing.TIAPortal.TIAPortalFileConnection;
using Accon.AGLink;

namespace JaldeMex.SymbolSharing.TIAPortal
{
    /// <summary>
    /// Selects which project containers are converted; AllContent is the default, and PLC and
    /// NonPLC follow the user's choice.
    /// </summary>
    public enum ContainerType
    {
        /// <summary>
        /// All available container content will be converted (default)
        /// </summary>
        AllContent,

        /// <summary>
        /// PLC tags will be converted or not depending on user choice
        /// </summary>
        PLC,

        /// <summary>
        /// All other containers content, like HMI tags will be converted or not,
        /// depending on user choice.
        /// </summary>
        NonPLC,
    }
}
