namespace Bellero.Modules.FeedbackZone.Constants
{
    /// <summary>
    /// The localization prefixes that the feedback messages read as Constants.Localization: those of the
    /// infrastructure.
    /// </summary>
    public sealed class Localization : Bellero.Infrastructure.Constants.Localization
    {
    }
}
