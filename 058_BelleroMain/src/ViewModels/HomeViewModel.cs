/*
 * Describes the home entry of the start page, ordered first with 0. It offers a featured video
 * list built on the first read and then cached, and a product description key derived from the
 * AppName app setting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.Main.Views;

namespace Bellero.Main.ViewModels
{
    public class HomeViewModel: IStartPageItem
    {
        public IList<WelcomePageLink> FeaturedVideos => _featuredVideos ?? (_featuredVideos = GetFeaturedVideos());

        private IList<WelcomePageLink> _featuredVideos;

        public string NameKey => "MENU_HOME_LABEL";

        public string DescriptionKey => "MENU_HOME_ITEM_TOOLTIP";

        public string ResourceAssembly => "Bellero.Project.Localization";

        public object Icon => "home";

        public Type ViewType => typeof(HomeView);

        public string ViewKey => null;

        public int Order => 0;

        /// <summary>
        /// Not cached, so the setting is read again on every access.
        /// </summary>
        public string ProductDescriptionKey => GetProductDescriptionKey();

        private static string GetProductDescriptionKey()
        {
            // If AppName is not configured this is null, and the Replace call below throws.
            string appname = ConfigurationManager.AppSettings["AppName"];
            // Spaces are removed, so a setting of "A B" yields the key
            // PRODUCT_DESCRIPTION_PARAGRAPH2_AB.
            appname = appname.Replace(" ", string.Empty);
            return $"PRODUCT_DESCRIPTION_PARAGRAPH2_{appname}";
        }

        private static IList<WelcomePageLink> GetFeaturedVideos()
        {
            return
                StartPageHelper.EnumerateNameAndDescriptionFromConfig("FeaturedVideosUrl", "FeaturedVideosDescription").
                    Select((v, i) =>
                           new WelcomePageLink()
                                    {
                                        LinkUrl = v.Item1,
                                        LinkDescriptionKey = v.Item2,
                                        LinkImagePath =
                                            $"pack://application:,,,/Bellero.Themes;component/Images/ProductVideoImage/{i}.gif"
                                    }).ToList();
        }
    }
}
