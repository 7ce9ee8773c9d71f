namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// The border type of a slide frame (ISlideFrameModel.SelectedBorderLineType).
    /// </summary>
    public enum BorderLineType
    {
    }

    /// <summary>
    /// The blind type of a slide frame (ISlideFrameModel.SelectedBlindLineType).
    /// </summary>
    public enum BlindLineType
    {
    }
}
