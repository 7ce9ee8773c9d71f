/*
 * Holds the texts for a dialog's yes and no buttons.
 */
namespace Bellero.Infrastructure.Interfaces.Services
{
    public class DialogButtonTexts
    {
        public string NoButtonText { get; set; }

        public string YesButtonText { get; set; }
    }
}
