namespace JaldeMex.BrandIdentity.Windows
{
    /// <summary>
    /// A progress display (the splash screen's bar): how far it is, and moving it on with a text.
    /// </summary>
    public interface IProgressInfo
    {
        /// <summary>The value shown, from 0 to 100.</summary>
        double ValueCompleted { get; }

        void UpdateProgress(double valueCompleted, string message);
    }
}
