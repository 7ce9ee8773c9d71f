/*
 * Advances a shared progress display by the increment carried in each splash progress event.
 */
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using JaldeMex.BrandIdentity.Windows;

namespace Bellero.Modules.SplashScreen
{

    public class SplashProgressUpdater
    {
        private IProgressInfo _progressInfo;
 
        public SplashProgressUpdater(IEventAggregator eventAggregator, IProgressInfo progressInfo)
        {
            _progressInfo = progressInfo;

            // True keeps the subscriber strongly referenced, so this updater keeps receiving
            // events even if nothing else holds it.
            eventAggregator.GetEvent<SplashProgressUpdateEvent>().Subscribe(e => UpdateProgress(e), true);
        }

        private void UpdateProgress(SplashProgressUpdateEventArgs updateProgressData)
        {
            if (updateProgressData != null && _progressInfo != null)
            {
                // Values accumulate: 30 completed plus an event of 20 shows 50.
                _progressInfo.UpdateProgress((_progressInfo.ValueCompleted + updateProgressData.ProgressValue), "Loading...");
            }

        }
    }

}
