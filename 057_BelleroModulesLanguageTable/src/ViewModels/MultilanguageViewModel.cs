/*
 * Tracks the project's language regions and which one is selected, keeping the selection in step
 * with the language service's default region id. Project-created and project-closing events from
 * the event aggregator reload the list and switch ProjectLoaded on or off. Language service events
 * for added text refill the list, and events for removed regions fill an empty selection. Each
 * selection change is broadcast as SelectedLanguageChanged carrying the default region id, and a
 * non-null selection made through the public setter is also broadcast as ReferenceLanguageChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class MultilanguageViewModel : BindableBase
    {
        private IEventAggregator eventAggregator;

        private IEventSubscriptionToken langAddedToken;
        private IEventSubscriptionToken langRemovedToken;
        private bool projectLoaded;
        private ILanguageRegion selectedLanguage;

        /// <summary>
        /// Only the aggregator is null-checked, yet InitializeEvents reads
        /// LanguageService.EventHandler, so the language service must also be non-null here.
        /// </summary>
        public MultilanguageViewModel(IEventAggregator eventAggregator, ILanguageService languageService)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException();
            }

            this.eventAggregator = eventAggregator;
            projectLoaded = false;
            LanguageService = languageService;
            InitializeEvents();
        }

        /// <summary>
        /// The getter reads from the service on every access and returns -1 when there is no
        /// service. The setter passes the id to the service without keeping a local copy.
        /// </summary>
        public int DefaultLanguageTableId
        {
            get
            {
                if (LanguageService != null)
                {
                    return LanguageService.GetDefaultRegionId();
                }

                return -1;
            }

            set
            {
                LanguageService?.SetDefaultTableId(value);
            }
        }

        public IList<ILanguageRegion> LanguageList
        {
            get
            {
                return languageList;
            }

            set
            {
                this.languageList = value;
                OnPropertyChanged(nameof(LanguageList));
            }
        }

        public ILanguageService LanguageService { get; private set; }

        public bool ProjectLoaded
        {
            get
            {
                return projectLoaded;
            }

            set
            {
                SetProperty(ref projectLoaded, value);
            }
        }

        public ILanguageRegion SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }

            set
            {
                SetLanguage(value);
                // Clearing the selection with null still publishes SelectedLanguageChanged through
                // SetLanguage, but it skips ReferenceLanguageChanged.
                if (value != null)
                {
                    PublishLanguageChangedEventForSearch();
                }
            }
        }

        private IList<ILanguageRegion> languageList { get; set; }

        private void SetLanguage(ILanguageRegion value)
        {
            if (value != null)
            {
                // The service's default id is updated before the field changes and before the
                // event is published, so subscribers receive the new region's id.
                DefaultLanguageTableId = value.ID;
            }
            this.selectedLanguage = value;
            OnPropertyChanged("SelectedLanguage");

            PublishLanguageChangedEvent();
        }

        /// <summary>
        /// Each service subscription keeps its own token, and both are unsubscribed here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            var instance = this;
            // Tokens are set to null after unsubscribing, so a second Dispose call skips both
            // blocks.
            if (langAddedToken != null)
            {
                LanguageService.EventHandler.Unsubscribe(langAddedToken);
                langAddedToken.Dispose();
                langAddedToken = null;
            }
            if (langRemovedToken != null)
            {
                LanguageService.EventHandler.Unsubscribe(langRemovedToken);
                langRemovedToken.Dispose();
                langRemovedToken = null;
            }
            GC.SuppressFinalize(instance);
        }

        private void Dispose(bool disposing)
        {
        }

        private void InitializeEvents()
        {
            SubscribeProjectCreated();
            SubscribeProjectClosed();
            SubscribeToLanguageChange();
            SubscribeToLanguageRemoved();
        }

        private void PublishLanguageChangedEvent()
        {
            // The payload is read back from the service rather than from the selected region, so
            // with no service, subscribers receive -1.
            eventAggregator.GetEvent<SelectedLanguageChanged>()?.Publish(DefaultLanguageTableId);
        }

        private void PublishLanguageChangedEventForSearch()
        {
            eventAggregator.GetEvent<ReferenceLanguageChanged>()?.Publish(DefaultLanguageTableId);
        }

        /// <summary>
        /// Reloads the list and picks a region only when nothing is selected yet, choosing the one
        /// whose ID equals the service's default. With default id 3 it selects the region with ID
        /// 3. With no match, FirstOrDefault yields null, so the selection stays empty but the event
        /// still fires.
        /// </summary>
        private void SetLanguage()
        {
            LanguageList = LanguageService?.GetLanguageRegions();
            if (this.SelectedLanguage == null)
            {
                SetLanguage(LanguageList?.FirstOrDefault((x) => x.ID == LanguageService?.GetDefaultRegionId()));
            }
        }

        private void SubscribeProjectClosed()
        {
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe((args) =>
            {
                // Closing only clears the flag, and the list and the selection stay as they were.
                ProjectLoaded = false;
            });
        }

        private void SubscribeProjectCreated()
        {
            eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe((IApplicationEnvService args) =>
            {
                LanguageList = LanguageService?.GetLanguageRegions();
                if (this.SelectedLanguage == null)
                {
                    SetLanguage(LanguageList?.FirstOrDefault((x) => x.ID == LanguageService?.GetDefaultRegionId()));
                }

                ProjectLoaded = true;
            });
        }

        private void SubscribeToLanguageChange()
        {
            langAddedToken = LanguageService.EventHandler.Subscribe((Bellero.DomainLayer.Interface.EventHandlers.LanguageTextAddedEvent e) =>
            {
                SetLanguage();
            });
        }

        private void SubscribeToLanguageRemoved()
        {
            langRemovedToken = LanguageService.EventHandler.Subscribe((Bellero.DomainLayer.Interface.EventHandlers.LanguageRegionRemovedEvent args) =>
            {
                if (SelectedLanguage == null)
                {
                    // Uses the region carried by the removal event as the new selection, but only
                    // when nothing is selected.
                    SetLanguage(args.EventArgs);
                }
            });
        }
    }
}
