namespace Bellero.Modules.CrossReference.ViewModels
{
	public class ArrayIndirectModel : ReplaceModel
	{
		public ArrayIndirectModel(string name) : base(name) { }

		/// <summary>
		/// Shows the raw name without localization.
		/// </summary>
		public override string DisplayText
		{
			get { return Name; }
		}

		private bool _isChecked;

		/// <summary>
		/// Whether this entry is the chosen array-indirect text; CrossReferenceModel keeps one checked.
		/// </summary>
		public bool IsChecked
		{
			get { return _isChecked; }
			set { SetProperty(ref _isChecked, value); }
		}
	}
}
