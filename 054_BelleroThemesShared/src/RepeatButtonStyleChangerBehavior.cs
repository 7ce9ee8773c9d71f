/*
 * Removes the outline and the effect from a RepeatButton's template once the button has loaded.
 * The template part named "background" gets a zero stroke, and if that part's parent is a Grid,
 * the Grid's Effect is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared {
    public class RepeatButtonStyleChangerBehavior : Behavior<RepeatButton> {
        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.Loaded -= this.OnAssociatedObjectLoaded;
            this.AssociatedObject.Loaded += this.OnAssociatedObjectLoaded;
        }

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e) {
            // Unsubscribing on the first Loaded makes the change run once per attach, even if the
            // button is loaded again later.
            this.AssociatedObject.Loaded -= this.OnAssociatedObjectLoaded;
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once SuspiciousTypeConversion.Global
            if (!(this.AssociatedObject.Template.FindName(
                                          "background",
                                          this.AssociatedObject)
                      is Rectangle rectBackground)) {
                // A missing part, or one that is not a Rectangle, leaves the template untouched.
                return;
            }

            rectBackground.StrokeThickness = 0;
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once SuspiciousTypeConversion.Global
            if (rectBackground.Parent is Grid backgroundGrid) {
                backgroundGrid.Effect = null;
            }
        }
    }
}
