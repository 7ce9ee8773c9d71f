/*
 * Maps a state id within a group to a label text and an optional label index.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using Bellero.DomainLayer.Interface.Models.Alarm;

    public class StateLabelRecord : IStateLabelRecord
    {
        public int group_id { get; set; }

        public int state_id { get; set; }

        public string state_label { get; set; }

        public int? state_label_index { get; set; }
    }
}
