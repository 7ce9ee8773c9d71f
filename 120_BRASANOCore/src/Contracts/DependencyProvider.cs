using System;

namespace BRASANO.Core.Contracts
{
    /// <summary>What the graphic objects of the screens in the editor read from it: the state they show.</summary>
    public static class DependencyProvider
    {
        private static int _currentState;

        /// <summary>Asks the open screens to draw their objects again.</summary>
        public static event EventHandler RequestInvalidate;

        /// <summary>The state (0 to 255) the objects show; a change asks the screens to draw it.</summary>
        public static int CurrentState
        {
            get => _currentState;
            set
            {
                if (_currentState == value)
                {
                    return;
                }

                _currentState = value;
                RequestInvalidate?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>Where the content displays on the screens take the content they show.</summary>
        public static IContentElementLoader ContentElementLoader { get; private set; }

        public static void SetContentElementLoader(IContentElementLoader contentElementLoader) => ContentElementLoader = contentElementLoader;

        /// <summary>Converts the brush values of the objects on the screens.</summary>
        public static Domain.Core.ScreenDesign.IBrushValueConverter BrushConverter { get; private set; }

        public static void SetBrushConverter(Domain.Core.ScreenDesign.IBrushValueConverter brushConverter) => BrushConverter = brushConverter;

        /// <summary>The themes the objects on the screens are drawn in.</summary>
        public static Domain.Core.ScreenDesign.IThemeService ThemeService { get; private set; }

        public static void SetThemeService(Domain.Core.ScreenDesign.IThemeService themeService) => ThemeService = themeService;

        /// <summary>Where the objects on the screen open in the editor take their resources (images, fonts) from.</summary>
        public static Domain.Core.Common.IResourceProviderService ResourceProvider { get; private set; }

        public static void SetResourceProvider(Domain.Core.Common.IResourceProviderService resourceProvider) => ResourceProvider = resourceProvider;

        private static int _fontType;

        /// <summary>The font (a language table's font type) the objects show their texts in; a change asks the screens to draw it.</summary>
        public static int FontType
        {
            get => _fontType;
            set
            {
                if (_fontType == value)
                {
                    return;
                }

                _fontType = value;
                RequestInvalidate?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
