/*
 * A Prism view that can be shown as a dialog returning a nullable bool.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Interfaces.Variables
{
    public interface IDuplicateWizardView : IView
    {
        #region Methods

        bool? ShowDialog();

        #endregion Methods
    }
}
