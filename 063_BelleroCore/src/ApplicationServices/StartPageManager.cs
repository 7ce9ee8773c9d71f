using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Prism.Commands;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>Opens the about box of the application.</summary>
    public interface IAboutBoxLauncher
    {
        DelegateCommand<object> AboutBoxCommand { get; }
    }

    /// <summary>The welcome page: the modules give its entries, the shell shows it while no project is open.</summary>
    public interface IStartPageManager
    {
        /// <summary>Registers a provider type; it is created from the container when the page needs its entries.</summary>
        void RegisterItemProvider(Type providerType);

        IEnumerable<IStartPageItemProvider> GetProviders();

        void ShowStartPage();

        void HideStartPage();
    }

    /// <summary>
    /// Shows the welcome page as a document: its view and view model are the ones registered in the container under the
    /// names "WelcomePageView" and "WelcomePageViewModel".
    /// </summary>
    public class StartPageManager : IStartPageManager
    {
        private const string ViewName = "WelcomePageView";
        private const string ViewModelName = "WelcomePageViewModel";

        private static readonly ViewCompositionKey StartPageKey = new ViewCompositionKey(ViewName, ViewModelName);

        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly List<Type> _providerTypes = new List<Type>();

        public StartPageManager(IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }

        public void RegisterItemProvider(Type providerType)
        {
            if (providerType == null)
            {
                throw new ArgumentNullException(nameof(providerType));
            }

            if (!typeof(IStartPageItemProvider).IsAssignableFrom(providerType))
            {
                throw new ArgumentException($"{providerType} is not an {nameof(IStartPageItemProvider)}.", nameof(providerType));
            }

            if (!_providerTypes.Contains(providerType))
            {
                _providerTypes.Add(providerType);
            }
        }

        public IEnumerable<IStartPageItemProvider> GetProviders() =>
            _providerTypes.Select(type => (IStartPageItemProvider)_uiServiceProvider.Resolve(type)).ToList();

        public void ShowStartPage()
        {
            var viewManager = _uiServiceProvider.Resolve<IViewManager>();
            var viewInfo = viewManager.GetViewInfo(StartPageKey) ?? new ViewInfo
            {
                View = _uiServiceProvider.Resolve<object>(ViewName),
                ViewModel = _uiServiceProvider.Resolve<object>(ViewModelName),
                ViewCompositionKey = StartPageKey
            };
            viewManager.AddDocumentToDock(viewInfo, false, true);
        }

        public void HideStartPage()
        {
            // The page is only taken out of the dock: its view and view model are singletons shown again later.
            _uiServiceProvider.Resolve<IViewManager>().RemoveDocument(StartPageKey, false);
        }
    }
}
