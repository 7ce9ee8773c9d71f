/*
 * Lets callers clear the universe item selection and raise a selection-changed notification.
 */
namespace Bellero.Infrastructure.Universe
{
    public interface IDeselectUniverseItem
    {
        #region Methods

        void DeselectUniverseItems();

        void RaiseSelectionChanged();

        #endregion
    }
}
