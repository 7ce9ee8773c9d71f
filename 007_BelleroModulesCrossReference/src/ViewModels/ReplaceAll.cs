/*
 * A replace option whose display text is localized and read afresh on each access;
 * OnApplicaionLanguageChanged tells bindings to re-read it.
 */
using Bellero.Core.Localization;

namespace Bellero.Modules.CrossReference.ViewModels
{
	public class ReplaceAll : ReplaceModel
	{
		public ReplaceAll(string name) : base(name) { }

		public override string DisplayText
		{
			get { return LocalizationTextProvider.Default.GetLocalizedText("Bellero.CrossReference.Localization", "FullReplace"); }
		}

		public void OnApplicaionLanguageChanged()
		{
			OnPropertyChanged(nameof(DisplayText));
		}
	}
}
