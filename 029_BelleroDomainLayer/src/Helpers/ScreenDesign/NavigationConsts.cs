/*
 * Holds string constants used by navigation, with nested groups for icon and left navigation, and
 * a fixed read-only list of system object names.
 */
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    internal class NavigationConsts
    {
        public const string BackSwitch = "_BackSwitch";

        public const string Checked = "Checked";

        public const string Click = "Click";

        public const string NavigationSwitch = "_NavigationSwitch";

        /// <summary>
        /// Next and Previous hold the same strings as two entries of EditableSystemObjects, so a
        /// change to either side should be made on both.
        /// </summary>
        public const string Next = "S_Next";

        public const string Previous = "S_Prev";

        /// <summary>
        /// ナビゲーションで編集を許可するシステムオブジェクト
        /// </summary>
        public static readonly ReadOnlyCollection<string> EditableSystemObjects = new ReadOnlyCollection<string>(new string[]
             {
                "S_Home",
                "S_Next",
                "S_Prev",
             }
        );

        /// <summary>
        /// アイコンナビゲーション定数
        /// </summary>
        internal class Icon
        {
            public const string Blank1 = "Blank1";

            /// <summary>
            /// Same value as the first entry of EditableSystemObjects.
            /// </summary>
            public const string Menu = "S_Home";

            public const string ScrollViewer = "ScrollViewer1";

            public const string UniformGrid = "Body1";
        }

        /// <summary>
        /// 左ナビゲーション定数
        /// </summary>
        internal class Left
        {
            public const string LeftGrid = "_LeftGrid";

            public const string ScrollCanvas = "_ScrollCanvas";

            public const string StackPanel = "_StackPanel";

            public const string ToggleSwitch = "_ToggleSwitch";
        }
    }
}
