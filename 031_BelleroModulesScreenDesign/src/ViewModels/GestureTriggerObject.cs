/*
 * Describes one gesture trigger as a fixed set of values given once to the constructor: gesture
 * types, trigger event, property and block names, name key, delay flag and script trigger text.
 * All properties are read-only.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Modules.ScreenDesign.Helpers;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class GestureTriggerObject
    {
        #region Properties

        public GestureTypes GestureTypes { get; }

        public TriggerEventTypes TriggerEvent { get; }

        public string PropertyName { get; }

        public string BlockName { get; }

        public string Name { get; }

        public bool EnableDelay { get; }

        public string TextScriptTriggerText { get; }
        #endregion

        #region Constructors

        public GestureTriggerObject(GestureTypes gestureTypes, TriggerEventTypes triggerEvent, string propertyName, string blockName, string eventNameKey, bool enableDelay, string textScriptTriggerText)
        {
            GestureTypes = gestureTypes;
            TriggerEvent = triggerEvent;
            PropertyName = propertyName;
            BlockName = blockName;
            // The stored name is the event name key, which EventObjectModel passes to the
            // localization provider.
            Name = eventNameKey;
            EnableDelay = enableDelay;
            TextScriptTriggerText = textScriptTriggerText;
        }

        #endregion Constructors
    }
}
