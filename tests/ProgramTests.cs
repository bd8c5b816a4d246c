/*
 * Both tests start mono in a chosen working folder with one environment variable set, through
 * RunMono, which fails the test on a nonzero exit code. The first checks a GAC under a temporary
 * MONO_GAC_PREFIX; the second reads the log that the example's requests produce.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CymeRio.OwlDotNetModule;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs InstallGAC and the example under mono, as their users start them.
    /// </summary>
    public class ProgramTests
    {
        private static void RunMono(string folder, string variable, string value, params string[] args)
        {
            // Each argument is wrapped in quotes, so "sql=SELECT 1" stays one argument and ""
            // still passes an empty query.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", args.Select(arg => "\"" + arg + "\"")));
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.EnvironmentVariables[variable] = value;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void InstallGacInstallsAndUninstallsTheModule()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string work = Directory.CreateDirectory(Path.Combine(root, "work")).FullName;
            Directory.CreateDirectory(Path.Combine(root, "dotnet"));
            File.Copy(typeof(DbProfiler).Assembly.Location, Path.Combine(root, "dotnet", "CymeRio.OwlDotNetModule.dll"));
            string installGac = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallGAC.exe");
            // Mono's GAC for this prefix; the module counts as installed when any copy of its dll
            // lies under this folder.
            string gac = Path.Combine(root, "prefix", "lib", "mono", "gac", "CymeRio.OwlDotNetModule");
            Func<string, bool> installedAfter = command =>
            {
                RunMono(work, "MONO_GAC_PREFIX", Path.Combine(root, "prefix"), installGac, command);
                return Directory.Exists(gac) && Directory.GetFiles(gac, "CymeRio.OwlDotNetModule.dll", SearchOption.AllDirectories).Length > 0;
            };

            try
            {
                // The capitalized "Install" must leave nothing installed, so only the lowercase
                // command installs, and uninstall then removes it again.
                Assert.False(installedAfter("Install"));
                Assert.True(installedAfter("install"));
                Assert.False(installedAfter("uninstall"));
            }
            finally
            {
                // Deletes the prefix and its GAC too, so each run starts from an empty one.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ExampleTiesEachRequestToAWorkerAndReportsItsSql()
        {
            string example = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example"));
            string log = Path.GetTempFileName();

            RunMono(example, "OWL_MANAGER_LOG", log, "bin/Example.exe", "sql=SELECT 1", "sql=UPDATE t SET a = 1", "");

            // With DEBUG lines dropped, each request gives START with the client address, any SQL,
            // then END; the empty third query has no sql field, so it writes no SQL line.
            string[] lines = File.ReadAllLines(log).Where(line => !line.StartsWith("DEBUG ")).ToArray();
            File.Delete(log);
            Assert.Equal(new[]
            {
                "START 127.0.0.1", "SQL SELECT 1", "END",
                "START 127.0.0.1", "SQL UPDATE t SET a = 1", "END",
                "START 127.0.0.1", "END",
            }, lines);
        }
    }
}
