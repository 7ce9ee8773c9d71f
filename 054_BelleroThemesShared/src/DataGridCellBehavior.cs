/*
 * Turns the EnableMouseOverEdit attached flag on a DataGridCell into a behavior instance. Setting
 * the flag true adds one DataGridCellBehavior to the cell's Interaction behaviors, and setting it
 * false removes it. While attached, the behavior listens to the cell's MouseEnter and passes the
 * cell to DataGridEx.SetMouseHoverCell, so the hover target follows the mouse from cell to cell.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.ThemesShared.Controls;
using Microsoft.Xaml.Behaviors;

// ReSharper disable InconsistentNaming

namespace Bellero.ThemesShared {
    public class DataGridCellBehavior : Behavior<DataGridCell> {
        public static readonly DependencyProperty EnableMouseOverEditProperty =
            DependencyProperty.RegisterAttached("EnableMouseOverEdit",
                                                typeof(bool),
                                                typeof(DataGridCellBehavior),
                                                new FrameworkPropertyMetadata(
                                                    false,
                                                    OnEnableMouseOverEditChanged));
        /// <summary>
        /// A null cell throws ArgumentNullException instead of returning the default false.
        /// </summary>
        public static bool GetEnableMouseOverEdit(DataGridCell dataGridCell) {
            if (dataGridCell == null) {
                throw new ArgumentNullException("dataGridCell");
            }

            return (bool)dataGridCell.GetValue(EnableMouseOverEditProperty);
        }

        protected override void OnAttached() {
            // Unsubscribing first stops a second attach to the same cell from registering the
            // handler twice.
            this.AssociatedObject.MouseEnter -= this.OnCellMouseEnter;
            this.AssociatedObject.MouseEnter += this.OnCellMouseEnter;
            base.OnAttached();
        }

        protected override void OnDetaching() {
            this.AssociatedObject.MouseEnter -= this.OnCellMouseEnter;
            base.OnDetaching();
        }

        private static void OnEnableMouseOverEditChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Only DataGridCell targets react; on any other element the flag is stored but adds no
            // behavior.
            if (!(d is DataGridCell dataGridCell)) {
                return;
            }

            if ((bool)e.NewValue) {
                DataGridCellBehavior.AddBehavior(dataGridCell);
            }
            else {
                DataGridCellBehavior.RemoveBehavior(dataGridCell);
            }
        }

        private static void AddBehavior(DataGridCell dataGridCell) {
            var behaviors = Interaction.GetBehaviors(dataGridCell);
            // Keeps at most one DataGridCellBehavior per cell, so setting the flag true again does
            // nothing.
            if (behaviors.OfType<DataGridCellBehavior>().Any()) {
                return;
            }

            behaviors.Add(new DataGridCellBehavior());
        }

        private static void RemoveBehavior(DataGridCell dataGridCell) {
            var behaviors = Interaction.GetBehaviors(dataGridCell);

            // Removes only the first DataGridCellBehavior found, which matches the single instance
            // AddBehavior allows.
            for (var i = 0; i < behaviors.Count; i++) {
                if (!(behaviors[i] is DataGridCellBehavior behavior)) {
                    continue;
                }

                behaviors.RemoveAt(i);
                // Removing the behavior from the collection normally detaches it, which runs
                // OnDetaching and clears AssociatedObject. The explicit unsubscribe below covers a
                // behavior that is still associated after removal.
                if (behavior.AssociatedObject == null) {
                    break;
                }

                behavior.AssociatedObject.MouseEnter -= behavior.OnCellMouseEnter;
                break;
            }
        }
        private void OnCellMouseEnter(object sender, MouseEventArgs e) => DataGridEx.SetMouseHoverCell(this.AssociatedObject);
    }
}
