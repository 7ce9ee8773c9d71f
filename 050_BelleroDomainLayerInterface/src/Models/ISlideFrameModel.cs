using System.Linq;
using Bellero.DomainLayer.Interface.Defines;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// ISlideFrameModel extends from IModel model interface class.
    /// This interface allows to perform CRUD operations on a Slide Frame model object.
    /// </summary>
    public interface ISlideFrameModel : IModel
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

        #endregion

        #region Public Methods

        /// <summary>
        /// Unselects the slide change options.
        /// </summary>
        void UnselectSlideChangeOptions();

        #endregion
    }
}
