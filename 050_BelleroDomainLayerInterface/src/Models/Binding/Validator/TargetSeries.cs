namespace Bellero.DomainLayer.Interface.Models.Binding.Validator
{
    /// <summary>
    /// Series names as a target's device info reports them in <c>SeriesName</c>.
    /// </summary>
    public static class TargetSeries
    {
        public const string ST6000 = "ST6000";

        public const string HMIST6 = "HMIST6";
    }
}
