namespace Bellero.Tests.BrasanoUtility
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.IO.Packaging;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.LanreLix.Classes;
    using Bellero.Utilities.Interfaces;
    using Xunit;

    // The BRASANO utility run as a user runs it (mono BRASANOUtility.exe …) from its part's bin folder,
    // on projects that the utility's own migration library (045) made.
    [Collection("DomainLayer")]
    public class BrasanoUtilityTests : IDisposable
    {
        private static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "009_BRASANOUtility", "bin", "Debug", "BRASANOUtility.exe"));

        private readonly string folder = Path.Combine(Path.GetTempPath(), "brasanoutil_" + Guid.NewGuid().ToString("N"));

        public BrasanoUtilityTests()
        {
            Directory.CreateDirectory(folder);
        }

        private static (int Code, string Output) Run(params string[] args)
        {
            var arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : Exe, mono ? "\"" + Exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(Exe)
            };
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        private sealed class NoLogger : ILogger
        {
            public void Log(EventLogEntryType severity, string message) { }

            public void Log(EventLogEntryType severity, Exception exception) { }
        }

        // A new project as the utility's library makes it: loaded with no source and saved to a path.
        private string NewProject(string name)
        {
            var path = Path.Combine(folder, name);
            var migrate = new BrasanoMigrate(new NoLogger(), new Progress<ProgressInformation>());
            Assert.True(migrate.LoadBRASANOProject(null, null));
            migrate.SaveProject(path);
            migrate.CloseProject();
            return path;
        }

        [Fact(Skip = "The domain layer does not start under Mono: ThemeAccessService calls WPFLocalizeExtension's LocExtension.GetLocalizedValue, whose overload names PresentationFramework's IValueConverter, and no data folder holds a theme (CommonScripts/GraphicObjects/Theme)")]
        public void LoadSaveKeepsANumberedBackupAndSwbOverwritesInPlace()
        {
            var project = NewProject("line1.vxdz");
            var written = File.GetLastWriteTimeUtc(project);

            var save = Run("load", project, "save");

            Assert.Equal(0, save.Code);
            Assert.True(File.Exists(Path.Combine(folder, "line1_backup_1.vxdz")), save.Output);
            Assert.True(File.Exists(project));

            var swb = Run("load", project, "swb");

            Assert.Equal(0, swb.Code);
            Assert.False(File.Exists(Path.Combine(folder, "line1_backup_2.vxdz")), swb.Output);
            Assert.True(File.GetLastWriteTimeUtc(project) >= written);
        }

        [Fact(Skip = "The domain layer does not start under Mono: ThemeAccessService calls WPFLocalizeExtension's LocExtension.GetLocalizedValue, whose overload names PresentationFramework's IValueConverter, and no data folder holds a theme (CommonScripts/GraphicObjects/Theme)")]
        public void SimulateWritesTheSimulationFilesIntoTheSimulationFolder()
        {
            var project = NewProject("line2.vxdz");
            var simulation = Path.Combine(folder, "sim");
            Directory.CreateDirectory(simulation);

            var run = Run("load", project, "simulate", "/simulationFolder=" + simulation);

            Assert.Equal(0, run.Code);
            Assert.NotEmpty(Directory.EnumerateFiles(simulation, "*", SearchOption.AllDirectories));
        }

        [Fact(Skip = "The domain layer does not start under Mono: ThemeAccessService calls WPFLocalizeExtension's LocExtension.GetLocalizedValue, whose overload names PresentationFramework's IValueConverter, and no data folder holds a theme (CommonScripts/GraphicObjects/Theme); the compatibility package service that unpacks it copies Windows file access rules (FileSecurity), which Mono does not support")]
        public void AV30PackageIsMigratedOnLoadAndSavedInTheCurrentForm()
        {
            // A V30 project is an OPC package of the project's files, each a part (Project.dat marks it);
            // the files are those of a current project, which the readers read from the unpacked cache.
            var current = NewProject("source.vxdz");
            var v30 = Path.Combine(folder, "line3.vxdz");
            using (var zip = ZipFile.OpenRead(current))
            using (var package = Package.Open(v30, FileMode.Create))
            {
                foreach (var entry in zip.Entries.Where(e => e.Name != "_metadata" && e.Length > 0))
                {
                    var part = package.CreatePart(PackUriHelper.CreatePartUri(new Uri(entry.FullName, UriKind.Relative)), "application/octet-stream");
                    using (var from = entry.Open())
                    using (var to = part.GetStream())
                    {
                        from.CopyTo(to);
                    }
                }
            }

            var run = Run("load", v30, "swb");

            Assert.Equal(0, run.Code);
            using (var zip = ZipFile.OpenRead(v30))
            {
                Assert.NotNull(zip.GetEntry("_metadata"));
                Assert.NotNull(zip.GetEntry("Project.dat"));
            }
        }

        [Fact]
        public void TheProjectVersionTellsAV24PackageFromACurrentOne()
        {
            // A V24 project is an OPC package with project/Project.XML; a current one a zip that its
            // _metadata entry marks.
            var v24 = Path.Combine(folder, "old.vxdz");
            using (var package = Package.Open(v24, FileMode.Create))
            {
                package.CreatePart(new Uri("/project/Project.XML", UriKind.Relative), "text/xml").GetStream().Dispose();
            }

            var current = Path.Combine(folder, "new.vxdz");
            using (var zip = ZipFile.Open(current, ZipArchiveMode.Create))
            {
                zip.CreateEntry("_metadata");
                zip.CreateEntry("Project.dat");
            }

            var migrate = new BrasanoMigrate(new NoLogger(), new Progress<ProgressInformation>());

            Assert.Equal(ProjectType.Legacy, migrate.GetProjectVersion(v24));
            Assert.Equal(ProjectType.Current, migrate.GetProjectVersion(current));
        }

        [Fact]
        public void AMissingProjectFileGivesFileNotFoundAndAnUnknownCommandBadCommand()
        {
            var missing = Run("load", Path.Combine(folder, "none.vxdz"), "save");
            var unknown = Run("frobnicate");

            // CommandLineErrorCodes.ErrorFileNotFound (2) and ErrorBadCommand (34).
            Assert.Equal(2, missing.Code);
            Assert.Contains("Source project file does not exist.", missing.Output);
            Assert.Equal(34, unknown.Code);
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
