namespace Bellero.Modules.Download
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using Bellero.Core;
	using Bellero.Core.Events;
	using Bellero.Core.ViewManagement;
	using Bellero.UI.Shared.Common;

	/// <summary>
	/// Common download screen controller
	/// </summary>
	public class DownloadScreenController : ToolScreenControllerBase
	{
		#region [Properties]

		/// <summary>
		/// Gets the common instance of  the <see cref="DownloadScreenController"/> class.
		/// </summary>
		/// <value>The instance.</value>
		internal static DownloadScreenController Instance { get; private set; }

		/// <summary>
		/// Gets the authentication model view composition key
		/// </summary>
		public ViewCompositionKey AuthenticationViewModelCompositionKey { get; set; }

		#endregion

		#region [Constructor]

		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadScreenController"/> class.
		/// </summary>
		/// <param name="uiServiceProvider">service provider for the ui</param>
		/// <param name="viewManager">view manager</param>
		public DownloadScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
			: base(uiServiceProvider, viewManager)
		{
			// The last controller constructed replaces the shared instance, so resolving a second
			// one redirects every caller of Instance to it.
			Instance = this;
		}

		#endregion

		#region [ScreenControllerBase]

		/// <summary>
		/// Stores view composition keys for sharing
		/// </summary>
		public override void StoreViewCompositionKeysForSharing()
		{
			// This is null when no on-demand key has the view model key "AuthenticationViewModel",
			// so readers must check for null before using it.
			AuthenticationViewModelCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "AuthenticationViewModel");
		}

		#endregion


		#region [Protected Methods]

		/// <summary>
		/// Subscribes to core events
		/// </summary>
		protected override void SubscribeEvents()
		{
			// The base subscriptions must stay in place; this override only adds the
			// project-created handler on top of them.
			base.SubscribeEvents();
			EventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreated);
		}

		/// <summary>
		/// Determines whether [is view key supported] [the specified view key].
		/// </summary>
		/// <param name="viewKey">The view key.</param>
		/// <returns>True or false</returns>
		protected override bool IsViewKeySupported(string viewKey)
		{
			// No view key is handled here, so general navigation never targets this controller;
			// the view is shown only from the project-created handler.
			return false;
		}

		/// <summary>
		/// Gets the explorer view key.
		/// </summary>
		/// <returns>The explorer view key</returns>
		protected override ViewCompositionKey GetExplorerViewKey()
		{
			// Null means this screen has no explorer view.
			return null;
		}

		/// <summary>
		/// Navigates to view asynchronously
		/// </summary>
		/// <param name="arg">The <see cref="NavigateToViewEventArgs" /> instance containing the event data.</param>
		/// <returns>A completed task</returns>
		protected override Task NavigateToViewAsync(NavigateToViewEventArgs arg)
		{
			// Navigation requests are accepted and ignored, and the task is already completed so
			// callers awaiting it are not blocked.
			return Task.CompletedTask;
		}

		/// <summary>
		/// Gets the type of the view key from object.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="subType">sub type of the object(Usefull only when this is a limited object)</param>
		/// <returns>The type of the view key</returns>
		protected override string GetViewKeyFromObjectType(Domain.Core.Common.ObjectType type, string subType)
		{
			// Null means no object type maps to a view on this screen.
			return null;
		}

		#endregion [Protected Methods]
		#region [Event Handlers]
		private void OnProjectCreated(object obj)
		{
			// First throws when no region-load key is configured, so the download view must be
			// registered before any project is created.
			ShowView(RegionLoadViewCompositionKeys.First(), false);
		}

		#endregion [Event Handlers]
	}
}
