namespace Domain.Core.Common
{
    /// <summary>How many objects of each kind a project may hold (a domain service).</summary>
    public interface IApplicationLimits
    {
        /// <summary>The most USB barcode readers the target may have.</summary>
        int UsbBarCodeReader { get; }

        /// <summary>The most graphic objects one screen may hold.</summary>
        int ObjectPerScreen { get; }

        /// <summary>The most content displays (popups) one screen may hold.</summary>
        int Popups { get; }

        /// <summary>The most file managers one screen may hold.</summary>
        int FileManager { get; }

        /// <summary>The most elements an array variable or array type may have.</summary>
        int MaxArrayElements { get; }
    }
}
