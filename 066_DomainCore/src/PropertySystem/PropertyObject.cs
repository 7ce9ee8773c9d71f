namespace Domain.Core.PropertySystem
{
    /// <summary>An object of the project as the property system shows it (in the property inspector and the editors).</summary>
    public class PropertyObject
    {
    }
}
