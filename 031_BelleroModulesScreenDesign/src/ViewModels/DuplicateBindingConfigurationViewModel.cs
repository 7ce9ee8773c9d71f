/*
 * Runs the duplicate wizard page where the user picks which variable bindings to carry over.
 * Assigning DuplicateContext starts loading the binding list from the context. It also subscribes
 * to each binding so a select-all checkbox can show all, none or mixed. The page is skipped when
 * there are no bindings. Both activating the page and moving past it make the context create the
 * duplicate objects and then validate the chosen bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core.Duplicate;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicateBindingConfigurationViewModel : IntermediateDuplicatePageViewModel
    {
        #region Fields

        /// <summary>
        /// Set only by the load started from the DuplicateContext setter; it stays null until that
        /// load finishes.
        /// </summary>
        private IList<VariableBindingInfo> _availableBindings;
        private object _duplicateContext;
        /// <summary>
        /// True only while the select-all setter is writing every item, so per-item change events
        /// can be ignored during the bulk update.
        /// </summary>
        private bool _isAllBindingsChanging;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Null when the assigned context is not a VariableDuplicateContext.
        /// </summary>
        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        public IList<VariableBindingInfo> AvailableBindings
        {
            get => _availableBindings;
            private set => SetProperty(ref _availableBindings, value);
        }

        /// <summary>
        /// Tri-state: true if every binding is selected, false if none is, null for a mix. An empty
        /// list satisfies the first check and reads as true.
        /// </summary>
        public bool? IsAllBindingsSelected
        {
            get
            {
                if (AvailableBindings.All(b => b.IsSelected))
                {
                    return true;
                }
                if (AvailableBindings.All(b => !b.IsSelected))
                {
                    return false;
                }
                return null;
            }
            set
            {
                // The guard stops each item's change from re-raising this property once per
                // binding; a single notification follows the loop.
                _isAllBindingsChanging = true;
                // A null value from the view becomes false, so it clears every selection.
                AvailableBindings.ForEach(b => b.IsSelected = value.GetValueOrDefault());
                _isAllBindingsChanging = false;
                OnPropertyChanged(nameof(IsAllBindingsSelected));
            }
        }

        #endregion Properties

        #region DuplicatePageViewModel

        public override string Title => Context.BindingPageTitle;

        public override object DuplicateContext
        {
            get => _duplicateContext;
            set
            {
                _duplicateContext = value;
                // The load starts here and is not awaited, so AvailableBindings is filled in
                // later, once the context returns.
                InitBindingsAsync();
            }
        }

        #endregion DuplicatePageViewModel

        #region Constructors

        public DuplicateBindingConfigurationViewModel()
        {
            IconName = "graph_up";
        }

        #endregion Constructors

        #region Methods

        private async Task InitBindingsAsync()
        {
            // ConfigureAwait(true) resumes on the captured context, so the list is assigned and
            // the handlers are attached back on the calling thread.
            var bindings = await Context.InitBindingsAsync().ConfigureAwait(true);
            AvailableBindings = bindings;
            AvailableBindings.ForEach(b => b.PropertyChanged += BindingInfo_PropertyChanged);
        }

        #region IntermediateDuplicatePageViewModel

        public override Task<bool> CanSkipAsync()
        {
            // A null list, not yet loaded, counts the same as an empty one and lets the wizard
            // skip the page.
            return Task.FromResult(AvailableBindings == null || AvailableBindings.Count == 0);
        }

        public override Task<bool> MoveNextAsync()
        {
            return ValidateImpl();
        }

        public override async Task OnActiveAsync()
        {
            // The validation result is discarded here; only MoveNextAsync uses it to decide
            // whether to advance.
            await ValidateImpl().ConfigureAwait(true);
        }

        private async Task<bool> ValidateImpl()
        {
            // The duplicates are created first because the binding check runs against them.
            await Context.CreateDuplicateObjects().ConfigureAwait(true);
            return await Context.ValidateBindings(AvailableBindings).ConfigureAwait(true);
        }

        #endregion IntermediateDuplicatePageViewModel

        #region Events

        private void BindingInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isAllBindingsChanging)
            {
                return;
            }

            if (e.PropertyName == nameof(VariableBindingInfo.IsSelected))
            {
                // Any single item's selection change can flip the aggregate between true, false
                // and null, so the checkbox state is re-read.
                OnPropertyChanged(nameof(IsAllBindingsSelected));
            }
        }

        #endregion Events
        #endregion Methods
    }
}
