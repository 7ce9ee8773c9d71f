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
	}
}
