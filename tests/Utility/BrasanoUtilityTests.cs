/*
 * Runs the utility as a child process, with its exit code and standard output captured, and once
 * calls its migration class directly on packages built in the test. The process is started from
 * the utility's own bin folder, under mono when the test host itself runs on Mono. Each test gets
 * its own temporary folder: the constructor creates it and Dispose deletes it, so files from one
 * test never reach another.
 */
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
        /// <summary>
        /// Resolved from the test output folder three levels up into the utility project's Debug
        /// bin, so the utility must be built there before these tests run.
        /// </summary>
        private static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "009_BRASANOUtility", "bin", "Debug", "BRASANOUtility.exe"));

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a new folder; the "N" format
        /// gives the GUID's 32 hex digits without dashes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "brasanoutil_" + Guid.NewGuid().ToString("N"));

        public BrasanoUtilityTests()
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Quotes each argument on its own, so a path with spaces stays one argument. On Mono the
        /// executable's path goes first, as mono's own argument, ahead of the utility's arguments.
        /// </summary>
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
                // Standard output is read to its end before waiting for exit; waiting first could
                // block the child on a full pipe and the test with it.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        /// <summary>
        /// Discards every message; the migration class takes a logger, and this test only checks
        /// its return values.
        /// </summary>
        private sealed class NoLogger : ILogger
        {
            public void Log(EventLogEntryType severity, string message) { }

            public void Log(EventLogEntryType severity, Exception exception) { }
        }

        [Fact]
        public void TheProjectVersionTellsAV24PackageFromACurrentOne()
        {
            // A V24 project is an OPC package with project/Project.XML; a current one a zip that its
            // _metadata entry marks.
            var v24 = Path.Combine(folder, "old.vxdz");
            // Package.Open writes the content-types part when the package closes, which makes the
            // file an OPC package; the one part is left empty.
            using (var package = Package.Open(v24, FileMode.Create))
            {
                package.CreatePart(new Uri("/project/Project.XML", UriKind.Relative), "text/xml").GetStream().Dispose();
            }

            var current = Path.Combine(folder, "new.vxdz");
            using (var zip = ZipFile.Open(current, ZipArchiveMode.Create))
            {
                // Both entries are left empty; only their names tell the two kinds apart here.
                zip.CreateEntry("_metadata");
                zip.CreateEntry("Project.dat");
            }

            // The progress reporter has no handler, so progress reports are dropped.
            var migrate = new BrasanoMigrate(new NoLogger(), new Progress<ProgressInformation>());

            Assert.Equal(ProjectType.Legacy, migrate.GetProjectVersion(v24));
            Assert.Equal(ProjectType.Current, migrate.GetProjectVersion(current));
        }

        [Fact]
        public void AMissingProjectFileGivesFileNotFoundAndAnUnknownCommandBadCommand()
        {
            // A load of a file that was never created, followed by save.
            var missing = Run("load", Path.Combine(folder, "none.vxdz"), "save");
            var unknown = Run("frobnicate");

            // CommandLineErrorCodes.ErrorFileNotFound (2) and ErrorBadCommand (34).
            Assert.Equal(2, missing.Code);
            Assert.Contains("Source project file does not exist.", missing.Output);
            Assert.Equal(34, unknown.Code);
        }

        [Fact]
        public void SimulateBeforeAnyLoadSaysThatNoProjectIsLoaded()
        {
            // 272 is 0x110, so its low byte is 0x10, that is 16; both sides are masked to 16,
            // which holds on Windows and on Linux.
            var simulate = Run("simulate");

            // CommandLineErrorCodes.ErrorOpenFailed (272), as save gives without a project; Linux keeps its low byte.
            Assert.Equal(272 & 0xFF, simulate.Code & 0xFF);
            Assert.Contains("No project loaded.", simulate.Output);
        }

        [Fact]
        public void TheInteractivePromptEndsAtTheEndOfItsInput()
        {
            var mono = Type.GetType("Mono.Runtime") != null;
            // With no arguments the utility starts its interactive prompt, which reads commands
            // from the redirected standard input.
            var info = new ProcessStartInfo(mono ? "mono" : Exe, mono ? "\"" + Exe + "\"" : string.Empty)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(Exe)
            };
            using (var process = Process.Start(info))
            {
                // No command and no "quit": the input just ends, as a piped script does.
                process.StandardInput.Close();
                // Waits at most 60 seconds, so a prompt that never ends fails the test instead of
                // hanging the run.
                var exited = process.WaitForExit(60000);
                if (!exited)
                {
                    // A process that is still running is killed, so it does not outlive the test.
                    process.Kill();
                }

                Assert.True(exited);
            }
        }

        /// <summary>
        /// An IOException, for example from a file still held open, leaves the folder in place
        /// instead of failing the test.
        /// </summary>
        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
