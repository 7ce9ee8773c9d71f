/*
 * Contract for compound-object contents that arrange themselves and expose a WPF Visual.
 */
using BRASANO.MiviTia.ViewModels;
using System.Windows.Media;

namespace BRASANO.MiviTia.Interfaces.ViewModels
{
	public interface ICompoundObjectContentsViewModel
    {
        void Arrange();
		Visual GetVisual();
    }
}
