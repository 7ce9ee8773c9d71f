/*
 * Runs a cross-reference search dialog. It starts with three search tab view models, reports
 * whether any of them is searching, and on Jump copies the selected tab's result into a
 * CrossReferenceNotification before ending the interaction. It also keeps two id-keyed caches of
 * screen models taken from the screen service, one for contents and one for navigation screens.
 * GetScreen fills these caches on demand through GetContent and GetNavigationScreen. Event
 * subscriptions keep the caches in step: closing a project disposes every cached model and clears
 * all tab results, and a screen id change disposes that one entry. Services are resolved lazily
 * from a Unity container stored as an application resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Notification;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference
{
    /// <summary>
    ///     CrossReferenceViewModel Class.
    /// </summary>
    public sealed class CrossReferenceViewModel : BindableBase, IInteractionRequestAware
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Content models loaded by GetContent, keyed by id. Entries are disposed when removed, and
        /// on project close the dictionary is replaced with a new instance rather than cleared.
        /// </summary>
        public IDictionary<int, IScreenModel> LoadedContents;
        /// <summary>
        /// Navigation screen models loaded by GetNavigationScreen, keyed by id only. Screen, Form,
        /// Popup, ExtraScreen and ScreenResoulution items therefore share one slot per id.
        /// </summary>
        public IDictionary<int, IScreenModel> LoadedNavigationScreens;
        /// <summary>
        /// Updated by the SelectedThemeChangedEvent subscription in the constructor.
        /// </summary>
        public ITheme SelectedTheme;
        /// <summary>
        /// Resolved on first read of ExternalAccessor and kept once non-null.
        /// </summary>
        private ITargetService externalAccessor;
        private INotification notification;
        private IScreenService screenAccessor;
        /// <summary>
        /// Stays null until the view sets SelectedTab; CanJump returns false while it is null.
        /// </summary>
        private ICrossReferenceViewModel selectedTabItem;

        /// <summary>
        ///     Initialize the CrossReferenceViewModel.
        /// </summary>
        /// <param name="eventAggregator"></param>
        public CrossReferenceViewModel(IEventAggregator eventAggregator)
        {
            LoadedNavigationScreens = new Dictionary<int, IScreenModel>();
            LoadedContents = new Dictionary<int, IScreenModel>();

            selectedTabItem = null;
            JumpCommand = new DelegateCommand<object>(Jump, CanJump);
            CloseCommand = new DelegateCommand<object>(Close);
            // A new SearchProgressViewModel starts with zero, false and null fields. Its Reset
            // sets Maximum to 100 and Status to an empty string.
            Progress = new SearchProgressViewModel();
            // Each tab receives this instance and the aggregator. CancelSearch and ClearResult
            // visit the tabs in the order listed here.
            ReferenceViewModels = new ObservableCollection<ICrossReferenceViewModel>
                                  {
                                      new VariableSearchViewModel(this, eventAggregator),
                                      new LanguageTableSearchViewModel(this, eventAggregator),
                                      new BindingErrorSearchViewModel(this, eventAggregator)
                                  };

            // The tabs above get the constructor parameter directly. The subscriptions below go
            // through the EventAggregator property, so they must come after this assignment or
            // that property would still return null.
            this.eventAggregator = eventAggregator;

            // 다른 프로젝트 오픈시 로드 내용 초기화
            EventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e =>
            {
                // Disposes and replaces both caches, then empties every tab's results. A later
                // search then loads screens again instead of reusing models from the closed
                // project.
                DisposeAllLoadedScreens();
                ClearResult();
            });

            // 이름 변경시 로드 목록에서 제거
            EventAggregator.GetEvent<ScreenIDChangedEvent>().Subscribe(e => DisposeLoadedScreen(e.Item1, e.Item2));

            // 테마 변경 대응
            EventAggregator.GetEvent<SelectedThemeChangedEvent>().Subscribe(e => { SelectedTheme = e; });
        }

        /// <summary>
        ///     Gets the close command.
        /// </summary>
        /// <value>
        ///     The close command.
        /// </value>
        public DelegateCommand<object> CloseCommand { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is searching.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is searching; otherwise, <c>false</c>.
        /// </value>
        public bool IsSearching
        {
            // Computed on each read and raises no change notification. It is true when at least
            // one tab is searching and false for an empty collection.
            get { return ReferenceViewModels.Any(x => x.IsSearching); }
        }

        /// <summary>
        ///     Gets the jump command.
        /// </summary>
        /// <value>
        ///     The jump command.
        /// </value>
        public DelegateCommand<object> JumpCommand { get; private set; }

        /// <summary>
        ///     Gets the progress.
        /// </summary>
        /// <value>
        ///     The progress.
        /// </value>
        public SearchProgressViewModel Progress { get; private set; }

        /// <summary>
        ///     Gets the reference view models.
        /// </summary>
        /// <value>
        ///     The reference view models.
        /// </value>
        public ObservableCollection<ICrossReferenceViewModel> ReferenceViewModels { get; private set; }

        /// <summary>
        /// The plain setter raises no PropertyChanged. The only thing that reads it here is
        /// CanJump.
        /// </summary>
        public ICrossReferenceViewModel SelectedTab
        {
            get { return selectedTabItem; }
            set { selectedTabItem = value; }
        }

        private IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
        }

        /// <summary>
        ///     Gets the external accessor.
        /// </summary>
        /// <value>
        ///     The external accessor.
        /// </value>
        public ITargetService ExternalAccessor
        {
            get
            {
                // If the "IocContainer" resource is missing or is not a Unity container, null is
                // returned and the lookup is tried again on the next read.
                if (externalAccessor == null)
                {
                    var iocContainer =
                        ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    if (iocContainer != null)
                    {
                        externalAccessor = iocContainer.Resolve<ITargetService>();
                    }
                }

                return externalAccessor;
            }
        }

        /// <summary>
        /// Same lazy lookup as ExternalAccessor. GetContent and GetNavigationScreen return null
        /// while it yields null.
        /// </summary>
        private IScreenService ScreenAccessor
        {
            get
            {
                if (screenAccessor == null)
                {
                    var iocContainer =
                        ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    if (iocContainer != null)
                    {
                        screenAccessor = iocContainer.Resolve<IScreenService>();
                    }
                }

                return screenAccessor;
            }
        }

        /// <summary>
        /// Set by the interaction request host; invoking it ends the dialog. Jump and Close both
        /// finish through it.
        /// </summary>
        public Action FinishInteraction { get; set; }

        /// <summary>
        ///     Get or Set Notification
        /// </summary>
        public INotification Notification
        {
            // Jump fills this only when it is a CrossReferenceNotification. Any other notification
            // is left unchanged, but the interaction still ends.
            get { return notification; }
            set { notification = value; }
        }

        /// <summary>
        ///     Cancels the search.
        /// </summary>
        public void CancelSearch()
        {
            // Only forwards cancellation to each tab; Progress is not reset here.
            foreach (ICrossReferenceViewModel referenceViewModel in ReferenceViewModels)
            {
                referenceViewModel.CancelSearch();
            }
        }

        /// <summary>
        ///     Determines whether this instance can jump to the specified arg.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>
        ///     <c>true</c> if this instance can jump to the specified arg; otherwise, <c>false</c>.
        /// </returns>
        public bool CanJump(object arg)
        {
            if (SelectedTab == null)
            {
                return false;
            }

            // Jump is allowed only when the selected tab currently has a JumpTo item to navigate
            // to.
            return SelectedTab.JumpTo != null;
        }

        /// <summary>
        /// Removes one cached model so the next GetScreen call loads it again. For example,
        /// ("Popup", id 5) disposes LoadedNavigationScreens[5] and deletes the key.
        /// </summary>
        public void DisposeLoadedScreen(int id, string type)
        {
            // Types outside both groups, including Invalid, fall through the switch and nothing is
            // disposed; ids that are not cached also return without action.
            switch (type.Parse())
            {
                case ScreenDesignItemType.Content:
                case ScreenDesignItemType.SubContent:
                    if (!LoadedContents.ContainsKey(id))
                    {
                        return;
                    }

                    LoadedContents[id].Dispose();
                    LoadedContents.Remove(id);
                    break;
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.Form:
                case ScreenDesignItemType.Popup:
                case ScreenDesignItemType.ExtraScreen:
                case ScreenDesignItemType.ScreenResoulution:
                    if (!LoadedNavigationScreens.ContainsKey(id))
                    {
                        return;
                    }

                    LoadedNavigationScreens[id].Dispose();
                    LoadedNavigationScreens.Remove(id);
                    break;
            }
        }

        /// <summary>
        /// Flattens only the direct children of each given property; the given properties
        /// themselves are never included. It keeps the bindable children that are data bound and
        /// materializes them into a list. For example, children [a bound, b unbound] and [c bound]
        /// yield [a, c].
        /// </summary>
        public IEnumerable<IProperty> GetBindingProperties(IEnumerable<IProperty> properties)
        {
            return
                properties.SelectMany(p => p.Children)
                    .OfType<IBindableProperty>()
                    .Where(p => p.IsDataBound)
                    .ToList<IProperty>();
        }

        public IScreenModel GetScreen(int id, string type)
        {
            // Rebuilt on every call. Content and SubContent go to GetContent, and the five
            // navigation kinds go to GetNavigationScreen. For example, GetScreen(7, "Form") calls
            // GetNavigationScreen(7).
            var map = new Dictionary<ScreenDesignItemType, Func<int, IScreenModel>>
                      {
                          {ScreenDesignItemType.Content, GetContent},
                          {ScreenDesignItemType.SubContent, GetContent},
                          {ScreenDesignItemType.Screen, GetNavigationScreen},
                          {ScreenDesignItemType.ScreenResoulution, GetNavigationScreen},
                          {ScreenDesignItemType.Popup, GetNavigationScreen},
                          {ScreenDesignItemType.Form, GetNavigationScreen},
                          {ScreenDesignItemType.ExtraScreen, GetNavigationScreen},
                          {ScreenDesignItemType.Invalid, b => null}
                      };

            // A type that parses to a value missing from the map throws KeyNotFoundException;
            // Invalid maps to null instead.
            return map[type.Parse()](id);
        }

        /// <summary>
        ///     Jumps the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void Jump(object obj)
        {
            // The item chosen in the selected tab. Its panel id, target name, position and type
            // are copied into the notification.
            ReferenceItemViewModel item = SelectedTab.JumpTo;
            if (Notification != null && item != null)
            {
                var notification = Notification as CrossReferenceNotification;
                if (notification != null)
                {
                    notification.PanelId = item.PanelId;
                    // Marks that the user picked a target; Close finishes without setting this.
                    notification.Confirmed = true;
                    if (item.TargetObject != null)
                    {
                        // TargetObjectName is left as it was when the item has no target object.
                        notification.TargetObjectName = item.TargetObject.Name;
                    }

                    notification.TargetPosition = item.TargetPosition;
                    // Only the exact type string "Screen" maps to ScreenTypes.Screen. Every other
                    // value, such as "Form" or "Content", becomes Popup.
                    notification.ScreenType = item.Type == "Screen" ? ScreenTypes.Screen : ScreenTypes.Popup;
                }
            }

            // Ends the interaction whether or not the notification was filled.
            if (FinishInteraction != null)
            {
                FinishInteraction();
            }
        }

        private void ClearResult()
        {
            foreach (ICrossReferenceViewModel referenceViewModel in ReferenceViewModels)
            {
                referenceViewModel.Clear();
            }
        }

        /// <summary>
        ///     Closes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void Close(object obj)
        {
            FinishInteraction();
        }

        private void DisposeAllLoadedScreens()
        {
            // Each cached model is disposed, then the field gets a fresh dictionary instead of
            // being cleared in place.
            LoadedContents.ForEach(x => x.Value.Dispose());
            LoadedContents = new Dictionary<int, IScreenModel>();

            LoadedNavigationScreens.ForEach(x => x.Value.Dispose());
            LoadedNavigationScreens = new Dictionary<int, IScreenModel>();
        }

        private IScreenModel GetContent(int id)
        {
            IScreenService accessor = ScreenAccessor;
            if (accessor == null)
            {
                return null;
            }

            // When the service reports this content as already loaded, any cached copy is disposed
            // and removed. The element from the two-argument GetElement is then returned without
            // being cached.
            if (accessor.IsLoadedContent(id))
            {
                DisposeLoadedScreen(id, ScreenDesignItemType.Content.ToString());
                return accessor.GetElement(id, ScreenDesignItemType.Content) as IScreenModel;
            }

            if (LoadedContents.ContainsKey(id))
            {
                return LoadedContents[id];
            }

            // Otherwise the element comes from the three-argument GetElement overload. Its
            // OriginalSerializeData is cleared, and it is cached so later calls return the same
            // instance.
            IScreen targetScreen = accessor.GetElement(id, true, ScreenDesignItemType.Content);
            if (targetScreen == null)
            {
                return null;
            }
            targetScreen.OriginalSerializeData = null;
            LoadedContents[id] = targetScreen as IScreenModel;

            return targetScreen as IScreenModel;
        }

        private IScreenModel GetNavigationScreen(int id)
        {
            IScreenService accessor = ScreenAccessor;
            if (accessor == null)
            {
                return null;
            }

            if (accessor.IsLoadedNavigationScreen(id))
            {
                // Passes "Screen" so the entry is dropped from the navigation cache whatever kind
                // it actually is. All navigation kinds share that dictionary.
                DisposeLoadedScreen(id, ScreenDesignItemType.Screen.ToString());
                return accessor.GetElement(id, ScreenDesignItemType.Screen) as IScreenModel;
            }

            if (LoadedNavigationScreens.ContainsKey(id))
            {
                return LoadedNavigationScreens[id];
            }

            // Every navigation kind is requested as ScreenDesignItemType.Screen; only the id tells
            // entries apart.
            IScreen targetScreen = accessor.GetElement(id, true, ScreenDesignItemType.Screen);
            if (targetScreen == null)
            {
                return null;
            }
            targetScreen.OriginalSerializeData = null;
            LoadedNavigationScreens[id] = targetScreen as IScreenModel;

            return targetScreen as IScreenModel;
        }
    }
}
