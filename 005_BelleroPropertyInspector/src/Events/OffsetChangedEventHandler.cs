/*
 * Handler signature for events that carry an OffsetChangedEventArgs.
 */
namespace Bellero.PropertyInspector.Events
{
    public delegate void OffsetChangedEventHandler(object sender, OffsetChangedEventArgs e);
}
