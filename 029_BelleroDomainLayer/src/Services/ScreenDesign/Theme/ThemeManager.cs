/*
 * Holds the available themes and the current selection, saves the selection by name and restores
 * it. The constructor loads the themes from the access service and selects the first one, so that
 * list must not be empty. Each change of SelectedTheme to a different instance publishes a
 * ThemeChangedEvent and clears the default property store. GetSaveDictionary and InitializeData
 * form the save/load pair, using the nested shape Theme → Name.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Events;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.DomainLayer.Services.ScreenDesign.Theme
{
    internal sealed class ThemeManager :  IThemeManager, IDictionarySerializer
    {
        private ITheme _theme;


        private readonly IThemeAccessService service;
        readonly IEventPublisher themeEventPublisher;

        private ObservableCollection<ITheme> themes;
       

        public ThemeManager(IThemeAccessService accessor, IEventPublisher eventPublisher)
        {
            service = accessor;
            themes = service.GetThemes();
            // The publisher is assigned before the first selection because setting SelectedTheme
            // publishes an event through it.
            themeEventPublisher = eventPublisher;
            this.SelectedTheme = this.Themes.First();
        }

        public ITheme SelectedTheme
        {
            get => _theme;
            set
            {
                ITheme oldItem = _theme;
                _theme = value;
                // This is a reference comparison: assigning the same instance again writes the
                // field but publishes nothing and keeps the default store.
                if (oldItem != value)
                {
                    this.themeEventPublisher.Publish(new ThemeChangedEvent(value));
                    DefaultPropertyStore.GetInstance().ClearDefaultStore();
                }
            }
        }


        public ObservableCollection<ITheme> Themes => this.themes;

        public IDictionary<string, object> GetSaveDictionary()
        {
            // For a selected theme named Blue this yields { "Theme": { "Name": "Blue" } }, which
            // InitializeData reads back.
            return new Dictionary<string, object>()
            {
                {
                    "Theme", new Dictionary<string, object>() {{"Name", SelectedTheme.Name}}
                }
            };
        }

        public void InitializeData(IList<object> data)
        {
            if (data != null)
            {
                // Only the first dictionary that contains a Theme key is used; without one, the
                // selection stays as it is.
                var config = data.OfType<IDictionary<string, object>>()
                    .FirstOrDefault(x => x.ContainsKey("Theme"));
                if (config == null)
                {
                    return;
                }

                // This takes the first dictionary-valued entry of that config, not necessarily the
                // Theme entry itself.
                var theme = config.Values.OfType<IDictionary<string, object>>().FirstOrDefault();
                if (theme == null)
                {
                    return;
                }

                if (theme.ContainsKey("Name"))
                {
                    // An unknown name falls back to the first theme rather than keeping the
                    // current selection.
                    var transitionType = Themes.FirstOrDefault(x => x.Name == (string)theme["Name"]);
                    this.SelectedTheme = transitionType == null ? Themes.First() : transitionType;
                }
            }
        }

        public void Refresh()
        {
            foreach (var theme in Themes)
            {
                // The resource key is the localization assembly prefix plus the theme name; when
                // no localized text is found, the raw name is shown.
                theme.ThemeDisplayName = LocExtension.GetLocalizedValue<string>(
                                             Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + theme.Name, null, null)
                                         ?? theme.Name;
            }
        }
    }
}
