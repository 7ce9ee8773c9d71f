/*
 * Freezes a Freezable such as a brush when possible; null or unfreezable targets are left
 * untouched.
 */
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public static class FreezeHelper
    {
        public static void FreezeFreezable(Freezable target)
        {
            if (target == null) return;
            if (target.CanFreeze == false) return;
            target.Freeze();
        }
    }
}
