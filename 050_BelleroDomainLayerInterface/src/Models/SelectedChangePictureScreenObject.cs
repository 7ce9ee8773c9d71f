namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// The change picture object that a slide frame currently slides (ISlideFrame.SelectedSlideObject).
    /// </summary>
    public class SelectedChangePictureScreenObject
    {
    }
}
