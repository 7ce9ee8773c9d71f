using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Bellero.Modules.Download.Interfaces;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Download.ViewModels
{
    /// <summary>
    /// Bindable progress state for one download entry; every setter raises PropertyChanged so
    /// the bound view updates as soon as a value is assigned.
    /// </summary>
    public class ProgressData : BindableBase, IProgressData
    {
        private string _associatedBuildProgress;
        private double _associatedCurrentProgress;
        private ObservableCollection<string> _associatedDetails;
        private string _associatedImage;
        private string _associatedInfo;
        private Brush _associatedProgressStatusColour;
        private string _associatedPropertyName;
        private Visibility _cancelButtonVisibility;
        private Visibility _detailsButtonVisibility;

        /// <summary>Gets or sets the associated build progress.</summary>
        public string AssociatedBuildProgress
        {
            get { return _associatedBuildProgress; }
            set
            {
                _associatedBuildProgress = value;
                OnPropertyChanged(() => AssociatedBuildProgress);
            }
        }

        /// <summary>Gets or sets the associated download progress</summary>
        public double AssociatedCurrentProgress
        {
            get { return _associatedCurrentProgress; }
            set
            {
                // The value is stored as given, with no clamping to a percentage range.
                _associatedCurrentProgress = value;
                OnPropertyChanged(() => AssociatedCurrentProgress);
            }
        }

        /// <summary>Gets or sets the progress details.</summary>
        public ObservableCollection<string> AssociatedDetails
        {
            get { return _associatedDetails; }
            set
            {
                // Replacing the collection notifies the view, while adding to or removing from the
                // current collection notifies through the ObservableCollection itself.
                _associatedDetails = value;
                OnPropertyChanged(() => AssociatedDetails);
            }
        }

        /// <summary>Gets or sets the representative image for a progress</summary>
        public string AssociatedImage
        {
            get { return _associatedImage; }
            set
            {
                _associatedImage = value;
                OnPropertyChanged(() => AssociatedImage);
            }
        }

        /// <summary>Gets or sets the associated download information</summary>
        public string AssociatedInfo
        {
            get { return _associatedInfo; }
            set
            {
                _associatedInfo = value;
                OnPropertyChanged(() => AssociatedInfo);
            }
        }

        /// <summary>Gets or sets the color the progress status text.</summary>
        public Brush AssociatedProgressStatusColour
        {
            // Falls back to the "Color_SeedingGreen" application resource while no brush has been
            // set; TryFindResource returns null rather than throwing when the key is absent.
            get { return _associatedProgressStatusColour ?? Application.Current.TryFindResource("Color_SeedingGreen") as Brush; }
            // This setter raises a change notification, so a bound view picks up the new brush
            // as soon as it is assigned.
            set
            {
                _associatedProgressStatusColour = value;
                OnPropertyChanged(() => AssociatedProgressStatusColour);
            }
        }

        /// <summary>Gets or sets the property name.</summary>
        public string AssociatedPropertyName
        {
            get { return _associatedPropertyName; }
            set
            {
                _associatedPropertyName = value;
                OnPropertyChanged(() => AssociatedPropertyName);
            }
        }

        /// <summary>Gets or sets the visibility of a download's cancel button</summary>
        public Visibility CancelButtonVisibility
        {
            get { return _cancelButtonVisibility; }
            set
            {
                _cancelButtonVisibility = value;
                OnPropertyChanged(() => CancelButtonVisibility);
            }
        }

        /// <summary>Gets or sets the visibility of a download's details button</summary>
        public Visibility DetailsButtonVisibility
        {
            get { return _detailsButtonVisibility; }
            set
            {
                _detailsButtonVisibility = value;
                OnPropertyChanged(() => DetailsButtonVisibility);
            }
        }
    }
}
