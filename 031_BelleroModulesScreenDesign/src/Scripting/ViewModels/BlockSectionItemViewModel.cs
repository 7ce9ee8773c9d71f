/*
 * One section of the block editor, kept as an observable list of block view models. Each block may
 * sit in only one section at a time, tracked through its SectionItem link. Insert, remove and
 * clear keep the owning collection's id lookup in step with the list. Replacing an item by index
 * throws, so a block must be removed and another inserted instead.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Bellero.Shared.Extensions;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockSectionItemViewModel : ObservableCollection<BlockItemViewModel>
    {
        #region Fields

        /// <summary>
        /// Position within the owning collection, set only by that collection; starts at 0.
        /// </summary>
        private int _index;

        #endregion

        #region Public Properties

        public IScriptSection Section { get; }

        public int Index
        {
            get => _index;
            internal set
            {
                if (_index == value)
                {
                    return;
                }

                _index = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Index)));
            }
        }

        internal BlockSectionItemViewModelCollection Owner { get; set; }

        #endregion

        #region Constructors

        public BlockSectionItemViewModel(IScriptSection section)
        {
            Section = section ?? throw new ArgumentNullException(nameof(section));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Attaching a block that is already in a section throws before any state changes. The
        /// owner's lookup is updated before the item is linked, so a duplicate id fails there and
        /// leaves this section unchanged.
        /// </summary>
        protected override void InsertItem(int index, BlockItemViewModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (item.SectionItem != null)
            {
                throw new InvalidOperationException("Item already belongs to a different section.");
            }

            var owner = Owner;

            owner?.AddToDictionary(item);

            item.SectionItem = this;

            base.InsertItem(index, item);
        }

        /// <summary>
        /// The block is read before removal so it can be dropped from the lookup and unlinked
        /// afterwards.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            BlockItemViewModel item = this[index];
            var owner = Owner;

            owner?.RemoveFromDictionary(item);

            base.RemoveItem(index);

            item.SectionItem = null;
        }

        /// <summary>
        /// Every block is unlinked and removed from the lookup before the list empties. An empty
        /// section returns early and raises no reset.
        /// </summary>
        protected override void ClearItems()
        {
            if (Count == 0)
            {
                return;
            }

            var owner = Owner;

            this.ForEach(item => 
            {
                owner?.RemoveFromDictionary(item);
                item.SectionItem = null;
            });

            base.ClearItems();
        }

        protected override void SetItem(int index, BlockItemViewModel item)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
