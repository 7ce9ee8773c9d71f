namespace Domain.Core.SystemArchitecture
{
    using System;

    /// <summary>The target does not support the driver named by <see cref="DriverInternalName"/>.</summary>
    public class DriverNotSupportedException : Exception
    {
        public DriverNotSupportedException(string driverInternalName)
            : base($"The driver {driverInternalName} is not supported by the target.")
        {
            DriverInternalName = driverInternalName;
        }

        public string DriverInternalName { get; }
    }
}
