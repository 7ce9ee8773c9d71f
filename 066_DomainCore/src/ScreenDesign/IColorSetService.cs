namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The colour sets the screens use.
    /// </summary>
    public interface IColorSetService
    {

    }
}
