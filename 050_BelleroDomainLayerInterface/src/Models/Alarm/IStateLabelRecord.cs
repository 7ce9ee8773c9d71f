/*
 * Flat record labelling a state id within a group; the label index is optional.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IStateLabelRecord
    {
        int group_id { get; set; }

        int state_id { get; set; }

        string state_label { get; set; }

        int? state_label_index { get; set; }
    }
}
