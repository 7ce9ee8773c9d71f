using System;
using System.Windows;
using BRASANO.MiviTia.Models.AdvancedEditExecutor;

namespace BRASANO.MiviTia.Models
{
    /// <summary>
    /// Action that can be performed on <see cref="HandlePath.Layer"/> entities.
    /// </summary>
    public enum HandlePathLayersChangedAction
    {
        /// <summary>
        /// Element(-s) added.
        /// </summary>
        Add,

        /// <summary>
        /// Element(-s) removed.
        /// </summary>
        Remove
    }
}
