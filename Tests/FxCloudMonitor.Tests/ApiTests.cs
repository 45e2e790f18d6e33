/*
 * Runs xUnit tests that drive the library's API classes against the local cloud server process
 * started by CloudStub, shared through the "cloud" collection so that the tests run one at a time
 * on one server. Callback calls go through CloudStub.Call, which blocks for the reply and fails
 * the test when none comes within 15 seconds. Login gives a fresh user key to the tests that need
 * one. The tests check reply codes, bodies and side effects such as error reports the server
 * writes. One test changes the shared environment addresses and puts them back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using DorviRel.API;
using DorviRel.API.APIQRCode;
using DorviRel.API.Broker;
using DorviRel.API.File;
using DorviRel.API.Ocs;
using DorviRel.API.Oss;
using DorviRel.API.Url;
using DorviRel.API.User;
using DorviRel.Common.Environment;
using DorviRel.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FxCloudMonitor.Tests
{
    /// <summary>
    /// The library's API classes against the cloud API stand-in.
    /// </summary>
    [Collection("cloud")]
    public class ApiTests
    {
        private readonly CloudStub cloud;

        public ApiTests(CloudStub cloud)
        {
            this.cloud = cloud;
        }

        /// <summary>
        /// Converts the reply body to a JObject so tests can index its fields; an array or a plain
        /// value would make FromObject throw, so tests with such bodies cast bodyMessage directly.
        /// </summary>
        private static JObject Body(ReturnModel rm)
        {
            return JObject.FromObject(rm.bodyMessage);
        }

        /// <summary>
        /// Asserts code 1006 before reading UserKey, so a failed login stops the calling test here
        /// and not later with a null key.
        /// </summary>
        private static string Login()
        {
            var rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().UserLogin("demo", "demo123", "127.0.0.1", cb));
            Assert.Equal("1006", rm.code);
            return (string)Body(rm)["UserKey"];
        }

        [Fact]
        public void PostError_reaches_the_cloud()
        {
            OCSErrorApi.CreateInstance().PostError(new Exception("error 10"), "job");
            // The report is written by the server process, so WaitForReport polls the error file
            // until the message tagged 【job】 appears.
            Assert.True(cloud.WaitForReport("【job】error 10"));
            // Last picks the newest matching report, because earlier runs of the same call can
            // leave more than one, and its ErrType must be 7.
            Assert.Equal(7, (int)cloud.Reports().Last(r => ((string)r["ErrName"]).Contains("error 10"))["ErrType"]);
        }

        [Fact]
        public void GetAllBroker_returns_the_broker_list()
        {
            var rm = CloudStub.Call(cb => BrokerApi.CreateInstance().GetAllBroker(cb));
            Assert.Equal("1006", rm.code);
            // The broker list is a JSON array, so bodyMessage is cast to JArray instead of going
            // through Body.
            Assert.Contains("Alpha Markets Ltd|Alpha Markets", ((JArray)rm.bodyMessage).Select(b => (string)b["brokerFullName"]));
        }

        /// <summary>
        /// Subclassing gives access to QuaraTorFactory's request methods on any base url passed to
        /// the constructor.
        /// </summary>
        private class Helper : QuaraTor.QuaraTorFactory<ReturnModel>
        {
            public Helper(string url) : base(url) { }
        }

        [Fact]
        public void Failed_requests_are_reported_and_still_answer_callbacks()
        {
            // Port 1 on the loopback address is expected to have no listener, so every request
            // through this client fails to connect.
            var closed = new Helper("http://127.0.0.1:1");
            // The plain sync calls throw QuaraTorException, while the overloads that take a
            // callback still call it, with a reply whose code is null, so a caller waiting on the
            // callback is not left hanging.
            Assert.Throws<QuaraTor.QuaraTorException>(() => closed.SyncHttpGet("Broker/GetAllBroker", null));
            Assert.Throws<QuaraTor.QuaraTorException>(() => closed.SyncHttpPost("Broker/GetAllBroker", new ReturnModel(), null));
            Assert.Null(CloudStub.Call(cb => closed.SyncHttpGet("Broker/GetAllBroker", null, cb)).code);
            Assert.Null(CloudStub.Call(cb => closed.ASyncHttpDelete("Broker/GetAllBroker", new ReturnModel(), cb)).code);

            // A reply that is not JSON.
            File.WriteAllText(Path.Combine(cloud.FilesFolder, "plain.txt"), "plain text");
            // A reply that is not JSON also reaches the callback with a null code instead of
            // throwing.
            Assert.Null(CloudStub.Call(cb => new Helper(CloudStub.Url + "/Files").ASyncHttpGet("plain.txt", null, cb)).code);
        }

        [Fact]
        public void Version_check_sync_and_async()
        {
            // GetLastVerion blocks and returns the reply itself, while the WithAsync form answers
            // through a callback. Both bodies read as a VersionModel with TypeVersion 1.2.0 and
            // VersionNumber 120.
            var rm = ApiCheckVer.CreateInstance().GetLastVerion();
            Assert.Equal("1.2.0", Body(rm).ToObject<VersionModel>().TypeVersion);
            rm = CloudStub.Call(cb => ApiCheckVer.CreateInstance().GetLastVerionWithAsync(cb));
            Assert.Equal(120, Body(rm).ToObject<VersionModel>().VersionNumber);
        }

        [Fact]
        public void Service_addresses_are_read_and_applied()
        {
            // The environment object is shared, so pointing ServiceApi at the local server's
            // /Service path affects every later call that uses it.
            var environment = EnvironmentFactory.CreateInstance().Create();
            environment.ServiceApi = CloudStub.Url + "/Service";
            var rm = ServiceApi.CreateInstance().GetServiceVersion(0);
            Assert.Equal("1006", rm.code);
            var asyn = CloudStub.Call(cb => ServiceApi.CreateInstance().GetServiceVersionAsyn(0, cb));
            var model = Body(asyn).ToObject<ServiceModel>();
            Assert.Equal(4, model.ServiceInfos.Count);
            // With argument 0 the server answers 1006 and four service entries, and with argument
            // 1 it answers 1004.
            Assert.Equal("1004", ServiceApi.CreateInstance().GetServiceVersion(1).code);

            // ReCreate rewrites the environment addresses from the service list, so these three
            // values are saved first and restored in finally, even when an assertion fails.
            string api = environment.ApiUrl, master = environment.MasterApi, web = environment.WebLoginApi;
            try
            {
                EnvironmentFactory.CreateInstance().ReCreate(model);
                string host = model.ServiceInfos[0].Host;
                Assert.Equal(host + "/Master/", environment.MasterApi);
                Assert.Equal(host + "/CalvaLiaServer/", environment.WebLoginApi);
                Assert.Equal(host + "/SoftAdmin/getsoftdata", environment.UpdateDataUrl);
            }
            finally
            {
                environment.ApiUrl = api;
                environment.MasterApi = master;
                environment.WebLoginApi = web;
            }
        }

        [Fact]
        public void Login_by_form_and_json_then_account_and_count()
        {
            string key = Login();
            var rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().UserLogin2("demo", "demo123", cb));
            // Each login issues a new key, so the key from UserLogin2 for the same user differs
            // from the one Login returned.
            Assert.NotEqual(key, (string)Body(rm)["UserKey"]);

            rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().GetUserAccount(key, cb));
            Assert.Equal("demo", Body(rm).ToObject<DorviRel.Model.User.FXReturnUserModel>().UserName);
            rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().GetLookOverCount(key, cb));
            // Json.NET reads a JSON integer into an object as a boxed long, so it must be unboxed
            // to long before narrowing to int.
            Assert.Equal(3, (int)(long)rm.bodyMessage);
        }

        [Fact]
        public void Refusals_reach_the_callbacks()
        {
            // Each refusal still arrives through the callback with its own code: 1001 for a wrong
            // password or an unknown user, 1002 for an unknown account key, and 1003 for an
            // unknown QR key.
            var rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().UserLogin("demo", "wrong", "127.0.0.1", cb));
            Assert.Equal("1001", rm.code);
            rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().UserLogin2("nobody", "demo123", cb));
            Assert.Equal("1001", rm.code);
            rm = CloudStub.Call(cb => UserLoginApi.CreateInstance().GetUserAccount("no-such-key", cb));
            Assert.Equal("1002", rm.code);
            rm = CloudStub.Call(cb => FXQRCodeApi.CreateInstance().GetQRCodeStatus("no-such-key", cb));
            Assert.Equal("1003", rm.code);
        }

        [Fact]
        public void QR_code_login_waits_for_the_scan()
        {
            var rm = CloudStub.Call(cb => FXQRCodeApi.CreateInstance().GetQRCode("1.0", cb));
            string key = (string)rm.bodyMessage;
            // The body of GetQRCode is the key itself as a plain string, and before any scan its
            // status is 1005.
            Assert.Equal("1005", CloudStub.Call(cb => FXQRCodeApi.CreateInstance().GetQRCodeStatus(key, cb)).code);

            using (var phone = new HttpClient())
                phone.PostAsync(CloudStub.Url + "/Master/QRCode/Confirm?key=" + key + "&username=demo", null).Result.EnsureSuccessStatusCode();

            rm = CloudStub.Call(cb => FXQRCodeApi.CreateInstance().GetQRCodeStatus2(key, cb));
            Assert.Equal("1006", rm.code);
            Assert.False(string.IsNullOrEmpty((string)Body(rm)["UserKey"]));
        }

        [Fact]
        public void Upload_record_is_registered_resolved_checked_and_cancelled()
        {
            string key = Login();
            var files = FileApi.CreateInstance();
            var rm = CloudStub.Call(cb => files.FileUpload(1, "set.zip", "/logs/set.zip", 10, key, cb));
            // FileUpload registers the upload record and returns its id as a long body, which
            // later calls use to address the record.
            long id = (long)rm.bodyMessage;

            // IsHasError nests the flag under Context.Success, which stays false until Resolve and
            // turns true afterwards.
            Func<bool> success = () => (bool)Body(CloudStub.Call(cb => files.IsHasError(id, key, cb)))["Context"]["Success"];
            Assert.False(success());
            Assert.Equal("1006", CloudStub.Call(cb => files.Resolve(id, key, cb)).code);
            Assert.True(success());
            // Cancel takes the key before the id, the reverse of Resolve and IsHasError; an id 100
            // past the registered one is unknown and gets 1003.
            Assert.Equal("cancelled", CloudStub.Call(cb => files.Cancel(key, id, cb)).message);
            Assert.Equal("1003", CloudStub.Call(cb => files.Cancel(key, id + 100, cb)).code);
        }

        [Fact]
        public void Download_brings_the_file()
        {
            File.WriteAllText(Path.Combine(cloud.FilesFolder, "pkg.txt"), "package");
            // Download answers with WebClient's completion arguments, not a ReturnModel, so the
            // generic Call<T> is used and Result holds the file's raw bytes.
            var done = CloudStub.Call<DownloadDataCompletedEventArgs>(cb => FileApi.CreateInstance().Download(CloudStub.Url + "/Files/pkg.txt", null, cb));
            Assert.Equal("package", System.Text.Encoding.UTF8.GetString(done.Result));
        }

        [Fact]
        public void Storage_token_and_redirect_link_carry_the_key()
        {
            string key = Login();
            // OssInit's body must echo the login key under userKey.
            var rm = CloudStub.Call(cb => OssApi.CreateInstance().OssInit(key, cb));
            Assert.Equal(key, (string)Body(rm)["userKey"]);

            // Query values are escaped: the url keeps its own "&" and spaces.
            string url = "http://example.test/a b?x=1&y=2";
            rm = CloudStub.Call(cb => UrlApi.CreateInstance().Redirect(url, key, cb));
            Assert.Equal(url + "&userKey=" + key, (string)rm.bodyMessage);
        }
    }
}
