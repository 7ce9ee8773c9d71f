/*
 * Describes what a progress bar displays: IProgressData carries WPF-typed values for progress,
 * text, image, a details list, a status brush and button visibilities, and IProgressBarData wraps
 * one such object in a settable property.
 */
namespace Bellero.Modules.Download.Interfaces
{
    public interface IProgressBarData
    {
        IProgressData ProgressData { get; set; }
    }


    public interface IProgressData
    {
        string AssociatedBuildProgress { get; set; }
        double AssociatedCurrentProgress { get; set; }
        /// <summary>
        /// Because this is an ObservableCollection, bound views can follow detail lines as they are
        /// added or removed, without the property being replaced.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<string> AssociatedDetails { get; set; }
        string AssociatedImage { get; set; }
        string AssociatedInfo { get; set; }
        System.Windows.Media.Brush AssociatedProgressStatusColour { get; set; }
        string AssociatedPropertyName { get; set; }
        System.Windows.Visibility CancelButtonVisibility { get; set; }
        System.Windows.Visibility DetailsButtonVisibility { get; set; }
    }
}
