using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.SystemArchitecture.ViewModels;

namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Represents users interactions with serieses and drivers grids by selecting.
    /// </summary>
    public partial class AddDriverDialogView
    {
        #region Constructors and Destructor

        /// <summary>
        /// Keeps the view model's selected rows in step with the series grid and selects the first
        /// series and driver when the grid loads.
        /// </summary>
        public AddDriverDialogView()
        {
            this.InitializeComponent();

            this.DataContextChanged += this.OnDataContextChanged;
            // Also called here, since a DataContext set before the handler is attached raises no
            // change event.
            this.UpdateDataContext();
            this.SeriesList.SelectedCellsChanged += this.SeriesList_SelectedCellsChanged;
            this.SeriesList.Loaded += this.AddDriverDialogView_Loaded;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles loaded event to select first items in each grid. 
        /// </summary>
        /// <param name="sender">Event sender.</param>
        ///  <param name="e">Event arguments.</param>
        private void AddDriverDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            ((ScrollViewer)this.SeriesList.ScrollViewer)?.ScrollToTop();
            this.SeriesList.ClearSelection();
            // Row 0 is selected in three ways, range, index and focused cell, so the grid's
            // selection and keyboard focus agree.
            this.SeriesList.SelectedRanges.Add(0);
            this.SeriesList.SelectedIndex = 0;
            this.SeriesList.FocusCell(0, 0, false);
        }

        /// <summary>
        /// Selects the first drivers.
        /// </summary>
        private void SeriesList_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Each change of series resets the drivers grid to its first row.
            this.DriversList.ClearSelection();
            this.DriversList.SelectedRanges.Add(0);
        }

        /// <summary>
        /// Occurs when the binding source (whether specified by setting DataContext to a value, inheriting a DataContext value, or passing into the Source property) has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments containing the event details.</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateDataContext();
        }

        /// <summary>
        /// Updated when the DataContext for this view is changed.
        /// </summary>
        private void UpdateDataContext()
        {
            if (!(this.DataContext is AddDriverDialogViewModel viewModel))
            {
                return;
            }

            // The view model's ranges are rebuilt from scratch, so nothing stale remains.
            viewModel.SelectedRanges.Clear();

            // With no series selected yet, row 0 is assumed, matching what the Loaded handler will
            // select.
            if (!this.SeriesList.SelectedRanges.Any())
            {
                viewModel.SelectedRanges.Add(0);
                return;
            }

            viewModel.SelectedRanges.AddRange(this.SeriesList.SelectedRanges);
        }

        #endregion
    }
}
