/*
 * Chooses between a master screen's parent layout and child layout, based on the folder item it is
 * placed under.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace Bellero.Infrastructure.Helpers
{
    public static class ScreenHelper
    {
        public static void UpdateMasterLayout(IMasterScreen master, IScreenFolderModel parent)
        {
            // No parent, or a parent whose type is Screen, always forces the parent layout.
            if (parent == null || parent.Type == ScreenDesignItemType.Screen.ToString())
            {
                master.ChangeToParentLayout();
                return;
            }

            string parentMasterType = parent.MasterScreen?.MasterScreenType;
            var masterType = master.MasterScreenType;
            var type = CommonHelper.Parse(parent.Type);

            // The child layout is used only when the parent's master type equals this master's
            // type (both Left, both Icon or both Slide) and the parent is a ChildScreen. A
            // ChildScreen parent with any other pairing gets the parent layout, and other parent
            // types leave the layout untouched.
            if ((parentMasterType == "Left" && masterType == "Left") ||
                (parentMasterType == "Icon" && masterType == "Icon") ||
                (parentMasterType == "Slide" && masterType == "Slide"))
            {
                if (type == ScreenDesignItemType.ChildScreen)
                {
                    master.ChangeToChildLayout();
                    return;
                }
            }

            if (type == ScreenDesignItemType.ChildScreen)
            {
                master.ChangeToParentLayout();
            }
        }
    }
}
