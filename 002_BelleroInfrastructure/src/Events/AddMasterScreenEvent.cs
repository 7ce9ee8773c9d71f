/*
 * Declares the AddScreenParameter payload that ExecAddScreen carries, and the ExecAddMasterScreen
 * pub-sub event, whose payload type is AddMasterScreenParameter.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class AddScreenParameter
    {
        public string Container { get; set; }
        public bool ListUpdateOnly { get; set; }
        public string RootFolder { get; set; }
        public int ScreenId { get; set; }
        public string Type { get; set; }
    }

    public class ExecAddMasterScreen : PubSubEvent<AddMasterScreenParameter> { }
}
