/*
 * Plain mutable holder for a language string and a flag recording whether the user changed it,
 * with no validation or change notification.
 */
namespace Bellero.Infrastructure.Helpers
{
    public class ApplicationLanguageSettings
    {
        private string language;
        public string Language
        {
            get { return this.language; }
            set { this.language = value; }
        }

        private bool userChanged;
        public bool UserChanged
        {
            get { return this.userChanged; }
            set { this.userChanged = value; }
        }
    }
}
