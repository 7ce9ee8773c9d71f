/*
 * Ordered list of editor sections that also keeps a dictionary from block UniqueId to block view
 * model across all sections. Inserting, removing and moving sections renumbers the Index of each
 * section from the changed position onward. Sections get this collection as their Owner, so later
 * block edits inside a section update the dictionary too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockSectionItemViewModelCollection : ObservableCollection<BlockSectionItemViewModel>
    {
        #region Fields

        /// <summary>
        /// Holds one entry per block in every attached section, so ids must be unique across
        /// sections.
        /// </summary>
        private readonly Dictionary<Guid, BlockItemViewModel> _blocks = new();

        #endregion

        #region Public Properties

        public BlockItemViewModel this[Guid blockId]
        {
            get => TryGetItem(blockId) ?? throw new KeyNotFoundException("Block not found.");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null for an unknown id, where the indexer throws KeyNotFoundException instead.
        /// </summary>
        public BlockItemViewModel TryGetItem(Guid blockId)
        {
            return _blocks.TryGetValue(blockId, out BlockItemViewModel? value) ? value : null;
        }

        #endregion

        #region Methods

        internal void AddToDictionary(BlockItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            _blocks.Add(item.UniqueId, item);
        }

        internal void RemoveFromDictionary(BlockItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            _blocks.Remove(item.UniqueId);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Detached sections get Index -1 and no Owner, so later edits to them no longer touch this
        /// lookup.
        /// </summary>
        protected override void ClearItems()
        {
            if (Count == 0)
            {
                return;
            }

            foreach (var item in this)
            {
                item.Index = -1;
                item.Owner = null;
            }

            _blocks.Clear();

            base.ClearItems();
        }

        /// <summary>
        /// The sections are numbered first, then the new section's blocks enter the lookup, and
        /// only then is Owner set, so blocks it already held are registered here exactly once.
        /// Example: inserting at 1 into three sections renumbers positions 1 to 3.
        /// </summary>
        protected override void InsertItem(int index, BlockSectionItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            base.InsertItem(index, item);
            UpdateIndex(index);

            item.ForEach(b => {
                _blocks.Add(b.UniqueId, b);
            });

            item.Owner = this;
        }

        /// <summary>
        /// Renumbers from the removed position; removing at index 1 of four renumbers the sections
        /// now at 1 and 2.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            BlockSectionItemViewModel item = this[index];

            base.RemoveItem(index);

            item.ForEach(b => {
                _blocks.Remove(b.UniqueId);
            });

            item.Owner = null;

            UpdateIndex(index);
        }

        /// <summary>
        /// A move can shift any range, so all sections are renumbered.
        /// </summary>
        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            UpdateIndex();
        }

        protected override void SetItem(int index, BlockSectionItemViewModel item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Private Methods

        private void UpdateIndex(int startIndex = 0)
        {
            for (int i = startIndex; i < Count; i++)
            {
                this[i].Index = i;
            }
        }

        #endregion
    }
}
