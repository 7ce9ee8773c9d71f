using Bellero.DomainLayer.Interface;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IImageResources
    {
		string Path { get; }
    }
}
