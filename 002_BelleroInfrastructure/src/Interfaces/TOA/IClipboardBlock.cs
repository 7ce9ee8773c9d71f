/*
 * Holds a WPF point and an untyped target for a block coming from the clipboard.
 */
#region Using Directives

using System.Windows;

#endregion

namespace Bellero.Infrastructure.Interfaces.TOA
{
    public interface IClipboardBlock
    {
        #region Properties

        Point Point { get; }

        object Target { get; }

        #endregion Properties
    }
}
