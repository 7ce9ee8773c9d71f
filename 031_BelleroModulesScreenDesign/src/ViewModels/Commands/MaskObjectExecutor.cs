/*
 * Routed-command handlers for masking a screen object. The can-execute check always enables the
 * command, whatever the sender or target.
 */
#nullable enable

using System.Windows;
using System.Windows.Input;

using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;

#pragma warning disable 1591

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
	internal static class MaskObjectExecutor
	{
		private static ScreenCanvas? GetScreenCanvas(RoutedEventArgs e)
		{
			return EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
		}

		public static void CanMaskTheObject(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
	}
}
#pragma warning restore 1591
