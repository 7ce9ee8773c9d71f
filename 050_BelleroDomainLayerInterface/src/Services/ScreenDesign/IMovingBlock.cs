using System;
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IMovingBlock extends from IEditor<MovingBlockModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<MovingBlockModel> interface.
    /// MovingBlockModel provides the model implementations for Moving Block.
    /// </summary>
    public interface IMovingBlock : IEditor<MovingBlockModel>
    {
        /// <summary>
        /// Raised after the moving block's object changes. The Before event is raised ahead of the
        /// change.
        /// </summary>
        event EventHandler AfterMovingBlockObjectChange;

        event EventHandler BeforeMovingBlockObjectChange;

        /// <summary>
        /// This function provides combo box source to Objects like Bitmap,Arc 180 and
        /// Circle
        /// Requirement 69.3: Arc 180 not available in warnings
        /// Requirement 69.5: Few global actions not available for object Bitmap
        /// </summary>
        IProperty AllowMovingBlockObjectsList1();

        /// <summary>
        /// This function provides combo box source to Objects Like Bitmap, Arc 180 and
        /// Circle
        /// Requirement 69.4: Arc 180 not available in warnings
        /// Requirement 69.6: Few global actions not available for object Bitmap
        /// </summary>
        IProperty AllowMovingBlockObjectsList2();

        /// <summary>
        /// Limits the X size using the rectangle r.
        /// </summary>
        void FeedMaxSizeForX(IRectangle r);

        void FeedMaxSizeForY(IRectangle r);

        /// <summary>
        /// Copies global action settings from one container to another.
        /// </summary>
        void CopyGlobalActionSettings(IGlobalActionContainer sourceObj, IGlobalActionContainer targetObj);

        void SetGlobalActionSettings(IRectangle rectangle);
    }
}
