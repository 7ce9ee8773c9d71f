/*
 * Chooses the codec by build mode: debug mode gets a codec that writes content unchanged, any
 * other mode gets one that compresses and encrypts, and each gets a new DecryptorFactory.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services
{
    public class CodecServiceFactory : ICodecServiceFactory
    {
       private readonly IBuildModeService _buildModelService;
        
        public CodecServiceFactory(IBuildModeService buildModelService)
        {
             _buildModelService = buildModelService;
    }

        public CodecService GetCodecService()
        {
            // The mode is checked on every call, so each new codec follows the current mode.
            if (_buildModelService.IsDebugMode())
            {
                return new DebugCodecService(new DecryptorFactory());
            }

            return new ReleaseCodecService(new DecryptorFactory());
        }
    }
}
