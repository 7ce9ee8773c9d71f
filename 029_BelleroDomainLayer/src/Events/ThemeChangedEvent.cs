using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event for the Theme changing.
    /// </summary>
    public class ThemeChangedEvent : IEventSubscribeBase
    {
        /// <summary>
        /// The theme is set only here, so each instance keeps one theme.
        /// </summary>
        public ThemeChangedEvent(ITheme theme)
        {
            this.Theme = theme;
        }

        /// <summary>
        /// Private setter: the theme stays as set by the constructor.
        /// </summary>
        public ITheme Theme { get; private set; }
    }
}
