namespace Domain.Core.SystemArchitecture
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A screen resolution a panel offers, stored in landscape order; in portrait its width and height are swapped.
    /// </summary>
    [Serializable]
    public class TargetResolution
    {
        private readonly int _resolutionX;
        private readonly int _resolutionY;

        public TargetResolution(int width, int height, string resolutionName = null, bool isPortrait = false)
        {
            _resolutionX = width;
            _resolutionY = height;
            ResolutionName = resolutionName ?? string.Empty;
            IsPortrait = isPortrait;
        }

        /// <summary>"800 x 480", or "800 x 480 ( name )" for a named resolution; the landscape order whatever the orientation.</summary>
        public string DisplayValue =>
            string.IsNullOrEmpty(ResolutionName)
                ? FormattableString.Invariant($"{_resolutionX} x {GetHeight()}")
                : FormattableString.Invariant($"{_resolutionX} x {GetHeight()} ( {ResolutionName} )");

        public int ResolutionX => IsPortrait ? _resolutionY : _resolutionX;

        public int ResolutionY => IsPortrait ? _resolutionX : _resolutionY;

        public string ResolutionName { get; }

        public bool IsPortrait { get; set; }

        public TargetResolution Clone() => new TargetResolution(_resolutionX, _resolutionY, ResolutionName, IsPortrait);

        public override string ToString() => FormattableString.Invariant($"{ResolutionX} x {ResolutionY}");

        /// <summary>A height of -1 is one the device description leaves open.</summary>
        private string GetHeight() => _resolutionY == -1 ? "[unspecified]" : _resolutionY.ToString(CultureInfo.InvariantCulture);
    }
}
