/*
 * Strings for building alarm-condition sort entries: a none key, a neighbour marker, keys for
 * alarm event combinations, delay labels, and the sentence words When, on and then.
 */
namespace Bellero.DomainLayer.Interface.Helpers
{
    /// <summary>
    /// Helper class to provide strings for Layer Sorting
    /// </summary>
    public class ListSortHelper
    {
        /// <summary>
        /// Static readonly rather than const, unlike every other member here, so it cannot appear
        /// in switch case labels or attribute arguments.
        /// </summary>
        public static readonly string Neighbor = "Neighbor";
        public const string NoneKey = "None";
        /// <summary>
        /// One to Eight hold key strings for alarm events and their combinations, from occurrence
        /// alone (One) to occurrence, acknowledgement and return together (Eight).
        /// </summary>
        public const string One = "PI_MENU_ALARM_ON_OCCURRENCE";
        public const string Two = "PI_MENU_ALARM_ON_ACKNOWLEDGEMENT";
        public const string Three = "PI_MENU_ALARM_ACKNOWLEDGERETURN";
        public const string Four = "PI_MENU_ALARM_ON_RETURN";
        public const string Five = "PI_MENU_ALARM_ON_OCCURRENCE_ACKNOWLEDGEMENT";
        public const string Six = "PI_MENU_ALARM_ON_OCCURRENCE_RETURN";
        public const string Seven = "PI_MENU_ALARM_ON_ACKNOWLEDGEMENT_RETURN";
        public const string Eight = "PI_MENU_ALARM_ON_OCCURRENCE_ACKNOWLEDGEMENT_RETURN";
        /// <summary>
        /// These three are plain English words; the matching _NET constants below hold key strings
        /// for the same words.
        /// </summary>
        public const string One_WHEN = "When";
        public const string Two_ON = "on";
        public const string Three_THEN = "then";
        /// <summary>
        /// Labels for a delay, in milliseconds, after occurrence, acknowledgement or return.
        /// </summary>
        public const string Occurrence_AFTERDELAYVALUEINMS = "Occurrence after delay value in ms";
        public const string Acknowledgement_AFTERDELAYVALUEINMS = "Acknowledgement after delay value in ms";
        public const string Return_AFTERDELAYVALUEINMS = "Return after delay value in ms";
        public const string One_WHEN_NET = "PI_MENU_ALARM_WHEN";
        public const string Two_ON_NET = "PI_MENU_ALARM_ON";
        public const string Three_THEN_NET = "PI_MENU_ALARM_THEN";
    }
}
