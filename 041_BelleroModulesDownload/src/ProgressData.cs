namespace Bellero.Modules.Download
{
	using System.Windows;
	using Bellero.Core;

	/// <summary>
	///  Model class that holds the data for changing a progress of a progress bar
	/// </summary>
	public class ProgressData : BindableBase, IProgressData
	{
		#region Properties

		/// <summary>
		/// This field defines a message to be shown in the details section above the progress bar
		/// </summary>
		public string AssociatedBuildProgress
		{
			get
			{
				return _associatedBuildProgress;
			}

			set
			{
				_associatedBuildProgress = value;
				// Each setter raises the change notification even when the value is unchanged, so
				// bound views refresh on every assignment.
				OnPropertyChanged(nameof(AssociatedBuildProgress));
			}
		}

		/// <summary>
		/// This field represents the value of the progress bar
		/// </summary>
		public double AssociatedCurrentProgress
		{
			get
			{
				return _associatedCurrentProgress;
			}

			set
			{
				_associatedCurrentProgress = value;
				// No range is enforced here; the value is passed straight to the binding, so
				// callers must keep it inside the progress bar's minimum and maximum.
				OnPropertyChanged(nameof(AssociatedCurrentProgress));
			}
		}

		/// <summary>
		/// This field holds the image to be displayed;
		/// </summary>
		public string AssociatedImage
		{
			get
			{
				return _associatedImage;
			}

			set
			{
				_associatedImage = value;
				// The image is kept as a string, and the bound view decides how that string is
				// turned into an image.
				OnPropertyChanged(nameof(AssociatedImage));
			}
		}

		/// <summary>
		/// This field represents the details message that can be shown when the "Details" button is pressed
		/// </summary>
		public string AssociatedInfo
		{
			get
			{
				return _associatedInfo;
			}

			set
			{
				_associatedInfo = value;
				OnPropertyChanged(nameof(AssociatedInfo));
			}
		}

		/// <summary>
		/// This field acts as an associated field between the backend and the progress bar UI
		/// </summary>
		public string AssociatedPropertyName
		{
			get
			{
				return _associatedPropertyName;
			}

			set
			{
				_associatedPropertyName = value;
				OnPropertyChanged(nameof(AssociatedPropertyName));
			}
		}

		/// <summary>
		/// This field keeps the status of the Cancel button (enabled / disabled)
		/// </summary>
		public Visibility CancelButtonVisibility
		{
			get
			{
				return _cancelButtonVisibility;
			}

			set
			{
				// Visibility is used instead of a flag, so hiding the button with Collapsed also
				// frees its layout space, unlike Hidden.
				_cancelButtonVisibility = value;
				OnPropertyChanged(nameof(CancelButtonVisibility));
			}
		}

		/// <summary>
		/// This field keeps the status of the Details button (enabled / disabled)
		/// </summary>
		public Visibility DetailsButtonVisibility
		{
			get
			{
				return _detailsButtonVisibility;
			}

			set
			{
				_detailsButtonVisibility = value;
				OnPropertyChanged(nameof(DetailsButtonVisibility));
			}
		}

		#endregion Properties

		#region Attributes

		private string _associatedBuildProgress;
		private double _associatedCurrentProgress;
		private string _associatedImage;
		private string _associatedInfo;
		private string _associatedPropertyName;
		/// <summary>
		/// Both Visibility fields start at the enum default, Visible, until a caller sets them.
		/// </summary>
		private Visibility _cancelButtonVisibility;
		private Visibility _detailsButtonVisibility;

		#endregion Attributes
	}
}
