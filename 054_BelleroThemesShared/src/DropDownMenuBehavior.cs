/*
 * Turns a ToggleButton into a drop-down trigger for a ContextMenu: the menu is placed under the
 * button, its IsOpen is two-way bound to the button's IsChecked, and each check raises
 * ContextMenuOpening on the button. Attaching or changing the menu property moves the placement
 * target and binding from the old menu to the new one. GetAttachedDropDownMenu finds the menu
 * through the button's behavior collection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared
{
    public class DropDownMenuBehavior : Behavior<ToggleButton>
    {
        /// <summary>
        /// The change callback casts its owner to DropDownMenuBehavior, so the value must be set on
        /// the behavior, through DropDownMenu.
        /// </summary>
        public static readonly DependencyProperty AttachedDropDownMenuProperty =
            DependencyProperty.RegisterAttached("AttachedDropDownMenu", typeof(ContextMenu), typeof(DropDownMenuBehavior),
                new FrameworkPropertyMetadata(OnDropDownMenuChanged));

        private const int ShadowMargin = 8;

        public ContextMenu DropDownMenu
        {
            get => GetValue(AttachedDropDownMenuProperty) as ContextMenu;
            set => SetValue(AttachedDropDownMenuProperty, value);
        }

        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Checked += OnToggleButtonChecked;
            }

            // Applies a menu set before attachment, with no old menu to release.
            ApplyDropDownMenu(DropDownMenu, null);

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Checked -= OnToggleButtonChecked;
            }

            base.OnDetaching();
        }

        private static void OnDropDownMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DropDownMenuBehavior) d;

            behavior.ApplyDropDownMenu(e.NewValue as ContextMenu, e.OldValue as ContextMenu);
        }

        private void ApplyDropDownMenu(ContextMenu newMenu, ContextMenu oldMenu)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            if (oldMenu != null)
            {
                oldMenu.PlacementTarget = null;

                BindingOperations.ClearBinding(oldMenu, ContextMenu.IsOpenProperty);
            }

            if (newMenu == null)
            {
                return;
            }

            newMenu.PlacementTarget = AssociatedObject;
            newMenu.Placement = PlacementMode.Bottom;

            // Example: the menu opens 8 units left of and 8 units above the button's bottom-left
            // corner, with its own Margin reset to zero.
            newMenu.HorizontalOffset = -ShadowMargin;
            newMenu.VerticalOffset = -ShadowMargin;
            newMenu.Margin = default;

            // Two-way: checking the button opens the menu, and closing the menu sets IsChecked
            // back to false.
            newMenu.SetBinding(ContextMenu.IsOpenProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath(nameof(ToggleButton.IsChecked)),
                Source = AssociatedObject,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
        }

        private static void OnToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton toggleButton))
            {
                return;
            }

            // Raising ContextMenuOpening lets handlers on the button or its ancestors react when
            // the menu opens this way.
            var args = CreateMenuEventArgs(toggleButton);

            // If the constructor lookup fails, checking still opens the menu through the binding
            // but no event is raised.
            if (args == null)
            {
                return;
            }

            args.RoutedEvent = FrameworkElement.ContextMenuOpeningEvent;
            args.Source = toggleButton;

            toggleButton.RaiseEvent(args);
        }

        private static ContextMenuEventArgs CreateMenuEventArgs(ToggleButton toggleButton)
        {
            // Reflection reaches a non-public constructor taking a FrameworkElement and a bool,
            // which is passed the button and true.
            var constructor = typeof(ContextMenuEventArgs).GetConstructor(
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.CreateInstance, null, new[]
                {
                    typeof(FrameworkElement), typeof(bool)
                }, null);

            return constructor?.Invoke(new object[] {toggleButton, true}) as
                ContextMenuEventArgs;
        }

        public static ContextMenu GetAttachedDropDownMenu(ToggleButton toggleButton)
        {
            var behaviors = toggleButton == null
                ? throw new ArgumentNullException(nameof(toggleButton))
                : Interaction.GetBehaviors(toggleButton);

            // Returns the menu of the first DropDownMenuBehavior attached, or null when there is
            // none.
            return behaviors?.OfType<DropDownMenuBehavior>()
                .Select(b => b.DropDownMenu)
                .FirstOrDefault();
        }
    }
}
