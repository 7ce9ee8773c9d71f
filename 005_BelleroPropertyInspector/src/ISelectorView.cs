namespace Bellero.PropertyInspector
{
    /// <summary>
    /// A selector view of one binding kind, registered in the container under the name of its
    /// <see cref="ViewModels.BindingMarkerType"/>; its data context is the selector's view model.
    /// </summary>
    public interface ISelectorView
    {
        object DataContext { get; set; }
    }
}
