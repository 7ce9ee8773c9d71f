/*
 * Static helpers that clear or run validation on every root operation of a screen. Each helper
 * does nothing when the screen or its RootOperations is null.
 */
using System.Windows;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.Utilities;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenDesignViewModelHelpers
    {
        internal static void ClearOperationErrors(IScreenModel screen)
        {
            if (screen != null && screen.RootOperations != null)
            {
                // Clears the errors on each root operation node, typically before
                // ValidateOperations records fresh results.
                screen.RootOperations.
                    ForEach(operation => operation.ClearNodeErrors());
            }
        }

        internal static void ValidateOperations(IScreenModel screen)
        {
            if (screen != null && screen.RootOperations != null)
            {
                // Validation is started only from the root operations. Whether child nodes are
                // checked depends on ValidateNode.
                screen.RootOperations.
                    ForEach(operation => operation.ValidateNode());
            }
        }
    }
}
