#region Using Directives

using Bellero.Infrastructure.Events;
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.Mvvm;
using System;

#endregion

namespace Bellero.Infrastructure.Interfaces.Screens
{
    /// <summary>
    /// Zoom control of a screen; listeners follow its events to redraw.
    /// </summary>
    public interface IZoomBarViewModel
    {
        #region Events

        /// <summary>
        /// Raise when the best fit operation is completed
        /// </summary>
        event EventHandler FitToScreenRaised;

        /// <summary>
        /// Raise if the scale Factor is changed
        /// </summary>
        event ScaleChangedEventHandler ScaleChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets the type of the current screen.
        /// </summary>
        /// <value>The type of the current screen.</value>
        ScreenTypes CurrentScreenType { get; set; }

        /// <summary>
        /// Gets or sets the selected zoom value.
        /// </summary>
        /// <value>The selected value.</value>
        double SelectedScaleValue { get; set; }

        #endregion Properties
    }
}
