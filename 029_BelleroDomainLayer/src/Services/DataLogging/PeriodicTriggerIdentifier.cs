using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.DataLogging
{
    using System;

    /// <summary>
    /// Represents the unique identity for an interlocked periodic trigger.
    /// </summary>
    /// <inheritdoc cref="IEquatable{PeriodicTriggerIdentifier}"/>
    internal class PeriodicTriggerIdentifier : IEquatable<PeriodicTriggerIdentifier>
    {
        #region Fields

        private readonly IProperty _interlockProperty;

        private readonly int _interval;

        private readonly string _loggingGroupName;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicTriggerIdentifier"/> class.
        /// </summary>
        /// <param name="interval">Interval value of the logging group after which the trigger condition is executed</param>
        /// <param name="interlockProperty">Property with which trigger must be associated</param>
        /// <param name="loggingGroupName">Name of the logging group</param>
        public PeriodicTriggerIdentifier(int interval, IProperty interlockProperty, string loggingGroupName)
        {
            _interlockProperty = interlockProperty;
            _interval = interval;

            _loggingGroupName = loggingGroupName;
        }

        #endregion

        #region IEquatable

        /// <inheritdoc />
        public bool Equals(PeriodicTriggerIdentifier other)
        {
            // An other instance with a null group name never compares equal, even to an instance
            // that also has a null name.
            if (other == null || other._loggingGroupName == null)
            {
                return false;
            }

            // Interval and group name must both match, and the name comparison is ordinal and
            // case-sensitive.
            if (other._interval != _interval || !other._loggingGroupName.Equals(_loggingGroupName))
            {
                return false;
            }

            // When this instance has no interlock property, interval and name are enough.
            // Otherwise the property values are compared, not the property objects. A missing
            // property on the other side compares as a null value.
            return _interlockProperty == null || object.Equals(_interlockProperty.Value, other._interlockProperty?.Value);
        }

        #endregion

        #region Object

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // When the interlock value or the group name is missing, the hash is the interval
            // alone.
            if (_interlockProperty?.Value == null || _loggingGroupName == null)
            {
                return _interval;
            }

            unchecked
            {
                // XOR combines the three hashes regardless of order. Interval 5 with hashes 3 and
                // 6 gives 5 ^ 3 ^ 6 = 0.
                return _interval ^ _interlockProperty.Value.GetHashCode() ^ _loggingGroupName.GetHashCode();
            }
        }

        #endregion
    }
}
