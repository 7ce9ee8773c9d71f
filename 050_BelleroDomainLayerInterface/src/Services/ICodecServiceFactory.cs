namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Represents an interface for providing codec service instance.
    /// </summary>
    public interface ICodecServiceFactory
    {
        /// <summary>
        /// Gets the codec service.
        /// </summary>
        /// <returns>codec service object</returns>
        CodecService GetCodecService();
    }
}
