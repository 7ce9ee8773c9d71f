/*
 * Holds one welcome-page link: a description key, image path and target URL.
 */
using Bellero.Core;

namespace Bellero.Main.ViewModels
{
	public class WelcomePageLink : BindableBase
	{
		public string LinkDescriptionKey { get; set; }

		public string LinkImagePath { get; set; }

		public string LinkUrl { get; set; }
	}
}
