namespace Bellero.Core.Events
{
    /// <summary>
    /// Published while the application starts: how far the splash screen's progress bar moves, and its text.
    /// </summary>
    public class SplashProgressUpdateEventArgs
    {
        public string ProgressMessage { get; set; }

        public double ProgressValue { get; set; }
    }
}
