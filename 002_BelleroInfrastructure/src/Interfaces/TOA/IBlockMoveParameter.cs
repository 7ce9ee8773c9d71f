/*
 * Describes moving a block as a WPF point together with its source and target panels, both typed
 * as object.
 */
#region Using Directives

using System.Windows;

#endregion

namespace Bellero.Infrastructure.Interfaces.TOA
{
    public interface IBlockMoveParameter
    {
        #region Properties

        Point Point { get; }

        object SourcePanel { get; }

        object TargetPanel { get; }

        #endregion Properties
    }
}
