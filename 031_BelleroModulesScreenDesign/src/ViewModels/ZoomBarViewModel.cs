using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Models;
using Bellero.Utilities;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// View model of the zoom bar user control.
	/// </summary>
	public sealed class ZoomBarViewModel : BindableBase, IZoomBarViewModel, IDisposable
	{
		private ScreenTypes screenType;
		private double selectedScaleValue;


		/// <summary>
		/// Initializes new instance of <see cref="ZoomBarViewModel"/> class.
		/// </summary>
		public ZoomBarViewModel() 
		{
			SelectedScaleValue = 1.0;
			this.screenType = ScreenTypes.Screen;
			FitScreenCommand = new DelegateCommand<object>(FitScreen);
			SelectPredefinedZoomLevelCommand = new DelegateCommand<object>(SelectPredefinedZoomLevel);
			// Percent values for the menu; each lies within Min and Max once divided by 100, for
			// example 400 becomes 4.0.
			ScaleValues = new List<int>() { 400, 300, 200, 150, 100, 75, 50, 25, 10 };
		}

        #region IZoomBarViewModel

        /// <summary>
        /// Gets or sets a value indicating to which <see cref="ScreenTypes"/> this view model is applicable to.
        /// </summary>
        public ScreenTypes CurrentScreenType
        {
            get { return this.screenType; }
            set
            {
                SetProperty(ref this.screenType, value);
            }
        }

        public event EventHandler FitToScreenRaised;

        public event ScaleChangedEventHandler ScaleChanged;
        #endregion

        #region IDispose
        public void Dispose()
		{
		}
        #endregion

        #region IZoomBarViewModel


        /// <summary>
        /// Gets a command to preform the fit to screen action.
        /// </summary>
        [CoverageExclude]
        public DelegateCommand<object> FitScreenCommand { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating the maximum allowed value of the scale.
		/// </summary>
		[CoverageExclude]
		public double Max
		{
			get { return 4.0; }
		}

		/// <summary>
		/// Gets or sets a value indicating the minimum allowed value of the scale.
		/// </summary>
		[CoverageExclude]
		public double Min
		{
			get { return 0.1; }
		}

		/// <summary>
		/// Gets or sets a list of <see cref="int"/> containing the values of scale to be displayed as menu items in the UI.
		/// </summary>
		[CoverageExclude]
		public IList<int> ScaleValues { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating the currently selected scale value.
		/// </summary>
		[CoverageExclude]
		public double SelectedScaleValue
		{
			get { return this.selectedScaleValue; }
			set
			{
				// Values are clamped before storing, so 5.0 becomes 4.0 and 0.05 becomes 0.1.
				var selectedValue = ForceToRange(value);
				
				// ScaleChanged fires only when the clamped value really differs from the current
				// one.
				if (SetProperty(ref this.selectedScaleValue, selectedValue))
				{
					OnScaleChanged();
				}
			}
		}

        /// <summary>
        /// Gets a command to preform the selection of a predefined scale.
        /// </summary>
        [CoverageExclude]
        public DelegateCommand<object> SelectPredefinedZoomLevelCommand { get; private set; }

        #endregion

        #region Operations

        [CoverageExclude]
		private void FitScreen(object sender)
		{
			// Fit to screen applies only to the Screen type; other screen types ignore the
			// command.
			if (this.screenType != ScreenTypes.Screen)
			{
				return;
			}

			FitToScreenRaised?.Invoke(this, new EventArgs());
		}

		[CoverageExclude]
		private double ForceToRange(double value)
		{
			// Clamps into the range from Min to Max, for example 0.0 gives 0.1.
			return Math.Min(this.Max, Math.Max(value, this.Min));
		}

		private void OnScaleChanged()
		{
			if (this.ScaleChanged != null)
			{
				this.ScaleChanged(this, new ScaleChangedEventArgs(this.SelectedScaleValue));
			}
		}

		[CoverageExclude]
		private void SelectPredefinedZoomLevel(object zoomPercentageValue)
		{
			double zoomPercentageValueInDouble;
			// The parameter is a percentage, so "150" becomes a scale of 1.5; unparsable text is
			// ignored, and a null parameter throws.
			if (double.TryParse(zoomPercentageValue.ToString(), out zoomPercentageValueInDouble))
			{
				this.SelectedScaleValue = zoomPercentageValueInDouble / 100.0;
			}
		}

        #endregion

    }
}
