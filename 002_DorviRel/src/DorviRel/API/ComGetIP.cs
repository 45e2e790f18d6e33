/*
 * Finds an IPv4 address of the local machine by resolving its own host name through DNS and
 * picking from the returned address list.
 */
using System.Net;       //IPHostEntry类用到
using System.Net.Sockets;

namespace DorviRel.API
{
    public class ComGetIP
    {
        private static volatile ComGetIP _instance = null;
        private static readonly object lockHelper = new object();

        private ComGetIP() { }

        public static ComGetIP CreateInstance()
        {
            if(_instance == null)
            {
                lock (lockHelper)
                {
                    if(_instance==null)
                    {
                        _instance = new ComGetIP();
                    }
                }
            }
            return _instance;
        }

        public string QueryAddressIP()
        {
            string AddressIP = string.Empty;
            // The loop keeps going after a match, so with several IPv4 addresses the last one in
            // the DNS list wins. With no IPv4 address the empty string from the start is returned.
            foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (_IPAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    AddressIP = _IPAddress.ToString();
                }
            }

            return AddressIP;
        }
    }
}
