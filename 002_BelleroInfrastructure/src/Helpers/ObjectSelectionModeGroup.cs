/*
 * Holds the current object selection mode and an untyped place-parts value, both changed only
 * through the public methods. Each of these methods, and CanExecuteChanged, raises a property
 * change named after the ObjectSelectionMode type rather than after either property, so listeners
 * must watch that name to see any update.
 */
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Helpers
{
	public class ObjectSelectionModeGroup : BindableBase, IObjectSelectionModeGroup
	{
		private object currentPlaceParts;
		private ObjectSelectionMode currentSelectionMode;

		public object CurrentPlaceParts
		{
			get => currentPlaceParts;
			private set => currentPlaceParts = value;
		}

		public ObjectSelectionMode CurrentSelectionMode
		{
			get => currentSelectionMode;
			private set => currentSelectionMode = value;
		}

		public void CanExecuteChanged()
		{
			OnPropertyChanged(nameof(ObjectSelectionMode));
		}

		public void SetPlaceParts(object parts)
		{
			CurrentPlaceParts = parts;
			OnPropertyChanged(nameof(ObjectSelectionMode));
		}

		public void SetSelectionMode(ObjectSelectionMode mode, object parts)
		{
			CurrentSelectionMode = mode;
			CurrentPlaceParts = parts;
			OnPropertyChanged(nameof(ObjectSelectionMode));
		}

		/// <summary>
		/// Leaves CurrentPlaceParts unchanged, unlike the two-argument overload.
		/// </summary>
		public void SetSelectionMode(ObjectSelectionMode mode)
		{
			CurrentSelectionMode = mode;
			OnPropertyChanged(nameof(ObjectSelectionMode));
		}
	}
}
