/*
 * Maps alarm group types, alarm states and alarm types to property names through three fixed
 * lookup tables. Each ToPropertyName overload is a plain dictionary read with no fallback.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// Maps alarm states, types and group types to property names.
    /// </summary>
    public static class AlarmGroupExtensions
    {
        /// <summary>
        /// Only the Alarm and SystemError group types are mapped. Any other group type passed to
        /// ToPropertyName throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<AlarmGroupType, string> Grouptypes =
            new Dictionary<AlarmGroupType, string>
                {
                    { AlarmGroupType.Alarm, "ActiveAlarmGroup" },
                    { AlarmGroupType.SystemError, "ActiveSystemError" }
                };

        /// <summary>
        /// NotDefined and Invalid map to an empty string rather than a property name, so callers
        /// get "" for these states instead of an exception.
        /// </summary>
        private static readonly IDictionary<AlarmState, string> States = new Dictionary<AlarmState, string>
                                                                             {
                                                                                 { AlarmState.Active, "ActiveLabel" },
                                                                                 { AlarmState.Ack, "ACKLabel" },
                                                                                 { AlarmState.Return, "RTNLabel" },
                                                                                 {
                                                                                     AlarmState.NotDefined,
                                                                                     string.Empty
                                                                                 },
                                                                                 { AlarmState.Invalid, string.Empty }
                                                                             };

        /// <summary>
        /// Only HiHi, Hi, Lo and LoLo have entries. Any other AlarmType value makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<AlarmType, string> Types = new Dictionary<AlarmType, string>
                                                                           {
                                                                               { AlarmType.HiHi, "HiHiLabel" },
                                                                               { AlarmType.Hi, "HiLabel" },
                                                                               { AlarmType.Lo, "LoLabel" },
                                                                               { AlarmType.LoLo, "LoLoLabel" }
                                                                           };

        /// <summary>
        /// Returns the property name
        /// </summary>
        /// <param name="state">alarm state.</param>
        /// <returns>property name.</returns>
        public static string ToPropertyName(this AlarmState state)
        {
            // The dictionary indexer throws KeyNotFoundException for a state that has no entry.
            return States[state];
        }

        /// <summary>
        /// Returns the property name
        /// </summary>
        /// <param name="type">alarm type.</param>
        /// <returns>property name</returns>
        public static string ToPropertyName(this AlarmType type)
        {
            return Types[type];
        }

        /// <summary>
        /// Returns the property name
        /// </summary>
        /// <param name="type">group type.</param>
        /// <returns>property name</returns>
        public static string ToPropertyName(this AlarmGroupType type)
        {
            return Grouptypes[type];
        }
    }
}
