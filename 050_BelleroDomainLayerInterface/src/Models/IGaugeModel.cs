namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IGaugeModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Gauge model object.
    /// </summary>
    public interface IGaugeModel : IModel
    {
    }
}
