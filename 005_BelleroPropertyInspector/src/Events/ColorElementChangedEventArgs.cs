/*
 * Handler signature for events that carry a ColorValueChangedEventArgs.
 */
namespace Bellero.PropertyInspector.Events
{
    public delegate void ColorElementChangedEventHandler(object sender, ColorValueChangedEventArgs e);
}
