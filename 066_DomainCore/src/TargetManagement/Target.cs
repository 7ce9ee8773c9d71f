using System.Collections.Generic;

namespace Domain.Core.TargetManagement
{
    /// <summary>What the device description says of a panel.</summary>
    public class TargetDeviceInfo
    {
        public string TargetType { get; set; }

        /// <summary>The operating system of the panel; empty where the description names none (a PC target).</summary>
        public string TargetOS { get; set; }

        /// <summary>The screen resolutions the panel offers.</summary>
        public IList<SystemArchitecture.TargetResolution> Resolutions { get; set; } = new List<SystemArchitecture.TargetResolution>();
    }
}
