/*
 * Drives the cross-reference tool tab. InitializeCommands builds the command that opens the first
 * project-load view. When a project is created, the controller shows its project views and
 * registers a global navigation entry that uses that command. Closing a project removes the view
 * again. It supports no view keys, no explorer view and no navigation by object type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.Common;
using Prism.Commands;
using Bellero.Core.Events;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.CrossReference
{
	public class CrossReferenceScreenController : ToolScreenControllerBase
	{
		private IGlobalViewNavigationService _globalViewNavigationService;

		public CrossReferenceScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager) : base(uiServiceProvider, viewManager) { }
		#region Commands

		public DelegateCommand<object> ShowCrossReferenceViewCommand { get; private set; }

		#endregion

		#region Commands related


		private void ShowCrossReferenceView(object commandObject)
		{
			// FirstOrDefault yields null when no project-load key is stored.
			ShowView(ProjectLoadViewCompositionKeys.FirstOrDefault(), true);
		}

		#endregion

		#region Overrides

		public override void StoreViewCompositionKeysForSharing()
		{
			//Do Nothing
		}

		protected override void InitializeCommands()
		{
			ShowCrossReferenceViewCommand = new DelegateCommand<object>(ShowCrossReferenceView);
		}

		protected override void SubscribeEvents()
		{
			EventManager.Subscribe<ProjectClosedEventArgs>(
				_ =>
				{
					// First throws if no project-load key exists, so this handler relies on the
					// key list being filled.
					RemoveDocument(ProjectLoadViewCompositionKeys.First(), false);
				});
			EventManager.Subscribe<ProjectCreatedEventArgs>(
				_ =>
				{
					ShowProjectViews();
					// The registered entry wraps ShowCrossReferenceViewCommand, so
					// InitializeCommands needs to have run before this event arrives.
					this.RegisterGlobalNavigationViews();
				});
		}

		protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
		{
			return null;
		}

		protected override bool IsViewKeySupported(string viewKey)
		{
			return false;
		}

		protected override ViewCompositionKey GetExplorerViewKey()
		{
			return null;
		}

		protected override Task NavigateToViewAsync(NavigateToViewEventArgs arg)
		{
			return Task.CompletedTask;
		}

		protected override void RegisterGlobalNavigationViews()
		{
			// Resolved once and kept for later registrations.
			if (_globalViewNavigationService == null)
			{
				_globalViewNavigationService = UiServiceProvider.Resolve<IGlobalViewNavigationService>();
			}

			// The tab title comes from the localization resource and key given here.
			var globalViewNavigationInfo = new GlobalViewNavigationInfo(ShowCrossReferenceViewCommand, GlobalView.CrossReference, "Bellero.CrossReference.Localization", "TAB_CROSSREFERENCE_TITLE");
			_globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.CrossReference, globalViewNavigationInfo);
		}

		#endregion
	}
}
