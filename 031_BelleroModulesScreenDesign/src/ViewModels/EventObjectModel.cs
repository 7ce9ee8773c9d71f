/*
 * Holds the display state of one gesture trigger event in the events tab. It keeps a localized
 * name, add and delete-all tooltips, and a count. A change to the count re-announces the label and
 * the delete switch, which both derive from it.
 */
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class EventObjectModel : BindableBase
    {
        #region Fields

        private string _name;

        #endregion

        #region Properties

        public GestureTriggerObject TriggerObject { get; }

        /// <summary>
        /// A localized name "Click" with Count 3 gives "Click (3)".
        /// </summary>
        public string EventName => $"{_name} ({Count})";

        public string AddToolTip { get; private set; }

        public string DeleteToolTip { get; private set; }

        /// <summary>
        /// Delete is offered only once at least one item is counted.
        /// </summary>
        public bool EnableDelete => Count > 0;

        public int Count { get; private set; }

        #endregion Properties

        #region Constructors

        public EventObjectModel(GestureTriggerObject gestureTriggerObject)
        {
            TriggerObject = gestureTriggerObject;
            Count = 0;
            // Runs here so the name and tooltips are filled before any binding reads them.
            LocalizeTexts();
        }

        #endregion Constructors

        #region Methods

        internal void LocalizeTexts()
        {
            // The trigger's Name is used as a lookup key in the screen design resources, and the
            // localized result becomes {0} in both tooltip templates.
            _name = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", TriggerObject.Name);
            AddToolTip = string.Format(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TAB_EVENTS_ADD"), _name);
            DeleteToolTip = string.Format(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TAB_EVENTS_DELETEALL"), _name);
            // The tooltips have private setters with no notification, so their changes are
            // announced here by hand.
            OnPropertyChanged(nameof(EventName));
            OnPropertyChanged(nameof(AddToolTip));
            OnPropertyChanged(nameof(DeleteToolTip));
        }

        internal void ClearCount()
        {
            Count = 0;
            Refresh();
        }

        internal void UpdateCount()
        {
            Count += 1;
            Refresh();
        }

        internal void SetCount(int count)
        {
            // Raises one round of notifications at zero before setting the new count and raising
            // them again.
            ClearCount();
            Count = count;
            Refresh();
        }

        /// <summary>
        /// Count, EventName and EnableDelete are raised together because both derived properties
        /// read Count.
        /// </summary>
        private void Refresh()
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(nameof(EventName));
            OnPropertyChanged(nameof(EnableDelete));
        }

        #endregion Methods
    }
}
