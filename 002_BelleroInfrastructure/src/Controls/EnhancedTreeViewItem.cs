/*
 * Tree view item container with its own selection flag, IsItemSelected, which EnhancedTreeView
 * uses for multi-selection. It also marks unmodified arrow-key presses handled once the item has
 * processed them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRASANO.MiviTia.Helpers;

namespace Bellero.Infrastructure.Controls
{
    public class EnhancedTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Independent of TreeViewItem.IsSelected; false by default.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty
                        .Register(
                            "IsItemSelected",
                            typeof(bool),
                            typeof(EnhancedTreeViewItem),
                            new PropertyMetadata(false)
                        );

        [CoverageExcludeAttribute]
        public bool IsItemSelected
        {
            [CoverageExcludeAttribute]
            get { return (bool)GetValue(IsItemSelectedProperty); }
            [CoverageExcludeAttribute]
            set { SetValue(IsItemSelectedProperty, value); }
        }

        /// <summary>
        /// These are bitmask tests, so each is true whenever its key is held, whatever other
        /// modifiers are also down.
        /// </summary>
        private static bool IsAltKeyDown
        {
            [CoverageExcludeAttribute]
            get
            {
                return (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            }
        }

        private static bool IsControlKeyDown
        {
            [CoverageExcludeAttribute]
            get
            {
                return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            }
        }

        private static bool IsShiftKeyDown
        {
            [CoverageExcludeAttribute]
            get
            {
                return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            }
        }

        /// <summary>
        /// Keeps nested levels generating EnhancedTreeViewItem containers, so every depth has
        /// IsItemSelected.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new EnhancedTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is EnhancedTreeViewItem;
        }

        [CoverageExcludeAttribute]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // The base handling runs first, so the item's own arrow navigation still happens.
            // Marking the event handled afterwards keeps handlers further along the route that
            // skip handled events from acting on it. Handlers added with handledEventsToo, like
            // EnhancedTreeView's, still receive it.
            if (! IsControlKeyDown && ! IsShiftKeyDown && ! IsAltKeyDown)
            {
                if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
