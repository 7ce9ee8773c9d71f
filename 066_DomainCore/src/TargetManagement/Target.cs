namespace Domain.Core.TargetManagement
{
    /// <summary>What the device description says of a panel.</summary>
    public class TargetDeviceInfo
    {
        public string TargetType { get; set; }
    }
}
