/*
 * Carries five values, two integers and three strings, as plain mutable properties with no
 * validation or logic.
 */
namespace DorviRel.Model.QRCode
{
    public class LoginQRCodePostModel
    {
        private int _productType;
        /// <summary>
        /// Property names here are lowercase, unlike the other models in this document, so any
        /// name-based mapping of this class sees exactly these names.
        /// </summary>
        public int productType
        {
            get { return _productType; }
            set { _productType = value; }
        }

        private int _clientType;
        public int clientType
        {
            get { return _clientType; }
            set { _clientType = value; }
        }

        private string _deviceID;
        public string deviceID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }

        private string _clientIp;
        public string clientIp
        {
            get { return _clientIp; }
            set { _clientIp = value; }
        }

        private string _version;
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
