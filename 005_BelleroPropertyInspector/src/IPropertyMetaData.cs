namespace Bellero.PropertyInspector
{
    /// <summary>
    /// The inspector metadata of a property that the user can mark as a favorite.
    /// </summary>
    public interface IPropertyMetaData
    {
        bool IsFavorite { get; set; }
    }
}
