using BRASANO.MiviTia.Defines;

namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// ObjectDuplicateHelper 클래스에서 메소드들의 매개변수 묶음을 캡슐화 하기 위해 해당 인터페이스를 만듦.
    /// </summary>
    public interface IObjectPositionInfo
    {
        #region Interface Property

        /// <summary>
        /// Order in which the copies are laid out.
        /// </summary>
        DuplicateDirection Direction { get; set; }
        /// <summary>
        /// Tells whether copies are made along X and along Y; each count and spacing is used only
        /// when its flag is set.
        /// </summary>
        bool IsXDirection { get; set; }
        bool IsYDirection { get; set; }
        /// <summary>
        /// Copy count and spacing, in screen units, for each axis.
        /// </summary>
        int XDirectionCount { get; set; }
        int XDirectionSpacing { get; set; }
        int YDirectionCount { get; set; }
        int YDirectionSpacing { get; set; }

        #endregion


    }
}
