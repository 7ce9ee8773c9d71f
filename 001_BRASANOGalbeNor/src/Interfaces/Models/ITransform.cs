/*
 * Transform contract whose rotate, scale and translate return ITransform, so calls can be chained.
 */
namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface ITransform
    {
        object GetImplementation();
        void reset();
        ITransform rotate(int angle);
        ITransform scale(double width, double height);
        ITransform translate(int deltaX, int deltaY);
    }
}
