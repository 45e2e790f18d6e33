/*
 * Logs in with the user and password from the command line, or the demo pair when they are absent,
 * and reads the account with the UserKey taken from the login reply. It then adds one terminal
 * record to the local store and prints every record the store lists. Each cloud call answers
 * through a callback, and Wait turns that callback into a blocking call.
 */
using System;
using System.Threading;
using DorviRel.API.User;
using DorviRel.LocalDB.Model.LocalMt4;
using DorviRel.Model;
using Newtonsoft.Json.Linq;

namespace DorviRelExample
{
    /// <summary>
    /// Logs in, reads the account with the key it got, and records a terminal in the local store.
    /// Usage: DorviRelExample.exe [user] [password]
    /// </summary>
    class Program
    {
        /// <summary>
        /// Turns a callback call into a blocking one: the callback stores the reply and sets the
        /// event, and the caller waits at most 15 seconds. When no reply comes in time, it returns
        /// null instead of throwing, because the result of done.Wait is ignored.
        /// </summary>
        static ReturnModel Wait(Action<Action<ReturnModel>> call)
        {
            ReturnModel answer = null;
            var done = new ManualResetEventSlim();
            call(rm => { answer = rm; done.Set(); });
            done.Wait(TimeSpan.FromSeconds(15));
            return answer;
        }

        static void Main(string[] args)
        {
            string user = args.Length > 0 ? args[0] : "demo";
            string password = args.Length > 1 ? args[1] : "demo123";

            ReturnModel login = Wait(cb => UserLoginApi.CreateInstance().UserLogin(user, password, "127.0.0.1", cb));
            Console.WriteLine("login: {0} {1}", login?.code, login?.message);
            // Any code other than 1006, or a null reply after a timeout, ends the run here, since
            // the next step reads UserKey from the reply body.
            if (login?.code != "1006")
                return;
            string key = (string)JObject.FromObject(login.bodyMessage)["UserKey"];

            ReturnModel account = Wait(cb => UserLoginApi.CreateInstance().GetUserAccount(key, cb));
            Console.WriteLine("account: {0}", account.bodyMessage);

            Localmt4Repository.CreateInstance().Insert(new LocalMt4Model { Id = "example", Mt4Name = "Example Terminal", LogPath = "/tmp/example-terminal/logs" });
            foreach (LocalMt4Model model in Localmt4Repository.CreateInstance().GetLocalModels(null))
                Console.WriteLine("terminal: {0} {1}", model.Mt4Name, model.LogPath);
        }
    }
}
