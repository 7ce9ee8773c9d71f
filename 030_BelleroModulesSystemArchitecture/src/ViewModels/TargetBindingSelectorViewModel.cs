/*
 * Offers the current target as the only binding source and builds "$Target" binding texts for it.
 * InitializeAsyncOverride fetches the target, wraps it in a one-element Targets list, then
 * restores a prior selection from the binding options or falls back to that single target. Search
 * is turned off, so Search does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class TargetBindingSelectorViewModel : BindingSourceAndPropertySelectorViewModelBase
    {
        private IList<PropertyObject> _targets;

        public TargetBindingSelectorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider, serviceClientFactory)
        {

        }

        public override bool IsSearchSupported => false;

        public IList<PropertyObject> Targets
        {
            get => _targets;
            private set => SetProperty(ref _targets, value);
        }

        public override void Search(string searchText) { }

        public override async Task InitializeAsyncOverride()
        {
            var target = await ServiceClientFactory.GetInstance<ITargetService>().GetCurrentTargetAsync().ConfigureAwait(true);

            Targets = new PropertyObject[] { target };

            // The primary source is used only when both the requested binding and the initial
            // value are target bindings; otherwise the initial source applies.
            var source = Options.BindingType == BindingType.Target && Options.InitialBindingValue?.BindingType == BindingType.Target
                ? Options.PrimaryBindingSource
                : Options.InitialBindingSource;

            if (source?.ObjectId != null)
            {
                // Matches by name against ObjectFullName rather than by ObjectId; if no name
                // matches, null is passed as the selection.
                var initialTarget = Targets.FirstOrDefault(t => t?.Name == source.ObjectFullName);

                await SetSelectedItemAsync(initialTarget).ConfigureAwait(true);

                SelectedProperty = source.PropertyFullName;
            }
            else if (Targets != null && SelectedItem == null)
            {
                // Reached only when no object id was given and nothing is selected yet.
                SelectedItem = Targets[0];
            }
        }

        /// <summary>
        /// A null source or property yields null, while an empty property leaves out the property
        /// part, so only "$Target" and the target name are joined.
        /// </summary>
        protected override string GetBindingText(PropertyObject source, string property)
        {
            if (source is null || property is null)
                return null;

            return !string.IsNullOrEmpty(property)
                ? PropertyExtensions.JoinPropertyNames("$Target", source.Name, property)
                : PropertyExtensions.JoinPropertyNames("$Target", source.Name);
        }
    }
}
