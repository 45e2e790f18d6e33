/*
 * Holds a login name, password and terminal as plain properties, each backed by a private field.
 * No property validates or transforms its value.
 */
namespace DorviRel.API.Model
{
    public class LoginModel
    {
        private string _loginName;

        private string _password;

        private string _terminal;

        public string loginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string terminal
        {
            get { return _terminal; }
            set { _terminal = value; }
        }
    }
}
