namespace Domain.Core.Common
{
    /// <summary>How many objects of each kind a project may hold (a domain service).</summary>
    public interface IApplicationLimits
    {
        /// <summary>The most USB barcode readers the target may have.</summary>
        int UsbBarCodeReader { get; }

        /// <summary>The most elements an array variable or array type may have.</summary>
        int MaxArrayElements { get; }

        /// <summary>The most variables the project may hold (the user's limit where one is set).</summary>
        int GetVariableMaxLimit();
    }
}
