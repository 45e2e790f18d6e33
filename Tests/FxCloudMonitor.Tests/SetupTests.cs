/*
 * Runs the real FxCloudMonitorSetup.exe under mono, in a new temporary folder for each case, and
 * compares bytes to see which ZenbeRix.exe ends up installed. Two assemblies copied from the
 * test's bin folder serve as the older and the newer program file, by their file versions. The
 * setup takes the service name, the program file name and the service folder as UTF-8 text in
 * Base64, then a flag of "1" for the update to run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FxCloudMonitor.Tests
{
    /// <summary>
    /// Runs FxCloudMonitorSetup.exe as its users do, from a folder of its own with the service's
    /// program file beside it and the update in Source/.
    /// </summary>
    public class SetupTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        // DorviRel.dll has file version 1.0.0.0, Newtonsoft.Json.dll 13.x.
        private static readonly string Older = Path.Combine(Bin, "DorviRel.dll");
        private static readonly string Newer = Path.Combine(Bin, "Newtonsoft.Json.dll");

        private static string Folder(string installed, string update, string servicePath = ".")
        {
            // A new Guid for each call keeps cases from sharing a folder.
            string folder = Path.Combine(Path.GetTempPath(), "fxcm-setup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Source"));
            Directory.CreateDirectory(Path.Combine(folder, servicePath));
            File.Copy(Path.Combine(Bin, "FxCloudMonitorSetup.exe"), Path.Combine(folder, "FxCloudMonitorSetup.exe"));
            // The installed file goes under servicePath, while any update always goes to
            // Source/ZenbeRix.exe; a null update leaves Source empty.
            File.Copy(installed, Path.Combine(folder, servicePath, "ZenbeRix.exe"));
            if (update != null)
                File.Copy(update, Path.Combine(folder, "Source", "ZenbeRix.exe"));
            return folder;
        }

        private static string B64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Run(string folder, params string[] args)
        {
            // Only the setup path is quoted; the arguments are joined with spaces, and Base64 text
            // and the flag contain none.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "FxCloudMonitorSetup.exe") + "\" " + string.Join(" ", args))
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (var setup = Process.Start(start))
            {
                // All output is read before WaitForExit, so a full output pipe cannot stall the
                // child and, with it, the wait.
                string output = setup.StandardOutput.ReadToEnd();
                setup.WaitForExit();
                // Every run must exit with 0, even when nothing is replaced or the service step
                // reports an error.
                Assert.Equal(0, setup.ExitCode);
                return output;
            }
        }

        private static bool Installed(string folder, string file, string servicePath = ".")
        {
            return File.ReadAllBytes(Path.Combine(folder, servicePath, "ZenbeRix.exe")).SequenceEqual(File.ReadAllBytes(file));
        }

        [Fact]
        public void Newer_program_file_replaces_the_installed_one_and_service_errors_are_printed()
        {
            string folder = Folder(Older, Newer);
            string output = Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64("."), "1");
            Assert.True(Installed(folder, Newer));
            // The error from the setup's service step is printed rather than ending the run.
            Assert.Contains("not implemented", output);

            // The third argument is the service's folder relative to the setup.
            folder = Folder(Older, Newer, "service");
            Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64("service"), "1");
            Assert.True(Installed(folder, Newer, "service"));
        }

        [Fact]
        public void Older_or_missing_update_and_other_arguments_change_nothing()
        {
            string folder = Folder(Newer, Older);
            Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64("."), "1");
            // The installed file is already newer than the one in Source, so it stays.
            Assert.True(Installed(folder, Newer));

            folder = Folder(Older, null);
            Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64("."), "1");
            Assert.True(Installed(folder, Older));

            folder = Folder(Older, Newer);
            // Flag "0", or no flag at all, gives no output and keeps the older file, even though a
            // newer update waits in Source.
            Assert.Equal("", Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64("."), "0"));
            Assert.Equal("", Run(folder, B64("ZenbeRix"), B64("ZenbeRix.exe"), B64(".")));
            Assert.True(Installed(folder, Older));
        }
    }
}
