/*
 * Drives navigation for converter views. Composition keys are stored in static properties so other
 * converter code can share them. When a project is created, a new converter explorer node is added
 * to the project explorer. Navigation requests are matched against that node, and the matching
 * views are shown in the converters container. NavigateToViewAsync depends on a project having
 * been created first, because only that event sets the explorer view model field.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.Modules.Converters.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;

namespace Bellero.Modules.Converters
{
  internal class ConvertersScreenController : ScreenControllerWithNavigationProviderSupport
  {
    #region Fields

    private ConverterExplorerItemViewModel _converterExplorerItemViewModel;

    #endregion

    #region Constructors

    public ConvertersScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager) : base(uiServiceProvider, viewManager)
    {
    }

    #endregion

    #region Properties

    internal static ViewCompositionKey ConverterViewCompositionKey { get; private set; }
    internal static ViewCompositionKey ConverterToolBarViewCompositionKey { get; private set; }
    /// <summary>
    /// Unlike the other two keys, this one has a public setter, because
    /// ConverterExplorerItemViewModel.AfterLoad assigns it from its parent.
    /// </summary>
    internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

    #endregion

    #region Methods

    public override void StoreViewCompositionKeysForSharing()
    {
      // FirstOrDefault leaves either key null when no matching composition key was registered.
      ConverterViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewKey == "ConvertersView");
      ConverterToolBarViewCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.RegionName == ProjectExplorerConstants.ProjectExplorerToolbarHostRegion);
    }

    protected override void SubscribeEvents()
    {
      base.SubscribeEvents();

      EventManager.Subscribe<ProjectCreatedEventArgs>(
        _ =>
        {
          // Each project creation resolves a new view model and replaces the field, so navigation
          // uses the node of the most recently created project.
          _converterExplorerItemViewModel = UiServiceProvider.Resolve<ConverterExplorerItemViewModel>();

          UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_converterExplorerItemViewModel);
          _converterExplorerItemViewModel.IsExpanded = false;
        });
    }

    protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
    {
      // Only converter objects map to a view key; any other object type yields null.
      return type switch
      {
        ObjectType.Converter => ViewKeys.UserDefinedConverterEditor,
        _ => null
      };
    }

    protected override bool IsViewKeySupported(string viewKey)
    {
      return ViewKeys.IsSupported(viewKey);
    }

    protected override ViewCompositionKey GetExplorerViewKey()
    {
      return ExplorerViewCompositionKey;
    }

    protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
    {
      var containerView = PrepareViewInfo(ConverterViewCompositionKey);

      var explorers = await _converterExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);

      // When no explorer item matches, the request ends without showing or initializing any view.
      if (explorers.Count == 0)
      {
        return;
      }

      ShowViews(explorers, containerView, ViewKeys.IsEditor(arg.ViewKey), arg);

      if (containerView?.ViewModel is ConvertersViewModel viewModel)
      {
        // The last matched item initializes the converters view model. ConfigureAwait(true)
        // resumes on the captured context, so the work continues on the UI side.
        await viewModel.InitializeViewAsync(explorers.Last(), arg, true).ConfigureAwait(true);
      }
    }

    #endregion
  }
} // namespace Bellero.Modules.Converters.ConvertersScreenController.cs
