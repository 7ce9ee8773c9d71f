/*
 * Flat record labelling a type id within a group; the label index is optional.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface ITypeLabelRecord
    {
        int group_id { get; set; }

        int type_id { get; set; }

        string type_label { get; set; }

        int? type_label_index { get; set; }
    }
}
