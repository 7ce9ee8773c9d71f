namespace Bellero.Modules.Download
{
    using System;

    /// <summary>The link of the download module to the panel-transfer library; disposing it releases the library.</summary>
    public interface ITransferService : IDisposable
    {
    }
}
