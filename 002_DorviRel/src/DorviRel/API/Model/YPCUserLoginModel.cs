/*
 * Groups a client IP, login name and password for a login request. They are plain read-write
 * properties with no checks; the IP is kept as a string.
 */
using System.Net.NetworkInformation;

namespace DorviRel.API.Model
{
    public class YPCUserLoginModel
    {
        private string _clientip;
        private string _loginname;
        private string _password;

        public string ClientIp
        {
            get { return _clientip; }
            set { _clientip = value; }
        }

        public string LoginName
        {
            get { return _loginname; }
            set { _loginname = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
