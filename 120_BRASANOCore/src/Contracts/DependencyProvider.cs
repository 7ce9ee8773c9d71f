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
    }
}
