/*
 * Contract for dropping an object, with a separate check whether dropping is allowed.
 */
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.Interfaces.ViewModels
{
	public interface IDropSource
	{
		void DropObject();
		bool CheckDropAllowed();
	}
}
