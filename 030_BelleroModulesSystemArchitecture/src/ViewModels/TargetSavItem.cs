using Domain.Core.Common;
using System;
using Bellero.Core.Localization;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
	/// <summary>
	/// Class for the target box
	/// </summary>
	public class TargetSavItem : SavItem
	{
        /// <summary>
        /// Selected ScreenOrientation
        /// </summary>
        public ScreenOrientation SelectedOrientation { get; set; }
        /// <summary>
		/// Localized ScreenOrientation
		/// </summary>
        public string SelectedOrientationDisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", SelectedOrientation == ScreenOrientation.Portrait ? "PI_Portrait" : "PI_Landscape");
        
        #region Fields 
        private String _series;
		private String _model;
        private String _resolution;
		private Boolean _isModelVisible;
        #endregion

        #region Properties
        /// <summary>
        /// Series of target device
        /// </summary>
        public String Series
		{
			get { return _series; }
			set { SetProperty(ref _series, value, nameof(Series)); }
		}

		/// <summary>
		/// Model of target device
		/// </summary>
		public String Model
		{
			get { return _model; }
			set { SetProperty(ref _model, value, nameof(Model)); }
		}

        /// <summary>
		/// Resolution of target device
		/// </summary>
        public String Resolution
        {
            get { return _resolution; }
            set { SetProperty(ref _resolution, value, nameof(Resolution)); }
        }

        /// <summary>
		/// Is Model visible of target device
		/// </summary>
		public Boolean IsModelVisible
		{
			get { return _isModelVisible; }
			set { SetProperty(ref _isModelVisible, value, nameof(IsModelVisible)); }
		}

        /// <summary>
        /// Raises a change for the localized orientation text so bindings reread it in the new
        /// language.
        /// </summary>
        public void OnApplicationLanguageChange()
        {
            OnPropertyChanged(nameof(SelectedOrientationDisplayName));
        }
        #endregion
    }
}
