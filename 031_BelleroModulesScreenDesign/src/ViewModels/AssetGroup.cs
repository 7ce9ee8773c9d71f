/*
 * Holds a named, ordered group of toolchest items and exposes a localized display text that falls
 * back to the group's name. Expanding or collapsing the group calls the optional behavior's Load
 * or Unload with the group itself. Language changes, updates and sorting are passed on to every
 * item in Items. Clear and Dispose dispose each item that implements IDisposable, and Dispose also
 * disposes and drops the behavior.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.Modules.ScreenDesign.Interfaces;
using BRASANO.MiviTia.Interfaces.ViewModels;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class AssetGroup : IDisposable, INotifyPropertyChanged, IAssetGroup
	{
		private IAssetGroupBehavior _behavior;
		private bool _isExpanded;
		/// <summary>
		/// Appended to the screen-design localization prefix in DisplayText; a null key leaves the
		/// prefix alone as the lookup key.
		/// </summary>
		private string localizationKey;

		public AssetGroup(string name, string localizeKey = null, IAssetGroupBehavior behavior = null)
		{
			this.localizationKey = localizeKey;

			this.Name = name;
			this.Items = new ObservableCollection<IToolChestContentsViewModel>();
			// Int32.MaxValue is the largest int, so any order assigned later is less than or equal
			// to this default.
			this.Order = Int32.MaxValue;

			this._behavior = behavior;

			// The default value is true.
			this._isExpanded = true;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string DisplayText
		{
			get
			{
				// When the lookup returns null, the raw Name is shown instead.
				return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + localizationKey) ?? Name;
			}
		}

		public bool IsExpanded
		{
			get { return this._isExpanded; }
			set
			{
				// Assigning the current value returns early, so no event is raised and Load or
				// Unload is not repeated.
				if (this._isExpanded == value)
				{
					return;
				}

				this._isExpanded = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));

				// Groups start expanded without calling Load, so Load runs only after a collapse
				// and a re-expand.
				if (this._isExpanded)
				{
					this._behavior?.Load(this);
				}
				else
				{
					this._behavior?.Unload(this);
				}
			}
		}

		public ObservableCollection<IToolChestContentsViewModel> Items
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public int Order
		{
			get;
			set;
		}

		public void Add(IToolChestContentsViewModel content)
		{
			this.Items.Add(content);
		}

		public void Clear()
		{
			// Disposable items are disposed before removal; other items are only removed by the
			// Clear below.
			foreach (IDisposable item in this.Items.OfType<IDisposable>())
			{
				item.Dispose();
			}
            
            this.Items.Clear();
		}

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Clear();
                this._behavior?.Dispose();
                // Clearing the reference means later IsExpanded changes skip the disposed behavior
                // through the null-conditional calls.
                this._behavior = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		public void OnLanguageChanged()
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs("DisplayText"));

			foreach (var item in this.Items)
			{
				item.OnLanguageChanged();
			}
		}

		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		public void SortItems()
		{
			if (this.Items != null)
			{
				// The sorted copy must be built before Clear because OrderBy is lazy over Items;
				// clearing first would leave nothing to sort. Refilling the same collection keeps
				// existing bindings attached to it.
				var sortedItems = new ObservableCollection<IToolChestContentsViewModel>(this.Items.OrderBy(x => x.Name));
				this.Items.Clear();

				foreach (var item in sortedItems)
				{
					this.Items.Add(item);
				}
			}
		}

		public void Update()
		{
			foreach (var item in this.Items)
			{
				item.Update();
			}
		}
	}
}
