/*
 * Holds one user-related result: identifiers, display values, a start time, and a success flag
 * with an error message. Each is a plain property over its own backing field.
 */
namespace DorviRel.Model.YPCUserModel
{
    /// <summary>
    /// 用于返回的内容信息
    /// </summary>
    public class YPCSystemMessageUserInf
    {
        /// <summary>
        /// Defaults to 0 on a new instance, so a 0 cannot be told apart from an id that was never
        /// set.
        /// </summary>
        private long _UploadFileId;
        public long UploadFileId  
        {
            get { return _UploadFileId; }
            set { _UploadFileId = value; }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private long _BeginTime;
        public long BeginTime
        {
            get { return _BeginTime; }
            set { _BeginTime = value; }
        }

        private string _HeadImage;
        public string HeadImage
        {
            get { return _HeadImage; }
            set { _HeadImage = value; }
        }

        /// <summary>
        /// Success defaults to false and ErrorMessage to null. The class does not keep the two
        /// consistent, so a caller may set Success to true and still leave a message.
        /// </summary>
        private bool _Success;
        public bool Success
        {
            get { return _Success; }
            set { _Success = value; }
        }

        private string _ErrorMessage;
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }

        private string _BrokerName;
        public string BrokerName
        {
            get { return _BrokerName; }
            set { _BrokerName = value; }
        }

        private string _Area;
        public string Area
        {
            get { return _Area; }
            set { _Area = value; }
        }

    }
}
