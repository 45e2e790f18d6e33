/*
 * Writes a JObject to a file as its full JSON text and reads single string values back by JSON
 * path. GetJson returns an empty string whenever the file, its text or the path is missing.
 */
using Newtonsoft.Json.Linq;
using System.IO;

namespace DorviRel.Common
{
    public class JsonFileHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveJson(string path, JObject obj)
        {
            if (!File.Exists(path))
            {
                using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    fs.Close();
                }
            }
            // Replaces the whole file content with the indented JSON text, so keys not in obj are
            // lost. The folder must already exist.
            File.WriteAllText(path, obj.ToString());
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetJson(string path, string key)
        {
            if (File.Exists(path))
            {
                string str = File.ReadAllText(path);
                if (!string.IsNullOrEmpty(str))
                {
                    // Parse throws on text that is not a JSON object. SelectToken takes a path:
                    // key "user.name" on {"user":{"name":"a"}} yields "a", and a numeric value 5
                    // comes back as "5". A nested object or array there throws.
                    JObject job = JObject.Parse(str);
                    if (job != null && job.SelectToken(key) != null)
                    {
                        return job.SelectToken(key).ToObject<string>();
                    }
                }
            }
            return "";
        }

    }
}
