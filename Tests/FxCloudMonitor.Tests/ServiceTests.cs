/*
 * Drives the ZenbeRix service classes against the CloudStub fixture. Terminals are planted in the
 * registry, in the roaming terminal folders and in the local store. The service is started through
 * Host, which exposes its protected handlers, and the tests poll until today's log copies under
 * the fixture's Local MonitorLog folder hold the expected lines. Other tests cover a refused
 * broker list, the catch-up of a single watcher, the restart command, the unhandled-exception
 * report and the installer settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using DorviRel.Common;
using DorviRel.LocalDB;
using DorviRel.LocalDB.Model.LocalMt4;
using Microsoft.Win32;
using WSFXCloudService;
using Xunit;
using ZenbeRix;

namespace FxCloudMonitor.Tests
{
    [Collection("cloud")]
    public class ServiceTests
    {
        private readonly CloudStub cloud;
        /// <summary>
        /// Computed once from the local date as "set_", eight digits of year, month and day, then
        /// ".txt"; it names both the source logs and the copies.
        /// </summary>
        private static readonly string Today = "set_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

        public ServiceTests(CloudStub cloud)
        {
            this.cloud = cloud;
        }

        private string Copy(string terminal)
        {
            // A copy's path is MonitorLog, then a folder named by the Md532 hash of the lowercased
            // terminal name, then today's file.
            return Path.Combine(cloud.Local, "MonitorLog", EncryptUtil.Md532(terminal.ToLower()), Today);
        }

        /// <summary>
        /// Reads the copy sharing it for writing: under Mono, File.ReadAllLines would make the
        /// service's append fail with a sharing violation while the test polls.
        /// </summary>
        private static bool Holds(string file, string line)
        {
            if (!File.Exists(file)) return false;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // Splits on '\n' only, so a line written with "\r\n" keeps its '\r' and will not
                // equal the line looked for.
                return reader.ReadToEnd().Split('\n').Contains(line);
            }
        }

        private static string Logs(string folder, string firstLine)
        {
            Directory.CreateDirectory(folder);
            // Creates or overwrites today's file with a single line, so every source starts from a
            // known first line.
            File.WriteAllText(Path.Combine(folder, Today), firstLine + Environment.NewLine);
            return Path.Combine(folder, Today);
        }

        /// <summary>
        /// A terminal found through an uninstall entry (named by one part of "A|B"), one through the
        /// roaming terminal folders, and one recorded in the local store; returns their logs.
        /// </summary>
        private string[] Terminals(string tag)
        {
            string registered = Path.Combine(cloud.Root, tag, "alpha");
            string alphaLog = Logs(Path.Combine(registered, SystemStaticInfo.LogPath), "a1");
            // The subkey name AlphaTerminal is not the name the copy goes under; the start test
            // looks for the copy under the display value "Alpha Markets".
            using (var key = Registry.LocalMachine.CreateSubKey(SystemStaticInfo.UninstallRegPath + @"\AlphaTerminal"))
            {
                key.SetValue(SystemStaticInfo.RegDisKey, "Alpha Markets");
                key.SetValue(SystemStaticInfo.RegPathKey, registered);
            }

            string roaming = Path.Combine(cloud.Roaming, SystemStaticInfo.AppPath, tag);
            Directory.CreateDirectory(roaming);
            // The start test expects this terminal's copy under the name "Beta Trading", taken
            // from the text written here.
            File.WriteAllText(Path.Combine(roaming, SystemStaticInfo.IniLogSearchKey + ".txt"), @"C:\Terminals\Beta.Beta Trading");
            string betaLog = Logs(Path.Combine(roaming, SystemStaticInfo.LogPath), "b1");

            string gammaLog = Logs(Path.Combine(cloud.Root, tag, "gamma", "logs"), "g1");
            string store = Path.Combine(cloud.Local, SystemStaticInfo.FXCloudLocalPath);
            Directory.CreateDirectory(store);
            // The record is keyed by tag, so the start and restart tests add separate records;
            // "Gamma " plus the tag is the name its copy is expected under.
            LiteDbUtils.CreateInstance(Path.Combine(store, SystemStaticInfo.LocalDatabaseName))
                .Insert(new LocalMt4Model { Id = tag, Mt4Name = "Gamma " + tag, LogPath = Path.GetDirectoryName(gammaLog) });
            // Callers index this array by position: 0 is alpha, 1 is beta and 2 is gamma.
            return new[] { alphaLog, betaLog, gammaLog };
        }

        [Fact]
        public void Start_copies_todays_logs_and_mirrors_new_lines_until_stopped()
        {
            string[] logs = Terminals("start");
            using (var service = new Host())
            {
                service.Starting();

                // All three copies must appear with their first line, one for each way of finding
                // a terminal.
                Assert.True(CloudStub.WaitFor(() => Holds(Copy("Alpha Markets"), "a1") && Holds(Copy("Beta Trading"), "b1") && Holds(Copy("Gamma start"), "g1")));
                File.AppendAllText(logs[0], "a2" + Environment.NewLine);
                File.AppendAllText(logs[1], "b2" + Environment.NewLine);
                Assert.True(CloudStub.WaitFor(() => Holds(Copy("Alpha Markets"), "a2") && Holds(Copy("Beta Trading"), "b2")));
                // The copy holds exactly a1 then a2, so the new line was appended once and the old
                // one was not copied again.
                Assert.Equal(new[] { "a1", "a2" }, File.ReadAllLines(Copy("Alpha Markets")));

                service.Stopping();
                File.AppendAllText(logs[0], "a3" + Environment.NewLine);
                // Gives a watcher that is still running a second and a half to copy a3; the copy
                // must not get it.
                Thread.Sleep(1500);
                Assert.False(Holds(Copy("Alpha Markets"), "a3"));
            }
        }

        [Fact]
        public void Refused_broker_list_is_reported_and_stops_the_start()
        {
            var failed = new ManualResetEventSlim();
            string data = File.ReadAllText(cloud.DataFile);
            // Without "brokers", the stub answers GetAllBroker with code 1004. The stub reads the
            // data file again for each request, so the finally block must restore it for the later
            // tests in the collection.
            cloud.SetData(d => d.Remove("brokers"));
            try
            {
                // The event's Set is passed as Start's callback; the test expects it to be called
                // within 15 seconds once the broker list is refused.
                FXCloudFileMonitor.CreateInstance().Start(failed.Set);
                Assert.True(failed.Wait(TimeSpan.FromSeconds(15)));
                Assert.True(cloud.WaitForReport("BrokerApi null"));
            }
            finally
            {
                File.WriteAllText(cloud.DataFile, data);
            }
        }

        [Fact]
        public void Catch_up_appends_only_the_lines_the_copy_lacks()
        {
            string log = Logs(Path.Combine(cloud.Root, "delta", "logs"), "A");
            Directory.CreateDirectory(Path.GetDirectoryName(Copy("Delta")));
            File.WriteAllLines(Copy("Delta"), new[] { "A", "B" });
            File.WriteAllLines(log, new[] { "A", "B", "C", "D" });
            // The copy has A and B and the source has A to D. Building the watcher appends C and D
            // at once, before the constructor returns: the source lines beyond the copy's two.
            new ZenbeRix.FileMonitor.DoFileWatcher("Delta", Path.GetDirectoryName(log));
            Assert.Equal(new[] { "A", "B", "C", "D" }, File.ReadAllLines(Copy("Delta")));

            // A source no longer than the copy adds nothing.
            File.WriteAllLines(log, new[] { "A", "E" });
            new ZenbeRix.FileMonitor.DoFileWatcher("Delta", Path.GetDirectoryName(log));
            // With a source of 2 lines against a copy of 4, the copy stays as it is, even though E
            // differs from B.
            Assert.Equal(new[] { "A", "B", "C", "D" }, File.ReadAllLines(Copy("Delta")));
        }

        /// <summary>
        /// Exposes the service's protected start, stop and custom-command handlers, so tests can
        /// call them directly.
        /// </summary>
        private class Host : CloudService
        {
            public void Starting() { OnStart(new string[0]); }
            public void Stopping() { OnStop(); }
            public void Command(int command) { OnCustomCommand(command); }
        }

        [Fact]
        public void Restart_command_starts_monitoring_again_and_reports_it()
        {
            string[] logs = Terminals("restart");
            using (var host = new Host())
            {
                // 168 is the command this test expects to restart monitoring and to send the exact
                // report text below.
                host.Command(168);
                Assert.True(cloud.WaitForReport("fmp感知服务手动重启成功!"));
                Assert.True(CloudStub.WaitFor(() => Holds(Copy("Gamma restart"), "g1")));
                File.AppendAllText(logs[2], "g2" + Environment.NewLine);
                Assert.True(CloudStub.WaitFor(() => Holds(Copy("Gamma restart"), "g2")));
                host.Stopping();
            }
        }

        [Fact]
        public void Unhandled_exception_is_reported()
        {
            using (var service = new CloudService())
            {
                // The handler is private, so it is looked up by name through reflection; renaming
                // it breaks this test at run time, not at compile time.
                typeof(CloudService).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(service, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("crash 5"), false) });
                // The handler returns only once the report is answered, so it is stored already.
                Assert.Contains(cloud.Reports(), r => (string)r["ErrName"] == "crash 5" && (int)r["ErrType"] == 7);
            }
        }

        [Fact]
        public void Installer_registers_the_ZenbeRix_service()
        {
            // Single throws unless exactly one ServiceInstaller is registered.
            var installer = new ProjectInstaller().Installers.OfType<ServiceInstaller>().Single();
            Assert.Equal("ZenbeRix", installer.ServiceName);
            Assert.Equal(ServiceStartMode.Automatic, installer.StartType);
        }
    }
}
