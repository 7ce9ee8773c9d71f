/*
 * Binding that also records which kind of alarm object it binds to.
 */
namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IAlarmBinding : IBinding
    {
        AlarmBindObjectType AlarmBindObjectTypeData { get; set; }
    }
}
