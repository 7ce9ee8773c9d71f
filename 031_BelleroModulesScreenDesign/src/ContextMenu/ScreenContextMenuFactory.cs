/*
 * Loads the screen context menu configuration from the file named by
 * PathConstants.ScreenContextMenu, looked up in the assembly of the runtime type.
 */
using System.Reflection;
using Bellero.Infrastructure.ContextMenu;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;

namespace Bellero.Modules.ScreenDesign.ContextMenu
{
	internal class ScreenContextMenuFactory : ContextMenuFactoryBase
	{
		public override void LoadSettingsFile()
		{
			var file = PathConstants.ScreenContextMenu;
			Configuration = ContextMenuHelper.LoadConfiguration(Assembly.GetAssembly(this.GetType()), file, true);
		}
	}
}
