/*
 * Backs the block-trend operator block. The user picks a screen object through the inherited
 * selector, then a channel and an operation, and all of these are stored on the
 * BlockTrendOperatorToken. Changing the selected object re-announces Channels and
 * SelectedChannels, so the view reads the token's channel list again. A SelectedObjectName change
 * reported by the token re-announces the object name list.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class BlockTrendOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {
        #region Constructors
        public BlockTrendOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Read from the token on each access, so after a change notification the view sees the
        /// token's current list.
        /// </summary>
        public IEnumerable<string> Channels => Model.Channels;

        public IEnumerable Operations => OperationItemsLists.BlockTrendOperationsList;

        public string SelectedChannels
        {
            get { return Model.SelectedChannels; }
            set
            {
                Model.SelectedChannels = value;
                // The notification is raised after every assignment, even when the value did not
                // change.
                OnPropertyChanged(() => SelectedChannels);
            }
        }

        /// <summary>
        ///    Gets or sets the value which used for reocord the current screen name or object/script object name. 
        /// </summary>
        public override string SelectedObjectName
        {
            get { return base.SelectedObjectName; }
            set
            {
                // The base setter runs first so the token holds the new object before the channel
                // list and selection are re-announced.
                base.SelectedObjectName = value;
                OnPropertyChanged(() => Channels);
                OnPropertyChanged(() => SelectedChannels);
            }
        }

        public BlockTrendOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }
        #endregion

        #region Private Properties
        private BlockTrendOperatorToken Model => GetModel<BlockTrendOperatorToken>();


        /// <summary>
        ///     The this method is override to provide more property for BlockTrendOperatorToken's SelectedChannels which not exist in Interface IBuildToken.
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedObjectName changes coming from the token are handled here, and they
            // refresh ObjectNames.
            if (e.PropertyName == nameof(SelectedObjectName))
            {
                OnPropertyChanged(() => ObjectNames);
            }
        }
        #endregion
    }
}
