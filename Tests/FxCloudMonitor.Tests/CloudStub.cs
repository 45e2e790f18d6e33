/*
 * Starts the cloud API server under Mono on port 8719 as one shared test fixture. It gives the run
 * its own temporary folders and offers helpers that wait for callbacks and for files the server
 * writes. xUnit creates one CloudStub for the "cloud" collection and disposes it after that
 * collection's last test. The assembly attribute turns off parallel runs, which the shared
 * environment variables, the single mappath file and the single server depend on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DorviRel.Model;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FxCloudMonitor.Tests
{
    /// <summary>
    /// Binds the name used in [Collection("cloud")] to this fixture, so every class in that
    /// collection receives the same CloudStub instance through its constructor.
    /// </summary>
    [CollectionDefinition("cloud")]
    public class CloudCollection : ICollectionFixture<CloudStub> { }

    /// <summary>
    /// Starts the cloud API stand-in on 127.0.0.1:8719 (the tests' App.config points the Release
    /// addresses there) and gives the run its own folders: local app data (XDG_DATA_HOME), Mono's
    /// registry (MONO_REGISTRY_PATH) and the `mappath` beside the tests that the service reads.
    /// </summary>
    public class CloudStub : IDisposable
    {
        public const string Url = "http://127.0.0.1:8719";
        /// <summary>
        /// A new Guid in the folder name keeps each run's files apart from those of other runs.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "fxcm-tests-" + Guid.NewGuid().ToString("N"));
        public string Roaming => Path.Combine(Root, "roaming");
        public string Local => Path.Combine(Root, "local");
        public string DataFile => Path.Combine(Root, "data.json");
        public string ErrorFile => Path.Combine(Root, "errors.jsonl");
        public string FilesFolder => Path.Combine(Root, "files");
        private readonly Process stub;

        public CloudStub()
        {
            Directory.CreateDirectory(Roaming);
            Directory.CreateDirectory(Local);
            Directory.CreateDirectory(FilesFolder);
            // On Mono, LocalApplicationData follows XDG_DATA_HOME and the registry lives at
            // MONO_REGISTRY_PATH, so setting both here moves the library's local data and registry
            // access under Root.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "xdg"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The server works on its own copy of data.json, so SetData can change it without
            // touching the file in the build output.
            File.Copy(Path.Combine(bin, "data.json"), DataFile);
            // mappath is written into the test output folder, where Dispose deletes it again, and
            // it maps the roaming and local folders under the TORVEVIA key.
            File.WriteAllText(Path.Combine(bin, "mappath"), new JObject
            {
                ["TORVEVIA"] = new JObject { ["Force_RemoteAppData"] = Roaming, ["Force_RemoteLocalAppData"] = Local }
            }.ToString());

            // The server takes the port, data file, error file and files folder as arguments in
            // this order.
            stub = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" 8719 \"{1}\" \"{2}\" \"{3}\"",
                Path.Combine(bin, "CloudApiStub.exe"), DataFile, ErrorFile, FilesFolder))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is redirected and drained by an empty handler, so the server cannot block on
            // a full output pipe.
            stub.OutputDataReceived += (s, e) => { };
            stub.BeginOutputReadLine();
            // Polls a broker request until the server answers or 15 seconds pass, and a failure
            // here fails every test in the collection.
            Assert.True(WaitFor(() =>
            {
                try { new WebClient().DownloadString(Url + "/CalvaLiaServer/Broker/GetAllBroker"); return true; }
                catch (WebException) { return false; }
            }), "the cloud API stand-in did not start");
        }

        public void Dispose()
        {
            if (!stub.HasExited) stub.Kill();
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mappath"));
        }

        /// <summary>
        /// Parses the server's data file, lets the caller edit the JObject, and writes the whole
        /// file back.
        /// </summary>
        public void SetData(Action<JObject> change)
        {
            var data = JObject.Parse(File.ReadAllText(DataFile));
            change(data);
            File.WriteAllText(DataFile, data.ToString());
        }

        /// <summary>The error reports that reached the stand-in, one JSON object each.</summary>
        public List<JObject> Reports()
        {
            // Reads the error file as one JSON object per line, and before the first report exists
            // the list is empty.
            return File.Exists(ErrorFile) ? File.ReadAllLines(ErrorFile).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        public bool WaitForReport(string text)
        {
            return WaitFor(() => Reports().Any(r => ((string)r["ErrName"]).Contains(text)));
        }

        /// <summary>
        /// Polls every 100 ms until the condition holds or the time runs out, then checks once
        /// more, so a condition that became true during the last sleep still counts.
        /// </summary>
        public static bool WaitFor(Func<bool> done, int seconds = 15)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                if (done()) return true;
                Thread.Sleep(100);
            }
            return done();
        }

        /// <summary>Runs an API call that answers through a callback and returns the answer.</summary>
        public static T Call<T>(Action<Action<T>> call)
        {
            var answer = new TaskCompletionSource<T>();
            // TrySetResult ignores any later call, so a callback that fires twice keeps its first
            // reply.
            call(rm => answer.TrySetResult(rm));
            Assert.True(answer.Task.Wait(TimeSpan.FromSeconds(15)), "no answer");
            return answer.Task.Result;
        }

        /// <summary>
        /// Lets tests pass a lambda without naming ReturnModel as the type argument.
        /// </summary>
        public static ReturnModel Call(Action<Action<ReturnModel>> call)
        {
            return Call<ReturnModel>(call);
        }
    }
}
