namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IGraphicsEffect
    {
        bool IsEnabled { get; set; }
        object GetImplementation();
    }
}
