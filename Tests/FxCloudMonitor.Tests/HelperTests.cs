/*
 * Tests the library's helper code: string and size extensions, the JSON settings reader, save
 * paths, logging through log4net, gzip helpers and the local address lookup. It joins the "cloud"
 * collection only for the fixture's Root folder and redirected local app data, not for the server.
 * Each case fixes the expected output for concrete inputs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DorviRel.API;
using DorviRel.Common;
using DorviRel.Common.Extension;
using DorviRel.LocalDB;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json.Linq;
using QuaraTor;
using Xunit;

namespace FxCloudMonitor.Tests
{
    [Collection("cloud")]
    public class HelperTests
    {
        private readonly CloudStub cloud;

        public HelperTests(CloudStub cloud)
        {
            this.cloud = cloud;
        }

        [Fact]
        public void String_extensions()
        {
            // ConvertToMD5 gives uppercase hexadecimal, which EncryptUtil.Md532 lowers.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".ConvertToMD5());
            // Only the text after the final dot counts, so the dot inside the year does not end up
            // in the suffix.
            Assert.Equal("zip", "logs.2024.zip".GetSuffix());
            Assert.Equal("a%20b%26c", "a b&c".ToUrlEncode());
            Assert.Equal("a b&c", "a%20b%26c".ToUrlDeCode());
            Assert.Equal("&lt;b&gt;", "<b>".ToHtmlEncode());
            Assert.Equal("<b>", "&lt;b&gt;".ToHtmlDecode());
            // The part after the comma is read as milliseconds, so ",5" becomes 5 ms.
            Assert.Equal(new DateTime(2024, 1, 31, 10, 20, 30, 5), "2024-01-31 10:20:30,5".GetDateTime());
            Assert.Equal(new DateTime(2024, 1, 31), "2024-01-31".ToDateTimeStr());
            Assert.Equal("1006", "{\"code\":\"1006\"}".ToJson<DorviRel.Model.ReturnModel>().code);
        }

        [Fact]
        public void Size_extensions()
        {
            // ToByteSize drops trailing zeros (1536 bytes gives 1.5KB, and 2 MiB gives 2MB), while
            // CountSize keeps two decimals in both cases shown and writes gigabytes as G: 1536 MiB
            // gives 1.50G.
            Assert.Equal("1.5KB", 1536L.ToByteSize());
            Assert.Equal("2MB", (2.0 * 1024 * 1024).ToByteSize());
            Assert.Equal("512.00B", 512L.CountSize());
            Assert.Equal("1.50G", (1536L * 1024 * 1024).CountSize());

            string folder = Path.Combine(cloud.Root, "sizes");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "a.log"), new byte[100]);
            File.WriteAllBytes(Path.Combine(folder, "b.log"), new byte[50]);
            File.WriteAllBytes(Path.Combine(folder, "c.txt"), new byte[7]);
            // Only files that match the pattern are summed, so 100 + 50 bytes from the .log files
            // gives 150, leaving out the 7-byte c.txt.
            Assert.Equal(150, folder.GetFilesSize("*.log"));
            Assert.Equal(7, Path.Combine(folder, "c.txt").GetFileSize());
        }

        [Fact]
        public void Json_file_reads_nested_keys_as_paths()
        {
            string file = Path.Combine(cloud.Root, "settings.json");
            JsonFileHelper.SaveJson(file, JObject.Parse("{\"a\":{\"b\":\"deep\"},\"n\":5}"));
            // Dots in the key walk nested objects, and a number comes back as its text. A missing
            // key or a missing file gives an empty string, not null or an exception.
            Assert.Equal("deep", JsonFileHelper.GetJson(file, "a.b"));
            Assert.Equal("5", JsonFileHelper.GetJson(file, "n"));
            Assert.Equal("", JsonFileHelper.GetJson(file, "missing"));
            Assert.Equal("", JsonFileHelper.GetJson(file + ".none", "a.b"));
        }

        [Fact]
        public void Save_paths_are_made_under_local_app_data()
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string logs = SavePathFunc.CreateInstance().GetLogDirectory();
            // Under the fixture's XDG_DATA_HOME this log folder lies inside the run's Root, and it
            // must exist once the getter returns.
            Assert.Equal(Path.Combine(local, "DorviRel", "Logs"), logs);
            Assert.True(Directory.Exists(logs));
            Assert.True(Directory.Exists(SavePathFunc.CreateInstance().GetChatImageDirectory()));
            Assert.StartsWith(local, LocalSavePathManager.GetDefaultDirectory());
        }

        [Fact]
        public void LogHelper_writes_through_the_callers_log4net()
        {
            var memory = new MemoryAppender();
            // BasicConfigurator attaches the fresh memory appender to the root logger, so both
            // WriteLog calls are captured in order: the exception first and the plain message
            // second.
            BasicConfigurator.Configure(memory);
            LogHelper.WriteLog(typeof(HelperTests), new InvalidOperationException("logged"));
            LogHelper.WriteLog("plain message");
            var events = memory.GetEvents();
            Assert.Equal("logged", events[0].ExceptionObject.Message);
            Assert.Equal("plain message", events[1].RenderedMessage);
        }

        [Fact]
        public void Gzip_round_trip()
        {
            // Two hundred copies of one phrase compress well, so the packed bytes must be shorter;
            // an empty input unpacks to an empty array and a null input packs to null.
            byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("set_20240131 line ", 200)));
            byte[] packed = CompressionHelper.GZipCompress(text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, CompressionHelper.GZipDeCompress(packed));
            Assert.Empty(CompressionHelper.GZipDeCompress(new byte[0]));
            Assert.Null(CompressionHelper.GZipCompress(null));
        }

        [Fact]
        public void Local_address_and_main_thread_call()
        {
            string ip = ComGetIP.CreateInstance().QueryAddressIP();
            Assert.Equal(ip, GlobalUtils.CreateInstance().QueryAddressIP());
            // Both helpers must agree on the address, which is either empty or an IPv4 address.
            Assert.True(ip == "" || IPAddress.Parse(ip).AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

            bool ran = false;
            GlobalUtils.CreateInstance().CallMainThread(() => ran = true);
            // CallMainThread must not run the action inline on the calling thread, so ran is still
            // false right after the call.
            Assert.False(ran);
        }
    }
}
