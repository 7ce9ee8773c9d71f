using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Bellero.ThemesShared {
    public class CustomWatermarkTextBox : WatermarkTextBox {
        /// <summary>
        /// Swallows the move while a captured left-button drag happens inside a focused box, so the
        /// base class never sees it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            // A null argument is ignored rather than passed to the base class.
            if (e is null) {
                return;
            }

            if (this.IsMouseOver &&
                this.IsKeyboardFocused &&
                e.LeftButton == MouseButtonState.Pressed &&
                this.IsMouseCaptured) {
                // don't bring up the insertion caret whenever single left clicking on this control.
                e.Handled = true;
            }
            else {
                base.OnMouseMove(e);
            }
        }
    }
}
