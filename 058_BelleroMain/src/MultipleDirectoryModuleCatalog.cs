using System;
using System.IO;
using Prism.Modularity;
using Bellero.Shared.Helpers;

namespace Bellero.Main
{
    public class MultipleDirectoryModuleCatalog : DirectoryModuleCatalog
    {
        [CoverageExclude]
        protected override void InnerLoad()
        {
            try
            {
                //Find if there are multiple module directories to load.
                var rootModuleDirectories = new DirectoryInfo(ModulePath);
                foreach (var moduleDirectory in rootModuleDirectories.GetDirectories())
                {
                    // ModulePath ends pointing at the last subfolder. Any exception stops loading
                    // of the remaining folders and is passed on to the caller.
                    ModulePath = moduleDirectory.FullName;
                    //Then go to normal directories and load all modules
                    base.InnerLoad();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
