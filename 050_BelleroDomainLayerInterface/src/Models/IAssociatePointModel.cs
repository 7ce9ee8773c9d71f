using System.Collections.ObjectModel;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IAssociatePointModel extends from IModel model interface class.
    /// This interface allows to perform CRUD operations on a Associate Point model object.
    /// </summary>
    public interface IAssociatePointModel : IModel
    {
        /// <summary>
        /// Associated points of a screen object. They can be shifted, scaled and rotated as a
        /// group.
        /// </summary>
        RootObject ParentScreenObject { get; set; }

        ObservableCollection<IProperty> AssociatedPoints { get; }

        void AddAssociatedPoint(int x, int y);

        void ShiftByXOffset(int x);

        void ShiftByYOffset(int y);

        /// <summary>
        /// Scales the width and height independently by separate ratios.
        /// </summary>
        void ScaleByRatio(double widthratio, double heightratio);

        void RotateByAngle(double angle);
    }
}
