/*
 * Describes the help entry of the start page: localization keys, an icon name, the view type and
 * an order value of 2, plus a list of help links read from configuration. The links are built on
 * the first read of HelpFiles and cached in _helpFiles, so later reads return the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.Main.Views;

namespace Bellero.Main.ViewModels
{
    public class HelpViewModel: IStartPageItem
    {
        public string NameKey => "MNU_HELP_LABEL";

        public string DescriptionKey => "HELP_PROJECT_ITEM_TOOLTIP";

        public string ResourceAssembly => "Bellero.Project.Localization";

        public object Icon => "help";

        public IList<WelcomePageLink> HelpFiles => _helpFiles ?? (_helpFiles = GetHelpLinks());
        private IList<WelcomePageLink> _helpFiles;

        public Type ViewType => typeof(HelpView);

        public string ViewKey => null;

        public int Order => Two;

        private static IList<WelcomePageLink> GetHelpLinks()
        {
            // Each name/description pair from StartPageHelper becomes one link, with Item1 as the
            // URL and Item2 as the description key.
            return 
                StartPageHelper.EnumerateNameAndDescriptionFromConfig("HelpURL", "HelpURLDescription").Select(
                    v =>
                    new WelcomePageLink()
                                {
                                    LinkUrl = v.Item1,
                                    LinkDescriptionKey = v.Item2
                                }).ToList();
        }

        private const int Two = 2;
    }
}
