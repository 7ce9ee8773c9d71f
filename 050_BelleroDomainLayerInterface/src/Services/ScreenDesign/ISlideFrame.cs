using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Defines;
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// ISlideFrame extends from IEditor<SlideFrameModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<SlideFrameModel> interface.
    /// SlideFrameModel provides the model implementations for SlideFrame.
    /// </summary>
    public interface ISlideFrame : IEditor<SlideFrameModel>
    {
        #region Public Properties

        /// <summary>
        /// Border type property.
        /// </summary>
        BorderLineType SelectedBorderLineType { get; set; }

        /// <summary>
        /// Gets or sets the value of border color.
        /// </summary>
        string BorderColor { get; set; }

        /// <summary>
        /// Blind type property.
        /// </summary>
        BlindLineType SelectedBlindLineType { get; set; }

        /// <summary>
        /// Gets or sets the value of blind width.
        /// </summary>
        double? BlindWidth { get; set; }

        /// <summary>
        /// Gets or sets the value of blind height.
        /// </summary>
        double? BlindHeight { get; set; }

        /// <summary>
        /// Gets or sets the slide width.
        /// </summary>
        double? Width { get; set; }

        /// <summary>
        /// Gets or sets the slide height.
        /// </summary>
        double? Height { get; set; }

        /// <summary>
        /// Gets or sets the change picture parts.
        /// </summary>
        ObservableCollection<IProperty> ChangePictureParts { get; set; }

        /// <summary>
        /// Gets or sets the change picture screen object.
        /// </summary>
        RootObject SelectedChangePictureScreenObjectItem { get; set; }

        /// <summary>
        /// Gets or sets the slide picture cell.
        /// </summary>
        RootObject SelectedChangePictureCell { get; set; }

        /// <summary>
        /// SlideSpeed data property
        /// </summary>
        WordDataReference SlideSpeedData { get; set; }

        /// <summary>
        /// Gets the value of currently selected slide picture object.
        /// </summary>
        SelectedChangePictureScreenObject SelectedSlideObject { get; }

        /// <summary>
        /// Gets the value of signal object
        /// </summary>
        string SignalObjectBindingVariablePath { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Unselects the slide change options.
        /// </summary>
        void UnselectSlideChangeOptions();
        #endregion
    }
}
