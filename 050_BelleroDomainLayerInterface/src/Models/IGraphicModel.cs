namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// Marks the model of a graphic object on a screen, as opposed to the other property objects
    /// (variables, alarms, recipes...) that the property inspector also shows.
    /// </summary>
    public interface IGraphicModel
    {
    }
}
