namespace Bellero.Modules.Download
{
    using System.Windows;

    /// <summary>
    /// The progress of a download as the download controller writes it: the step, the value, the message and
    /// whether it can still be cancelled.
    /// </summary>
    public interface IProgressData
    {
        string AssociatedBuildProgress { get; set; }

        double AssociatedCurrentProgress { get; set; }

        string AssociatedInfo { get; set; }

        string AssociatedPropertyName { get; set; }

        Visibility CancelButtonVisibility { get; set; }
    }
}
