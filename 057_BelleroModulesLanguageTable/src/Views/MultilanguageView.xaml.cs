using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.LanguageTable.Views
{
	/// <summary>
	/// Interaction logic for MultilanguageView.xaml
	/// </summary>
	public partial class MultilanguageView : UserControl, IView
	{
		/// <summary>
		/// IView lets Prism treat this control as a view so a view model can be attached to it.
		/// </summary>
		public MultilanguageView ()
		{
			InitializeComponent ();
		}
	}
}
