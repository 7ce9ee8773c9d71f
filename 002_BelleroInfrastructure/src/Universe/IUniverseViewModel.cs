/*
 * Holds universe item view models that are added and removed one at a time. It tracks an active
 * flag and a selected item, can raise a selection change, and reports header changes through
 * UniverseTreeHeaderChanged.
 */
using System;

namespace Bellero.Infrastructure.Universe
{
    public interface IUniverseViewModel
    {
        #region Properties

        bool IsActive { get; set; }

        #endregion Properties

        #region Events

        event EventHandler<UniverseHeaderChangedEventArgs> UniverseTreeHeaderChanged;

        #endregion Events

        #region Methods

        void Add(IUniverseItemViewModel universeItemViewModel);

        /// <summary>
        /// Takes the previous and the new item view model for a change of the tree header.
        /// </summary>
        void OnUniverseTreeHeaderChanged(IUniverseItemViewModel oldUniverseItemViewModel, IUniverseItemViewModel newUniverseItemViewModel);

        void RaiseSelectionChanged();

        void Remove(IUniverseItemViewModel universeItemViewModel);

        void SetSelectedItem(IUniverseItemViewModel item);

        #endregion Methods
    }
}
