namespace Domain.Core.Helpers
{
    /// <summary>
    /// Converts the images a project holds.
    /// </summary>
    public interface IImageConverter
    {

    }
}
