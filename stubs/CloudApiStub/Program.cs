// Stand-in for the vendor's cloud API, which can't be had here. It answers only the calls that
// DorviRel makes, each computed from the request and from the JSON data file given at start
// (brokers, users, softs, services), read again for every request so a run can change it. Every reply is a ReturnModel {code, message, bodyMessage};
// "1006" is success, any other code is a refusal with its reason in message.
// Addresses: /CalvaLiaServer (ApiUrl, FileApi and WebLoginApi, as ReCreate sets them),
// /Master (MasterApi), /Service (ServiceApi),
// /Files (downloads from the folder given at start).
// Start: mono CloudApiStub.exe <port> <data.json> [errors.jsonl] [files folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudApiStub
{
    public class Program
    {
        private const string Ok = "1006";
        private readonly string dataFile;
        private readonly string errorFile;
        private readonly string filesFolder;
        private readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> ossTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, JObject> qrCodes = new Dictionary<string, JObject>();
        private readonly Dictionary<long, JObject> uploads = new Dictionary<long, JObject>();
        private long lastUploadId;

        public Program(string dataFile, string errorFile, string filesFolder)
        {
            this.dataFile = dataFile;
            this.errorFile = errorFile;
            this.filesFolder = filesFolder;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CloudApiStub.exe <port> <data.json> [errors.jsonl] [files folder]");
                Environment.Exit(2);
            }
            var stub = new Program(args[1],
                args.Length > 2 ? args[2] : "errors.jsonl", args.Length > 3 ? args[3] : "files");
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("CloudApiStub listening on http://127.0.0.1:{0}/", args[0]);
            while (listener.IsListening)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    stub.Handle(ctx);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    ctx.Response.StatusCode = 500;
                    ctx.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            // The client joins "{base}/{method}" with methods that begin with "/".
            string path = Regex.Replace(req.Url.AbsolutePath, "/{2,}", "/").TrimEnd('/');
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            Console.WriteLine("{0} {1}", req.HttpMethod, path);

            if (req.HttpMethod == "GET" && path.StartsWith("/Files/"))
            {
                string file = Path.Combine(filesFolder, path.Substring("/Files/".Length));
                if (!File.Exists(file))
                {
                    Send(ctx, 404, "");
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return;
            }

            JObject reply;
            lock (this)
            {
                reply = Route(req.HttpMethod + " " + path, req.QueryString, body);
            }
            if (reply == null)
                Send(ctx, 404, "");
            else
                Send(ctx, 200, reply.ToString(Formatting.None));
        }

        private static void Send(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private JObject Data
        {
            get { return JObject.Parse(File.ReadAllText(dataFile)); }
        }

        private JObject Route(string route, System.Collections.Specialized.NameValueCollection q, string body)
        {
            switch (route)
            {
                case "GET /CalvaLiaServer/Broker/GetAllBroker":
                    var brokers = Data["brokers"] as JArray;
                    return brokers == null ? Reply("1004", "no broker list", null) : Reply(Ok, "", brokers);
                case "POST /Master/WSOCSErrorInfo/PostOCSError":
                    return PostError(body);
                case "GET /CalvaLiaServer/SoftUpdateModle/GetSoftModel":
                    return GetSoftModel(q["SoftName"], q["SoftType"]);
                case "GET /Service/ServiceWareInfo/GetInNetOrOutNetSerViceAddress":
                    return GetServiceAddress(q["Environment"]);
                case "POST /CalvaLiaServer/ServiceWareInfo/GetInNetUserInfo":
                    var form = HttpUtility.ParseQueryString(body);
                    return Login(form["username"], form["userpwd"]);
                case "POST /CalvaLiaServer/Account/ValidateUserPassword":
                    var login = JObject.Parse(body);
                    return Login((string)login["loginName"], (string)login["password"]);
                case "GET /CalvaLiaServer/UserInfo/GetAccount":
                    return WithUser(q["userKey"], user => Reply(Ok, "", Account(user)));
                case "GET /CalvaLiaServer/UserInfo/GetLookOverCount":
                    return WithUser(q["userKey"], user => Reply(Ok, "", user["LookOverCount"] ?? 0));
                case "GET /CalvaLiaServer/UserInfo/GetOssToken":
                    return WithUser(q["userKey"], user =>
                    {
                        if (!ossTokens.ContainsKey(q["userKey"]))
                            ossTokens[q["userKey"]] = Guid.NewGuid().ToString("N");
                        return Reply(Ok, "", new JObject { ["userKey"] = q["userKey"], ["token"] = ossTokens[q["userKey"]] });
                    });
                case "GET /CalvaLiaServer/UrlRedirect/Redirect":
                    return WithUser(q["userKey"], user => string.IsNullOrEmpty(q["url"])
                        ? Reply("1002", "url is empty", null)
                        : Reply(Ok, "", q["url"] + (q["url"].Contains("?") ? "&" : "?") + "userKey=" + Uri.EscapeDataString(q["userKey"])));
                case "POST /Master/QRCode/GetLoginQRCode":
                    string qrKey = Guid.NewGuid().ToString("N");
                    qrCodes[qrKey] = new JObject { ["request"] = JObject.Parse(body), ["state"] = "waiting" };
                    return Reply(Ok, "", qrKey);
                case "GET /Master/QRCode/GetLoginQRCodeStatus":
                case "GET /CalvaLiaServer/QRCode/GetLoginQRCodeStatus2":
                    return QRCodeStatus(q["key"]);
                case "POST /Master/QRCode/Confirm":
                    // The phone's side of QR sign-in: confirms a key for a user of the data file.
                    if (q["key"] == null || !qrCodes.ContainsKey(q["key"]))
                        return Reply("1003", "unknown QR key", null);
                    if (FindUser(q["username"]) == null)
                        return Reply("1001", "unknown user", null);
                    qrCodes[q["key"]]["state"] = "confirmed";
                    qrCodes[q["key"]]["username"] = q["username"];
                    return Reply(Ok, "", q["key"]);
                case "POST /CalvaLiaServer/UploadFile/FileUpload":
                    return WithUser(q["key"], user =>
                    {
                        var upload = JObject.Parse(body);
                        upload["id"] = ++lastUploadId;
                        upload["UserId"] = user["Uid"];
                        upload["UploadTime"] = DateTime.Now;
                        upload["State"] = "uploading";
                        uploads[lastUploadId] = upload;
                        return Reply(Ok, "", lastUploadId);
                    });
                case "GET /CalvaLiaServer/UploadFile/Cancel":
                    return WithUpload(q, upload => { upload["State"] = "cancelled"; return Reply(Ok, "cancelled", upload["id"]); });
                case "GET /CalvaLiaServer/UploadFile/Resolve":
                    return WithUpload(q, upload => { upload["State"] = "resolved"; return Reply(Ok, "resolved", upload["id"]); });
                case "GET /CalvaLiaServer/UploadFile/CheckUploadSuccess":
                    return WithUpload(q, upload => Reply(Ok, "", UploadMessage(upload)));
            }
            return null;
        }

        private static JObject Reply(string code, string message, JToken body)
        {
            return new JObject { ["code"] = code, ["message"] = message, ["bodyMessage"] = body };
        }

        private JObject PostError(string body)
        {
            var report = JObject.Parse(body);
            File.AppendAllText(errorFile, report.ToString(Formatting.None) + Environment.NewLine);
            return Reply(Ok, "", null);
        }

        private JObject GetSoftModel(string softName, string softType)
        {
            var soft = (Data["softs"] ?? new JArray()).FirstOrDefault(s => (string)s["SoftName"] == softName && (string)s["SoftType"] == softType);
            return soft == null ? Reply("1004", "unknown soft " + softName, null) : Reply(Ok, "", soft["Version"]);
        }

        private JObject GetServiceAddress(string environment)
        {
            var service = (Data["services"] ?? new JArray()).FirstOrDefault(s => (string)s["EnvId"] == environment);
            return service == null ? Reply("1004", "no services for environment " + environment, null) : Reply(Ok, "", service);
        }

        private JToken FindUser(string userName)
        {
            return (Data["users"] ?? new JArray()).FirstOrDefault(u => (string)u["UserName"] == userName);
        }

        private JObject Login(string userName, string password)
        {
            var user = FindUser(userName);
            if (user == null || (string)user["Password"] != password)
                return Reply("1001", "wrong user name or password", null);
            return Reply(Ok, "", Session(user));
        }

        /// <summary>
        /// The user's profile with a new UserKey, which later calls present.
        /// </summary>
        private JObject Session(JToken user)
        {
            var account = Account(user);
            string key = Guid.NewGuid().ToString("N");
            account["UserKey"] = key;
            sessions[key] = (JObject)user;
            return account;
        }

        private static JObject Account(JToken user)
        {
            var account = (JObject)user.DeepClone();
            account.Remove("Password");
            account.Remove("LookOverCount");
            return account;
        }

        private JObject WithUser(string key, Func<JObject, JObject> answer)
        {
            if (key == null || !sessions.ContainsKey(key))
                return Reply("1002", "unknown user key", null);
            return answer(sessions[key]);
        }

        private JObject QRCodeStatus(string key)
        {
            if (key == null || !qrCodes.ContainsKey(key))
                return Reply("1003", "unknown QR key", null);
            var qr = qrCodes[key];
            if ((string)qr["state"] != "confirmed")
                return Reply("1005", "waiting for scan", null);
            qrCodes.Remove(key);
            return Reply(Ok, "", Session(FindUser((string)qr["username"])));
        }

        private JObject WithUpload(System.Collections.Specialized.NameValueCollection q, Func<JObject, JObject> answer)
        {
            return WithUser(q["key"], user =>
            {
                long id;
                if (!long.TryParse(q["fileid"], out id) || !uploads.ContainsKey(id) || (string)uploads[id]["UserId"] != (string)user["Uid"])
                    return Reply("1003", "unknown file id " + q["fileid"], null);
                return answer(uploads[id]);
            });
        }

        private static JObject UploadMessage(JObject upload)
        {
            bool success = (string)upload["State"] == "resolved";
            return new JObject
            {
                ["Kind"] = 1,
                ["Description"] = (string)upload["State"],
                ["Context"] = new JObject
                {
                    ["UploadFileId"] = upload["id"],
                    ["UserName"] = upload["UserId"],
                    ["BeginTime"] = new DateTimeOffset((DateTime)upload["UploadTime"]).ToUnixTimeSeconds(),
                    ["Success"] = success,
                    ["ErrorMessage"] = success ? "" : "upload is " + (string)upload["State"],
                    ["BrokerName"] = upload["BrokerId"]
                }
            };
        }
    }
}
