/*
 * Plain data record for an alarm type label: group id, type id, label text and an optional label
 * index.
 */
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Models.Alarm
{
    public class TypeLabelRecord : ITypeLabelRecord
    {
        public int group_id { get; set; }

        public int type_id { get; set; }

        public string type_label { get; set; }

        public int? type_label_index { get; set; }
    }
}
