/*
 * Prism pub-sub event ExecAddFolder and its AddFolderParameter payload, which carries an Id, an
 * optional Index, and NewFolder and RootFolder strings.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class AddFolderParameter
    {
        #region Properties

        public int Id { get; set; }
        public int? Index { get; set; }
        public string NewFolder { get; set; }
        public string RootFolder { get; set; }

        #endregion
    }

    public class ExecAddFolder : PubSubEvent<AddFolderParameter> { }
}
