namespace Domain.Core.Serialization
{
    /// <summary>
    /// Writes and reads property objects (registered by the start; its members come with their callers).
    /// </summary>
    public interface IPropertyObjectSerializer
    {

    }
}
