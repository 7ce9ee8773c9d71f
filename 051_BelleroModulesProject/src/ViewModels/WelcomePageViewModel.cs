namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Projects;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Modules.Project.Models;
    using Bellero.Modules.Project.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Helpers;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Welcome Page View Model
    /// </summary>
    public class WelcomePageViewModel : IWelcomePageViewModel
    {
        /// <summary>
        /// to store product description
        /// </summary>
        private string _productDescription;

        /// <summary>
        /// About box launcher.
        /// </summary>
        private IAboutBoxLauncher aboutBoxLauncher;

        /// <summary>
        /// Display name.
        /// </summary>
        private string displayName;

        /// <summary>
        /// FeaturedVideos.
        /// </summary>
        private ObservableCollection<WelcomePageLink> featuredVideos;

        /// <summary>
        /// HelpLinks.
        /// </summary>
        private ObservableCollection<WelcomePageLink> helpLinks;

        /// <summary>
        /// Project ToolBarView Model
        /// </summary>
        private IProjectToolBarViewModel projectToolBarViewModel;

        /// <summary>
        /// Recent Project Manager
        /// </summary>
        private IRecentProjectManager recentProjectManager;

        /// <summary>
        /// Recent Project List
        /// </summary>
        private ObservableCollection<WelcomePageRecentProjectInfo> recentProjectsList;

        /// <summary>
        /// Selected Object View Model
        /// </summary>
        private ISelectedObjectViewModel selectedObjectViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomePageViewModel" /> class.
        /// </summary>
        /// <param name="projectToolBarViewModel">The project tool bar view model.</param>
        /// <exception cref="ArgumentException"></exception>
        public WelcomePageViewModel(object projectToolBarViewModel)
        {
            // The parameter is typed as object, so this check is the only guard; anything that is
            // not an IProjectToolBarViewModel is rejected before any command or subscription is
            // created.
            if (!(projectToolBarViewModel is IProjectToolBarViewModel))
            {
                throw new ArgumentException();
            }

            // The commands take the row or link object from the view as their parameter; each
            // handler casts it and ignores anything of another type.
            this.OpenLinkCommand = new DelegateCommand<object>(x => this.OpenLink(x));
            this.PinRemovePinProjectCommand = new DelegateCommand<object>(x => this.PinRemovePinRecentProject(x));
            this.OpenProjectFromPathCommand = new DelegateCommand<object>(x => this.OpenRecentProject(x));
            this.OpenContainingFolderCommand = new DelegateCommand<object>(x => this.OpenContainingFolder(x));
            this.RemoveProjectFromListCommand = new DelegateCommand<object>(x => this.RemoveRecentProject(x));

            this.projectToolBarViewModel = projectToolBarViewModel as IProjectToolBarViewModel;
            // Always true after the check above, but kept so the subscription is never attempted
            // on null.
            if (this.projectToolBarViewModel != null)
            {
                this.projectToolBarViewModel.RecentAccessedProjectEvent += this.OnRecentAccessedProjectChanged;
            }

            // Services are pulled from the container stored as an application resource; if that
            // resource is missing, these three fields stay null and every later use of them is
            // guarded with a null check or ?. except AboutBoxCommand.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (container != null)
            {
                this.selectedObjectViewModel = container.Resolve<ISelectedObjectViewModel>();
                this.aboutBoxLauncher = container.Resolve<IAboutBoxLauncher>();
                this.recentProjectManager = container.Resolve<IRecentProjectManager>();
            }

            // The title is set before the language handler is attached so the first value exists
            // even if no language change ever fires.
            this.SetWelcomePageTitle();

            // Refresh page Title while language change. That will refresh other resource as well
            LocalizeDictionary.Instance.PropertyChanged += this.ApplicationLanguageChanges;
            // Order matters only in that each loader replaces or refills its own collection; none
            // depends on another.
            this.LoadRecentProjectList();
            this.LoadFeaturedVideos();
            this.LoadHelpLinks();
            this.LoadProductDescription();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the about box command.
        /// </summary>
        /// <value>
        /// The about box command.
        /// </value>
        public DelegateCommand<object> AboutBoxCommand
        {
            get
            {
                // Throws NullReferenceException when the container was not found, because
                // aboutBoxLauncher was never resolved.
                return this.aboutBoxLauncher.AboutBoxCommand;
            }
        }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        /// <value>
        /// The name of the application.
        /// </value>
        public string ApplicationName
        {
            get
            {
                return ConfigurationManager.AppSettings["InstalledAppName"];
            }
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        public string ApplicationVersion
        {
            get
            {
                return ConfigurationManager.AppSettings["DisplayAppVersion"];
            }
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>
        /// The name of the company.
        /// </value>
        public string CompanyName
        {
            get
            {
                return ConfigurationManager.AppSettings["CompanyName"];
            }
        }

        /// <summary>
        /// Gets the create project command.
        /// </summary>
        /// <value>
        /// The create project command.
        /// </value>
        public DelegateCommand CreateProjectCommand
        {
            get
            {
                // Shares the toolbar's command instance, so enable state and behaviour follow the
                // toolbar.
                return this.projectToolBarViewModel.CreateProjectCommand;
            }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                this.displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the FeaturedVideo List.
        /// </summary>
        /// <value>
        /// The featured video list.
        /// </value>
        public ObservableCollection<WelcomePageLink> FeaturedVideos
        {
            get
            {
                return this.featuredVideos;
            }

            set
            {
                this.featuredVideos = value;
            }
        }

        /// <summary>
        /// Gets or sets the helpLinks List.
        /// </summary>
        /// <value>
        /// The help link list.
        /// </value>
        public ObservableCollection<WelcomePageLink> HelpLinks
        {
            get
            {
                return this.helpLinks;
            }

            set
            {
                this.helpLinks = value;
            }
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string Id
        {
            [CoverageExcludeAttribute]
            get
            {
                return LocExtension.GetLocalizedValue<string>(Localization.WelcomePageID);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                // Always reports selected; only the setter has an effect.
                return true;
            }

            set
            {
                // Selecting this page clears the property inspector so it shows nothing from a
                // previously selected object.
                if (value)
                {
                    if (this.selectedObjectViewModel != null)
                    {
                        this.selectedObjectViewModel.SelectedObjectModels = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the open project folder command.
        /// </summary>
        /// <value>
        /// The open project folder command.
        /// </value>
        public DelegateCommand<object> OpenContainingFolderCommand { get; private set; }

        /// <summary>
        /// Gets the open link command.
        /// </summary>
        /// <value>
        /// The open link command.
        /// </value>
        public DelegateCommand<object> OpenLinkCommand { get; private set; }

        /// <summary>
        /// Gets the open project command.
        /// </summary>
        /// <value>
        /// The open project command.
        /// </value>
        public DelegateCommand OpenProjectCommand
        {
            get
            {
                return this.projectToolBarViewModel.OpenProjectCommand;
            }
        }

        /// <summary>
        /// Gets the open project from path command.
        /// </summary>
        /// <value>
        /// The open project from path command.
        /// </value>
        public DelegateCommand<object> OpenProjectFromPathCommand { get; private set; }

        /// <summary>
        /// Gets the pin remove pin project command.
        /// </summary>
        /// <value>
        /// The pin remove pin project command.
        /// </value>
        public DelegateCommand<object> PinRemovePinProjectCommand { get; private set; }

        /// <summary>
        /// Gets ProductDescription
        /// </summary>
        public string ProductDescription
        {
            get
            {
                return this._productDescription;
            }

            set
            {
                this._productDescription = value;
                this.OnPropertyChanged("ProductDescription");
            }
        }

        /// <summary>
        /// Gets or sets the recent project list.
        /// </summary>
        /// <value>
        /// The recent project list.
        /// </value>
        public ObservableCollection<WelcomePageRecentProjectInfo> RecentProjectsList
        {
            get
            {
                return this.recentProjectsList;
            }

            set
            {
                this.recentProjectsList = value;
            }
        }

        /// <summary>
        /// Gets the remove project from list command.
        /// </summary>
        /// <value>
        /// The remove project from list command.
        /// </value>
        public DelegateCommand<object> RemoveProjectFromListCommand { get; private set; }

        /// <summary>
        /// Executes tasks that need to occur directly before an instance is disposed
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // The language handler is removed here because LocalizeDictionary.Instance is a
            // singleton that would otherwise keep this view model alive.
            GC.SuppressFinalize(this);

            LocalizeDictionary.Instance.PropertyChanged -= this.ApplicationLanguageChanges;
        }

        /// <summary>
        /// Gets the toolbox view models.
        /// </summary>
        /// <returns>Colleciton of toolbox view models for this screen.</returns>
        public IList<object> GetToolboxViewModels()
        {
            // This screen has no toolbox; callers receive null, not an empty list.
            return null;
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Indicator of managed or unmanaged resource.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Changes in application language
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arg</param>
        [CoverageExcludeAttribute]
        private void ApplicationLanguageChanges(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Titles and descriptions are reloaded, while the link collections are kept and only
            // asked to refresh their localized text, so bindings to the collections stay intact.
            this.SetWelcomePageTitle();
            this.LoadProductDescription();

            if (this.FeaturedVideos != null)
            {
                this.FeaturedVideos.ForEach(x => x.RefreshDescription());
            }

            if (this.HelpLinks == null)
            {
                return;
            }

            this.HelpLinks.ForEach(x => x.RefreshDescription());
        }

        /// <summary>
        /// To get the desired url from com.config file
        /// </summary>
        /// <param name="urlFromConfig">url from config file</param>
        /// <returns>url</returns>
        [CoverageExcludeAttribute]
        private string GetURL(string urlFromConfig)
        {
            string urlValue = string.Empty;
            string language = LocalizeDictionary.Instance.Culture.Name;
            // Only the en-US culture is shortened to its two-letter form: "en-US" gives "en",
            // while "de-DE" is passed whole.
            if (language.Contains("en-US"))
            {
                language = language.Substring(0, 2);
            }

            if (!string.IsNullOrEmpty(urlFromConfig))
            {
                string url = string.Empty;
                // Only URLs starting with "http:" are used as given; anything else, including
                // "https:" addresses, is treated as a path relative to the application folder.
                if (urlFromConfig.StartsWith("http:", StringComparison.OrdinalIgnoreCase))
                {
                    url = urlFromConfig;
                }
                else
                {
                    url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, urlFromConfig);
                }

                // The configured value is a format string whose {0} receives the language, e.g.
                // "help/{0}/index.htm" with culture en-US becomes "<base>\help/en/index.htm". A
                // stray brace in config makes string.Format throw.
                urlValue = string.Format(CultureInfo.InvariantCulture, url, language);
            }

            return urlValue;
        }

        /// <summary>
        /// Load Featured Videos
        /// </summary>
        [CoverageExcludeAttribute]
        private void LoadFeaturedVideos()
        {
            this.FeaturedVideos = new ObservableCollection<WelcomePageLink>();

            NameValueCollection featuredVideoUrlSection = (NameValueCollection)ConfigurationManager.GetSection("FeaturedVideosUrl");
            NameValueCollection featuredVideoDescripTionSection = (NameValueCollection)ConfigurationManager.GetSection("FeaturedVideosDescription");
            // Videos load only when both sections have the same number of entries, since URL and
            // description are paired by index. A missing description section with a present URL
            // section throws NullReferenceException.
            if (featuredVideoUrlSection != null && featuredVideoUrlSection.Count > 0 && featuredVideoDescripTionSection.Count == featuredVideoUrlSection.Count)
            {
                for (int index = 0; index < featuredVideoUrlSection.Count; index++)
                {
                    WelcomePageLink webLinkInfo = new WelcomePageLink();
                    webLinkInfo.LinkDescriptionKey = featuredVideoDescripTionSection[index];
                    webLinkInfo.LinkUrl = featuredVideoUrlSection[index];
                    // The thumbnail is chosen by position, so the first configured video uses
                    // 0.gif, the second 1.gif, and so on; reordering the config reorders the
                    // images.
                    webLinkInfo.LinkImagePath = "pack://application:,,,/Bellero.Themes;component/Images/ProductVideoImage/" + index + ".gif";
                    this.FeaturedVideos.Add(webLinkInfo);
                }
            }
        }

        /// <summary>
        /// Load Help Links
        /// </summary>
        [CoverageExcludeAttribute]
        private void LoadHelpLinks()
        {
            this.HelpLinks = new ObservableCollection<WelcomePageLink>();

            NameValueCollection helpLinksUrlSection = (NameValueCollection)ConfigurationManager.GetSection("HelpURL");
            NameValueCollection helpLinksDescripTionSection = (NameValueCollection)ConfigurationManager.GetSection("HelpURLDescription");
            // Same pairing rule as the featured videos: entries are matched by index and skipped
            // entirely when the counts differ.
            if (helpLinksUrlSection != null && helpLinksUrlSection.Count > 0 && helpLinksDescripTionSection.Count == helpLinksUrlSection.Count)
            {
                for (int index = 0; index < helpLinksUrlSection.Count; index++)
                {
                    WelcomePageLink webLinkInfo = new WelcomePageLink();
                    webLinkInfo.LinkDescriptionKey = helpLinksDescripTionSection[index];
                    webLinkInfo.LinkUrl = helpLinksUrlSection[index];
                    this.HelpLinks.Add(webLinkInfo);
                }
            }
        }

        /// <summary>
        /// To Load Product Definition
        /// </summary>
        [CoverageExcludeAttribute]
        private void LoadProductDescription()
        {
            string currentA = ConfigurationManager.AppSettings["AppName"];
            // Spaces are removed so the app name can form a resource key, e.g. "My Tool" gives key
            // suffix "MyTool". A missing AppName setting throws NullReferenceException here.
            currentA = currentA.Replace(" ", string.Empty);
            string localize = Localization.ProjectLocalizationAssembly + "PRODUCT_DESCRIPTION_PARAGRAPH2_" + currentA;
            var productDescription = LocExtension.GetLocalizedValue<string>(localize);
            this.ProductDescription = productDescription;
        }

        /// <summary>
        /// To Load the recent project list.
        /// </summary>
        private void LoadRecentProjectList()
        {
            if (this.RecentProjectsList == null)
            {
                this.RecentProjectsList = new ObservableCollection<WelcomePageRecentProjectInfo>();
            }
            else
            {
                // Existing rows are cleaned up before clearing so they release what they hold; the
                // same collection instance is refilled so the view's binding keeps working.
                this.RecentProjectsList.ForEach(x => x.CleanUp());
                this.RecentProjectsList.Clear();
            }

            // Null when the manager was not resolved; the list then stays empty.
            List<Models.RecentProjectInfo> projectList = this.recentProjectManager?.GetRecentProjectList();
            if (projectList != null)
            {
                foreach (var currentP in projectList)
                {
                    // Each row gets this view model as CommandSource so its buttons can reach the
                    // commands above.
                    this.RecentProjectsList.Add(new WelcomePageRecentProjectInfo() { RecentProjectInfo = currentP, CommandSource = this });
                }
            }
        }

        /// <summary>
        /// Called when a property value is changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called when [recent accessed project changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnRecentAccessedProjectChanged(object sender, EventArgs e)
        {
            // Raised by the toolbar whenever the recent list changes, including after a remove
            // requested from this page.
            this.LoadRecentProjectList();
        }

        /// <summary>
        /// Open project containing folder.
        /// </summary>
        /// <param name="openProjectInfo">The open project information.</param>
        private void OpenContainingFolder(object openProjectInfo)
        {
            WelcomePageRecentProjectInfo openProject = openProjectInfo as WelcomePageRecentProjectInfo;
            // Explorer is only launched for a project file that still exists; stale entries are
            // ignored silently.
            if (openProject != null && openProject.RecentProjectInfo != null &&
                !string.IsNullOrEmpty(openProject.RecentProjectInfo.ProjectLocation) &&
                File.Exists(openProject.RecentProjectInfo.ProjectLocation))
            {
                try
                {
                    // "/select," makes Explorer open the containing folder with the file
                    // highlighted; the path is quoted so spaces in it survive.
                    string param = "/select, \"" + openProject.RecentProjectInfo.ProjectLocation + "\"";
                    Process.Start("explorer", param);
                }
                catch (Exception ex)
                {
                    Bellero.Logging.Services.LogService.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Open URL link.
        /// </summary>
        /// <param name="featuredVideo">featuredVideo to open</param>
        [CoverageExcludeAttribute]
        private void OpenLink(object featuredVideo)
        {
            WelcomePageLink webLinkInfo = featuredVideo as WelcomePageLink;
            string url = string.Empty;

            if (webLinkInfo != null)
            {
                url = this.GetURL(webLinkInfo.LinkUrl);

                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        // Failures to open the link are swallowed with no log, unlike the folder
                        // command.
                        Process.Start(url);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Open the recent project.
        /// </summary>
        /// <param name="openProjectInfo">The open project information.</param>
        private void OpenRecentProject(object openProjectInfo)
        {
            WelcomePageRecentProjectInfo openProject = openProjectInfo as WelcomePageRecentProjectInfo;
            if (openProject != null && openProject.RecentProjectInfo != null &&
                this.projectToolBarViewModel != null && this.projectToolBarViewModel.OpenProjectFromRecentListCommand != null)
            {
                this.projectToolBarViewModel.OpenProjectFromRecentListCommand.Execute(openProject.RecentProjectInfo);
            }
        }

        /// <summary>
        /// Pin off recent project.
        /// </summary>
        /// <param name="openProjectInfo">The open project information.</param>
        private void PinRemovePinRecentProject(object openProjectInfo)
        {
            WelcomePageRecentProjectInfo removeProjectInfo = openProjectInfo as WelcomePageRecentProjectInfo;
            if (removeProjectInfo != null)
            {
                // The pin flag is toggled on the shared RecentProjectInfo, then the whole list is
                // saved; a null parameter still triggers a save.
                removeProjectInfo.RecentProjectInfo.IsPinned = !removeProjectInfo.RecentProjectInfo.IsPinned;
            }

            this.recentProjectManager?.SaveRecentProjectList();
        }

        /// <summary>
        /// Remove recent project from list.
        /// </summary>
        /// <param name="openProjectInfo">The open project information.</param>
        private void RemoveRecentProject(object openProjectInfo)
        {
            WelcomePageRecentProjectInfo removeProjectInfo = openProjectInfo as WelcomePageRecentProjectInfo;
            // The row is only cleaned up here; the list itself is rebuilt when the toolbar raises
            // its recent-project event.
            if (removeProjectInfo != null && this.RecentProjectsList != null && this.RecentProjectsList.Contains(removeProjectInfo))
            {
                removeProjectInfo.CleanUp();
                this.projectToolBarViewModel?.RemoveFromRecentList(removeProjectInfo.RecentProjectInfo.ProjectLocation);
            }
        }

        /// <summary>
        /// Sets the welcome page title.
        /// </summary>
        private void SetWelcomePageTitle()
        {
            // Falls back to a fixed English title when the resource lookup yields null.
            this.DisplayName = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.WelcomePageTitle) ?? "Welcome Page";

            this.OnPropertyChanged("DisplayName");
        }
    }
}
