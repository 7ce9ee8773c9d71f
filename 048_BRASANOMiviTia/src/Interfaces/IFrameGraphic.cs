namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// Object that displays another screen inside itself.
    /// </summary>
    public interface IFrameGraphic
    {
        // IScreenVM는 가시 스크린객체. (Screen Object)
        IScreenViewModel Content();
    }
}
