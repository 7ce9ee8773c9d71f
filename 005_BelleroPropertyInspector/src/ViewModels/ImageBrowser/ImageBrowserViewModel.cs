namespace Bellero.PropertyInspector.ViewModels.ImageBrowser
{
    using System;
    using System.Configuration;
    using System.ComponentModel;
    using System.IO;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;

    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Resource;
    using Bellero.Infrastructure.Helpers;
    using BRASANO.MiviTia.Interfaces.Internal;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Interface.Models.Resource;

    /// <summary>
    /// Image browser's view model
    /// </summary>
    public class ImageBrowserViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// File dialog filter string in the "label|pattern" form.
        /// </summary>
        private const string AllowedFileType = "Image Files(*.png)|*.png";
        /// <summary>
        /// Application settings key for the fallback browse folder.
        /// </summary>
        private const string DefaultImagePath = "ImagePath";

        private IDialogService    dialogService;
        private IResourceService  resourceService;        

        private string imagePath = string.Empty;

        /// <summary>
        /// Creates an instance of <see cref="ImageBrowserViewModel"/>.
        /// </summary>
        /// <param name="property">The IPropertyinstance</param>
        /// <param name="undoGroup">The undo group of the graphicobj</param>
        /// <param name="graphicObj">The graphic object</param>
        /// <param name="focusManager">Focus manager</param>
        /// <param name="factoryAggregator">Factory aggregator</param>
        /// <param name="targetService">Target service</param>
        /// <param name="propertyMarkerContainer">Property marker control container</param>
        /// <param name="unityContainer">The unity container instance</param>
        public ImageBrowserViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.resourceService = unityContainer.Resolve<IResourceService>();
            this.dialogService = unityContainer.Resolve<IDialogService>();
            this.BrowseImageCommand = new DelegateCommand(this.OpenImageFile);                      
        }

        /// <summary>
        /// Uploads the image.
        /// </summary>
        public DelegateCommand BrowseImageCommand { get; private set; }

        /// <summary>
        /// Gets/Sets the image path.
        /// </summary>
        public override object Data
        {
            get
            {
                // Values that are not value containers read as null.
                IValueContainer valueContainer = this.Property.Value as IValueContainer;
                if (valueContainer != null)
                {
                    return valueContainer.Data;
                }

                return null;
            }

            set
            {
                // Convert from 'object' to string because each property might be different type. It's way easy to handle with string conversion.
                string imagePath = value?.ToString();

                // Validate, while saving the image in project. 
                if (!ImagePathValidator.IsSupportedFileExists(imagePath))
                {
                    // A cancelled dialog, an unsupported extension or a missing file leaves the
                    // property unchanged without feedback.
                    return;
                }
                //Validate the imagePath input is valid image for Image UIp and background image for other UIp.
                if (!this.resourceService.IsValidImageFile(imagePath))
                {
                    // Only a PNG that exists but fails the resource check gives user feedback.
                    this.TargetService?.ScreenService?.CreateFeedbackInformation("INFORMATION_FILE_NOT_VALID");
                    return;
                }
                // The image is stored as a project resource, and the stored value is what the
                // property takes instead of the raw path.
                IResourceValue resValue = this.resourceService.SetResource(this.Property, imagePath, "Image");

                // Skips the update, undo entry and notifications when the stored resource equals
                // the current value.
                if (!object.Equals(this.Data, resValue))
                {
                    // The old value must be captured before UpdatePropertyAndValue replaces it, or
                    // undo would restore the new one.
                    IPropertyValue oldValue = this.Property.Value;
                    IPropertyValue newValue = resValue;

                    // The flag must be set before the update so this instance ignores the change
                    // it raises itself.
                    this.IsValueChangedFromPropertyInspector = true; // Setting flag so that do not want to listen property changed event in this instance
                    this.UpdatePropertyAndValue(newValue);

                    if (this.UndoGroup != null)
                    {
                        ResourceUpdatePropertyCommand command = new ResourceUpdatePropertyCommand(this.resourceService, this.GraphicObject, this.Property, oldValue, newValue, this.FocusManager, "Image");
                        this.UndoGroup.Push(command);
                    }

                    this.GraphicObject?.SetPropertyValue(this.Property, newValue);

                    if (this.Property.Parent != null)
                    {
                        // Nested properties notify through their parent name prefixed with "P_",
                        // for example parent "Fill" gives "P_Fill".
                        string parentpropertyname = $"P_{this.Property.Parent.Name}";
                        this.OnPropertyModified(new PropertyChangedEventArgs(parentpropertyname));
                        this.IsChecked = true;
                        // Returns early so the nested case does not also raise a notification for
                        // the property's own name.
                        return;
                    }
                    else
                    {
                        this.IsChecked = false;
                    }

                    this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                }
            }
        }

        /// <summary>
        /// Gets/sets the last used path
        /// </summary>
        public string LastImagePath
        {
            get
            {
                return ImagePathHelper.Instance.GetLastImagePath();
            }

            set
            {
                // Only the folder is saved, for example "C:\img\a.png" stores "C:\img".
                ImagePathHelper.Instance.SaveLastImagePath(Path.GetDirectoryName(value));
            }
        }

        /// <summary>
        /// Called when a property on an object has been changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Instance containing the event data.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Any change to the underlying property also refreshes Data for the bound view.
            this.OnPropertyChanged(() => this.Data);
        }

        private string GetDefaultImagePath()
        {
            // The browse folder prefers the current image's folder, then the last used folder,
            // then the configured default.
            string imagePath = this.Data?.ToString();

            // Manage default path
            if (string.IsNullOrEmpty(imagePath) || !Directory.Exists(Path.GetDirectoryName(imagePath)))
            {
                if (string.IsNullOrEmpty(this.LastImagePath) || !Directory.Exists(this.LastImagePath))
                {
                    return ConfigurationManager.AppSettings[DefaultImagePath];
                }

                return this.LastImagePath;
            }

            return Path.GetDirectoryName(imagePath);
        }

        private void OpenImageFile()
        {
            // Assigning Data runs the full validation path; a rejected or cancelled choice leaves
            // Data as it was.
            this.Data = this.dialogService.OpenFileDialog(this.GetDefaultImagePath(), AllowedFileType);
            // Reads Data back instead of the dialog result, so only an accepted image updates the
            // last folder.
            string imagePath = this.Data?.ToString();

            // Track the path for future navigation
            if (!string.IsNullOrEmpty(imagePath))
            {
                this.LastImagePath = imagePath;
            }
        }
    }
}
