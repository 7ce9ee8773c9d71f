/*
 * Plain data for a splash screen: display duration plus product name, version, description and
 * logo URI, with no logic.
 */
using System;
using Bellero.Shared;

namespace Bellero.ThemesShared {
    public class SplashScreenInfo {
        public TimeSpan DurationToShow { get; set; }

        public string ProductDescription { get; set; }

        public Uri ProductLogoUri { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }
    }
}
