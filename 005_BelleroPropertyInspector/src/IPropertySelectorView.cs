namespace Bellero.PropertyInspector
{
    /// <summary>
    /// The property selector dialog view, resolved from the container and shown with an
    /// <see cref="IPropertySelectorViewModel"/>.
    /// </summary>
    public interface IPropertySelectorView
    {
    }
}
