/*
 * Contract for an item in a tool chest. It exposes display text, group, selection and size state,
 * favorite add and remove actions with their enabled and visibility flags, and drawing into a WPF
 * DrawingContext.
 */
using BRASANO.MiviTia.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.MiviTia.Interfaces.ViewModels
{
	/// <summary>
	/// Because it inherits IDropSource, every tool chest item also provides the drop operation and
	/// its allowed check.
	/// </summary>
	public interface IToolChestContentsViewModel : IDropSource
	{
		int ActualHeight { get; set; }
		int ActualWidth { get; set; }
		bool AddFavoriteEnabled { get; }
		Visibility AddFavoriteVisibility { get; }
		bool AddedFavorite { get; set; }
		object Contents { get; }
		Visibility ContextMenuVisibility { get; }
		string DisplayText { get; }
		string Group { get; }
		bool IsSelected { get; set; }
		string Name { get; }
		bool RemoveFavoriteEnabled { get; }
		Visibility RemoveFavoriteVisibility { get; }
		IDictionary<string, object> Settings { get; }

		void AddFavorite();
		void AddObject();
		void Draw(DrawingContext dc);
		bool GetAddedFavorite();
		void Init();
		void RemoveFavorite();
		void Select();
		void Update();
		void OnLanguageChanged();
	}
}
