namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A description of a fixed resolution slot on a HMI, panel, display, LCD or other visual device
    /// </summary>
    public interface ITargetResolution : IDictionarySerializer
    {
        /// <summary>
        /// This is the pretty-print in the UI for this resolution (ie, 800 x 600 etc)
        /// </summary>
        string DisplayValue { get; }

        /// <summary>
        /// The Name of the resolution
        /// </summary>
        string ResolutionName { get; }

        /// <summary>
        /// The horizontal resolution for this target in pixels
        /// </summary>
        int ResolutionX { get; }

        /// <summary>
        /// The vertical size
        /// </summary>
        int ResolutionY { get; }

        /// <summary>
        /// IsPortrait is read-only and IsPortraitSupported is settable.
        /// </summary>
        bool IsPortrait { get; }

        bool IsPortraitSupported { get; set; }

        /// <summary>
        /// Returns a copy so that editing a slot does not change the shared list.
        /// </summary>
        ITargetResolution Clone();
    }
}
