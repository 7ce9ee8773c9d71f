/*
 * View model for the welcome page. The constructor resolves the about-box command, builds the
 * open-link command, and gathers start-page items once from every provider of the start-page
 * manager, ordered by Order. OpenLink resolves a link's URL, which may contain a culture
 * placeholder, and starts it as a process. Web URLs are started directly; relative paths are
 * resolved against the application base directory and opened only if the file exists. The page
 * reports no interest in model changes or objects.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Bellero.Main.ViewModels
{
	public class WelcomePageViewModel : DocumentViewModelBase
	{
		public WelcomePageViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
		{
			// If no IAboutBoxLauncher is registered, the command stays null.
			AboutBoxCommand = UiServiceProvider.Resolve<IAboutBoxLauncher>()?.AboutBoxCommand;
			OpenLinkCommand = new DelegateCommand(OpenLink);
			// Children is built once here and is not refreshed later.
			Children = PrepareItems();
			// Clears the global tools that apply to this page, so the welcome page offers none.
			ApplicableGlobalTools?.Clear();
		}

		/// <summary>
		/// Uses <see cref="IStartPageManager"/> to get and order <see cref="IStartPageItem"/>s used by the welcome page.
		/// </summary>
		private IList<IStartPageItem> PrepareItems()
		{
			// OrderBy is stable, so items with equal Order keep their provider order.
			return UiServiceProvider
				.Resolve<IStartPageManager>()
				.GetProviders()
				.SelectMany(p => p.GetStartPageItems())
				.OrderBy(sp => sp.Order)
				.ToList();
		}

		public string ApplicationName => ConfigurationManager.AppSettings["InstalledAppName"];

		public string ApplicationVersion => ConfigurationManager.AppSettings["DisplayAppVersion"];

		public override string DisplayName => LocalizeCommon("TAB_WELCOMEVIEWMODEL_TITLE");

		public ICommand AboutBoxCommand { get; }

		public ICommand OpenLinkCommand { get; }

		public IList<IStartPageItem> Children { get; }

		public static string CultureName
		{
			get
			{
				var culture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.Name;
				// Only en-US is shortened to its two-letter form: "en-US" becomes "en", while a
				// name such as "de-DE" is returned unchanged.
				if (culture.Contains("en-US"))
				{
					culture = culture.Substring(0, 2);
				}

				return culture;
			}
		}

		private static void OpenLink(object link)
		{
			if (!(link is WelcomePageLink wpLink))
			{
				return;
			}

			var url = GetUrl(wpLink.LinkUrl, out var isWebUrl);

			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			// Local paths must exist before they are started; web URLs are not checked.
			if (!isWebUrl && !File.Exists(url))
			{
				return;
			}

			// Any failure to start the process is swallowed, so clicking the link then does
			// nothing.
			try
			{
				Process.Start(url);
			}
			catch
			{
				/* ignore */
			}
		}

		private static string GetUrl(string urlFromConfig, out bool isWebUrl)
		{
			isWebUrl = false;

			if (string.IsNullOrEmpty(urlFromConfig))
			{
				return null;
			}

			// Only an http: or https: prefix marks a web URL, matched case-insensitively. Anything
			// else is treated as a path relative to the application folder.
			isWebUrl = urlFromConfig.StartsWith("http:", StringComparison.OrdinalIgnoreCase) ||
			          urlFromConfig.StartsWith("https:", StringComparison.OrdinalIgnoreCase);
			var url = isWebUrl ? urlFromConfig : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, urlFromConfig);
			// The culture name fills a {0} placeholder. For example, "docs/{0}/index.html" with
			// culture en-US becomes BaseDirectory + "docs/en/index.html".
			return string.Format(CultureInfo.InvariantCulture, url, CultureName);
		}

		private static string LocalizeCommon(string key)
		{
			// Falls back to the key itself when no localised text is found.
			return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", key) ?? key;
		}

		/// <summary>
		/// Returning false means model changes never require this view to update.
		/// </summary>
		public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
		{
			return false;
		}

		public override bool IsObjectHandled(PropertyObject currentObject)
		{
			return false;
		}
	}
}
