/*
 * Implements IDownloadSettings with a constant, so automatic download always reads as enabled.
 */
using JaldeMex.SoftwareUpdate;

namespace JaldeMex.SoftwareUpdate
{
    public class MockupDownloadSettings : IDownloadSettings
    {
        #region Implementation of IDownloadSettings

        public bool IsCheckedAutomaticDownload
        {
            get { return true; }
        }

        #endregion
    }
}
