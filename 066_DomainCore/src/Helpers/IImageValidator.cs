namespace Domain.Core.Helpers
{
    /// <summary>
    /// Checks the images a project takes in.
    /// </summary>
    public interface IImageValidator
    {

    }
}
