using System.Reflection;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;

namespace Bellero.Infrastructure.ContextMenu
{
    /// <summary>
    /// The factory of the context menu commands every view shares, read from the
    /// CommonContextMenu file (taken from this assembly's resource the first time).
    /// </summary>
    public class CommonContextMenuFactory : ContextMenuFactoryBase
    {
        public override void LoadSettingsFile()
        {
            Configuration = ContextMenuHelper.LoadConfiguration(Assembly.GetAssembly(GetType()), PathConstants.CommonContextMenu);
        }
    }
}
