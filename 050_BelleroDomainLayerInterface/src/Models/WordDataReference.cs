namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// A reference to word data, as a slide frame's slide speed (ISlideFrameModel.SlideSpeedData).
    /// </summary>
    public class WordDataReference
    {
    }
}
