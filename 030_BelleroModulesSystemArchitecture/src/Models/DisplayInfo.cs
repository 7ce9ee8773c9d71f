/*
 * Immutable holder that pairs an internal name with the text shown for it and the series it
 * belongs to. All three values are fixed by the constructor.
 */
namespace Bellero.Modules.SystemArchitecture.Models
{
    using Domain.Core.SystemArchitecture;

    public class DisplayInfo
    {
        public DisplayInfo(string name, string displayName, SeriesInfo seriesInfo)
        {
            this.Name = name;
            this.DisplayName = displayName;
            this.SeriesInfo = seriesInfo;
        }

        public string DisplayName { get; }

        public SeriesInfo SeriesInfo { get; }

        public string Name { get; }
    }
}
