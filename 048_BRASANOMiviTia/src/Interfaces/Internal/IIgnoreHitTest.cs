namespace BRASANO.MiviTia.Interfaces.Internal
{
    /// <summary>
    /// Marks a visual that hit testing passes over: a click on it counts as a click on what lies beneath.
    /// </summary>
    public interface IIgnoreHitTest
    {
    }
}
