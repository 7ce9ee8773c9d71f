using System.Windows.Input;

namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    /// <summary>
    /// MouseButtonContext
    /// </summary>
    public class MouseButtonContext
    {
        /// <summary>
        /// 변경된 버튼
        /// </summary>
        public MouseButton Button { get; set; }

        /// <summary>
        /// 버튼 상태
        /// </summary>
        public MouseButtonState State { get; set; }
    }
}
