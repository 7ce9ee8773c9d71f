/*
 * Checks how the start builds its Prism module catalog. ModulesConfigCreator merges the module
 * config files found under a folder into one Modules.config file, and ConfigurationModuleCatalog
 * reads the modules from it. The tests change the process-wide current directory, and the
 * CurrentDirectory collection keeps xUnit from running them alongside other tests in that
 * collection. InDirectoryHoldingModulesConfig runs an action from a fresh temporary directory
 * holding a Modules.config. Afterwards it restores the previous directory and deletes the
 * temporary one, even when the action throws.
 */
namespace Bellero.Tests.Start
{
    using System;
    using System.IO;
    using System.Linq;
    using Bellero.Main;
    using Bellero.UI.Shared.Interfaces;
    using Prism.Modularity;
    using Xunit;

    /// <summary>
    /// The start's module catalog: Modules.config merged with every Modules/**/Module*.config that ships with 058.
    /// </summary>
    [Collection("CurrentDirectory")]
    public class ModuleCatalogTests
    {
        [Fact]
        public void ShippedModuleFilesMergeIntoTheCatalog()
        {
            // The Modules.config from the test's base directory is used, so the assertions check
            // the module files in the build output.
            var catalog = InDirectoryHoldingModulesConfig(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules.config")), () =>
            {
                // Initialize fills Modules; it runs inside the helper so the prepared current
                // directory is in place while it does.
                var moduleCatalog = new ConfigurationModuleCatalog { Store = new ModuleCatalogStore() };
                moduleCatalog.Initialize();
                return moduleCatalog;
            });

            var project = catalog.Modules.Single(m => m.ModuleName == "ProjectModule");
            Assert.Equal("Bellero.Modules.Project.ProjectModule, Bellero.Modules.Project", project.ModuleType);
            Assert.EndsWith("Bellero.Modules.Project.dll", project.Ref);
            Assert.Equal(InitializationMode.WhenAvailable, project.InitializationMode);
            Assert.Contains("ProjectModule", catalog.Modules.Single(m => m.ModuleName == "DownloadModule").DependsOn);
            // The full sorted list of fourteen names fails if any module file is dropped or an
            // unexpected one appears.
            Assert.Equal(new[] { "AlarmModule", "ConvertersModule", "CrossReferenceModule", "DataLoggingModule", "DownloadModule", "FeedbackZoneModule", "LanguageTableModule", "ProjectModule", "PropertyInspectorModule", "RecipeModule", "ScreenDesignModule", "SystemArchitectureModule", "UserManagementModule", "VariablesModule" }, catalog.Modules.Select(m => m.ModuleName).OrderBy(n => n));
            // ProjectExplorerItemCount is a static total taken from the merged module files; with
            // the files in the build output it must be 11.
            Assert.Equal(11, ProjectExplorerConstants.ProjectExplorerItemCount);
        }

        [Fact]
        public void ModuleFilesWithoutExplorerCountAddNothingToIt()
        {
            // Each run gets its own folder under the temp path, removed in finally.
            var modulesDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Directory.CreateDirectory(Path.Combine(modulesDirectory, "A"));
                // A sits in a subfolder, which shows the search goes below the top folder. Its
                // projectexplorernodecount of 3 must be counted, but the element must not appear
                // in the merged output.
                File.WriteAllText(Path.Combine(modulesDirectory, "A", "ModuleA.config"),
                    "<m><module assemblyFile=\"a.dll\" moduleType=\"A, a\" moduleName=\"A\"></module><projectexplorernodecount>3</projectexplorernodecount></m>");
                File.WriteAllText(Path.Combine(modulesDirectory, "ModuleB.config"), "<m><module assemblyFile=\"b.dll\" moduleType=\"B, b\" moduleName=\"B\"></module></m>");
                // Other.config does not match Module*.config, so module C must be left out of the
                // merge.
                File.WriteAllText(Path.Combine(modulesDirectory, "Other.config"), "<module assemblyFile=\"c.dll\" moduleType=\"C, c\" moduleName=\"C\"></module>");

                var merged = InDirectoryHoldingModulesConfig("<configuration><modules /></configuration>",
                    () => File.ReadAllText(new ModulesConfigCreator().CreateModulesConfigFile(modulesDirectory)));

                Assert.Contains("moduleName=\"A\"", merged);
                Assert.Contains("moduleName=\"B\"", merged);
                Assert.DoesNotContain("moduleName=\"C\"", merged);
                Assert.DoesNotContain("projectexplorernodecount", merged);
                // Only A declares a count, so the total is 3; B without one adds nothing.
                Assert.Equal(3, ProjectExplorerConstants.ProjectExplorerItemCount);
            }
            finally
            {
                Directory.Delete(modulesDirectory, true);
            }
        }

        [Fact]
        public void ModuleFilesMergeWhenTheDesignerStartsFromAnotherFolder()
        {
            // The current directory is moved to an empty folder with no Modules.config. The merge
            // must still produce a Prism modules section, and finally puts the directory back.
            var previous = Directory.GetCurrentDirectory();
            var startFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var modulesDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                File.WriteAllText(Path.Combine(modulesDirectory, "ModuleA.config"), "<m><module assemblyFile=\"a.dll\" moduleType=\"A, a\" moduleName=\"A\"></module></m>");
                Directory.SetCurrentDirectory(startFolder);

                var merged = File.ReadAllText(new ModulesConfigCreator().CreateModulesConfigFile(modulesDirectory));

                Assert.Contains("Prism.Modularity.ModulesConfigurationSection", merged);
                Assert.Contains("moduleName=\"A\"", merged);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(startFolder, true);
                Directory.Delete(modulesDirectory, true);
            }
        }

        /// <summary>
        /// Runs the action from a fresh current directory holding a <c>Modules.config</c> (on Linux named <c>.\Modules.config</c>);
        /// the merge reads the one in the base directory, so a start from any folder merges the same file.
        /// </summary>
        private static T InDirectoryHoldingModulesConfig<T>(string modulesConfig, Func<T> action)
        {
            var previous = Directory.GetCurrentDirectory();
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // On Windows the file is plain Modules.config. Elsewhere the backslash is not a
                // path separator, so the name written is literally ".\Modules.config" as a single
                // file name.
                var name = Path.DirectorySeparatorChar == '\\' ? "Modules.config" : @".\Modules.config";
                File.WriteAllText(Path.Combine(directory, name), modulesConfig);
                // The directory is switched only after the file exists. The finally block restores
                // the previous one so later tests start where they expect.
                Directory.SetCurrentDirectory(directory);
                return action();
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(directory, true);
            }
        }
    }
}
